// Stand-in for the maker's login library's EndPointConfig (global): where a server listens.
public class EndPointConfig
{
	public string host;
	public int port;
	public bool useSsl;
}
