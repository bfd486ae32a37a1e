/*
 * Maps the Studio model x_conicite behind Product.Conicite. It carries a display name, x_name, and
 * an integer sequence that is 0 when unset.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Studio
{
    [ModelName("x_conicite")]
    public class StudioConicite : OdooWithoutNameEntity
    {
        [ModelField("display_name", EOdooFielType.VALUE)]
        public string DisplayName { get; set; }

        [ModelField("x_name", EOdooFielType.VALUE)]
        public string Name { get; set; }

        [ModelField("x_studio_sequence", EOdooFielType.VALUE)]
        public int Sequence { get; set; }
    }
}
