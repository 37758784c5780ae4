/// <summary>
/// Marks an operation as Real (0) or Fake (1).
/// </summary>
public enum OpTypes
{
    Real = 0,
    Fake = 1,
}
