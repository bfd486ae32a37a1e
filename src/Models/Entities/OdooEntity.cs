/*
 * Adds the Odoo name field to the id-based base entity; named models derive from it.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities
{
    public class OdooEntity : OdooWithoutNameEntity
    {
        [ModelField("name", EOdooFielType.VALUE)]
        public string Name { get; set; }

        public OdooEntity() { }
    }
}
