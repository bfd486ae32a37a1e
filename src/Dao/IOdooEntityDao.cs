/*
 * Declares generic data access for types that implement IOdooEntity and have a parameterless
 * constructor, so an implementation can create instances itself. Includes and Context are settable
 * properties on the object rather than call arguments, so each query sees whatever they hold at
 * that moment. Add returns the entity, AddWithoutGet an int, and Update a bool.
 */
using com.evrivo.lib.OdooQuareVan.Models.Entities;

namespace com.evrivo.lib.OdooQuareVan.Dao
{
    internal interface IOdooEntityDao
    {
        IEnumerable<OdooDataInclude> Includes { get; set; }
        OdooDataContext Context { get; set; }
        Task<IEnumerable<T>> GetAll<T>() where T : IOdooEntity, new();
        Task<T> GetById<T>(int id) where T : IOdooEntity, new();
        Task<IEnumerable<T>> GetByConditon<T>(params OdooCondition<T>[] conditions) where T : IOdooEntity, new();
        Task<T> Add<T>(T element, params string[] insertedFields) where T : IOdooEntity, new();
        Task<int> AddWithoutGet<T>(T element, params string[] insertedFields) where T : IOdooEntity, new();
        Task<bool> Update<T>(T element, params string[] updatedFields) where T : IOdooEntity, new();
        Task Delete<T>(int id) where T : IOdooEntity, new();
        /// <summary>
        /// Unlike GetByConditon, this takes untyped object[] conditions and returns rows as
        /// string-keyed dictionaries instead of typed entities.
        /// </summary>
        Task<List<Dictionary<string, object>>> GetAllFieldsByCondition<T>(object[] conditions, params string[] IgnoredTypes) where T : IOdooEntity, new();
    }
}
