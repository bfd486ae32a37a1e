/*
 * Maps the res.company model with only the fields inherited from OdooEntity.
 */
using com.evrivo.lib.OdooQuareVan.Helpers;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Miscellaneous
{
    [ModelName("res.company")]
    public class Company : OdooEntity
    {
    }
}
