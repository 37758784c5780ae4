// Stand-in for the maker's CMS library's ConfigLoader (com.torvinex.cms): a config fetched from
// the server, waiting to be applied: what the client had and what the server has, the handle it
// is for and the fetched bytes.
namespace com.torvinex.cms
{
	public class ConfigLoader
	{
		public ConfigInfo ClientInfo;
		public ConfigInfo ServerInfo;

		/// <summary>The handle of the config fetched.</summary>
		public ConfigHandle Handle;

		/// <summary>The fetched config, in the store's format.</summary>
		public byte[] Bytes;

		/// <summary>
		/// Applies the fetched config: keeps it in the handle's root for the next start and makes it
		/// the handle's data.
		/// </summary>
		public void Load()
		{
			this.Handle.Save(this.Bytes);
			this.Handle.Set(this.Bytes);
		}
	}
}
