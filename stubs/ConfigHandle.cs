// Stand-in for the maker's config store's ConfigHandle (global): one named config, kept in a
// store root, with the version of the data it holds; ConfigHandle<T> holds the data itself.
using System;
using Newtonsoft.Json.Linq;
using raksha;

public abstract class ConfigHandle
{
	protected readonly RakshaRoot root;
	protected readonly RakshaRoot bakedRoot;

	protected ConfigHandle(RakshaRoot root, RakshaRoot bakedRoot)
	{
		this.root = root;
		this.bakedRoot = bakedRoot;
	}

	/// <summary>Raised after new data has been set.</summary>
	public event Action ConfigChanged;

	/// <summary>The config's name: the name of its data type.</summary>
	public abstract string Name { get; }

	/// <summary>The "version" of the data held, as its JSON names it; null until data is set.</summary>
	public string Version { get; private set; }

	/// <summary>Whether data saved in the root is too old to use (never, unless a handler says so).</summary>
	protected virtual bool IsCacheExpired()
	{
		return false;
	}

	/// <summary>Where the baked config lies among the game's resources.</summary>
	public virtual string GetBakedResourcePath()
	{
		return Name;
	}

	/// <summary>Keeps the bytes in the store root, for the next load; the data held is unchanged.</summary>
	public virtual void Save(byte[] bytes)
	{
		this.root.Store(Name, bytes);
	}

	/// <summary>Makes the bytes the data held and raises ConfigChanged.</summary>
	public virtual void Set(byte[] bytes)
	{
		SetData(bytes);
		Version = ReadVersion(bytes);
		Action changed = ConfigChanged;
		if (changed != null)
		{
			changed();
		}
	}

	protected abstract void SetData(byte[] bytes);

	/// <summary>Whether data has been set.</summary>
	protected abstract bool HasData { get; }

	/// <summary>
	/// Sets the data from the root's saved bytes while they are not expired, otherwise from the
	/// baked root, otherwise from the baked resource: each source in turn until one gives data
	/// (a handler's Set may refuse bytes, and then the next source is tried).
	/// </summary>
	protected void Load()
	{
		if (!IsCacheExpired())
		{
			SetIfAny(this.root.Fetch(Name));
		}
		if (!HasData)
		{
			SetIfAny(this.bakedRoot.Fetch(Name));
		}
		if (!HasData)
		{
			byte[] bytes = RakshaUnity.BakedResources.Load(GetBakedResourcePath());
			if (bytes == null)
			{
				throw new InvalidOperationException("No config " + Name + " at " + GetBakedResourcePath());
			}
			this.bakedRoot.Store(Name, bytes);
			Set(bytes);
		}
		if (!HasData)
		{
			throw new InvalidOperationException("The baked config " + Name + " was refused");
		}
	}

	void SetIfAny(byte[] bytes)
	{
		if (bytes != null)
		{
			Set(bytes);
		}
	}

	static string ReadVersion(byte[] bytes)
	{
		JObject json = JObject.Parse(System.Text.Encoding.UTF8.GetString(bytes));
		JToken version = json["version"];
		return version == null ? null : version.ToString();
	}
}
