/*
 * Maps the Studio model x_decoupe behind Product.Decoupe, with its display name.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Studio
{
    [ModelName("x_decoupe")]
    public class StudioDecoupe : OdooWithoutNameEntity
    {
        [ModelField("display_name", EOdooFielType.VALUE)]
        public string DisplayName { get; set; }
    }
}
