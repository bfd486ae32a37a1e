/*
 * Converts between entity objects and the XmlRpcStruct records exchanged with Odoo by reflecting
 * over properties marked with ModelFieldAttribute. Each attribute's Name is the Odoo field key,
 * and its Type marks many2one joins. ToXmlRpcStruct builds outgoing payloads. GetModelName and
 * GetFieldNames supply the model and field list for a query. FromXmlRpcStructArray and
 * FromXmlRpcStruct turn returned records back into entities.
 */
using com.evrivo.lib.OdooQuareVan.Models.Entities;
using com.evrivo.lib.OdooQuareVan.Models.Exceptions;
using Horizon.XmlRpc.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace com.evrivo.lib.OdooQuareVan.Helpers
{
    internal static class OdooEntityHelper
    {
        /// <summary>
        /// includesFields filters by C# property name, not by Odoo field name, and an empty list
        /// keeps every mapped property. Null values are sent as false, the value Odoo uses for an
        /// empty field, since XML-RPC has no standard null.
        /// </summary>
        public static XmlRpcStruct ToXmlRpcStruct(this IOdooEntity odooEntity, bool includeId = true, params string?[] includesFields)
        {
            var xmlRpcStruct = new XmlRpcStruct();

            foreach (var propInfo in odooEntity.GetType().GetProperties().Where(p => p.GetCustomAttribute<ModelFieldAttribute>() != null && (!includesFields.Any() || includesFields.Contains(p.Name))))
            {
                ModelFieldAttribute fieldAttribute = propInfo.GetCustomAttribute<ModelFieldAttribute>();


                // Dates go out as text in the pattern below, and a null date is sent as false like
                // any other null.
                if(propInfo.PropertyType == typeof(DateTime?) || propInfo.PropertyType == typeof(DateTime))
                {
                    DateTime? date = propInfo.GetValue(odooEntity) as DateTime?;
                    object datevalue = date.HasValue? date.Value.ToString("yyyy-MM-dd HH:mm:ss") : null;
                    xmlRpcStruct[fieldAttribute.Name] = datevalue ?? (object)false;
                }
                else
                {
                    xmlRpcStruct[fieldAttribute.Name] = propInfo.GetValue(odooEntity) ?? (object)false;
                }
               
            }

            // With includeId false, the "id" key is dropped from the payload after all mapped
            // properties have been copied.
            if (!includeId)
            {
                xmlRpcStruct.Remove("id");
            }

            return xmlRpcStruct;
        }

        /// <summary>
        /// Looks up ModelNameAttribute, including inherited attributes, and throws
        /// OdooEntityException when the type has none.
        /// </summary>
        public static string GetModelName<T>() where T : IOdooEntity
        {
            Type type = typeof(T);

            ModelNameAttribute modelNameAttribute = type.GetCustomAttribute<ModelNameAttribute>(true);

            if (modelNameAttribute == null)
            {
                throw new OdooEntityException("ModelNameAttribute is not set for " + type.FullName);
            }

            return modelNameAttribute.Name;
        }

        /// <summary>
        /// Returns the Odoo names of all mapped properties. Throws OdooEntityException when no
        /// property is mapped.
        /// </summary>
        public static string[] GetFieldNames<T>() where T : IOdooEntity
        {
            Type type = typeof(T);

            IEnumerable<ModelFieldAttribute?> modelFieldAttributes = type.GetProperties().Select(p => p.GetCustomAttribute<ModelFieldAttribute>()).Where(p=>p != null);

            if (!modelFieldAttributes.Any())
            {
                throw new OdooEntityException("ModelFieldAttribute is not set for " + type.FullName);
            }

            return modelFieldAttributes.Select(p => p.Name).ToArray();
        }

        /// <summary>
        /// Builds one new T per struct and copies each mapped value that fits its property. ToList
        /// runs the conversion at once instead of deferring it.
        /// </summary>
        public static IEnumerable<T> FromXmlRpcStructArray<T>(XmlRpcStruct[] xmlRpcStructs) where T : IOdooEntity, new()
        {
            Type type = typeof(T);

            var fieldAttributes = type.GetProperties().Select(p =>
            {
                return new KeyValuePair<ModelFieldAttribute, PropertyInfo>(p.GetCustomAttribute<ModelFieldAttribute>(true), p);
            }).Where(p => p.Key != null);

              


            return xmlRpcStructs.Select(x =>
            {
                T t = new T();

                foreach (var fieldAttribute in fieldAttributes)
                {
                    // Null values are skipped, which leaves the property at its constructed
                    // default.
                    var value = x[fieldAttribute.Key.Name];
                    if(value != null)
                    {
                        // A join arrives as an array, and only its first element is kept: for
                        // example, [7, name] gives 7. Any other shape, such as false for an empty
                        // link, is skipped.
                        if(fieldAttribute.Key.Type == EOdooFielType.JOIN)
                        {
                            if(typeof(object[])!= value.GetType())
                            {
                                continue;
                            }

                            value = ((object[])value).FirstOrDefault();
                            if(value == null)
                            {
                                continue;
                            }
                        }

                        // Date strings are parsed with DateTime.TryParse under the current
                        // culture, and a string that fails to parse leaves the property unset.
                        if (fieldAttribute.Value.PropertyType == typeof(DateTime) || fieldAttribute.Value.PropertyType == typeof(DateTime?) )
                        {
                            if(value is string)
                            {
                                if(!DateTime.TryParse((string)value,out var d))
                                {
                                    continue;
                                }

                                value = d;
                            }
                            
                        }

                            // Assignment happens only when the value's runtime type fits the
                            // property. For example, false received for a string property leaves
                            // it null instead of throwing.
                            if (fieldAttribute.Value.PropertyType.IsInstanceOfType(value))
                        {
                            fieldAttribute.Value.SetValue(t, value);
                        }
                    }

                }

                return t;
            }).ToList();
        }


        /// <summary>
        /// Single-record variant that returns object. A join becomes the first element of a
        /// non-empty array, or null otherwise. Dates are not parsed here. Any SetValue that throws,
        /// such as on a type mismatch, is ignored, so the property keeps its default.
        /// </summary>
        public static object FromXmlRpcStruct<T>(XmlRpcStruct xmlRpcStruct) where T : IOdooEntity, new()
        {
            Type type = typeof(T);

            var fieldAttributes = type.GetProperties().Select(p =>
            {
                return new KeyValuePair<ModelFieldAttribute, PropertyInfo>(p.GetCustomAttribute<ModelFieldAttribute>(true), p);
            }).Where(p => p.Key != null);

            T t = new T();

            foreach (var fieldAttribute in fieldAttributes)
            {
                var value = xmlRpcStruct[fieldAttribute.Key.Name];

                if(fieldAttribute.Key.Type == EOdooFielType.JOIN)
                {
                    value = value is object[] values && values.Length > 0 ? values[0] : null;
                }

                try
                {
                    fieldAttribute.Value.SetValue(t, value);
                }catch(Exception)
                {
                }
            }

            return t; 
        }


        private static object? FromXmlRpcStruct(XmlRpcStruct value, Type type)
        {

            // Resolves the generic FromXmlRpcStruct<T> by its single XmlRpcStruct parameter and
            // closes it over a Type known only at run time.
            var methodInfo = typeof(OdooEntityHelper).GetMethod("FromXmlRpcStruct", new Type[] { typeof(XmlRpcStruct) });
            return methodInfo.MakeGenericMethod(type).Invoke(null, new object?[] { value });
        }

    }
}
