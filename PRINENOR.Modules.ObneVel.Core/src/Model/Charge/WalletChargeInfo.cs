/*
 * Holds one wallet charge bill with member, card, amounts, payment type, status and
 * business-number fields. As a TableDAO entity every property is a column. RID, the only int
 * property, is treated as identity, left out of inserts and returned as the new ID.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Charge
{
    /// <summary>
    /// WalletChargeInfo
    /// </summary>
    [Serializable]
    public class WalletChargeInfo
    {
        public int RID { get; set; }
        public string Bill_Status { get; set; }
        public string Bill_Type { get; set; }
        public string MemberID { get; set; }
        public string CardNo { get; set; }
        public string MobileNo { get; set; }
        public string Name { get; set; }
        public string Shop_Code { get; set; }
        public decimal Charge_Amount { get; set; }
        public decimal Donate_Amount { get; set; }
        public decimal Pay_Amount { get; set; }
        /// <summary>
        /// An unset Charge_Date is stored as NULL.
        /// </summary>
        public DateTime Charge_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Remark { get; set; }
        public string Settle_Account_Flag { get; set; }
        public string BCX_BizNo { get; set; }
        public string BizNo { get; set; }
        public string Shop_Name { get; set; }
        public string Sex { get; set; }
        public string PayType_Code { get; set; }
        public string PayType_Name { get; set; }
        public string Charge_Type { get; set; }
        public string CX_BizNo { get; set; }
        /// <summary>
        /// Withdraw_Date and Withdraw_Amount are strings, so they are sent as VarChar and read back
        /// with ToString.
        /// </summary>
        public string Withdraw_Date { get; set; }
        public string Withdraw_Amount { get; set; }
    }
}
