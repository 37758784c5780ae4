// Stand-in for the maker's shared library SARandom (global): a random number source that repeats
// for the same seed.
public class SARandom
{
	readonly System.Random random;

	public SARandom(int seed)
	{
		this.random = new System.Random(seed);
	}
}
