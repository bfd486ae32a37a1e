/*
 * Contract for a condition that converts itself into an object array.
 */
namespace com.evrivo.lib.OdooQuareVan.Dao
{
    public interface IOdooCondition
    {
        public object[] ToXmlRpcCondition();
    }
}
