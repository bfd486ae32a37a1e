/*
 * Reads and writes server records over XML-RPC using two proxies. One proxy calls authenticate on
 * the common endpoint and keeps the returned user id; the other runs execute_kw calls
 * (search_read, create, write, unlink, fields_get) on the object endpoint. Each public operation
 * first awaits Authenticate, then gets the model name and field list of T from OdooEntityHelper.
 * Read results are mapped to entities and stored in the shared OdooDataContext. When Includes is
 * set, related properties are filled by a child DAO that shares the same context and walks the
 * sub-inclusions recursively.
 */
using com.evrivo.lib.OdooQuareVan.Helpers;
using com.evrivo.lib.OdooQuareVan.Models.Config;
using com.evrivo.lib.OdooQuareVan.Models.Entities;
using com.evrivo.lib.OdooQuareVan.Models.Exceptions;
using Horizon.XmlRpc.Client;
using System.Reflection;

namespace com.evrivo.lib.OdooQuareVan.Dao;

internal class GenericOdooEntityDao : IOdooEntityDao
{
	/// <summary>
	/// When true, GetById answers only from Context and returns default on a miss instead of
	/// querying the server; IncludeSubElements sets it from each include's CacheOnly flag.
	/// </summary>
	public bool CacheOnly { get; set; }
	/// <summary>
	/// Property paths to load after each read; null or empty skips the inclusion pass in
	/// GetRequest.
	/// </summary>
	public IEnumerable<OdooDataInclude>? Includes { get; set; }
	/// <summary>
	/// Child DAOs created in IncludeSubElements are given this same instance, so a whole include
	/// tree reads from and fills one cache.
	/// </summary>
	public OdooDataContext Context { get; set; } = new OdooDataContext();

	/// <summary>
	/// Both proxies share one interface but point at different endpoints: this one is used only for
	/// authenticate, _objectProxy for every execute_kw call.
	/// </summary>
	private IOdooXmlRpcServiceProxy _commonProxy;
	private IOdooXmlRpcServiceProxy _objectProxy;

	/// <summary>
	/// User id returned by authenticate; null until the first successful Authenticate, after which
	/// authentication is skipped.
	/// </summary>
	private int? _uuid;
	private OdooXmlRpcConfig _config;


	/// <summary>
	/// Builds both proxies from the config and attaches the same client certificates to each; no
	/// network call happens until the first operation authenticates.
	/// </summary>
	public GenericOdooEntityDao(OdooXmlRpcConfig odooXmlRpcConfig)
	{
		_config = odooXmlRpcConfig;

		_commonProxy = XmlRpcProxyGen.Create<IOdooXmlRpcServiceProxy>();
		_commonProxy.Url = _config.OdooXmlRpcCommonUrl;
		_commonProxy.ClientCertificates.AddRange(_config.Certificates);

		_objectProxy = XmlRpcProxyGen.Create<IOdooXmlRpcServiceProxy>();
		_objectProxy.Url = _config.OdooXmlRpcObjectUrl;
		_objectProxy.ClientCertificates.AddRange(_config.Certificates);
	}

	private bool IsAuthenticated()
	{
		return this._uuid.HasValue;
	}

	/// <summary>
	/// If the server rejects the credentials with an XmlRpcFaultException, its fault string is
	/// rethrown as OdooApiException and _uuid stays null, so the next call tries again.
	/// </summary>
	private async Task Authenticate()
	{
		if (this.IsAuthenticated())
			return;

        try
        {
            // The synchronous proxy call runs in a cold task started explicitly, so callers can
            // await it; awaiting rethrows the original exception, which the catch below then sees.
            Task t = new Task(() =>
            {
                this._uuid = _commonProxy.Authenticate(
                    this._config.Database,
                    this._config.Username,
                    this._config.ApiKey,
                    "");
            });
            t.Start();
            await t;
        }
        catch (Horizon.XmlRpc.Core.XmlRpcFaultException ex)
        {
            throw new OdooApiException(ex.FaultString);
        }
    }


