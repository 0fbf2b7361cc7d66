/*
 * Records a device id held in stock, tied to a stock record by an int StockID, along with how and
 * when it was created and a remark. String properties never return null, and Create_Date reads as
 * DateTime.MinValue until set. Clone copies all six values into a new instance.
 */
using System;
namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    /// 库存设备码表
    /// </summary>
    [Serializable] 
    public class StockDeviceIDInfo
    {  
        #region Model
        private int _RID;
        private int _StockID;
        private string _DeviceID;
        /// <summary>
        /// Create_Type is an unrestricted string; no set of allowed values is enforced here.
        /// </summary>
        private string _Create_Type;
        private DateTime _Create_Date;
        private string _Remark;

        public int RID
        {
            set{ _RID = value;}
            get{return _RID;}
        }

        public int StockID
        {
            set{ _StockID = value;}
            get{return _StockID;}
        }

        public string DeviceID
        {
            set{ _DeviceID = value;}
            get{return _DeviceID==null?string.Empty:_DeviceID;}
        }

        public string Create_Type
        {
            set{ _Create_Type = value;}
            get{return _Create_Type==null?string.Empty:_Create_Type;}
        }

        public DateTime Create_Date
        {
            set{ _Create_Date = value;}
            get{return _Create_Date;}
        }

        public string Remark
        {
            set{ _Remark = value;}
            get{return _Remark==null?string.Empty:_Remark;}
        }
        #region ICloneable 成员

        /// <summary>
        /// Values pass through the getters, so a null Remark or Create_Type becomes an empty string
        /// in the copy.
        /// </summary>
        public StockDeviceIDInfo Clone()
        {
            StockDeviceIDInfo mByObject = new StockDeviceIDInfo();

            mByObject.RID = RID;

            mByObject.StockID = StockID;

            mByObject.DeviceID = DeviceID;

            mByObject.Create_Type = Create_Type;

            mByObject.Create_Date = Create_Date;

            mByObject.Remark = Remark;

            return mByObject;
        }

        #endregion ICloneable 成员

        #endregion Model
    }
}
