/*
 * Groups a query's conditions, includes, cache-only flag and data context; by default its single
 * true = true condition adds no filter and no includes are loaded.
 */
using com.evrivo.lib.OdooQuareVan.Models.Entities;

namespace com.evrivo.lib.OdooQuareVan.Dao;

public class OdooSpecification<T> where T :  IOdooEntity, new()
{
    public IEnumerable<OdooCondition<T>> Conditions { get; set; } = new[]
    {
        new OdooCondition<T>(true, OdooOperator.EQUAL, true)
    };

    public IEnumerable<OdooDataInclude> Includes { get; set; } =
        new OdooDataInclude[0];

    public bool IncludeOnlyFromContext { get; set; }

    public OdooDataContext Context { get; set; } = new OdooDataContext();
}
