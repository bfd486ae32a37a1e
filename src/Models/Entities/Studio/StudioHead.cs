/*
 * Maps the Studio model x_tete behind Product.TypeTete, with its display name.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Studio
{
    [ModelName("x_tete")]
    public class StudioHead : OdooWithoutNameEntity
    {
        [ModelField("display_name", EOdooFielType.VALUE)]
        public string DisplayName { get; set; }
    }
}
