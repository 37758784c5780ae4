// Stand-in for the maker's login library's IEndPointProvider (global): the server end point of
// each environment and the default one.
using System.Collections.Generic;

public interface IEndPointProvider
{
	EndPointConfig DefaultEndPoint { get; }

	Dictionary<string, EndPointConfig> EnvironmentEndPoints { get; }
}