	/// <summary>
	/// Runs search_read with the given domain and maps each returned struct to T. conditions is the
	/// domain list, e.g. { new object[] { "id", "=", 5 } }; it is wrapped once more because
	/// search_read takes the domain as its first positional argument. Results go into Context
	/// before includes are resolved, so entities reached again through relations are found in the
	/// cache.
	/// </summary>
	public async Task<IEnumerable<T>> GetRequest<T>(object[] conditions) where T : IOdooEntity, new()
	{
		await this.Authenticate();

		var modelname = OdooEntityHelper.GetModelName<T>();
		var fields = OdooEntityHelper.GetFieldNames<T>();

		Task<object[]> taskObjetResult = new Task<object[]>(() =>
		{
			// fields limits the returned columns to the mapped properties of T, and lang sets the
			// language used for translated values.
			var result = _objectProxy.ExecuteKw(
				_config.Database,
				_uuid ?? throw new UnauthorizedAccessException(),
				_config.ApiKey, modelname, "search_read",
				new object[] { conditions },
				new XmlRpcStruct()
				{
					["fields"] = fields,
					["context"] = new XmlRpcStruct()
					{
						["lang"] = _config.Language
					}
				}) as object[];
			// A null or non-array reply becomes an empty result rather than an error.
			return result ?? new object[0];
		});
		taskObjetResult.Start();
		var objResult = await taskObjetResult;

		// Each row is cast to XmlRpcStruct; any other element type throws here.
		var elements = objResult.Select(o => (XmlRpcStruct)o).ToArray();
		var mappedResult = OdooEntityHelper.FromXmlRpcStructArray<T>(elements);
		Context.Add(mappedResult);

		// Inclusions
		if (Includes != null && Includes.Any())
		{
			// Includes are resolved one entity at a time, sequentially, and each can trigger
			// further server reads.
			foreach (var obj in mappedResult)
				await IncludeSubElements(obj);
		}

		return mappedResult;
	}

	/// <summary>
	/// For each include, finds the named property on T and loads the related entities through a new
	/// child DAO. The child shares this Context and takes the include's sub-inclusions and
	/// CacheOnly flag. A Many2One property is filled from the int id held in the property named by
	/// its attribute; a One2Many property is filled from the id list held in its named property.
	/// </summary>
	private async Task IncludeSubElements<T>(T element) where T : IOdooEntity, new()
	{
		var inclusions = this.Includes;
		var type = typeof(T);
		var dao = new GenericOdooEntityDao(_config);
		foreach (var include in inclusions ?? new OdooDataInclude[0])
		{
			// Include names must match a public property of T exactly.
			var property = type.GetProperty(include.PropertyName);

			var m2oAttribute = property!.GetCustomAttribute<Many2OnePropertyAttribute>();
			if (m2oAttribute != null)
			{
				// The referenced id property is unboxed directly to int, so it must hold an int.
				var id = (int)type.GetProperty(m2oAttribute.Name).GetValue(element);
				dao.Includes = include.SubInclusions;
				dao.Context = this.Context;
				dao.CacheOnly = include.CacheOnly;
				// GetByIdTyped dispatches to GetById for the property's runtime type, so a cached
				// entity is reused and its own includes are resolved by the child DAO.
				var m2oObjetResult = await dao.GetByIdTyped(id, property.PropertyType);
				property.SetValue(element, m2oObjetResult);
			}

			var o2mAttribute = property!.GetCustomAttribute<One2ManyPropertyAttribute>();
			if (o2mAttribute != null)
			{
				var ids = (IEnumerable<int>)type.GetProperty(o2mAttribute.Name).GetValue(element);
				dao.Includes = include.SubInclusions;
				dao.Context = this.Context;
				dao.CacheOnly = include.CacheOnly;
				// For a property of type List<X>, GenericTypeArguments[0] is X, the entity type
				// that GetByIds loads.
				var o2mObjetResult = await dao.GetByIdsTyped(ids, property.PropertyType.GenericTypeArguments[0]);
				property.SetValue(element, o2mObjetResult);
			}
		}
	}

	/// <summary>
	/// Calls the generic GetByIds through reflection because the entity type is known only at
	/// runtime, then reads the task's Result after awaiting it, so reading it does not block.
	/// </summary>
	private async Task<object?> GetByIdsTyped(IEnumerable<int> ids, Type type)
	{
		var method = GetType().GetMethod("GetByIds").MakeGenericMethod(type);
		var invokeTask = method.Invoke(this, new object? []{ ids }) as Task;

		var invokeTaskType = invokeTask.GetType();
		// Result is looked up on the runtime task type, which is the closed Task<IEnumerable<X>>
		// even though the variable is typed as Task.
		var resultProperty = invokeTaskType.GetProperty("Result");

		await invokeTask;
		return resultProperty.GetValue(invokeTask);
	}

	/// <summary>
	/// The domain term { true, "=", true } is always true, so the search itself adds no filter.
	/// </summary>
	public async Task<IEnumerable<T>> GetAll<T>() where T : IOdooEntity, new()
	{
		var conditions = new object[]
		{
			new object[] { true, "=", true }
		};
		return await GetRequest<T>(conditions);
	}

	/// <summary>
	/// Public counterpart of GetByIdsTyped for a single id; id is passed to GetById&lt;T&gt;(int)
	/// through Invoke and must be a boxed int.
	/// </summary>
	public async Task<object?> GetByIdTyped(object? id, Type type)
	{
		var method = GetType().GetMethod("GetById").MakeGenericMethod(type);
		var invokeTask = method.Invoke(this, new object?[]{ id }) as Task;

		var invokeTaskType = invokeTask.GetType();
		var resultProperty = invokeTaskType.GetProperty("Result");

		await invokeTask;
		return resultProperty.GetValue(invokeTask);
	}

