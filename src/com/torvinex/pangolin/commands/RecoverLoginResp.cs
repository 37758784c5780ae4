using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The cinta of the recovered account; empty when the code matches none.
	/// </summary>
	public class RecoverLoginResp : ProtoItem
	{
		public string cinta;
	}
}
