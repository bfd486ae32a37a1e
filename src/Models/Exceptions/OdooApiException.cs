/*
 * Message-only exception type, adding nothing beyond System.Exception.
 */
using System;

namespace com.evrivo.lib.OdooQuareVan.Models.Exceptions
{
    public class OdooApiException : Exception
    {
        public OdooApiException(string message) : base(message) { }
    }
}
