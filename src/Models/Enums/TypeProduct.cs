/*
 * Product types, where each member's ModelField string can differ from its name, such as
 * COMSOMMABLE and consu.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Enums
{
    public enum TypeProduct
    {
        [ModelField("consu", EOdooFielType.VALUE)] COMSOMMABLE,
        [ModelField("service", EOdooFielType.VALUE)] SERVICE,
        [ModelField("product", EOdooFielType.VALUE)] STOCKABLE,
    }
}
