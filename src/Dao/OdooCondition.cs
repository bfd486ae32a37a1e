/*
 * Builds one search domain term as a triple of left value, operator and right value. The
 * expression constructors turn a lambda such as x => x.Name into the server field name taken from
 * the property's ModelFieldAttribute, and put it on the left or right side. ToXmlRpcCondition
 * emits the triple with the operator converted to its XML-RPC string.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using com.evrivo.lib.OdooQuareVan.Models.Entities;

namespace com.evrivo.lib.OdooQuareVan.Dao;

public class OdooCondition<T> where T : IOdooEntity, new()
{
    internal object Value1 { get; set; }
    internal OdooOperator Operator { get; set; }
    internal object Value2 { get; set; }

    /// <summary>
    /// Body.ToString() of a value-typed property boxed to object reads like Convert(x.Count,
    /// Object), so the regex pulls out x.Count. With parameter x and body x.Name, propName becomes
    /// Name.
    /// </summary>
    public OdooCondition(Expression<Func<T, object>> property, OdooOperator @operator, object value) : this("", @operator, value)
	{
		var parameterName = property.Parameters.FirstOrDefault()?.Name ?? "";
		var rawPropName = property.Body.ToString();
		var match = Regex.Match(rawPropName, @"\b" + parameterName + @"\.\w*");
	    if (match.Success)
	    {
		    rawPropName = match.Value;
	    }
		// Skipping the parameter name and its dot leaves the member name; a path such as x.A.B is
		// cut to A by the regex, and A must be a property of T.
		var propName = rawPropName.Substring(parameterName.Length + 1);
		var propPointer = typeof(T).GetProperty(propName);
		if (propPointer == null) throw new ArgumentException("must point on direct property of " + typeof(T).Name + " object", nameof(property));
		var attribute = propPointer.GetCustomAttribute<ModelFieldAttribute>() ??
						throw new ArgumentException("pointed property has no " + nameof(ModelFieldAttribute), nameof(property));
		Value1 = attribute.Name;
	}

	/// <summary>
	/// Mirror of the constructor above, for conditions where the field is the right operand: the
	/// field name goes to Value2.
	/// </summary>
	public OdooCondition(object value, OdooOperator @operator, Expression<Func<T, object>> property) : this(value, @operator, "")
	{
		var parameterName = property.Parameters.FirstOrDefault()?.Name ?? "";
		var rawPropName = property.Body.ToString();
		var match = Regex.Match(rawPropName, @"\b" + parameterName + @"\.\w*");
	    if (match.Success)
	    {
		    rawPropName = match.Value;
	    }
		var propName = rawPropName.Substring(parameterName.Length + 1);
		var propPointer = typeof(T).GetProperty(propName);
		if (propPointer == null) throw new ArgumentException("must point on direct property of " + typeof(T).Name + " object", nameof(property));
		var attribute = propPointer.GetCustomAttribute<ModelFieldAttribute>() ??
						throw new ArgumentException("pointed property has no " + nameof(ModelFieldAttribute), nameof(property));
		Value2 = attribute.Name;
	}

	public OdooCondition(object value1, OdooOperator @operator, object value2)
    {
	    Value1 = value1;
	    Operator = @operator;
	    Value2 = value2;
    }

    /// <summary>
    /// The operator is converted only here, so an unmapped enum value throws
    /// NotImplementedException at this point rather than in a constructor.
    /// </summary>
    public object[] ToXmlRpcCondition()
    {
	    return new object[] { Value1, Operator.XmlRpcValue(), Value2 };
    }
}
