/*
 * Defines attributes that attach a name string to code elements as metadata read through
 * reflection; the field attribute also carries a type that defaults to VALUE.
 */
namespace com.evrivo.lib.OdooQuareVan;

using System;

internal class ModelFieldAttribute : Attribute
{
  public EOdooFielType Type { get; }
  public string Name { get; set; }

  /// <summary>
  /// Type has no setter and is fixed here, while Name can still be changed after construction.
  /// </summary>
  public ModelFieldAttribute(string name, EOdooFielType type = EOdooFielType.VALUE)
  {
    Name = name;
    Type = type;
  }
}

internal class Many2OnePropertyAttribute : Attribute
{
  public string Name { get; set; }

  public Many2OnePropertyAttribute(string name)
  {
    Name = name;
  }
}

internal class One2ManyPropertyAttribute : Attribute
{
  public string Name { get; set; }

  public One2ManyPropertyAttribute(string name)
  {
    Name = name;
  }
}
