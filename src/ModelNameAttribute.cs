/*
 * Defines an attribute that carries one settable name string as metadata.
 */
namespace com.evrivo.lib.OdooQuareVan;

using System;

internal class ModelNameAttribute : Attribute
{
  public string Name { get; set; }

  public ModelNameAttribute(string name)
  {
    Name = name;
  }
}
