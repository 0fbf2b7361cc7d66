/*
 * Logs one operation on a stocked device id: the stock record and device id it concerns, the
 * operator's code and name, a description, the client IP text and the time. Each string getter
 * replaces null with an empty string. Clone makes a copy with the same eight values.
 */
using System;
namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    /// 库存设备码操作日志
    /// </summary>
    [Serializable] 
    public class StockDeviceIDOprLogInfo
    {  
        #region Model
        private int _RID;
        /// <summary>
        /// StockID and DeviceID are stored side by side, with no check that the device belongs to
        /// that stock record.
        /// </summary>
        private int _StockID;
        private string _DeviceID;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Opr_Desc;
        private string _Opr_IP;
        /// <summary>
        /// Opr_Date is whatever the caller sets; it reads as DateTime.MinValue if never assigned.
        /// </summary>
        private DateTime _Opr_Date;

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

        public string Operator_Code
        {
            set{ _Operator_Code = value;}
            get{return _Operator_Code==null?string.Empty:_Operator_Code;}
        }

        public string Operator_Name
        {
            set{ _Operator_Name = value;}
            get{return _Operator_Name==null?string.Empty:_Operator_Name;}
        }

        public string Opr_Desc
        {
            set{ _Opr_Desc = value;}
            get{return _Opr_Desc==null?string.Empty:_Opr_Desc;}
        }

        public string Opr_IP
        {
            set{ _Opr_IP = value;}
            get{return _Opr_IP==null?string.Empty:_Opr_IP;}
        }

        public DateTime Opr_Date
        {
            set{ _Opr_Date = value;}
            get{return _Opr_Date;}
        }
        #region ICloneable 成员

        /// <summary>
        /// Strings are immutable and every other field is a value type, so this field-by-field copy
        /// is fully independent of the source.
        /// </summary>
        public StockDeviceIDOprLogInfo Clone()
        {
            StockDeviceIDOprLogInfo mByObject = new StockDeviceIDOprLogInfo();

            mByObject.RID = RID;

            mByObject.StockID = StockID;

            mByObject.DeviceID = DeviceID;

            mByObject.Operator_Code = Operator_Code;

            mByObject.Operator_Name = Operator_Name;

            mByObject.Opr_Desc = Opr_Desc;

            mByObject.Opr_IP = Opr_IP;

            mByObject.Opr_Date = Opr_Date;

            return mByObject;
        }

        #endregion ICloneable 成员

        #endregion Model
    }
}
