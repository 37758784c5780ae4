// Stand-in for the maker's config store's ConfigHandle<T> (global): a config whose data, of type
// T, is read from JSON with Newtonsoft.Json the first time it is asked for.
using raksha;

public abstract class ConfigHandle<T> : ConfigHandle where T : class
{
	T data;

	protected ConfigHandle(RakshaRoot root, RakshaRoot bakedRoot)
		: base(root, bakedRoot)
	{
	}

	public override string Name
	{
		get { return typeof(T).Name; }
	}

	/// <summary>The config's data, loaded on first use (see ConfigHandle.Load).</summary>
	public T Data
	{
		get
		{
			if (this.data == null)
			{
				Load();
			}
			return this.data;
		}
	}

	protected override bool HasData
	{
		get { return this.data != null; }
	}

	protected override void SetData(byte[] bytes)
	{
		this.data = ProtoItem.FromBytes<T>(bytes, this.root);
	}
}
