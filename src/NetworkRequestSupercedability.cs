/// <summary>
/// Relation of a network request to earlier ones; NewerShouldBeDiscarded implicitly equals 3.
/// </summary>
public enum NetworkRequestSupercedability
{
    DoesNotSupercede = 0,
    Supercedes = 1,
    CannotGoFurtherBack = 2,
    NewerShouldBeDiscarded,
}
