/*
 * Holds one donation bill for a member, identified by member id, card and mobile number, with its
 * items in DonateItems and its bill status, type and business numbers. It is a plain serializable
 * record with no logic.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Goods
{
    /// <summary>
    /// DonateInfo
    /// </summary>
    [Serializable]
    public class DonateInfo
    {
        public string Donate_Type { get; set; }
        public string Donate_BizNo { get; set; }
        public string MemberID { get; set; }
        public string CardNo { get; set; }
        public string MobileNo { get; set; }
        public string Name { get; set; }
        public string Customer_Type { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is never null after construction unless a caller sets it
        /// to null.
        /// </summary>
        public System.Collections.Generic.List<DonateItemInfo> DonateItems { get; set; } = new System.Collections.Generic.List<DonateItemInfo>();
        public string Bill_Status { get; set; }
        public string Bill_Type { get; set; }
        public string BCX_BizNo { get; set; }
        public string CX_BizNo { get; set; }
        public string Stock_Bill_No { get; set; }
        public string Remark { get; set; }
        public DateTime Operate_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        public string BizNo { get; set; }
        public int RID { get; set; }
        /// <summary>
        /// Donate_Points and Face_Value are strings, not numbers, so any arithmetic on them needs a
        /// conversion first.
        /// </summary>
        public string Donate_Points { get; set; }
        public string VoucherNo { get; set; }
        public string Face_Value { get; set; }
    }
}
