/// <summary>
/// Holds a product, location and unit-of-measure id with a quantity.
/// </summary>
public class StockData
{
  public int ProductId { get; set; }
  public int LocationId { get; set; }
  public int UomId { get; set; }
  public double Quantity { get; set; }
}
