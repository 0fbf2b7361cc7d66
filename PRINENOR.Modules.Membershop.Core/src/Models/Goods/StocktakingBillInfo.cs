/*
 * Models a goods stocktaking bill: header fields plus a list of StocktakingBillItemInfo lines from
 * this namespace, which carry a spec code and spec text. String getters return string.Empty for
 * null, DateTime fields read as DateTime.MinValue until set, and the Items getter creates and
 * stores an empty list on first read. Clone copies the header and clones every line into a new
 * list, so edits to the copy's lines do not reach the source.
 */
using System;
using System.Collections.Generic;
namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    /// 盘点单
    /// </summary>
    [Serializable] 
    public class StocktakingBillInfo
    {  
        #region Model
        private int _RID;
        private string _Bill_No;
        /// <summary>
        /// Create_Date and Finish_Date have no null state, so on a fresh object both read as
        /// DateTime.MinValue and date comparisons should expect that value.
        /// </summary>
        private DateTime _Create_Date;
        private string _Operator_Code;
        private string _Operator_Name;
        private DateTime _Finish_Date;
        private string _Stocktaking_Result;
        private string _Status;
        private string _Is_Created;
        /// <summary>
        /// Is_Created and Is_Adjusted are strings, so what they mean depends on the values callers
        /// store; the getters only map null to an empty string.
        /// </summary>
        private string _Is_Adjusted;
        private string _Adjust_Type;
        /// <summary>
        /// Shop_Code reads as an empty string when unset, and no validation is applied to it.
        /// </summary>
        private string _Shop_Code;
        private List<StocktakingBillItemInfo> _Items;

        public int RID
        {
            set{ _RID = value;}
            get{return _RID;}
        }

        public string Bill_No
        {
            set{ _Bill_No = value;}
            get{return _Bill_No==null?string.Empty:_Bill_No;}
        }

        public DateTime Create_Date
        {
            set{ _Create_Date = value;}
            get{return _Create_Date;}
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

        public DateTime Finish_Date
        {
            set{ _Finish_Date = value;}
            get{return _Finish_Date;}
        }

        public string Stocktaking_Result
        {
            set{ _Stocktaking_Result = value;}
            get{return _Stocktaking_Result==null?string.Empty:_Stocktaking_Result;}
        }

        public string Status
        {
            set{ _Status = value;}
            get{return _Status==null?string.Empty:_Status;}
        }

        public string Is_Created
        {
            set{ _Is_Created = value;}
            get{return _Is_Created==null?string.Empty:_Is_Created;}
        }

        public string Is_Adjusted
        {
            set{ _Is_Adjusted = value;}
            get{return _Is_Adjusted==null?string.Empty:_Is_Adjusted;}
        }

        public string Adjust_Type
        {
            set{ _Adjust_Type = value;}
            get{return _Adjust_Type==null?string.Empty:_Adjust_Type;}
        }

        public string Shop_Code
        {
            set{ _Shop_Code = value;}
            get{return _Shop_Code==null?string.Empty:_Shop_Code;}
        }
        /// <summary>
        /// 盘点单明细
        /// </summary>
        public List<StocktakingBillItemInfo> Items
        {
            set { _Items = value; }
            // The first read stores the new list in _Items, so later reads return the same list
            // instance and changes made through it stay on the bill.
            get { return _Items == null ? (_Items = new List<StocktakingBillItemInfo>()) : _Items; }
        }
        #region ICloneable 成员

        public StocktakingBillInfo Clone()
        {
            StocktakingBillInfo mByObject = new StocktakingBillInfo();

            mByObject.RID = RID;

            mByObject.Bill_No = Bill_No;

            mByObject.Create_Date = Create_Date;

            mByObject.Operator_Code = Operator_Code;

            mByObject.Operator_Name = Operator_Name;

            mByObject.Finish_Date = Finish_Date;

            mByObject.Stocktaking_Result = Stocktaking_Result;

            mByObject.Status = Status;

            mByObject.Is_Created = Is_Created;

            mByObject.Is_Adjusted = Is_Adjusted;

            mByObject.Adjust_Type = Adjust_Type;

            mByObject.Shop_Code = Shop_Code;

            // Reading Items here creates an empty list on the source if it had none. The copy
            // always gets its own list, which is empty when the source has no lines.
            List<StocktakingBillItemInfo> items = new List<StocktakingBillItemInfo>();
            foreach (StocktakingBillItemInfo item in Items)
            {
                items.Add( item.Clone());
            }
            mByObject.Items = items;

            return mByObject;
        }

        #endregion ICloneable 成员

        #endregion Model
    }
}
