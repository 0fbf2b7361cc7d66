/*
 * Holds one consumption bill: a header with shop, member, operator, money totals, points and
 * status codes, plus lists of sold items, gifts and payments, each row a class below. Nearly every
 * string getter turns a null backing field into string.Empty without changing the field. The
 * header constructor creates the three lists empty, and ChargeItemInfo creates its device list on
 * first read. The header's Clone calls each row's Clone, so the copy's lists and rows are new
 * objects. No total is computed or checked here; amounts and codes are stored as callers set them.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.Consume 
{
    /// <summary>
    /// 消费单抬头信息类
    /// </summary>
    [Serializable]public class ChargeMasterInfo
    {
        /// <summary>
        /// Backing fields for the header. Reference fields start null, and value fields start at
        /// zero or DateTime.MinValue. The string properties below hide a null field behind
        /// string.Empty on read, but the field itself stays null until something is assigned. A
        /// serializer that reads fields therefore sees the nulls, while one that reads properties
        /// sees empty strings.
        /// </summary>
        private int _Charge_ID;
        private string _Shop_Code;
        private string _Shop_Name;
        private string _Merchant_Code;
        private string _Merchant_Name;
        private string _Charge_Biz_Type;
        private string _BizNo;
        private string _CardNo;
        private string _MemberID;
        private string _Name;
        private string _Sex;
        private string _MobileNo;
        private DateTime _Operate_Date;
        private string _Operator_Code;
        private string _Operator_Name;
        private decimal _Costs;
        private decimal _Charges;
        private decimal _Discounts;
        private decimal _PayAmount;
        private int _Cost_Points;
        private int _Donate_Points;
        private decimal _SK_Amount;
        private decimal _ZL_Amount;
        private string _PayType_Desc;
        private string _Customer_Type;
        private string _Gift_Desc;
        private int _Member_PointCardID;
        private int _PointCard_ConsumeQuantity;
        private string _PointCard_ID;
        private string _PointCard_Name;
        private string _Remark;
        private string _Bill_Status;
        private string _Bill_Type;
        private string _BCX_BizNo;
        private string _CX_BizNo;
        private string _Settle_Account_Flag;
        private string _DataFrom;
        private string _Payonline_OrderNo;

        /// <summary>
        /// The two debt fields follow the same rule as the others: they are null until set, read
        /// back as string.Empty, and are copied by Clone.
        /// </summary>
        private string _DebtCustomerName;
        private string _DebtMobileNo;

        public ChargeMasterInfo()
        {
            // None of the three auto-properties has an initializer, so each is always null when
            // the constructor body runs and every check passes. A new header therefore always
            // starts with three empty lists. Clone enumerates these lists without null checks, so
            // setting one of them to null afterwards makes Clone throw NullReferenceException.
            if (this.ChargeItems == null)
            {
                this.ChargeItems = new List<ChargeItemInfo>();
            }
            if (this.Gifts == null)
            {
                this.Gifts = new List<ChargeGiftInfo>();
            }
            if (this.Payments == null)
            {
                this.Payments = new List<ChargePaymentInfo>();
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        public int Charge_ID
        {
            get { return _Charge_ID; }
            set { _Charge_ID = value; }
        }
        /// <summary>
        /// 门店编号
        /// </summary>
        public string Shop_Code
        {
            get {
                // Every guarded string getter in this file works the same way. A null field reads
                // as string.Empty, and anything else, including an empty or blank string, is
                // returned unchanged. For example, after Shop_Code = null the getter returns "",
                // and after Shop_Code = " " it returns the single space. A reader therefore cannot
                // tell an unset value from one set to "".
                if (this._Shop_Code == null)
                {
                    return string.Empty;
                }
                return this._Shop_Code; }
            set { this._Shop_Code = value; }
        }
        /// <summary>
        /// 门店名称
        /// </summary>
        public string Shop_Name
        {
            get {
                if (this._Shop_Name == null)
                {
                    return string.Empty;
                }
                return this._Shop_Name; }
            set { this._Shop_Name = value; }
        }

        /// <summary>
        /// 商户编号
        /// </summary>
        public string Merchant_Code
        {
            get {
                if (this._Merchant_Code == null)
                {
                    return string.Empty;
                }
                return this._Merchant_Code; }
            set { this._Merchant_Code = value; }
        }
        /// <summary>
        /// 商户名称
        /// </summary>
        public string Merchant_Name
        {
            get {
                if (this._Merchant_Name == null)
                {
                    return string.Empty;
                }
                return this._Merchant_Name; }
            set { this._Merchant_Name = value; }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string Charge_Biz_Type
        {
            get {
                if (this._Charge_Biz_Type == null)
                {
                    return string.Empty;
                }
                return this._Charge_Biz_Type; }
            set { this._Charge_Biz_Type = value; }
        }
        /// <summary>
        /// 本次消费业务流水号(正常消费唯一、反结账单唯一、关联消费会重复)
        /// </summary>
        public string BizNo
        {
            // Nothing in this class checks the uniqueness described above; any value, including a
            // repeated one, is stored as given.
            get {
                if (this._BizNo == null)
                {
                    return string.Empty;
                }
                return this._BizNo; }
            set { this._BizNo = value; }
        }

        /// <summary>
        /// 卡号/等会员类型？
        /// </summary>
        public string CardNo
        {
            // CardNo and MemberID are separate strings; nothing here looks one up from the other
            // or checks that they match.
            get {
                if (this._CardNo == null)
                {
                    return string.Empty;
                }
                return this._CardNo; }
            set { this._CardNo = value; }
        }
        /// <summary>
        /// 会员ID
        /// </summary>
        public string MemberID
        {
            get {
                if (this._MemberID == null)
                {
                    return string.Empty;
                }
                return this._MemberID; }
            set { this._MemberID = value; }
        }
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name
        {
            get {
                if (this._Name == null)
                {
                    return string.Empty;
                }
                return this._Name; }
            set { this._Name = value; }
        }
        /// <summary>
        /// 性别
        /// </summary>
        public string Sex
        {
            get {
                if (this._Sex == null)
                {
                    return string.Empty;
                }
                return this._Sex; }
            set { this._Sex = value; }
        }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobileNo
        {
            get {
                if (this._MobileNo == null)
                {
                    return string.Empty;
                }
                return this._MobileNo; }
            set { this._MobileNo = value; }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime Operate_Date
        {
            // A header that never had Operate_Date set holds DateTime.MinValue, and Clone copies
            // that value as is.
            get { return _Operate_Date; }
            set { _Operate_Date = value; }
        }
        /// <summary>
        /// 操作员编号
        /// </summary>
        public string Operator_Code
        {
            get {
                if (this._Operator_Code == null)
                {
                    return string.Empty;
                }
                return this._Operator_Code; }
            set { this._Operator_Code = value; }
        }
        /// <summary>
        /// 操作员名称
        /// </summary>
        public string Operator_Name
        {
            get {
                if (this._Operator_Name == null)
                {
                    return string.Empty;
                }
                return this._Operator_Name; }
            set { this._Operator_Name = value; }
        }

        /// <summary>
        /// 总成本
        /// </summary>
        public decimal Costs
        {
            // Costs, Charges, Discounts and PayAmount are plain stored values. Nothing here
            // derives PayAmount from Charges minus Discounts or compares it with the sum of
            // Payments. A header with Charges 100 and Discounts 20 keeps whatever PayAmount the
            // caller sets, and it is 80 only if the caller assigns 80.
            get { return _Costs; }
            set { _Costs = value; }
        }
        /// <summary>
        /// 零售合计
        /// </summary>
        public decimal Charges
        {
            get { return _Charges; }
            set { _Charges = value; }
        }
        /// <summary>
        /// 优惠合计
        /// </summary>
        public decimal Discounts
        {
            get { return _Discounts; }
            set { _Discounts = value; }
        }
        /// <summary>
        /// 现支付金额合计
        /// </summary>
        public decimal PayAmount
        {
            get { return _PayAmount; }
            set { _PayAmount = value; }
        }
        /// <summary>
        /// 消费积分
        /// </summary>
        public int Cost_Points
        {
            // Point counts are ints with no range check, so zero and negative values are stored as
            // given.
            get { return _Cost_Points; }
            set { _Cost_Points = value; }
        }
        /// <summary>
        /// 捐赠积分
        /// </summary>
        public int Donate_Points
        {
            get { return _Donate_Points; }
            set { _Donate_Points = value; }
        }

        /// <summary>
        /// 储值额
        /// </summary>
        public decimal SK_Amount
        {
            get { return _SK_Amount; }
            set { _SK_Amount = value; }
        }
        /// <summary>
        /// 赠送增量[正数]
        /// </summary>
        public decimal ZL_Amount
        {
            // The positive-value note above is not enforced; the setter accepts zero and negative
            // amounts.
            get { return _ZL_Amount; }
            set { _ZL_Amount = value; }
        }

        /// <summary>
        /// 支付类型
        /// </summary>
        public string PayType_Desc
        {
            // PayType_Desc is a single text summary kept apart from the Payments list; nothing
            // builds one from the other.
            get {
                if (this._PayType_Desc == null)
                {
                    return string.Empty;
                }
                return this._PayType_Desc; }
            set { this._PayType_Desc = value; }
        }
        /// <summary>
        /// 客户类别
        /// </summary>
        public string Customer_Type
        {
            get {
                if (this._Customer_Type == null)
                {
                    return string.Empty;
                }
                return this._Customer_Type; }
            set { this._Customer_Type = value; }
        }
        /// <summary>
        /// 赠品
        /// </summary>
        public string Gift_Desc
        {
            get {
                // Gift_Desc is a single text field kept apart from the Gifts list; neither is
                // built from the other.
                if (this._Gift_Desc== null)
                {
                    return string.Empty;
                }
                return this._Gift_Desc; }
            set { this._Gift_Desc = value; }
        }

        /// <summary>
        /// 消费卡ID
        /// </summary>
        public int Member_PointCardID
        {
            // Member_PointCardID and PointCard_ConsumeQuantity are plain ints with zero as the
            // unset value.
            get { return _Member_PointCardID; }
            set { _Member_PointCardID = value; }
        }
        /// <summary>
        /// 消费数量
        /// </summary>
        public int PointCard_ConsumeQuantity
        {
            get { return _PointCard_ConsumeQuantity; }
            set { _PointCard_ConsumeQuantity = value; }
        }
        /// <summary>
        /// 消费卡编号
        /// </summary>
        public string PointCard_ID
        {
            // Unlike its neighbours, this getter has no empty-string fallback. It returns null
            // when nothing was set, and Clone passes that null on to the copy.
            get { return _PointCard_ID; }
            set { _PointCard_ID = value; }
        }
        /// <summary>
        /// 消费卡名称
        /// </summary>
        public string PointCard_Name
        {
            get {
                if (this._PointCard_Name == null)
                {
                    return string.Empty;
                }
                return this._PointCard_Name; }
            set { this._PointCard_Name = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get {
                if (this._Remark == null)
                {
                    return string.Empty;
                }
                return this._Remark; }
            set { this._Remark = value; }
        }

        /// <summary>
        /// 单据状态
        ///  C=创建 SG=暂挂 DD=接单 PD=准备 VF=制单完成 DS=配送 CP=完成 CE=取消
        /// </summary>
        public string Bill_Status
        {
            // The setter accepts any string, and the codes listed above are not checked. An unset
            // status reads as string.Empty, which matches none of them.
            get {
                if (this._Bill_Status == null)
                {
                    return string.Empty;
                }
                return this._Bill_Status; }
            set { this._Bill_Status = value; }
        }
        /// <summary>
        /// 单据类型(扫码后自动填写，用户不需填写)
        /// 1-外卖订单 2-预点菜订单 3-打包订单 4-预约账单 5-点菜订单(包厢订单)
        /// </summary>
        public string Bill_Type
        {
            // Bill_Type is stored as text, so the numbered types above arrive as strings such as
            // "1". No check limits it to that set.
            get {
                if (this._Bill_Type == null)
                {
                    return string.Empty;
                }
                return this._Bill_Type; }
            set { this._Bill_Type = value; }
        }

        /// <summary>
        /// 反结算的account_no
        /// </summary>
        public string BCX_BizNo
        {
            // The reverse-settlement and write-off numbers are plain text. This class only stores
            // and copies them and does not look up or validate the bills they point to.
            get {
                if (this._BCX_BizNo== null)
                {
                    return string.Empty;
                }
                return this._BCX_BizNo; }
            set { this._BCX_BizNo = value; }
        }
        /// <summary>
        /// 冲销的account_no
        /// </summary>
        public string CX_BizNo
        {
            get {
                if (this._CX_BizNo == null)
                {
                    return string.Empty;
                }
                return this._CX_BizNo; }
            set { this._CX_BizNo = value; }
        }
        /// <summary>
        /// 是否已经日结
        /// </summary>
        public string Settle_Account_Flag
        {
            // The flag is text, not a bool; this class gives it no meaning beyond storing and
            // copying it.
            get {
                if (this._Settle_Account_Flag == null)
                {
                    return string.Empty;
                }
                return this._Settle_Account_Flag; }
            set { this._Settle_Account_Flag = value; }
        }
        /// <summary>
        /// 数据来源
        /// </summary>
        public string DataFrom
        {
            get {
                if (this._DataFrom == null)
                {
                    return string.Empty;
                }
                return this._DataFrom; }
            set { this._DataFrom = value; }
        }
        /// <summary>
        /// 微支付订单号
        /// </summary>
        public string Payonline_OrderNo
        {
            // Like the other order and serial numbers, this value is stored as text without any
            // format check.
            get {
                if (this._Payonline_OrderNo == null)
                {
                    return string.Empty;
                }
                return this._Payonline_OrderNo; }
            set { this._Payonline_OrderNo = value; }
        }

        /// <summary>
        /// 欠款客户姓名
        /// </summary>
        public string DebtCustomerName
        {
            get
            {
                if (this._DebtCustomerName == null)
                {
                    return string.Empty;
                }
                return this._DebtCustomerName;
            }
            set { this._DebtCustomerName = value; }
        }
        /// <summary>
        /// 欠款客户号码
        /// </summary>
        public string DebtMobileNo
        {
            get
            {
                if (this._DebtMobileNo == null)
                {
                    return string.Empty;
                }
                return this._DebtMobileNo;
            }
            set { this._DebtMobileNo = value; }
        }


        /// <summary>
        /// 商品消费明细
        /// </summary>
        public List<ChargeItemInfo> ChargeItems { get; set; }
        /// <summary>
        /// 赠品明细
        /// </summary>
        public List<ChargeGiftInfo> Gifts { get; set; }
        /// <summary>
        /// 付款明细
        /// </summary>
        public List<ChargePaymentInfo> Payments { get; set; }
        /// <summary>
        /// 复制出新的消费信息
        /// </summary>
        public ChargeMasterInfo Clone()
        {
            // Builds an independent copy in three steps. First it creates a fresh header, whose
            // constructor supplies empty lists. Then it copies every scalar property by property.
            // Finally it fills new lists with each row's own Clone. Because the scalars are read
            // through the getters, a null string in the source becomes string.Empty in the copy,
            // except PointCard_ID, whose getter has no fallback.
            var clone = new ChargeMasterInfo();


            // Strings are immutable and the other members are value types, so these assignments
            // share nothing through which the copy could change the source.
            clone.Charge_ID = this.Charge_ID;
            clone.Shop_Code = this.Shop_Code;
            clone.Shop_Name = this.Shop_Name;
            clone.Merchant_Code = this.Merchant_Code;
            clone.Merchant_Name = this.Merchant_Name;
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
            clone.Costs = this.Costs;
            clone.Charges = this.Charges;
            clone.Discounts = this.Discounts;
            clone.PayAmount = this.PayAmount;
            clone.Cost_Points = this.Cost_Points;
            clone.Donate_Points = this.Donate_Points;
            clone.SK_Amount = this.SK_Amount;
            clone.ZL_Amount = this.ZL_Amount;
            clone.PayType_Desc = this.PayType_Desc;
            clone.Customer_Type = this.Customer_Type;
            clone.Gift_Desc = this.Gift_Desc;
            clone.Member_PointCardID = this.Member_PointCardID;
            clone.PointCard_ConsumeQuantity = this.PointCard_ConsumeQuantity;
            clone.PointCard_ID = this.PointCard_ID;
            clone.PointCard_Name = this.PointCard_Name;
            clone.Remark = this.Remark;
            // Status, type and flag codes are copied as text, so a copied bill keeps the source's
            // status until the caller changes it.
            clone.Bill_Status = this.Bill_Status;
            clone.Bill_Type = this.Bill_Type;
            clone.BCX_BizNo = this.BCX_BizNo;
            clone.CX_BizNo = this.CX_BizNo;
            clone.Settle_Account_Flag = this.Settle_Account_Flag;
            clone.DataFrom = this.DataFrom;
            clone.Payonline_OrderNo = this.Payonline_OrderNo;

            clone.DebtCustomerName = this.DebtCustomerName;
            clone.DebtMobileNo = this.DebtMobileNo;


            // Rows are cloned one by one in list order. A bill with 2 items, 1 gift and 3 payments
            // yields new lists of 2, 1 and 3 new objects in the same positions. A null list or a
            // null element throws NullReferenceException here.
            var itemClone = new List<ChargeItemInfo>();
            foreach (var item in this.ChargeItems)
            {
                // Each item's Clone also copies its extension dictionary and device list, so the
                // copy goes two levels below the header.
                itemClone.Add(item.Clone());
            }
            // Assigning the new list replaces the empty one the constructor made, so no row is
            // shared between source and copy.
            clone.ChargeItems = itemClone;

            var giftClone = new List<ChargeGiftInfo>();
            foreach (var gift in this.Gifts)
            {
                giftClone.Add(gift.Clone());
            }
            clone.Gifts = giftClone;

            var payClone = new List<ChargePaymentInfo>();
            foreach (var pay in this.Payments)
            {
                payClone.Add(pay.Clone());
            }
            clone.Payments = payClone;
            // The returned header shares no list or row object with the source, so editing the
            // copy's rows leaves the original bill unchanged.
            return clone;
        }
    }

    /// <summary>
    /// 消费单商品消费明细信息类
    /// </summary>
    [Serializable]public class ChargeItemInfo
    {
        /// <summary>
        /// Fields for one sold item of a bill. The class has no constructor, so ExtendKeyValues
        /// starts null, while the device list is created by its getter on first read.
        /// </summary>
        private int _RID;
        private int _MasterID;
        private string _Item_Type;
        private string _Item_Category;
        private string _Item_Code;
        private string _Item_Name;
        private string _Item_SpecCode;
        private string _Item_Spec;
        private string _Unit;
        private decimal _Price;
        private decimal _Quantity;
        private decimal _Costs;
        private decimal _Charges;
        private decimal _Discounts;
        private string _Discount_Desc;
        private string _Waiter_Code;
        private string _Waiter_Name;

        /// <summary>
        /// Only DeviceIDs touches this field; it stays null until the getter first runs or a list
        /// is assigned.
        /// </summary>
        private List<ChargeItemDeviceIDInfo> _DeviceIDs;

        /// <summary>
        /// ID
        /// </summary>
        public int RID
        {
            // RID and MasterID are plain ints with zero as the unset value. Nothing here checks
            // MasterID against a header, and Clone copies both, so a copied row keeps the source's
            // ids.
            get { return _RID; }
            set { _RID = value; }
        }
        /// <summary>
        /// 消费单ID
        /// </summary>
        public int MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
        }
        /// <summary>
        /// 商品类别
        /// </summary>
        public string Item_Type
        {
            get {
                if (this._Item_Type == null)
                {
                    return string.Empty;
                }
                return this._Item_Type; }
            set { this._Item_Type = value; }
        }
        /// <summary>
        /// 商品类别
        /// </summary>
        public string Item_Category
        {
            get {
                if (this._Item_Category == null)
                {
                    return string.Empty;
                }
                return this._Item_Category; }
            set { this._Item_Category = value; }
        }
        /// <summary>
        /// 商品代码
        /// </summary>
        public string Item_Code
        {
            get {
                if (this._Item_Code == null)
                {
                    return string.Empty;
                }
                return this._Item_Code; }
            set { this._Item_Code = value; }
        }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string Item_Name
        {
            get {
                if (this._Item_Name == null)
                {
                    return string.Empty;
                }
                return this._Item_Name; }
            set { this._Item_Name = value; }
        }
        /// <summary>
        /// 规格代码
        /// </summary>
        public string Item_SpecCode
        {
            get {
                if (this._Item_SpecCode == null)
                {
                    return string.Empty;
                }
                return this._Item_SpecCode; }
            set { this._Item_SpecCode = value; }
        }
        /// <summary>
        /// 商品规格
        /// </summary>
        public string Item_Spec
        {
            get {
                if (this._Item_Spec == null)
                {
                    return string.Empty;
                }
                return this._Item_Spec; }
            set { this._Item_Spec = value; }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get {
                if (this._Unit == null)
                {
                    return string.Empty;
                }
                return this._Unit; }
            set { this._Unit = value; }
        }
        /// <summary>
        /// 零售价
        /// </summary>
        public decimal Price
        {
            // Price, Quantity, Costs, Charges and Discounts are stored independently. With Price
            // 12.5 and Quantity 2, nothing here sets Charges to 25, so callers must keep these
            // values consistent.
            get { return _Price; }
            set { _Price = value; }
        }


        /// <summary>
        /// 销售数量
        /// </summary>
        public decimal Quantity
        {
            // Quantity is a decimal, so fractional amounts such as 0.5 are accepted.
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        /// <summary>
        /// 成本
        /// </summary>
        public decimal Costs
        {
            get { return _Costs; }
            set { _Costs = value; }
        }
        /// <summary>
        /// 零售
        /// </summary>
        public decimal Charges
        {
            get { return _Charges; }
            set { _Charges = value; }
        }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discounts
        {
            get { return _Discounts; }
            set { _Discounts = value; }
        }
        /// <summary>
        /// 折扣说明
        /// </summary>
        public string Discount_Desc
        {
            // Discount_Desc is text stored beside the Discounts amount; nothing here builds one
            // from the other.
            get {
                if (this._Discount_Desc == null)
                {
                    return string.Empty;
                }
                return this._Discount_Desc; }
            set { this._Discount_Desc = value; }
        }
        /// <summary>
        /// 服务员工编号
        /// </summary>
        public string Waiter_Code
        {
            // Waiter code and name are separate strings; neither is looked up from the other.
            get {
                if (this._Waiter_Code == null)
                {
                    return string.Empty;
                }
                return this._Waiter_Code; }
            set { this._Waiter_Code = value; }
        }
        /// <summary>
        /// 服务员工名称
        /// </summary>
        public string Waiter_Name
        {
            get {
                if (this._Waiter_Name == null)
                {
                    return string.Empty;
                }
                return this._Waiter_Name; }
            set { this._Waiter_Name = value; }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public Dictionary<string, string> ExtendKeyValues { get; set; }
        /// <summary>
        /// 设备号明细
        /// </summary>
        public List<ChargeItemDeviceIDInfo> DeviceIDs
        {
            get {
                // When the field is null, the getter creates and stores an empty list, so reading
                // DeviceIDs never returns null and a read can change the object. Setting DeviceIDs
                // to null and reading it again yields a new empty list, not the earlier one.
                if (this._DeviceIDs == null)
                {
                    this._DeviceIDs=new List<ChargeItemDeviceIDInfo>();
                }
                return this._DeviceIDs; }
            set { this._DeviceIDs = value; }
        }
        /// <summary>
        /// 复制出新的商品消费明细
        /// </summary>
        public ChargeItemInfo Clone()
        {
            // Copies the item in the same order as the header's Clone. Scalars go through the
            // getters, so null strings become string.Empty. Then the extension dictionary is
            // copied, then each device entry through its own Clone.
            var clone = new ChargeItemInfo();
            clone.RID = this.RID;
            clone.MasterID = this.MasterID;
            clone.Item_Type = this.Item_Type;
            clone.Item_Category = this.Item_Category;
            clone.Item_Code = this.Item_Code;
            clone.Item_Name = this.Item_Name;
            clone.Item_SpecCode = this.Item_SpecCode;
            clone.Item_Spec = this.Item_Spec;
            clone.Unit = this.Unit;
            clone.Price = this.Price;
            clone.Quantity = this.Quantity;
            clone.Costs = this.Costs;
            clone.Charges = this.Charges;
            clone.Discounts = this.Discounts;
            clone.Discount_Desc = this.Discount_Desc;
            clone.Waiter_Code = this.Waiter_Code;
            clone.Waiter_Name = this.Waiter_Name;
            // A null dictionary stays null in the copy, unlike DeviceIDs. Otherwise a new
            // dictionary is built with the source's comparer, so a case-insensitive map stays
            // case-insensitive. Keys added to the copy do not appear in the source, and since keys
            // and values are strings, nothing inside is shared mutably.
            clone.ExtendKeyValues = this.ExtendKeyValues == null ? null : new Dictionary<string, string>(this.ExtendKeyValues, this.ExtendKeyValues.Comparer);

            var deviceIDClone = new List<ChargeItemDeviceIDInfo>();
            // Reading DeviceIDs here runs its lazy getter. An item whose device list was null gets
            // an empty list assigned to itself, and the copy also receives an empty list rather
            // than null. A null entry inside the list throws NullReferenceException.
            foreach (var deviceID in this.DeviceIDs)
            {
                deviceIDClone.Add(deviceID.Clone());
            }
            clone.DeviceIDs = deviceIDClone;

            return clone;
        }
    }

    /// <summary>
    /// 消费单赠品明细信息类
    /// </summary>
    [Serializable]public class ChargeGiftInfo
    {
        /// <summary>
        /// Fields for one gift row of a bill. There is no constructor or list member, so every
        /// field starts at null or zero, and the string getters read nulls as string.Empty.
        /// </summary>
        private int _RID;
        private int _MasterID;
        private string _Item_Code;
        private string _Item_Name;
        private string _Unit;
        private decimal _Price;
        private decimal _Quantity;
        private decimal _Charges;
        private string _Gift_Type;
        private string _Settle_Account_Flag;

        /// <summary>
        /// ID
        /// </summary>
        public int RID
        {
            // As with items, the ids are copied unchanged by Clone, so a cloned gift still carries
            // the same MasterID.
            get { return _RID; }
            set { _RID = value; }
        }
        /// <summary>
        /// 主表ID
        /// </summary>
        public int MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
        }
        /// <summary>
        /// 赠品编码
        /// </summary>
        public string Item_Code
        {
            get {
                if (this._Item_Code == null)
                {
                    return string.Empty;
                }
                return this._Item_Code; }
            set { this._Item_Code = value; }
        }
        /// <summary>
        /// 赠品名称
        /// </summary>
        public string Item_Name
        {
            get {
                if (this._Item_Name == null)
                {
                    return string.Empty;
                }
                return this._Item_Name; }
            set { this._Item_Name = value; }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get {
                if (this._Unit == null)
                {
                    return string.Empty;
                }
                return this._Unit; }
            set { this._Unit = value; }
        }
        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        /// <summary>
        /// 合计
        /// </summary>
        public decimal Charges
        {
            get { return _Charges; }
            set { _Charges = value; }
        }
        /// <summary>
        /// 类型 01-按金额赠送 02-按积分赠送
        /// </summary>
        public string Gift_Type
        {
            // Gift_Type is free text. The two codes above are not checked, and an unset type reads
            // as string.Empty.
            get {
                if (this._Gift_Type == null)
                {
                    return string.Empty;
                }
                return this._Gift_Type; }
            set { this._Gift_Type = value; }
        }
        /// <summary>
        /// 日结标记 0=未结算 1=已结算
        /// </summary>
        public string Settle_Account_Flag
        {
            // This flag is stored per gift row, separately from the header's flag of the same
            // name, and the two are not kept in step here.
            get {
                if (this._Settle_Account_Flag == null)
                {
                    return string.Empty;
                }
                return this._Settle_Account_Flag; }
            set { this._Settle_Account_Flag = value; }
        }

        /// <summary>
        /// 复制出新的赠品消费明细
        /// </summary>
        public ChargeGiftInfo Clone()
        {
            // Returns a flat copy through an object initializer. Strings pass through the getters,
            // so a null field in the source becomes string.Empty in the copy.
            return new ChargeGiftInfo
            {
                RID = this.RID,
                MasterID = this.MasterID,
                Item_Code = this.Item_Code,
                Item_Name = this.Item_Name,
                Unit = this.Unit,
                Price = this.Price,
                Quantity = this.Quantity,
                Charges = this.Charges,
                Gift_Type = this.Gift_Type,
                Settle_Account_Flag = this.Settle_Account_Flag
            };
        }
    }

    /// <summary>
    /// 消费单付款明细信息类
    /// </summary>
    [Serializable]public class ChargePaymentInfo
    {
        /// <summary>
        /// Fields for one payment line of a bill: method code and name, amount and card number,
        /// with the same null-to-empty getters as the other rows.
        /// </summary>
        private int _RID;
        private int _MasterID;
        private string _PayType_Code;
        private string _PayType_Name;
        private decimal _PayAmount;
        private string _Certificate_No;

        /// <summary>
        /// ID
        /// </summary>
        public int RID
        {
            // The ids are copied unchanged by Clone; a copied payment row keeps the source's RID
            // and MasterID until the caller changes them.
            get { return _RID; }
            set { _RID = value; }
        }
        /// <summary>
        /// 主表ID
        /// </summary>
        public int MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
        }
        /// <summary>
        /// 支付方式编码
        /// </summary>
        public string PayType_Code
        {
            get {
                // Payment method code and name are separate free-text fields; neither is derived
                // from the other.
                if (this._PayType_Code == null)
                {
                    return string.Empty;
                }
                return this._PayType_Code; }
            set { this._PayType_Code = value; }
        }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string PayType_Name
        {
            get {
                if (this._PayType_Name == null)
                {
                    return string.Empty;
                }
                return this._PayType_Name; }
            set { this._PayType_Name = value; }
        }
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal PayAmount
        {
            // PayAmount has no sign or range check. Nothing here compares it with the header's
            // PayAmount or with the other payment lines.
            get { return _PayAmount; }
            set { _PayAmount = value; }
        }
        /// <summary>
        /// 支付卡号
        /// </summary>
        public string Certificate_No
        {
            get {
                if (this._Certificate_No == null)
                {
                    return string.Empty;
                }
                return this._Certificate_No; }
            set { this._Certificate_No = value; }
        }
        /// <summary>
        /// 复制出新的付款明细
        /// </summary>
        public ChargePaymentInfo Clone()
        {
            // Makes a flat copy of all six members. As elsewhere, null strings come back as
            // string.Empty in the copy.
            return new ChargePaymentInfo
            {
                RID = this.RID,
                MasterID = this.MasterID,
                PayType_Code = this.PayType_Code,
                PayType_Name = this.PayType_Name,
                PayAmount = this.PayAmount,
                Certificate_No = this.Certificate_No
            };
        }
    }
}
