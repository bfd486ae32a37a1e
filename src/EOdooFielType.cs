using com.evrivo.lib.OdooQuareVan.Dao;
using com.evrivo.lib.OdooQuareVan.Models.Entities;
using Horizon.XmlRpc.Core;

namespace com.evrivo.lib.OdooQuareVan;

internal enum EOdooFielType
{
	VALUE,
	JOIN
}
