/*
 * Maps an Odoo contact (res.partner), keeping its name and company_type selection key.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities.Res
{
    [ModelName("res.partner")]
    public class Partner : OdooEntity
    {
        [ModelField("company_type", EOdooFielType.VALUE)]
        public string CompanyType { get; set; }
    }
}
