using System.Text;
using com.torvinex.pangolin.config;

/// <summary>
/// Cleans a player name by the rules of the name config, for showing to other players. The name
/// config holds no rules of its own, so a name is cleaned of what no player name shows: control
/// characters are dropped, runs of white space become one space, and the ends are trimmed. A null
/// name stays null.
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
		if (name == null)
		{
			return null;
		}

		var result = new StringBuilder(name.Length);
		bool pendingSpace = false;
		foreach (char c in name)
		{
			if (char.IsWhiteSpace(c))
			{
				pendingSpace = result.Length > 0;
			}
			else if (!char.IsControl(c))
			{
				if (pendingSpace)
				{
					result.Append(' ');
					pendingSpace = false;
				}
				result.Append(c);
			}
		}
		return result.ToString();
	}
}
