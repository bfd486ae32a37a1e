/*
 * Maps the Studio model x_complexe behind ProductTemplate.Complexe, exposing only its display
 * name.
 */
using com.evrivo.lib.OdooQuareVan.Models;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Studio
{
    [ModelName("x_complexe")]
    public class StudioComplexe : OdooWithoutNameEntity
    {
        [ModelField("display_name", EOdooFielType.VALUE)]
        public string DisplayName { get; set; }
    }
}
