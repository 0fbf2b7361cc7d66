/*
 * Links one device id string to a bill item through an int ItemID, and carries an int RID of its
 * own. DeviceID reads back as an empty string when unset. Clone returns a new instance holding the
 * same three values.
 */
using System;
namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    /// 单据项目设备码表
    /// </summary>
    [Serializable] 
    public class BillItemDeviceIDInfo
    {  
        #region Model
        private int _RID;
        private int _ItemID;
        /// <summary>
        /// No format or length rule applies here; any string, including an empty one, is accepted.
        /// </summary>
        private string _DeviceID;

        public int RID
        {
            set{ _RID = value;}
            get{return _RID;}
        }

        public int ItemID
        {
            set{ _ItemID = value;}
            get{return _ItemID;}
        }

        public string DeviceID
        {
            set{ _DeviceID = value;}
            get{return _DeviceID==null?string.Empty:_DeviceID;}
        }
        #region ICloneable 成员

        public BillItemDeviceIDInfo Clone()
        {
            BillItemDeviceIDInfo mByObject = new BillItemDeviceIDInfo();

            mByObject.RID = RID;

            mByObject.ItemID = ItemID;

            mByObject.DeviceID = DeviceID;

            return mByObject;
        }

        #endregion ICloneable 成员

        #endregion Model
    }
}
