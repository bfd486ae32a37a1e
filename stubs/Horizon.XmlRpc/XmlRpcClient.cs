// Stand-in for the Horizon.XmlRpc.Client package (not served by NuGet here): only the members OdooQuareVan calls.
// XmlRpcProxyGen.Create<T>() returns a proxy whose [XmlRpcMethod] calls are sent as XML-RPC methodCalls by HTTP POST to Url.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using Horizon.XmlRpc.Core;

namespace Horizon.XmlRpc.Client;

/// <summary>
/// Turns calls on an interface proxy into XML-RPC requests. XmlRpcProxyGen.Create builds a
/// DispatchProxy. Its Invoke answers the Url and ClientCertificates accessors from its own fields,
/// serializes other calls' arguments by their runtime type and posts them synchronously to Url with
/// a new HttpClient. A fault answer is raised as XmlRpcFaultException.
/// </summary>
public interface IXmlRpcProxy
{
    string Url { get; set; }
    X509CertificateCollection ClientCertificates { get; }
}

public static class XmlRpcProxyGen
{
    public static T Create<T>() => DispatchProxy.Create<T, XmlRpcClientProxy>();
}

public class XmlRpcClientProxy : DispatchProxy
{
    private string _url = "";
    private readonly X509CertificateCollection _certificates = new();

    protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
    {
        switch (targetMethod!.Name)
        {
            case "get_Url": return _url;
            case "set_Url": _url = (string)args![0]!; return null;
            case "get_ClientCertificates": return _certificates;
        }

        var methodName = targetMethod.GetCustomAttribute<XmlRpcMethodAttribute>()?.Method
            ?? throw new NotSupportedException(targetMethod.Name + " has no XmlRpcMethod attribute");
        var call = new XElement("methodCall",
            new XElement("methodName", methodName),
            new XElement("params", (args ?? []).Select(a => new XElement("param", Serialize(a)))));

        var handler = new HttpClientHandler();
        handler.ClientCertificates.AddRange(_certificates);
        using var client = new HttpClient(handler);
        using var request = new HttpRequestMessage(HttpMethod.Post, _url)
        {
            Content = new StringContent(new XDocument(call).ToString(), Encoding.UTF8, "text/xml")
        };
        using var response = client.Send(request);
        response.EnsureSuccessStatusCode();
        var answer = XDocument.Parse(response.Content.ReadAsStringAsync().Result).Root!;

        var fault = answer.Element("fault");
        if (fault != null)
        {
            var faultStruct = (XmlRpcStruct)Deserialize(fault.Element("value")!)!;
            throw new XmlRpcFaultException(Convert.ToInt32(faultStruct["faultCode"]), (string)faultStruct["faultString"]!);
        }

        var result = Deserialize(answer.Element("params")!.Element("param")!.Element("value")!);
        var returnType = targetMethod.ReturnType;
        if (returnType != typeof(void) && !returnType.IsInstanceOfType(result))
            throw new InvalidCastException($"{methodName} answered {result ?? "nothing"}, where {returnType.Name} is expected");
        return result;
    }

    private static XElement Serialize(object? value)
    {
        XElement content = value switch
        {
            string s => new XElement("string", s),
            bool b => new XElement("boolean", b ? "1" : "0"),
            int i => new XElement("int", i),
            double d => new XElement("double", d.ToString("R", CultureInfo.InvariantCulture)),
            float f => new XElement("double", ((double)f).ToString("R", CultureInfo.InvariantCulture)),
            IDictionary dictionary => new XElement("struct", dictionary.Keys.Cast<object>().Select(k =>
                new XElement("member", new XElement("name", k.ToString()), Serialize(dictionary[k])))),
            IEnumerable items => new XElement("array", new XElement("data", items.Cast<object?>().Select(Serialize))),
            _ => throw new NotSupportedException("XML-RPC cannot send " + (value?.GetType().Name ?? "null"))
        };
        return new XElement("value", content);
    }

    private static object? Deserialize(XElement value)
    {
        var typed = value.Elements().FirstOrDefault();
        if (typed == null)
            return value.Value;
        switch (typed.Name.LocalName)
        {
            case "int":
            case "i4":
                return int.Parse(typed.Value, CultureInfo.InvariantCulture);
            case "boolean":
                return typed.Value.Trim() == "1";
            case "string":
                return typed.Value;
            case "double":
                return double.Parse(typed.Value, CultureInfo.InvariantCulture);
            case "struct":
                var result = new XmlRpcStruct();
                foreach (var member in typed.Elements("member"))
                    result[member.Element("name")!.Value] = Deserialize(member.Element("value")!);
                return result;
            case "array":
                var items = typed.Element("data")!.Elements("value").Select(Deserialize).ToArray();
                var types = items.Select(i => i?.GetType()).Distinct().ToArray();
                if (types.Length != 1 || types[0] == null)
                    return items;
                var array = Array.CreateInstance(types[0]!, items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            default:
                // In this stub, values tagged dateTime.iso8601 or base64 throw here, whereas
                // Horizon.XmlRpc reads them as DateTime and byte arrays.
                throw new NotSupportedException("XML-RPC type " + typed.Name.LocalName + " is not read");
        }
    }
}
