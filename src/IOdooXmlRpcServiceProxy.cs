using Horizon.XmlRpc.Client;

namespace com.evrivo.lib.OdooQuareVan
{
    /// <summary>
    /// Proxy Xml/Rpc des méthodes Odoo (Url et certificats du client)
    /// </summary>
    public interface IOdooXmlRpcServiceProxy : IOdooXmlRpcService, IXmlRpcProxy
    {
    }
}
