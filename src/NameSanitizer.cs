using com.torvinex.pangolin.config;

/// <summary>
/// Cleans a player name by the rules of the name config, for showing to other players.
/// </summary>
public class NameSanitizer
{
	private readonly NameConfig config;

	public NameSanitizer(NameConfig config)
	{
		this.config = config;
	}

	public string Sanitize(string name)
	{
		throw new System.NotImplementedException();
	}
}
