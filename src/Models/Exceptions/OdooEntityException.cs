/*
 * Message-only exception type, adding nothing beyond System.Exception.
 */
using System;

namespace com.evrivo.lib.OdooQuareVan.Models.Exceptions
{
    public class OdooEntityException : Exception
    {
        public OdooEntityException(string message) : base(message) { }
    }
}