	/// <summary>
	/// Checks the shared Context first; a cached entity still gets its includes resolved, because
	/// it may have been cached without them. With CacheOnly set, a miss returns default without any
	/// server call. Otherwise it reads a single-id domain and returns the first match, or default
	/// if none.
	/// </summary>
	public async Task<T?> GetById<T>(int id) where T : IOdooEntity, new()
	{
		// Try return from context if already exists
		var localData = Context.GetById<T>(id);
		if (localData != null)
		{
            await IncludeSubElements(localData);
            return localData;
		}

		if (CacheOnly)
			return default(T);

		var conditions = new object[]
		{
			new object[] { "id", "=", id }
		};

		return (await GetRequest<T>(conditions)).FirstOrDefault();
	}

	/// <summary>
	/// Loads ids one after another through GetById, so cached ids cost no request and each uncached
	/// id costs one search_read. Ids that are not found are dropped, a null ids gives an empty
	/// list, and the result keeps the order of ids.
	/// </summary>
	public async Task<IEnumerable<T>> GetByIds<T>(IEnumerable<int>? ids) where T : IOdooEntity, new()
	{
		var result = new List<T>();
		if (ids != null)
			foreach (var id in ids)
			{
				var obj = await GetById<T>(id);
				if (obj != null) result.Add(obj);
			}

		return result;
	}

	/// <summary>
	/// Each condition becomes one three-element domain term; search_read combines the listed terms
	/// with AND.
	/// </summary>
	public async Task<IEnumerable<T>> GetByConditon<T>(params OdooCondition<T>[] conditions) where T : IOdooEntity, new()
	{
		var odooConditions = conditions.Select(c => c.ToXmlRpcCondition()).ToArray();
		return await GetRequest<T>(odooConditions);
	}

	/// <summary>
	/// Creates a record from element, sending only insertedFields through ToXmlRpcStruct, then
	/// reads it back with GetById so the returned entity reflects the server state and is stored in
	/// Context.
	/// </summary>
	public async Task<T> Add<T>(T element, params string[] insertedFields) where T : IOdooEntity, new()
	{
		await this.Authenticate();

		var modelname = OdooEntityHelper.GetModelName<T>();
		var fields = OdooEntityHelper.GetFieldNames<T>();

		try
		{
			Task<int?> taskObjetResult = new Task<int?>(() =>
			{
				var result = _objectProxy.ExecuteKw(
					this._config.Database,
					this._uuid ?? throw new UnauthorizedAccessException(),
					this._config.ApiKey, modelname, "create",
					new object[]
					{
					OdooEntityHelper.ToXmlRpcStruct(element, false, insertedFields)
					}) as int?;
				return result;
			});
			taskObjetResult.Start();

			// create replies with the new id; any reply that is not an int makes the as-cast null
			// and throws OdooEntityException.
			var newId = (await taskObjetResult) ?? throw new OdooEntityException("Creation bug");

			return (await this.GetById<T>(newId))!;
		}
		catch (Horizon.XmlRpc.Core.XmlRpcFaultException ex)
		{
			throw new OdooApiException(ex.FaultString);
		}
	}

	/// <summary>
	/// Same create call as Add, but returns the new id without reading the record back, so nothing
	/// is added to Context.
	/// </summary>
	public async Task<int> AddWithoutGet<T>(T element, params string[] insertedFields) where T : IOdooEntity, new()
	{
		await this.Authenticate();

		var modelname = OdooEntityHelper.GetModelName<T>();
		var fields = OdooEntityHelper.GetFieldNames<T>();

		try
		{			
			Task<int?> taskObjetResult = new Task<int?>(() =>
			{
				var result = _objectProxy.ExecuteKw(
					this._config.Database,
					this._uuid ?? throw new UnauthorizedAccessException(),
					this._config.ApiKey, modelname, "create",
					new object[]
					{
					OdooEntityHelper.ToXmlRpcStruct(element, false, insertedFields)
					}) as int?;
				return result;
			});
			taskObjetResult.Start();

			var newId = (await taskObjetResult) ?? throw new OdooEntityException("Creation bug");

			return newId;
		}
		catch (Horizon.XmlRpc.Core.XmlRpcFaultException ex)
		{
			throw new OdooApiException(ex.FaultString);
		}
	}

