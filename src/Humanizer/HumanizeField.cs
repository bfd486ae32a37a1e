using com.evrivo.lib.OdooQuareVan.Dao;
using com.evrivo.lib.OdooQuareVan.Models.Entities;
using com.evrivo.lib.OdooQuareVan.Query;
using Horizon.XmlRpc.Core;

namespace com.evrivo.lib.OdooQuareVan;

internal enum EOdooFielType
{
	VALUE,
	JOIN
}
