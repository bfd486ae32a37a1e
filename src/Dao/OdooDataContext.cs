/*
 * Caches loaded entities by CLR type, with one HashSet per type held in a concurrent dictionary.
 * DAOs add every read result here and look entities up by Id before asking the server.
 */
using System.Collections.Concurrent;
using com.evrivo.lib.OdooQuareVan.Models.Entities;

namespace com.evrivo.lib.OdooQuareVan.Dao;

public class OdooDataContext
{
    ConcurrentDictionary<Type, object> _data = new ConcurrentDictionary<Type, object>();

    /// <summary>
    /// Creates and registers an empty set the first time a type is requested, so callers never get
    /// null.
    /// </summary>
    public HashSet<T> GetData<T>() where T : IOdooEntity
    {
        if (!_data.TryGetValue(typeof(T), out var data))
        {
            data = new HashSet<T>();
            _data[typeof(T)] = data;
        }

        return (HashSet<T>)data;
    }

    internal void Add<T>(IEnumerable<T> mappedResult) where T : IOdooEntity, new()
    {
        foreach (var obj in mappedResult)
            this.GetData<T>().Add(obj);
    }

    internal T? GetById<T>(int id) where T : IOdooEntity, new()
    {
        // Scans the whole set and returns default when no entity has that Id.
        return this.GetData<T>().FirstOrDefault(x => x.Id == id);
    }
}
