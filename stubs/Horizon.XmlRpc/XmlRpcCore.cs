// Stand-in for the Horizon.XmlRpc.Core package (not served by NuGet here): only the members OdooQuareVan calls.
using System.Collections;

namespace Horizon.XmlRpc.Core;

/// <summary>An XML-RPC struct: a Hashtable whose missing keys read as null.</summary>
public class XmlRpcStruct : Hashtable
{
}

/// <summary>Names the remote method that an interface method calls.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class XmlRpcMethodAttribute : Attribute
{
    public string Method { get; }

    public XmlRpcMethodAttribute(string method)
    {
        Method = method;
    }
}

/// <summary>A fault answered by the server.</summary>
public class XmlRpcFaultException : Exception
{
    public int FaultCode { get; }
    public string FaultString { get; }

    public XmlRpcFaultException(int faultCode, string faultString) : base(faultString)
    {
        FaultCode = faultCode;
        FaultString = faultString;
    }
}
