/// <summary>
/// The results panel of the race's score.
/// </summary>
public class ScoreResults : BaseResults
{
}
