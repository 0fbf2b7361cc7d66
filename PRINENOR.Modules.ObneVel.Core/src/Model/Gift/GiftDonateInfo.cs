/*
 * Holds one gift donation with member, card, operator, shop, voucher and bill fields, plus its
 * list of donated items.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Gift
{
    /// <summary>
    /// GiftDonateInfo
    /// </summary>
    [Serializable]
    public class GiftDonateInfo
    {
        public string BizNo { get; set; }
        public string MemberID { get; set; }
        public string Name { get; set; }
        public string CardNo { get; set; }
        public string MobileNo { get; set; }
        public int RID { get; set; }
        public DateTime Operate_Date { get; set; }
        public string Shop_Name { get; set; }
        /// <summary>
        /// Donate_Points and Face_Value are strings, sent as VarChar.
        /// </summary>
        public string Donate_Points { get; set; }
        public string VoucherNo { get; set; }
        public string Face_Value { get; set; }
        /// <summary>
        /// DonateItems starts as an empty list and is never null after construction; because it is
        /// a List, TableDAO's Columns skips it, so the items are neither saved nor loaded with the
        /// row.
        /// </summary>
        public System.Collections.Generic.List<GiftDonateItemInfo> DonateItems { get; set; } = new System.Collections.Generic.List<GiftDonateItemInfo>();
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Shop_Code { get; set; }
        public string Donate_Type { get; set; }
        public string Customer_Type { get; set; }
        public string Remark { get; set; }
        public string Item_Code { get; set; }
        public string Bill_No { get; set; }
        public string Bill_Status { get; set; }
        public string Bill_Type { get; set; }
        public string BCX_BizNo { get; set; }
        public string Donate_BizNo { get; set; }
        public string CX_BizNo { get; set; }
        public string Stock_Bill_No { get; set; }
    }
}
