/*
 * Holds one record of an RID, an ItemID and a DeviceID as a serializable value object. Clone
 * builds an independent copy. MemberConsumeItemInfo keeps a list of these records and clones each
 * one when it is cloned itself.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    [Serializable]
    public class MemberConsumeItemDeviceIDInfo
    {
        private int _RID;
        private int _ItemID;
        private string _DeviceID;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        public int ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        public string DeviceID
        {
            get { return _DeviceID == null ? string.Empty : _DeviceID; }
            set { _DeviceID = value; }
        }

        public MemberConsumeItemDeviceIDInfo Clone()
        {
            MemberConsumeItemDeviceIDInfo info = new MemberConsumeItemDeviceIDInfo();
            info.RID = this.RID;
            info.ItemID = this.ItemID;
            // The value is copied through the getter, so a null DeviceID becomes an empty string
            // in the copy.
            info.DeviceID = this.DeviceID;
            return info;
        }
    }
}
