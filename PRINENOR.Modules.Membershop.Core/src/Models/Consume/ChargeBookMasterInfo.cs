/*
 * Holds a charge book record, its header fields plus a list of ChargeBookItemInfo lines, as a
 * serializable data object. The constructor ensures a new instance has a non-null ChargeItems
 * list, and most string properties read back as empty instead of null. Clone builds a new header
 * and copies each field through its getter. It then replaces the constructor's list with a fresh
 * list of per-line clones, so the copy and the source can be edited independently.
 */
using System;
using PRINENOR.FX.Core;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.Consume
{
    [Serializable]
    public class ChargeBookMasterInfo
    {
        /// <summary>
        /// ChargeItems is an auto-property and is still null when the constructor body runs, so the
        /// check always passes and every new instance starts with an empty list that callers and
        /// Clone can iterate right away.
        /// </summary>
        public ChargeBookMasterInfo()
        {
            if (ChargeItems == null)
            {
                ChargeItems = new List<ChargeBookItemInfo>();
            }
        }

        
        private int _Book_ID;        
        public int Book_ID                  { get { return _Book_ID; }                  set { _Book_ID = value; }}

        
        private string _Shop_Code;        
        public string Shop_Code                  { get { if (_Shop_Code == null) {return string.Empty;} return _Shop_Code; }                  set { _Shop_Code = value; }}
        
        private string _Shop_Name;        
        public string Shop_Name                  { get { if (_Shop_Name == null) {return string.Empty;} return _Shop_Name; }                  set { _Shop_Name = value; }}

        private int _BizID;        
        public int BizID                    { get { return _BizID; }                    set { _BizID = value; }}
        
        private string _Charge_Biz_Type;        
        public string Charge_Biz_Type                  { get { if (_Charge_Biz_Type == null) {return string.Empty;} return _Charge_Biz_Type; }                  set { _Charge_Biz_Type = value; }}
        
        private string _BizNo;        
        public string BizNo                  { get { if (_BizNo == null) {return string.Empty;} return _BizNo; }                  set { _BizNo = value; }}
        
        private string _CardNo;        
        public string CardNo                  { get { if (_CardNo == null) {return string.Empty;} return _CardNo; }                  set { _CardNo = value; }}
        
        private string _MemberID;        
        public string MemberID                  { get { if (_MemberID == null) {return string.Empty;} return _MemberID; }                  set { _MemberID = value; }}
        
        private string _Name;        
        public string Name                  { get { if (_Name == null) {return string.Empty;} return _Name; }                  set { _Name = value; }}
        
        private string _Sex;        
        public string Sex                  { get { if (_Sex == null) {return string.Empty;} return _Sex; }                  set { _Sex = value; }}
        
        private string _MobileNo;        
        public string MobileNo                  { get { if (_MobileNo == null) {return string.Empty;} return _MobileNo; }                  set { _MobileNo = value; }}

        /// <summary>
        /// Operate_Date is DateTime.MinValue until it is set, and Clone copies it as it is.
        /// </summary>
        private DateTime _Operate_Date;        
        public DateTime Operate_Date                  { get { return _Operate_Date; }                  set { _Operate_Date = value; }}
        
        private string _Operator_Code;        
        public string Operator_Code                  { get { if (_Operator_Code == null) {return string.Empty;} return _Operator_Code; }                  set { _Operator_Code = value; }}
        
        private string _Operator_Name;        
        public string Operator_Name                  { get { if (_Operator_Name == null) {return string.Empty;} return _Operator_Name; }                  set { _Operator_Name = value; }}
        
        private string _PayType_Desc;        
        public string PayType_Desc                  { get { if (_PayType_Desc == null) {return string.Empty;} return _PayType_Desc; }                  set { _PayType_Desc = value; }}

        /// <summary>
        /// The header Charges is stored on its own; nothing in this class sums it from ChargeItems,
        /// so a header at 0 with two lines of 10 each stays at 0 until it is set.
        /// </summary>
        private decimal _Charges;        
        public decimal Charges                  { get { return _Charges; }                  set { _Charges = value; }}
        
        private int _Donate_Points;        
        public int Donate_Points                  { get { return _Donate_Points; }                  set { _Donate_Points = value; }}
        
        private string _Customer_Type;        
        public string Customer_Type                  { get { if (_Customer_Type == null) {return string.Empty;} return _Customer_Type; }                  set { _Customer_Type = value; }}
        
        private string _Gift_Desc;        
        public string Gift_Desc                  { get { if (_Gift_Desc == null) {return string.Empty;} return _Gift_Desc; }                  set { _Gift_Desc = value; }}

        private int _Member_PointCardID;        
        public int Member_PointCardID                  { get { return _Member_PointCardID; }                  set { _Member_PointCardID = value; }}

        private int _PointCard_ConsumeQuantity;        
        public int PointCard_ConsumeQuantity                  { get { return _PointCard_ConsumeQuantity; }                  set { _PointCard_ConsumeQuantity = value; }}

        private string _PointCard_ID;        
        /// <summary>
        /// Unlike the neighbouring string properties, PointCard_ID has no null check, so it returns
        /// null when unset and Clone passes that null to the copy unchanged.
        /// </summary>
        public string PointCard_ID                  { get { return _PointCard_ID; }                  set { _PointCard_ID = value; }}
        
        private string _PointCard_Name;        
        public string PointCard_Name                  { get { if (_PointCard_Name == null) {return string.Empty;} return _PointCard_Name; }                  set { _PointCard_Name = value; }}
        
        private string _Remark;        
        public string Remark                  { get { if (_Remark == null) {return string.Empty;} return _Remark; }                  set { _Remark = value; }}
        
        private string _Bill_Status;        
        public string Bill_Status                  { get { if (_Bill_Status == null) {return string.Empty;} return _Bill_Status; }                  set { _Bill_Status = value; }}

        
        private string _Bill_Type;        
        public string Bill_Type                  { get { if (_Bill_Type == null) {return string.Empty;} return _Bill_Type; }                  set { _Bill_Type = value; }}
        
        private string _BCX_BizNo;        
        public string BCX_BizNo                  { get { if (_BCX_BizNo == null) {return string.Empty;} return _BCX_BizNo; }                  set { _BCX_BizNo = value; }}
        
        private string _CX_BizNo;        
        public string CX_BizNo                  { get { if (_CX_BizNo == null) {return string.Empty;} return _CX_BizNo; }                  set { _CX_BizNo = value; }}
        
        private string _Settle_Account_Flag;        
        public string Settle_Account_Flag                  { get { if (_Settle_Account_Flag == null) {return string.Empty;} return _Settle_Account_Flag; }                  set { _Settle_Account_Flag = value; }}

        /// <summary>
        /// 商品信息列表
        /// </summary>
        public List<ChargeBookItemInfo> ChargeItems
        {
            // The setter accepts any list, including null, and does not replace a null with an
            // empty list, unlike GiftDonateInfo.DonateItems, which re-creates its list on read.
            get;
            set;
        }

        /// <summary>
        /// 克隆实体自己
        /// </summary>
        public ChargeBookMasterInfo Clone()
        {
            // The new instance already has an empty ChargeItems list from its constructor; that
            // list is discarded when the cloned list is assigned at the end.
            var clone = new ChargeBookMasterInfo();
            
            // Fields are copied through their getters, so any null string field of this object
            // except PointCard_ID arrives in the copy as string.Empty.
            clone.Book_ID = this.Book_ID;
            
            clone.Shop_Code = this.Shop_Code;
            
            clone.Shop_Name = this.Shop_Name;
            
            clone.BizID = this.BizID;
            
            clone.Charge_Biz_Type = this.Charge_Biz_Type;
            
            clone.BizNo = this.BizNo;
            
            clone.CardNo = this.CardNo;
            
            clone.MemberID = this.MemberID;
            
            clone.Name = this.Name;
            
            clone.Sex = this.Sex;
            
            clone.MobileNo = this.MobileNo;
            
            clone.Operate_Date = this.Operate_Date;
            
            clone.Operator_Code = this.Operator_Code;
            
            clone.Operator_Name = this.Operator_Name;
            
            clone.PayType_Desc = this.PayType_Desc;
            
            clone.Charges = this.Charges;
            
            clone.Donate_Points = this.Donate_Points;
            
            clone.Customer_Type = this.Customer_Type;
            
            clone.Gift_Desc = this.Gift_Desc;
            
            clone.Member_PointCardID = this.Member_PointCardID;
            
            clone.PointCard_ConsumeQuantity = this.PointCard_ConsumeQuantity;
            
            clone.PointCard_ID = this.PointCard_ID;
            
            clone.PointCard_Name = this.PointCard_Name;
            
            clone.Remark = this.Remark;
            
            clone.Bill_Status = this.Bill_Status;
            
            clone.Bill_Type = this.Bill_Type;
            
            clone.BCX_BizNo = this.BCX_BizNo;
            
            clone.CX_BizNo = this.CX_BizNo;
            
            clone.Settle_Account_Flag = this.Settle_Account_Flag;
            
            // Builds a new list rather than copying the reference, so adding or removing lines on
            // the clone leaves the source's list untouched; each line is cloned as well, so
            // changing a line's Quantity on one side does not affect the other.
            var lstItem = new List<ChargeBookItemInfo>();
            // Iterates this.ChargeItems directly, so it relies on the list being non-null; the
            // constructor sets one, but if the public setter has replaced it with null, this loop
            // throws a NullReferenceException.
            foreach (ChargeBookItemInfo info in this.ChargeItems)
            {
                // Order is preserved: three lines in the source give three copies at indexes 0 to
                // 2 of the new list, in the same sequence.
                lstItem.Add(info.Clone());
            }
            clone.ChargeItems = lstItem;

            return clone;
        }

    }
}
