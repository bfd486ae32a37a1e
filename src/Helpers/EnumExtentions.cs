/*
 * Reads attributes placed on enum members. GetOdooFieldValue returns the ModelFieldAttribute name
 * of a member, or the member's own name when it has no such attribute.
 */
using System;
using System.Reflection;

namespace com.evrivo.lib.OdooQuareVan.Helpers
{
    public static class EnumExtentions
    {
        public static T GetAttribute<T>(this Enum @enum) where T : Attribute
        {
            Type type = @enum.GetType();
            // Enum.GetName gives the member's field name, and the attribute is read from that
            // field.
            return type.GetField(Enum.GetName(type, @enum)).GetCustomAttribute<T>() ;
        }

        public static string GetOdooFieldValue(this Enum @enum)
        {
            ModelFieldAttribute modelFieldAttribute =@enum.GetAttribute<ModelFieldAttribute>();

            return modelFieldAttribute?.Name ?? @enum.ToString();
        }
    }
}
