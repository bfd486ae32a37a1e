/*
 * Enum distinguishing plain VALUE fields from JOIN fields.
 */
namespace com.evrivo.lib.OdooQuareVan;

internal enum EOdooFielType
{
	VALUE,
	JOIN
}
