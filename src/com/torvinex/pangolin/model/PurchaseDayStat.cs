using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// Purchases made on one UTC unix day.
	/// </summary>
	public class PurchaseDayStat : ProtoItem
	{
		public int UnixDay;
		public int PurchasesCount;
		public int UsdCentsSpent;
	}
}
