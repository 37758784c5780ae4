/*
 * Keeps one counter record per pair of shop item id and record type, copied in from and out to the
 * saved profile object. Each purchase reported through RecordPurchase either bumps the matching
 * record or adds a new one, then asks the owning profile to mark itself for saving.
 */
using System.Collections.Generic;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.config;

namespace Model.Profile
{
    public class PlayerPurchaseRecords : IPlayerPurchaseRecords
    {
        private IPlayerProfile profile;

        private List<PurchaseRecord> purchaseRecords = new List<PurchaseRecord>();

        public PlayerPurchaseRecords(IPlayerProfile profile)
        {
            this.profile = profile;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Clearing first makes a reload replace the current records rather than add to them.
        /// </summary>
        public void PopulateFromTO(UserProfileTO profileTo)
        {
            purchaseRecords.Clear();
            purchaseRecords.AddRange(profileTo.PurchaseRecords);
        }

        public void PopulateToTO(UserProfileTO profileTo)
        {
            profileTo.PurchaseRecords = purchaseRecords.ToArray();
        }

        public PurchaseRecord[] GetAllPurchaseRecords()
        {
            return purchaseRecords.ToArray();
        }

        /// <summary>
        /// Linear search on both id and type. It returns the stored object itself, so changes a
        /// caller makes to it are kept and saved.
        /// </summary>
        public PurchaseRecord GetPurchaseRecord(string id, PurchaseRecordType type)
        {
            for (var i = 0; i < purchaseRecords.Count; i++)
            {
                var purchaseRecord = purchaseRecords[i];
                if (purchaseRecord.ShopItemId == id && purchaseRecord.RecordItemType == type)
                {
                    return purchaseRecords[i];
                }
            }

            return null;
        }

        /// <summary>
        /// On the first purchase the record gets count 1 and a timestamp from the profile's clock.
        /// On the second, the count goes to 2 and the timestamp keeps its first value.
        /// </summary>
        public void RecordPurchase(string id, PurchaseRecordType type)
        {
            var record = GetPurchaseRecord(id, type);
            if (record != null)
            {
                record.PurchaseCount++;
            }
            else
            {
                purchaseRecords.Add(new PurchaseRecord { ShopItemId = id, RecordItemType = type, LastPurchaseTs = DateUtils.DateTimeToUnixMs(profile.Time.GetUtcNow()), PurchaseCount = 1 });
            }
            profile.MarkDirty();
        }
    }
}
