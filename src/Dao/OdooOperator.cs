/*
 * Condition operators: equality, ordering, pattern matches with case variants, and set membership.
 */
namespace com.evrivo.lib.OdooQuareVan.Dao
{
    public enum OdooOperator
    {
        EQUAL,
        NOTEQUAL,
        SUP,
        SUPOREQUAL,
        INF,
        INFOREQUAL,
        LIKE,
        LIKENOCASE,
        NOTLIKE,
        NOTLIKENOCASE,
        IN,
        NOTIN
    }
}
