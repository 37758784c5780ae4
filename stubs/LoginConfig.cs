// Stand-in for the maker's login library's LoginConfig (global): an environment's login server:
// its name, host, port and whether it uses SSL.
public class LoginConfig
{
	public string environment;
	public string host;
	public int port;
	public bool useSsl;

	/// <summary>The end point of this config's host, port and SSL setting.</summary>
	public EndPointConfig endPoint
	{
		get { return new EndPointConfig { host = this.host, port = this.port, useSsl = this.useSsl }; }
	}
}
