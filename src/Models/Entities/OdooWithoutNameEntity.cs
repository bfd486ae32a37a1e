/*
 * Root of the entity classes, carrying the Odoo id and last-update stamp and defining equality by
 * runtime type plus Id.
 */
using System;

namespace com.evrivo.lib.OdooQuareVan.Models.Entities
{
    public class OdooWithoutNameEntity : IOdooEntity
    {
        [ModelField("id", EOdooFielType.VALUE)]
        public int Id { get; set; }

        [ModelField("__last_update", EOdooFielType.VALUE)]
        public DateTime? LastUpdate { get; set; }

        public override bool Equals(object obj)
        {
            // Product 5 and Nomenclature 5 are unequal; two new instances of one type, both with
            // Id 0, are equal.
            return obj!=null&&obj.GetType()==GetType()&&Id==((IOdooEntity)obj).Id;
        }

        public override int GetHashCode()
        {
            // Type is mixed in to match Equals, so equal objects always hash alike.
            return HashCode.Combine(
                Id,
                GetType()
            );
        }
    }
}
