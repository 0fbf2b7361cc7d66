/*
 * Holds one record and its Items list as plain auto-properties with no logic. Counts are int and
 * amounts decimal, and nothing is summed or checked here. With [Serializable], binary
 * serialization also needs DayAccountItemInfo to be serializable.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.DayAccount
{
    /// <summary>
    /// DayAccountInfo
    /// </summary>
    [Serializable]
    public class DayAccountInfo
    {
        public int RID { get; set; }
        public decimal Donate_Amount { get; set; }
        public decimal Discount_Amount { get; set; }
        public decimal Czsk_Amount { get; set; }
        public decimal Cztk_Amount { get; set; }
        public int Czsk_Count { get; set; }
        public int Cztk_Count { get; set; }
        public decimal Xfsk_Amount { get; set; }
        public decimal Xftk_Amount { get; set; }
        public int Xfsk_Count { get; set; }
        public int Xftk_Count { get; set; }
        public decimal Jckxssk_Amount { get; set; }
        public decimal Jckxstk_Amount { get; set; }
        public int Jckxssk_Count { get; set; }
        public int Jckxstk_Count { get; set; }
        public decimal Tx_Amount { get; set; }
        public int Tx_Count { get; set; }
        public string Operator_Name { get; set; }
        /// <summary>
        /// SettleAccount_DateTime and the string SettleAccount_Date are separate properties that
        /// nothing keeps in step. An unset DateTime reads as DateTime.MinValue.
        /// </summary>
        public DateTime SettleAccount_DateTime { get; set; }
        public int Cost_Points { get; set; }
        /// <summary>
        /// Starts as an empty list, so items can be added to a new instance without a null check.
        /// </summary>
        public System.Collections.Generic.List<DayAccountItemInfo> Items { get; set; } = new System.Collections.Generic.List<DayAccountItemInfo>();
        public decimal Charge_Amount { get; set; }
        public decimal Refund_Amount { get; set; }
        /// <summary>
        /// The Yj_ amounts sit beside a separate Yj_Amount. The class neither totals them into it
        /// nor ties any of them to the PayType enum, and codes stay strings in PayType_Code.
        /// </summary>
        public decimal Yj_Cash { get; set; }
        public decimal Yj_MasterCard { get; set; }
        public decimal Yj_DebitCard { get; set; }
        public decimal Yj_Zhifubao { get; set; }
        public decimal Yj_Weixin { get; set; }
        public decimal Yj_PointCard { get; set; }
        public decimal Yj_Voucher { get; set; }
        public decimal Yj_Point { get; set; }
        public string SettleAccount_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        public string Status { get; set; }
        public int MasterID { get; set; }
        public string PayType_Code { get; set; }
        public string PayType_Name { get; set; }
        public decimal Yj_Amount { get; set; }
        public string Biz_Type { get; set; }
        public decimal Yj_Huiyuanka { get; set; }
        public string Remark { get; set; }
    }
}
