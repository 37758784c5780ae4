/// <summary>
/// Reports which Teams side, Friendly or Enemy, an object belongs to.
/// </summary>
public interface ITeamMember
{
    Teams Team { get; }

}
