/*
 * Records one operation on a goods stocktaking bill: the bill's int id, the operator's code and
 * name, a description, client IP text and the time. String getters return an empty string in place
 * of null.
 */
using System;
namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    /// 盘点单操作日志
    /// </summary>
    [Serializable] 
    public class StocktakingOprLogInfo
    {
        #region Model
        private int _RID;
        /// <summary>
        /// Stocktaking_BillID defaults to 0 and is not checked against any bill here.
        /// </summary>
        private int _Stocktaking_BillID;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Opr_Desc;
        private string _Opr_IP;
        /// <summary>
        /// Opr_Date reads as DateTime.MinValue until set; its value comes only from the caller.
        /// </summary>
        private DateTime _Opr_Date;

        public int RID
        {
            set{ _RID = value;}
            get{return _RID;}
        }

        public int Stocktaking_BillID
        {
            set{ _Stocktaking_BillID = value;}
            get{return _Stocktaking_BillID;}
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

        #endregion Model
    }
}
