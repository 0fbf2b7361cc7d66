/*
 * Holds one daily settlement record for a shop and cashier: money totals and transaction counts
 * per business kind, amounts due per payment method, a status code and a list of detail rows.
 * Every string getter reads a null backing field as string.Empty, and the constructor starts the
 * detail list empty. Clone copies every scalar into a new record but does not copy the detail
 * list, so the copy's list is the empty one its constructor created. No value is computed or
 * checked here.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.DayAccount
{
    /// <summary>
    /// 日结信息类
    /// </summary>
    [Serializable]public class DayAccountInfo
    {
        public DayAccountInfo()
        {
            // Items is an auto-property with no initializer, so it is always null at this point
            // and the check always passes. Every new record, including the one Clone builds,
            // starts with an empty list.
            if (Items == null)
            {
                Items = new List<DayAccountItemInfo>();
            }
        }

        /// <summary>
        /// Backing fields: strings start null and read as string.Empty through their getters,
        /// numbers start at zero, and the DateTime starts at DateTime.MinValue. A serializer that
        /// reads fields sees the raw nulls.
        /// </summary>
        private int _RID;
        private string _SettleAccount_Date;
        private string _Shop_Code;
        private string _Shop_Name;
        private string _Operator_Code;
        private string _Operator_Name;
        private decimal _Charge_Amount;
        private decimal _Refund_Amount;
        private decimal _Discount_Amount;
        private decimal _Donate_Amount;
        private int _Cost_Points;
        private decimal _Czsk_Amount;
        private decimal _Cztk_Amount;
        private decimal _Xfsk_Amount;
        private decimal _Xftk_Amount;
        private decimal _Jckxssk_Amount;
        private decimal _Jckxstk_Amount;
        private decimal _Tx_Amount;
        private int _Czsk_Count;
        private int _Cztk_Count;
        private int _Xfsk_Count;
        private int _Xftk_Count;
        private int _Jckxssk_Count;
        private int _Jckxstk_Count;
        private int _Tx_Count;
        private decimal _Yj_Cash;
        private decimal _Yj_MasterCard;
        private decimal _Yj_DebitCard;
        private decimal _Yj_Weixin;
        private decimal _Yj_Zhifubao;
        private decimal _Yj_Huiyuanka;
        private decimal _Yj_PointCard;
        private decimal _Yj_Voucher;
        private decimal _Yj_Point;
        private string _Remark;
        private DateTime _SettleAccount_DateTime;
        private string _Status;

        /// <summary>
        /// 结算ID
        /// </summary>
        public int RID
        {
            // RID is a plain int; Clone copies it, so a copy carries the same RID as its source.
            get { return _RID; }
            set { _RID = value; }
        }
        /// <summary>
        /// 结算日期
        /// </summary>
        public string SettleAccount_Date
        {
            // The settlement date is kept as text here and separately as SettleAccount_DateTime.
            // Nothing parses one into the other or keeps them in step, and no date format is
            // checked.
            get {
                if (this._SettleAccount_Date == null)
                {
                    return string.Empty;
                }
                return this._SettleAccount_Date; }
            set { this._SettleAccount_Date = value; }
        }

        /// <summary>
        /// 门店编号
        /// </summary>
        public string Shop_Code
        {
            // Shop and cashier codes and names are four separate strings; nothing here looks up a
            // name from its code.
            get {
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
        /// 收银员编号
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
        /// 收银员名称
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
        /// 消费金额
        /// </summary>
        public decimal Charge_Amount
        {
            // The amount fields are independent stored values. For example, Charge_Amount 500 and
            // Refund_Amount 50 do not produce any net figure here, and no amount is checked
            // against the others.
            get { return _Charge_Amount; }
            set { _Charge_Amount = value; }
        }
        /// <summary>
        /// 消费退款金额
        /// </summary>
        public decimal Refund_Amount
        {
            get { return _Refund_Amount; }
            set { _Refund_Amount = value; }
        }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal Discount_Amount
        {
            // Discount_Amount and Donate_Amount are stored alongside Charge_Amount but are not
            // subtracted from it here.
            get { return _Discount_Amount; }
            set { _Discount_Amount = value; }
        }
        /// <summary>
        /// 捐赠金额
        /// </summary>
        public decimal Donate_Amount
        {
            get { return _Donate_Amount; }
            set { _Donate_Amount = value; }
        }
        /// <summary>
        /// 消费积分
        /// </summary>
        public int Cost_Points
        {
            // Cost_Points is an int while Yj_Point below is a decimal. Clone copies each with its
            // own type, and nothing here converts between them.
            get { return _Cost_Points; }
            set { _Cost_Points = value; }
        }

        /// <summary>
        /// 储值收款
        /// </summary>
        public decimal Czsk_Amount
        {
            // Each amount in this block pairs with a count of the same prefix further down, such
            // as Czsk_Amount with Czsk_Count. The class does not link them, so a nonzero amount
            // with a zero count is stored as given.
            get { return _Czsk_Amount; }
            set { _Czsk_Amount = value; }
        }
        /// <summary>
        /// 储值退款
        /// </summary>
        public decimal Cztk_Amount
        {
            get { return _Cztk_Amount; }
            set { _Cztk_Amount = value; }
        }
        /// <summary>
        /// 消费收款
        /// </summary>
        public decimal Xfsk_Amount
        {
            get { return _Xfsk_Amount; }
            set { _Xfsk_Amount = value; }
        }
        /// <summary>
        /// 消费退款
        /// </summary>
        public decimal Xftk_Amount
        {
            get { return _Xftk_Amount; }
            set { _Xftk_Amount = value; }
        }
        /// <summary>
        /// 计次消耗收款
        /// </summary>
        public decimal Jckxssk_Amount
        {
            get { return _Jckxssk_Amount; }
            set { _Jckxssk_Amount = value; }
        }
        /// <summary>
        /// 计次消耗退款
        /// </summary>
        public decimal Jckxstk_Amount
        {
            get { return _Jckxstk_Amount; }
            set { _Jckxstk_Amount = value; }
        }
        /// <summary>
        /// 套现
        /// </summary>
        public decimal Tx_Amount
        {
            get { return _Tx_Amount; }
            set { _Tx_Amount = value; }
        }

        /// <summary>
        /// 储值收款笔数
        /// </summary>
        public int Czsk_Count
        {
            // Counts are plain ints with no range check; zero is both the default and a real
            // value.
            get { return _Czsk_Count; }
            set { _Czsk_Count = value; }
        }
        /// <summary>
        /// 储值退款笔数
        /// </summary>
        public int Cztk_Count
        {
            get { return _Cztk_Count; }
            set { _Cztk_Count = value; }
        }
        /// <summary>
        /// 消费收款笔数
        /// </summary>
        public int Xfsk_Count
        {
            get { return _Xfsk_Count; }
            set { _Xfsk_Count = value; }
        }
        /// <summary>
        /// 消费退款笔数
        /// </summary>
        public int Xftk_Count
        {
            get { return _Xftk_Count; }
            set { _Xftk_Count = value; }
        }
        /// <summary>
        /// 计次消耗收款笔数
        /// </summary>
        public int Jckxssk_Count
        {
            get { return _Jckxssk_Count; }
            set { _Jckxssk_Count = value; }
        }
        /// <summary>
        /// 计次消耗退款笔数
        /// </summary>
        public int Jckxstk_Count
        {
            get { return _Jckxstk_Count; }
            set { _Jckxstk_Count = value; }
        }
        /// <summary>
        /// 套现笔数
        /// </summary>
        public int Tx_Count
        {
            get { return _Tx_Count; }
            set { _Tx_Count = value; }
        }

        /// <summary>
        /// 应缴现金
        /// </summary>
        public decimal Yj_Cash
        {
            // The Yj_ amounts are stored one per payment method. They are not summed here or
            // compared with the business totals above.
            get { return _Yj_Cash; }
            set { _Yj_Cash = value; }
        }
        /// <summary>
        /// 应缴Master卡
        /// </summary>
        public decimal Yj_MasterCard
        {
            get { return _Yj_MasterCard; }
            set { _Yj_MasterCard = value; }
        }
        /// <summary>
        /// 应缴储蓄卡
        /// </summary>
        public decimal Yj_DebitCard
        {
            get { return _Yj_DebitCard; }
            set { _Yj_DebitCard = value; }
        }
        /// <summary>
        /// 应缴微信
        /// </summary>
        public decimal Yj_Weixin
        {
            get { return _Yj_Weixin; }
            set { _Yj_Weixin = value; }
        }
        /// <summary>
        /// 应缴支付宝
        /// </summary>
        public decimal Yj_Zhifubao
        {
            get { return _Yj_Zhifubao; }
            set { _Yj_Zhifubao = value; }
        }
        /// <summary>
        /// 应缴会员卡余额
        /// </summary>
        public decimal Yj_Huiyuanka
        {
            get { return _Yj_Huiyuanka; }
            set { _Yj_Huiyuanka = value; }
        }
        /// <summary>
        /// 应缴计次余额
        /// </summary>
        public decimal Yj_PointCard
        {
            get { return _Yj_PointCard; }
            set { _Yj_PointCard = value; }
        }
        /// <summary>
        /// 应缴代金券
        /// </summary>
        public decimal Yj_Voucher
        {
            get { return _Yj_Voucher; }
            set { _Yj_Voucher = value; }
        }
        /// <summary>
        /// 应缴积分
        /// </summary>
        public decimal Yj_Point
        {
            get { return _Yj_Point; }
            set { _Yj_Point = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Remark follows the same null-to-empty rule, so a reader cannot tell an unset remark
            // from one set to "".
            get {
                if (this._Remark == null)
                {
                    return string.Empty;
                }
                return this._Remark; }
            set { this._Remark = value; }
        }
        /// <summary>
        /// 结算日期时间
        /// </summary>
        public DateTime SettleAccount_DateTime
        {
            // A record that never had this set holds DateTime.MinValue, which Clone copies
            // unchanged.
            get { return _SettleAccount_DateTime; }
            set { _SettleAccount_DateTime = value; }
        }
        /// <summary>
        /// 状态 C=创建 N=正常 D=失效
        /// </summary>
        public string Status
        {
            // Status accepts any string. The three codes above are not checked, and an unset
            // status reads as string.Empty.
            get {
                if (this._Status == null)
                {
                    return string.Empty;
                }
                return this._Status; }
            set { this._Status = value; }
        }

        /// <summary>
        /// 明细
        /// </summary>
        public List<DayAccountItemInfo> Items { get; set; }
        
        /// <summary>
        /// 复制出新的日结
        /// </summary>
        public DayAccountInfo Clone()
        {
            // Builds the copy with an object initializer, which runs the constructor first, so the
            // copy gets a fresh empty Items list. Items is not among the copied members, so a
            // record with 5 detail rows yields a copy with 0 rows. String members are read through
            // the getters, so null fields become string.Empty in the copy. All other members are
            // values or immutable strings, so the copy shares nothing with the source.
            return new DayAccountInfo
            {
                RID=this.RID,
                SettleAccount_Date=this.SettleAccount_Date,
                Shop_Code=this.Shop_Code,
                Shop_Name=this.Shop_Name,
                Operator_Code=this.Operator_Code,
                Operator_Name=this.Operator_Name,
                Charge_Amount=this.Charge_Amount,
                Refund_Amount=this.Refund_Amount,
                Discount_Amount=this.Discount_Amount,
                Donate_Amount=this.Donate_Amount,
                Cost_Points=this.Cost_Points,
                Czsk_Amount=this.Czsk_Amount,
                Cztk_Amount=this.Cztk_Amount,
                Xfsk_Amount=this.Xfsk_Amount,
                Xftk_Amount=this.Xftk_Amount,
                Jckxssk_Amount=this.Jckxssk_Amount,
                Jckxstk_Amount=this.Jckxstk_Amount,
                Tx_Amount=this.Tx_Amount,

                Czsk_Count = this.Czsk_Count,
                Cztk_Count = this.Cztk_Count,
                Xfsk_Count = this.Xfsk_Count,
                Xftk_Count = this.Xftk_Count,
                Jckxssk_Count = this.Jckxssk_Count,
                Jckxstk_Count = this.Jckxstk_Count,
                Tx_Count = this.Tx_Count,

                Yj_Cash = this.Yj_Cash,
                Yj_MasterCard = this.Yj_MasterCard,
                Yj_DebitCard = this.Yj_DebitCard,
                Yj_Weixin = this.Yj_Weixin,
                Yj_Zhifubao = this.Yj_Zhifubao,
                Yj_Huiyuanka = this.Yj_Huiyuanka,
                Yj_PointCard = this.Yj_PointCard,
                Yj_Voucher = this.Yj_Voucher,
                Yj_Point = this.Yj_Point,
                Remark = this.Remark,
                SettleAccount_DateTime=this.SettleAccount_DateTime,
                Status=this.Status
            };
        }
    }
}
