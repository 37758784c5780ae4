/*
 * Profile part that records purchases by id and PurchaseRecordType, and returns either a single
 * record or all of them.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using Model.Profile;

namespace Model.Profile
{
	public interface IPlayerPurchaseRecords : IProfileComponent
	{
		void RecordPurchase(string id, PurchaseRecordType type);
		PurchaseRecord[] GetAllPurchaseRecords();
		PurchaseRecord GetPurchaseRecord(string id, PurchaseRecordType type);
	}
}
