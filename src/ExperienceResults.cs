/// <summary>
/// The results panel of the experience the race earned.
/// </summary>
public class ExperienceResults : BaseResults
{
}