	/// <summary>
	/// Writes the listed fields of element to the record with element.Id. A false reply from write
	/// throws OdooEntityException, so any value returned is true.
	/// </summary>
	public async Task<bool> Update<T>(T element, params string[] updatedFields) where T : IOdooEntity, new()
	{
		await this.Authenticate();

		var modelname = OdooEntityHelper.GetModelName<T>();
		var fields = OdooEntityHelper.GetFieldNames<T>();

		try
		{
			Task<bool> taskObjetResult = new Task<bool>(() =>
			{
				// The cast throws if the server replies with anything other than a boolean.
				var result = (bool)_objectProxy.ExecuteKw(
					this._config.Database,
					this._uuid ?? throw new UnauthorizedAccessException(),
					this._config.ApiKey, modelname, "write",
					new object[]
					{
						new object[] { element.Id },
						OdooEntityHelper.ToXmlRpcStruct(element, false, updatedFields)
					});
				return result;
			});
			taskObjetResult.Start();

			var result = (await taskObjetResult);
			if (result == false)
				throw new OdooEntityException("Update bug");
			return result;
		}
		catch (Horizon.XmlRpc.Core.XmlRpcFaultException ex)
		{
			throw new OdooApiException(ex.FaultString);
		}
	}

	/// <summary>
	/// Unlinks the record with the given id and ignores the server reply; any cached copy in
	/// Context is left in place.
	/// </summary>
	public async Task Delete<T>(int id) where T : IOdooEntity, new()
	{
		await this.Authenticate();

		var modelname = OdooEntityHelper.GetModelName<T>();
		var fields = OdooEntityHelper.GetFieldNames<T>();

		try
		{
			Task<object> taskObjetResult = new Task<object>(() =>
			{
				return _objectProxy.ExecuteKw(
					_config.Database,
					this._uuid ?? throw new UnauthorizedAccessException(),
					this._config.ApiKey, modelname, "unlink",
					new object[]
						{
							new object[] { id },
						});
			});
			taskObjetResult.Start();
			await taskObjetResult;
		}
		catch (Horizon.XmlRpc.Core.XmlRpcFaultException ex)
		{
			throw new OdooApiException(ex.FaultString);
		}
	}

	/// <summary>
	/// Returns rows as dictionaries. The first entry maps each kept field name to its type; each
	/// following entry is one search_read record. A field is kept only when it is stored and its
	/// type is not in IgnoredTypes. Unlike the other reads, fields_get here runs synchronously on
	/// the calling thread.
	/// </summary>
	public async Task<List<Dictionary<string, object>>> GetAllFieldsByCondition<T>(
		object[] conditions,
		params string[] IgnoredTypes)
		where T : IOdooEntity, new()
	{
		await Authenticate();
		var modelname = OdooEntityHelper.GetModelName<T>();
		var getFieldsResult = (XmlRpcStruct)_objectProxy.ExecuteKw(
			_config.Database,
			this._uuid ?? throw new UnauthorizedAccessException(),
			this._config.ApiKey,
			modelname,
			"fields_get",
			new object[0],
			new XmlRpcStruct
			{
				["attributes"] = new[] { "string", "store", "type", "readonly" },
			});

		var fieldNames = new List<string>();
		var headers = new Dictionary<string, object>();
		List<Dictionary<string, object>> results = new List<Dictionary<string, object>>();
		results.Add(headers);
		foreach (var key in getFieldsResult.Keys)
		{
			// Each fields_get entry is a struct holding the requested attributes; readonly and
			// store are unboxed to bool.
			var type = ((XmlRpcStruct)getFieldsResult[key])["type"];
			var noModify = (bool)((XmlRpcStruct)getFieldsResult[key])["readonly"];
			var isStored = (bool)((XmlRpcStruct)getFieldsResult[key])["store"];
			noModify = false;
			if ((IgnoredTypes.Contains<object>(type) || noModify)) continue;
			if (!isStored) continue;

			// The header row and the requested field list are built from the same kept keys, so
			// each row's columns match the headers.
			headers[(string)key] = type;
			fieldNames.Add((string)key);
		}

		var fields= fieldNames.ToArray();

		Task<object[]> taskObjetResult = new Task<object[]>(() =>
		{
			var result = _objectProxy.ExecuteKw(
				_config.Database,
				_uuid ?? throw new UnauthorizedAccessException(),
				_config.ApiKey, modelname, "search_read",
				new object[] { conditions },
				new XmlRpcStruct()
				{
					["fields"] = fields,
					["context"] = new XmlRpcStruct()
					{
						["lang"] = _config.Language
					}
				}) as object[];

			return result ?? new object[0];
		});
		taskObjetResult.Start();
		var objResult = await taskObjetResult;

		var structResults = objResult.Select(o => (XmlRpcStruct)o).ToArray();
		foreach (var xmlRpcStruct in structResults)
		{
			// Each row copies every key the server returned, as is.
			Dictionary<string, object> newRow = new Dictionary<string, object>();
			foreach (var key in xmlRpcStruct.Keys)
			{
				newRow[(string)key] = xmlRpcStruct[(string)key];
			}
			results.Add(newRow);
		}

		return results;
	}
}
