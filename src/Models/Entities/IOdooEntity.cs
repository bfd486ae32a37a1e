/*
 * Base contract for entities: an integer Id and a nullable LastUpdate timestamp.
 */
namespace com.evrivo.lib.OdooQuareVan.Models.Entities
{
    public interface IOdooEntity
    {
        public int Id { get; set; }
        public DateTime? LastUpdate { get; set; }
    }
}
