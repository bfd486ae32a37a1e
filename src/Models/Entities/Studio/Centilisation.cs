/*
 * Maps the Studio model x_centilisation; Name reads the custom x_name field alongside
 * display_name.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Studio
{
    [ModelName("x_centilisation")]
    public class Centilisation : OdooWithoutNameEntity
    {
        [ModelField("display_name", EOdooFielType.VALUE)]
        public string DisplayName { get; set; }

        [ModelField("x_name", EOdooFielType.VALUE)]
        public string Name { get; set; }
    }
}
