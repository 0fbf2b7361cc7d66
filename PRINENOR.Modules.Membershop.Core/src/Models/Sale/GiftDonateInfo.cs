/*
 * Holds a gift donation record, its header plus a list of GiftDonateItemInfo lines, as a
 * serializable data object. The DonateItems getter creates an empty list on first read, and again
 * after null is assigned, so callers and Clone never see a null list. Clone copies each header
 * field through its getter and builds a new list of per-line clones.
 */
using System;
using PRINENOR.FX.Core;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale
{
    [Serializable]
    public class GiftDonateInfo
    {
        /// <summary>
        /// RID stays 0 until it is set, and Clone copies it unchanged, so a clone keeps the same
        /// RID as its source.
        /// </summary>
        private int _RID;        
        public int RID                  { get { return _RID; }                  set { _RID = value; }}

        
        private string _Shop_Code;        
        public string Shop_Code
        {
            // An unset or null Shop_Code reads back as string.Empty, as do the other string
            // properties here.
            get { if (_Shop_Code == null) { return string.Empty; } return _Shop_Code; }
            set { _Shop_Code = value; }
        }
        
        private string _Shop_Name;        
        public string Shop_Name
        {
            get { if (_Shop_Name == null) { return string.Empty; } return _Shop_Name; }
            set { _Shop_Name = value; }
        }
        
        private string _Donate_Type;        
        public string Donate_Type                  { get { if (_Donate_Type == null) {return string.Empty;} return _Donate_Type; }                  set { _Donate_Type = value; }}
        
        private string _Donate_BizNo;        
        public string Donate_BizNo                  { get { if (_Donate_BizNo == null) {return string.Empty;} return _Donate_BizNo; }                  set { _Donate_BizNo = value; }}
        
        private string _BizNo;        
        public string BizNo                  { get { if (_BizNo == null) {return string.Empty;} return _BizNo; }                  set { _BizNo = value; }}
        
        private string _CardNo;        
        public string CardNo                  { get { if (_CardNo == null) {return string.Empty;} return _CardNo; }                  set { _CardNo = value; }}
        
        private string _MemberID;        
        public string MemberID                  { get { if (_MemberID == null) {return string.Empty;} return _MemberID; }                  set { _MemberID = value; }}
        
        private string _Name;        
        public string Name                  { get { if (_Name == null) {return string.Empty;} return _Name; }                  set { _Name = value; }}

        
        private string _MobileNo;        
        public string MobileNo                  { get { if (_MobileNo == null) {return string.Empty;} return _MobileNo; }                  set { _MobileNo = value; }}
        
        private string _Customer_Type;        
        public string Customer_Type                  { get { if (_Customer_Type == null) {return string.Empty;} return _Customer_Type; }                  set { _Customer_Type = value; }}

        private string _Bill_Status;        
        public string Bill_Status                  { get { if (_Bill_Status == null) {return string.Empty;} return _Bill_Status; }                  set { _Bill_Status = value; }}
        
        private string _Bill_Type;        
        public string Bill_Type                  { get { if (_Bill_Type == null) {return string.Empty;} return _Bill_Type; }                  set { _Bill_Type = value; }}
        
        private string _BCX_BizNo;        
        public string BCX_BizNo                  { get { if (_BCX_BizNo == null) {return string.Empty;} return _BCX_BizNo; }                  set { _BCX_BizNo = value; }}
        
        private string _CX_BizNo;        
        public string CX_BizNo                  { get { if (_CX_BizNo == null) {return string.Empty;} return _CX_BizNo; }                  set { _CX_BizNo = value; }}
        
        private string _Stock_Bill_No;        
        public string Stock_Bill_No                  { get { if (_Stock_Bill_No == null) {return string.Empty;} return _Stock_Bill_No; }                  set { _Stock_Bill_No = value; }}
        
        /// <summary>
        /// Operate_Date is DateTime.MinValue until it is set.
        /// </summary>
        private DateTime _Operate_Date;        
        public DateTime Operate_Date                  { get { return _Operate_Date; }                  set { _Operate_Date = value; }}
        
        private string _Operator_Code;        
        public string Operator_Code                  { get { if (_Operator_Code == null) {return string.Empty;} return _Operator_Code; }                  set { _Operator_Code = value; }}
        
        private string _Operator_Name;        
        public string Operator_Name                  { get { if (_Operator_Name == null) {return string.Empty;} return _Operator_Name; }                  set { _Operator_Name = value; }}
        
        private string _Remark;        
        public string Remark                  { get { if (_Remark == null) {return string.Empty;} return _Remark; }                  set { _Remark = value; }}

        /// <summary>
        /// Backing field for DonateItems; it starts null and is filled lazily by the getter, so a
        /// record whose list was never read is serialized with this field null.
        /// </summary>
        private List<GiftDonateItemInfo> _DonateItems;
        /// <summary>
        /// 赠送明细信息
        /// Id 标识列
        /// MasterId主表Id
        /// ItemType	商品类型
        /// ItemCode	商品编码
        /// ItemName	商品名称
        /// Unit	单位
        /// Price	单价
        /// Quantity	数量
        /// Amount	金额
        /// </summary>
        public List<GiftDonateItemInfo> DonateItems
        {
            get
            {
                // Lazy creation means the getter never returns null: reading DonateItems on a
                // fresh object, or after DonateItems = null, yields a new empty list that is then
                // kept in the field.
                if (_DonateItems == null)
                {
                    _DonateItems = new List<GiftDonateItemInfo>();
                }
                return _DonateItems;
            }
            // The setter stores the given list by reference without copying it, so later changes
            // the caller makes to that list show through DonateItems.
            set { _DonateItems = value; }
        }

        /// <summary>
        /// 克隆此实体
        /// </summary>
        public GiftDonateInfo Clone()
        {
            // The new object's list field stays null until the list built below is assigned.
            var giftDonateInfo = new GiftDonateInfo();
            // Values are read through getters, so null strings in this record become string.Empty
            // in the clone.
            giftDonateInfo.RID = this.RID;
            giftDonateInfo.Shop_Code = this.Shop_Code;
            giftDonateInfo.Shop_Name = this.Shop_Name;
            giftDonateInfo.Donate_Type = this.Donate_Type;
            giftDonateInfo.Donate_BizNo = this.Donate_BizNo;
            giftDonateInfo.BizNo = this.BizNo;
            giftDonateInfo.CardNo = this.CardNo;
            giftDonateInfo.MemberID = this.MemberID;
            giftDonateInfo.Name = this.Name;
            giftDonateInfo.MobileNo = this.MobileNo;
            giftDonateInfo.Customer_Type = this.Customer_Type;
            giftDonateInfo.Bill_Status = this.Bill_Status;
            giftDonateInfo.Bill_Type = this.Bill_Type;
            giftDonateInfo.BCX_BizNo = this.BCX_BizNo;
            giftDonateInfo.CX_BizNo = this.CX_BizNo;
            giftDonateInfo.Stock_Bill_No = this.Stock_Bill_No;
            giftDonateInfo.Operate_Date = this.Operate_Date;
            giftDonateInfo.Operator_Code = this.Operator_Code;
            giftDonateInfo.Operator_Name = this.Operator_Name;
            giftDonateInfo.Remark = this.Remark;
            // A new list keeps the clone's lines separate from the source's, so adding a line to
            // one does not change the other; each line is also cloned, so two lines in the source
            // give two fresh copies in the same order.
            var list=new List<GiftDonateItemInfo>();
            // Reading DonateItems through the getter means that a record whose list was never set
            // still clones without error, producing an empty list.
            foreach ( var item in this.DonateItems)
            {
                list.Add(item.Clone());
            }
            giftDonateInfo.DonateItems = list;
            return giftDonateInfo;
        }
    }
}
