/// <summary>
/// Enumerates four operation kinds: Add, Red, Mul and Div.
/// </summary>
public enum OperationType
{
  Add,
  Red,
  Mul,
  Div,   

}
