/*
 * Holds the settings for an Odoo XML-RPC connection: credentials, database, host, language and
 * client certificates. It derives the endpoint URLs from Host.
 */
using System.Security.Cryptography.X509Certificates;

namespace com.evrivo.lib.OdooQuareVan.Models.Config
{
    public class OdooXmlRpcConfig
    {
        public string ApiKey { get; set; }

        public string Username { get; set; }

        public string Database { get; set; }

        public string Host { get; set; }

        /// <summary>
        /// The URLs are built by plain concatenation, so a Host ending in a slash yields a doubled
        /// slash.
        /// </summary>
        public string OdooXmlRpcCommonUrl => Host + "/xmlrpc/2/common";

        public string OdooXmlRpcObjectUrl => Host + "/xmlrpc/2/object";

        public string OdooXmlRpcDbUrl => Host + "/xmlrpc/2/sql_helper";

        public string Language { get; set; } = "fr_FR";

        public X509CertificateCollection Certificates { get; } = new X509CertificateCollection();
    }
}
