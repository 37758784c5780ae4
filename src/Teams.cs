/// <summary>
/// Team sides; Hero is an alias of Friendly, so both equal 0.
/// </summary>
public enum Teams
{
    Friendly = 0,
    Enemy = 1,
    Hero = Friendly,
}
