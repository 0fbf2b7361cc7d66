/*
 * Pairs a recharge item, by its int ID, with a device ID string, one row per RID. DeviceID reads
 * as string.Empty when unset, and Clone copies all three values into a new instance.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Consume
{
    /// <summary>
    /// 充值项目对应设备
    /// </summary>
    [Serializable]
    public class ChargeItemDeviceIDInfo
    {
        #region Private Members

        private int _RID;
        /// <summary>
        /// 主键
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>
        /// ItemID and RID are ints that read 0 until assigned, so a zero ItemID cannot be told
        /// apart from an unlinked one.
        /// </summary>
        private int _ItemID;
        /// <summary>
        /// 充值项流水ID
        /// </summary>
        public int ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }

        private string _DeviceID;
        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceID
        {
            get
            {
                // A null device ID reads back as empty text, so comparisons need no null check.
                if (_DeviceID == null)
                    return string.Empty;
                return _DeviceID;
            }
            set { _DeviceID = value; }
        }

        #endregion Private Members

        #region Cloneable support
        /// <summary>
        /// The copy is separate from the original, and a null DeviceID field becomes an empty
        /// string in it.
        /// </summary>
        public ChargeItemDeviceIDInfo Clone()
        {
            ChargeItemDeviceIDInfo newInfo = new ChargeItemDeviceIDInfo();
            newInfo.RID = this.RID;
            newInfo.ItemID = this.ItemID;
            newInfo.DeviceID = this.DeviceID;
            return newInfo;
        }
        #endregion
    }
}
