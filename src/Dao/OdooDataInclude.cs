/*
 * Turns dotted include paths such as "Partner.Country" into a tree with one node per property,
 * merging paths that share a prefix. Each node records the property name, its type on the parent
 * type, and the type its children are resolved against; a generic collection is unwrapped to its
 * element type. GenericOdooEntityDao walks this tree to fill related properties, passing each
 * node's sub-inclusions and CacheOnly flag to a child DAO.
 */
using System.Linq.Expressions;
using com.evrivo.lib.OdooQuareVan.Models.Entities;

namespace com.evrivo.lib.OdooQuareVan.Dao;

public class OdooDataInclude
{
    bool _cacheOnly;
	   
	/// <summary>
	/// Setting the flag pushes it down the whole subtree, so a cache-only node makes all nested
	/// includes cache-only as well.
	/// </summary>
	internal bool CacheOnly
	{
		get => _cacheOnly;
		set
		{
			_cacheOnly = value; 
			foreach (var odooDataInclude in SubInclusions)
				odooDataInclude.CacheOnly = _cacheOnly;
		}
	}

    internal string PropertyName { get; }

    internal Type PropertyType { get; }
    internal Type ParentType { get; }

    internal List<OdooDataInclude> SubInclusions { get; } =
        new List<OdooDataInclude>();

    /// <summary>
    /// inclusions[0] names a property of parentType; the remaining elements become the nested path
    /// below this node.
    /// </summary>
    internal OdooDataInclude(string[] inclusions, Type parentType)
    {
        this.PropertyName = inclusions[0];
        this.ParentType = parentType;
        this.PropertyType = this.ParentType.GetProperty(PropertyName).PropertyType;
        this.AddSubInclusions(inclusions);
    }

    private void AddSubInclusions(string[] inclusions)
    {
        // Checks that the path being merged starts at this node.
        if (inclusions[0] != this.PropertyName)
            throw new ArgumentException("inclusions");

        if (inclusions.Length <= 1) return;

        // For { "A", "B", "C" } on node A, subInclusions is { "B", "C" }; an existing child B
        // receives it, otherwise a new B node is created and builds C itself.
        var max = inclusions.Length - 1;
        var subInclusions = new string[max];
        Array.Copy(inclusions, 1, subInclusions, 0, max);
        var include = SubInclusions.FirstOrDefault(i => i.PropertyName == subInclusions[0]);
        if (include == null)
        {
            var subType = this.PropertyType;
            // For a One2Many property such as List<X>, children are looked up on X.
            if (this.PropertyType.IsGenericType)
            {
                subType = subType.GenericTypeArguments[0];
            }

	        include = new OdooDataInclude(subInclusions, subType);
            SubInclusions.Add(include);
            return;
        }

        include.AddSubInclusions(subInclusions);
    }

    /// <summary>
    /// For x =&gt; x.Partner.Country the body text is x.Partner.Country, which gives
    /// Partner.Country.
    /// </summary>
    private static string ExpressionToIncludeString<T>(Expression<Func<T, object>> e) where T : IOdooEntity, new()
	{
		var parameterName= e.Parameters.FirstOrDefault()?.Name ?? "";
		var result = e.Body.ToString().Substring(parameterName.Length + 1);
		return result;
    }

    public static IEnumerable<OdooDataInclude> Build<T>(
        params Expression<Func<T, object>>[] includes)
        where T : IOdooEntity, new()
    {
        return Build<T>(includes.Select(e => ExpressionToIncludeString(e)).ToArray());
    }

	/// <summary>
	/// Top-level paths with the same first segment merge into one root. Build&lt;T&gt;("Partner",
	/// "Partner.Country", "Lines") yields two roots: Partner with child Country, and Lines.
	/// </summary>
	public static IEnumerable<OdooDataInclude> Build<T>(
        params string[] includes)
    {
	    var result = new List<OdooDataInclude>();

		foreach (var include in includes)
        {
			var includeArray = include.Split('.');

			if (includeArray.Length >= 1)
			{
				var newInclude = result.FirstOrDefault(i => i.PropertyName == includeArray[0]);

				if (newInclude == null)
				{
					newInclude = new OdooDataInclude(includeArray, typeof(T));
					result.Add(newInclude);
				}
				else { newInclude.AddSubInclusions(includeArray); }
			}
		}

        return result;
    }
}
