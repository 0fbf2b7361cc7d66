/*
 * Models a gift record: a header, ChargeItemDonateInfo, carrying shop, member, bill and operator
 * details, which owns a list of gift rows of type ChargeItemDonateItemInfo. Each of those rows
 * owns a list of device-code entries. Both lists are created lazily in their getters, so reading
 * them never returns null, even right after null is assigned. Clone on the header copies each
 * field and clones each row, and each row's Clone clones each device entry, so the copy gets new
 * lists at both levels. String getters return string.Empty for null fields, so copies never hold
 * null strings.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale
{
    /// <summary>
    /// 门店消费(优惠)赠品Model
    /// </summary>
    [Serializable]
    public class ChargeItemDonateItemInfo
    {
        private int _RID;
        /// <summary>
        /// RID
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        private int _MasterID;
        /// <summary>
        /// 第一记录ID
        /// </summary>
        public int MasterID
        {
            // Not filled from any header by this code; it stays 0 until a caller assigns it, and
            // Clone copies it unchanged.
            get { return _MasterID; }
            set { _MasterID = value; }
        }
        private string _Item_Type;
        /// <summary>
        /// 货品类型
        /// </summary>
        public string Item_Type
        {
            get { if (_Item_Type == null) { return string.Empty; } return _Item_Type; }
            set { _Item_Type = value; }
        }
        private string _Item_Category;
        /// <summary>
        /// 货品类别
        /// </summary>
        public string Item_Category
        {
            get { if (_Item_Category == null) { return string.Empty; } return _Item_Category; }
            set { _Item_Category = value; }
        }
        private string _Item_Code;
        /// <summary>
        /// 货品编码
        /// </summary>
        public string Item_Code
        {
            get { if (_Item_Code == null) { return string.Empty; } return _Item_Code; }
            set { _Item_Code = value; }
        }
        private string _Item_Name;
        /// <summary>
        /// 货品名称
        /// </summary>
        public string Item_Name
        {
            get { if (_Item_Name == null) { return string.Empty; } return _Item_Name; }
            set { _Item_Name = value; }
        }
        private string _Item_SpecCode;
        /// <summary>
        /// 规格编码
        /// </summary>
        public string Item_SpecCode
        {
            get { if (_Item_SpecCode == null) { return string.Empty; } return _Item_SpecCode; }
            set { _Item_SpecCode = value; }
        }
        private string _Item_Spec;
        /// <summary>
        /// 货品规格
        /// </summary>
        public string Item_Spec
        {
            get { if (_Item_Spec == null) { return string.Empty; } return _Item_Spec; }
            set { _Item_Spec = value; }
        }
        private string _Unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { if (_Unit == null) { return string.Empty; } return _Unit; }
            set { _Unit = value; }
        }
        private decimal _Price;
        /// <summary>
        /// 单位价格
        /// </summary>
        public decimal Price
        {
            get { return _Price; }
            // Price, Quantity and Amount are independent: with Price 5 and Quantity 2, Amount
            // still reads 0 until a caller sets it.
            set { _Price = value; }
        }
        private decimal _Quantity;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        private decimal _Amount;
        /// <summary>
        /// 销售金额
        /// </summary>
        public decimal Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        private DateTime _Expire_Date;
        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime Expire_Date
        {
            // DateTime.MinValue when never set, since there is no null handling for dates here.
            get { return _Expire_Date; }
            set { _Expire_Date = value; }
        }
        private List<Core.Models.Goods.BillItemDeviceIDInfo> _DeviceIDs;
        /// <summary>
        /// 设备码
        /// </summary>
        public List<Core.Models.Goods.BillItemDeviceIDInfo> DeviceIDs
        {
            get
            {
                // Lazy creation means a null assigned through the setter is replaced by a new
                // empty list on the next read. A caller therefore never gets null from this
                // getter, but a list it got earlier may no longer be the one stored.
                if (_DeviceIDs == null) { _DeviceIDs = new List<Core.Models.Goods.BillItemDeviceIDInfo>(); }
                return _DeviceIDs;
            }
            set { _DeviceIDs = value; }
        }

        public ChargeItemDonateItemInfo Clone()
        {
            // Scalars and strings are copied first; strings go through their getters, so nulls
            // become string.Empty before the device list is rebuilt.
            ChargeItemDonateItemInfo result = new ChargeItemDonateItemInfo();
            result.RID = this.RID;
            result.MasterID = this.MasterID;
            result.Item_Type = this.Item_Type;
            result.Item_Category = this.Item_Category;
            result.Item_Code = this.Item_Code;
            result.Item_Name = this.Item_Name;
            result.Item_SpecCode = this.Item_SpecCode;
            result.Item_Spec = this.Item_Spec;
            result.Unit = this.Unit;
            result.Price = this.Price;
            result.Quantity = this.Quantity;
            result.Amount = this.Amount;
            result.Expire_Date = this.Expire_Date;

            // A new list is always built, so even a source with no device codes yields a copy with
            // its own empty list that is not shared with the source.
            List<Core.Models.Goods.BillItemDeviceIDInfo> deviceIDs = new List<Core.Models.Goods.BillItemDeviceIDInfo>();

            // Reading DeviceIDs rather than _DeviceIDs means a source whose field was null gets an
            // empty list stored on it as a side effect of cloning. Clone is called on each
            // element, so a null entry in the list would throw NullReferenceException.
            foreach (Core.Models.Goods.BillItemDeviceIDInfo info in this.DeviceIDs)
            {
                deviceIDs.Add(info.Clone());
            }
            // The copy's list holds only the cloned entries, so adding or removing device codes on
            // either row does not change the other's list.
            result.DeviceIDs = deviceIDs;
            return result;
        }
    }

    /// <summary>
    /// 门店消费(优惠)赠品Model
    /// </summary>
    [Serializable]
    public class ChargeItemDonateInfo
    {
        private int _RID;
        /// <summary>
        /// RID
        /// </summary>
        public int RID
        {
            // Copied as is by Clone, so a clone keeps the same RID as its source; nothing here
            // resets it for saving as a new record.
            get { return _RID; }
            set { _RID = value; }
        }
        private string _Shop_Code;
        /// <summary>
        /// 门店编码
        /// </summary>
        public string Shop_Code
        {
            get { if (_Shop_Code == null) { return string.Empty; } return _Shop_Code; }
            set { _Shop_Code = value; }
        }
        private string _Shop_Name;
        /// <summary>
        /// 门店名称
        /// </summary>
        public string Shop_Name
        {
            get { if (_Shop_Name == null) { return string.Empty; } return _Shop_Name; }
            set { _Shop_Name = value; }
        }
        private string _Donate_Type;
        /// <summary>
        /// 来源类型
        /// </summary>
        public string Donate_Type
        {
            // The source type and source number are free text; nothing here checks that they match
            // each other or any existing bill.
            get { if (_Donate_Type == null) { return string.Empty; } return _Donate_Type; }
            set { _Donate_Type = value; }
        }
        private string _Donate_BizNo;
        /// <summary>
        /// 来源单号
        /// </summary>
        public string Donate_BizNo
        {
            get { if (_Donate_BizNo == null) { return string.Empty; } return _Donate_BizNo; }
            set { _Donate_BizNo = value; }
        }
        private string _BizNo;
        /// <summary>
        /// 门店单号
        /// </summary>
        public string BizNo
        {
            get { if (_BizNo == null) { return string.Empty; } return _BizNo; }
            set { _BizNo = value; }
        }
        private string _CardNo;
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string CardNo
        {
            get { if (_CardNo == null) { return string.Empty; } return _CardNo; }
            set { _CardNo = value; }
        }
        private string _MemberID;
        /// <summary>
        /// 会员ID
        /// </summary>
        public string MemberID
        {
            get { if (_MemberID == null) { return string.Empty; } return _MemberID; }
            set { _MemberID = value; }
        }
        private string _Name;
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string Name
        {
            get { if (_Name == null) { return string.Empty; } return _Name; }
            set { _Name = value; }
        }
        private string _MobileNo;
        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobileNo
        {
            get { if (_MobileNo == null) { return string.Empty; } return _MobileNo; }
            set { _MobileNo = value; }
        }
        private string _Customer_Type;
        /// <summary>
        /// 客户类型
        /// </summary>
        public string Customer_Type
        {
            get { if (_Customer_Type == null) { return string.Empty; } return _Customer_Type; }
            set { _Customer_Type = value; }
        }
        private string _Bill_Status;
        /// <summary>
        /// 单据状态
        /// </summary>
        public string Bill_Status
        {
            // Status and type are plain strings with no allowed values enforced; unset values read
            // as string.Empty.
            get { if (_Bill_Status == null) { return string.Empty; } return _Bill_Status; }
            set { _Bill_Status = value; }
        }
        private string _Bill_Type;
        /// <summary>
        /// 单据类型
        /// </summary>
        public string Bill_Type
        {
            get { if (_Bill_Type == null) { return string.Empty; } return _Bill_Type; }
            set { _Bill_Type = value; }
        }
        private string _BCX_BizNo;
        /// <summary>
        /// 领取编号
        /// </summary>
        public string BCX_BizNo
        {
            // Both numbers are stored only as text; this class does not link the record to the
            // bills they name.
            get { if (_BCX_BizNo == null) { return string.Empty; } return _BCX_BizNo; }
            set { _BCX_BizNo = value; }
        }
        private string _CX_BizNo;
        /// <summary>
        /// 冲正编号
        /// </summary>
        public string CX_BizNo
        {
            get { if (_CX_BizNo == null) { return string.Empty; } return _CX_BizNo; }
            set { _CX_BizNo = value; }
        }
        private string _Stock_Bill_No;
        /// <summary>
        /// 发货出库单号
        /// </summary>
        public string Stock_Bill_No
        {
            // Like the other bill numbers, this only records text; setting it does not create or
            // look up a stock-out bill.
            get { if (_Stock_Bill_No == null) { return string.Empty; } return _Stock_Bill_No; }
            set { _Stock_Bill_No = value; }
        }
        private DateTime _Operate_Date;
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime Operate_Date
        {
            // DateTime.MinValue until set.
            get { return _Operate_Date; }
            set { _Operate_Date = value; }
        }
        private string _Operator_Code;
        /// <summary>
        /// 操作编码
        /// </summary>
        public string Operator_Code
        {
            get { if (_Operator_Code == null) { return string.Empty; } return _Operator_Code; }
            set { _Operator_Code = value; }
        }
        private string _Operator_Name;
        /// <summary>
        /// 操作名称
        /// </summary>
        public string Operator_Name
        {
            get { if (_Operator_Name == null) { return string.Empty; } return _Operator_Name; }
            set { _Operator_Name = value; }
        }
        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { if (_Remark == null) { return string.Empty; } return _Remark; }
            set { _Remark = value; }
        }
        private List<ChargeItemDonateItemInfo> _DonateItems;
        /// <summary>
        /// 赠品明细
        /// </summary>
        public List<ChargeItemDonateItemInfo> DonateItems
        {
            get
            {
                // Same lazy pattern as DeviceIDs: a null field is swapped for an empty list on
                // read, so callers can add rows without first creating the list.
                if (_DonateItems == null) { _DonateItems = new List<ChargeItemDonateItemInfo>(); }
                return _DonateItems;
            }
            set { _DonateItems = value; }
        }

        public ChargeItemDonateInfo Clone()
        {
            // Header fields are copied first through their getters, so null strings arrive as
            // string.Empty; the row list is rebuilt afterwards.
            ChargeItemDonateInfo result = new ChargeItemDonateInfo();
            result.RID = this.RID;
            result.Shop_Code = this.Shop_Code;
            result.Shop_Name = this.Shop_Name;
            result.Donate_Type = this.Donate_Type;
            result.Donate_BizNo = this.Donate_BizNo;
            result.BizNo = this.BizNo;
            result.CardNo = this.CardNo;
            result.MemberID = this.MemberID;
            result.Name = this.Name;
            result.MobileNo = this.MobileNo;
            result.Customer_Type = this.Customer_Type;
            result.Bill_Status = this.Bill_Status;
            result.Bill_Type = this.Bill_Type;
            result.BCX_BizNo = this.BCX_BizNo;
            result.CX_BizNo = this.CX_BizNo;
            result.Stock_Bill_No = this.Stock_Bill_No;
            result.Operate_Date = this.Operate_Date;
            result.Operator_Code = this.Operator_Code;
            result.Operator_Name = this.Operator_Name;
            result.Remark = this.Remark;

            // Each row is cloned through ChargeItemDonateItemInfo.Clone, which in turn clones its
            // device codes, so the whole two-level tree is copied. For example, a header with 2
            // rows of 3 device codes each produces 2 row clones and 6 calls to
            // BillItemDeviceIDInfo.Clone.
            List<ChargeItemDonateItemInfo> donateItems = new List<ChargeItemDonateItemInfo>();

            // Reading DonateItems means a source with a null field gets an empty list stored on it
            // while cloning. A null row in the list would throw NullReferenceException when its
            // Clone is called.
            foreach (ChargeItemDonateItemInfo info in this.DonateItems)
            {
                donateItems.Add(info.Clone());
            }
            // The result's row list is separate from the source's, so changes to either list after
            // cloning do not affect the other.
            result.DonateItems = donateItems;

            return result;
        }
    }
}
