// Stand-in for the maker's shared translation library's LangConfigHandler (global): the config
// store's handle of the translation config (com.torvinex.sharedlang.LangConfig), read from the
// baked config/LangConfig until the CMS gives a newer one.
using com.torvinex.sharedlang;
using raksha;

public class LangConfigHandler : ConfigHandle<LangConfig>
{
	static LangConfigHandler instance;

	public LangConfigHandler(RakshaRoot root, RakshaRoot bakedRoot)
		: base(root, bakedRoot)
	{
	}

	/// <summary>The handle, made on first use with the store's default root.</summary>
	public static LangConfigHandler Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LangConfigHandler(RakshaItem.DefaultRoot, new RakshaRoot());
			}
			return instance;
		}
	}

	public override string GetBakedResourcePath()
	{
		return "config/" + Name;
	}
}
