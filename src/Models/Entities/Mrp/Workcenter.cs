/*
 * Maps an Odoo work centre (mrp.workcenter): its inherited name plus a code.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Mrp
{
    [ModelName("mrp.workcenter")]
    public class Workcenter : OdooEntity
    {
        [ModelField("code", EOdooFielType.VALUE)]
        public string Code { get; set; }
    }
}
