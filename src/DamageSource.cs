/// <summary>
/// Pair of strings giving a damage source's type and id, returned by collidables.
/// </summary>
public struct DamageSource {
    public string type;
    public string id;
}
