// Stand-in for the maker's social platform library's ApeSocial (global): makes and holds the
// one social platform of the app.
using TorviNex.ApeSocial;

public static class ApeSocial
{
	/// <summary>The platform made by Create; null before.</summary>
	public static IApeSocial Platform { get; private set; }

	public static bool IsCreated
	{
		get { return Platform != null; }
	}

	/// <summary>Makes a platform of type T and holds it as the Platform.</summary>
	public static T Create<T>(object options) where T : IApeSocial, new()
	{
		T platform = new T();
		Platform = platform;
		return platform;
	}
}
