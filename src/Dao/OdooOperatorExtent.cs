/*
 * Maps each OdooOperator value to the operator string used in a search domain;
 * OdooCondition.ToXmlRpcCondition calls it when it builds a term.
 */
namespace com.evrivo.lib.OdooQuareVan.Dao;

internal static class OdooOperatorExtent
{
	/// <summary>
	/// Convert operator element as string
	/// </summary>
	/// <param name="operator">Operator</param>
	/// <returns>Operator as string</returns>
	/// <exception cref="NotImplementedException"></exception>
	public static string XmlRpcValue(this OdooOperator @operator)
	{
		switch (@operator)
		{
			case OdooOperator.EQUAL:
				return "=";
			case OdooOperator.NOTEQUAL:
				return "<>";
			case OdooOperator.SUP:
				return ">";
			case OdooOperator.SUPOREQUAL:
				return ">=";
			case OdooOperator.INF:
				return "<";
			case OdooOperator.INFOREQUAL:
				return "<=";
            // LIKE and LIKENOCASE map to the =like and =ilike forms, which use the pattern as
            // given, so the caller supplies any % wildcards.
            case OdooOperator.LIKE:
                return "=like";
			case OdooOperator.LIKENOCASE:
				return "=ilike";
			case OdooOperator.NOTLIKE:
				return "not like";
			case OdooOperator.NOTLIKENOCASE:
				return "not ilike";
			case OdooOperator.IN:
				return "in";
			case OdooOperator.NOTIN:
				return "not in";
			// Any enum value not listed above throws NotImplementedException.
			default:
				throw new NotImplementedException();
		}
	}
}
