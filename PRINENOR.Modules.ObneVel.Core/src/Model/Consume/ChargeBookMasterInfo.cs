/*
 * Holds one record's fields as plain auto-properties with no logic, so each value is exactly what
 * the filling code set. With [Serializable], binary serialization also needs ChargeBookItemInfo,
 * the ChargeItems element type, to be serializable, or it throws at run time.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Consume
{
    /// <summary>
    /// ChargeBookMasterInfo
    /// </summary>
    [Serializable]
    public class ChargeBookMasterInfo
    {
        public int Book_ID { get; set; }
        /// <summary>
        /// These are strings, not enums. ShowBillStyle and ShowCXIcon match such text against the
        /// decimal form of BillStatus and BillType values.
        /// </summary>
        public string Bill_Status { get; set; }
        public string Bill_Type { get; set; }
        public string MemberID { get; set; }
        public string CardNo { get; set; }
        public string MobileNo { get; set; }
        public string Name { get; set; }
        public string Customer_Type { get; set; }
        /// <summary>
        /// A new instance starts with an empty list, so Add needs no null check, though the setter
        /// still accepts null.
        /// </summary>
        public System.Collections.Generic.List<ChargeBookItemInfo> ChargeItems { get; set; } = new System.Collections.Generic.List<ChargeBookItemInfo>();
        public string Shop_Name { get; set; }
        public string Shop_Code { get; set; }
        public int BizID { get; set; }
        public string Charge_Biz_Type { get; set; }
        public string BizNo { get; set; }
        public string Sex { get; set; }
        public DateTime Operate_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string PayType_Desc { get; set; }
        public decimal Charges { get; set; }
        public int Donate_Points { get; set; }
        public string Gift_Desc { get; set; }
        public string Remark { get; set; }
        public string BCX_BizNo { get; set; }
        public string CX_BizNo { get; set; }
        public string Settle_Account_Flag { get; set; }
        public int Member_PointCardID { get; set; }
        public int PointCard_ConsumeQuantity { get; set; }
        public string PointCard_ID { get; set; }
        public string PointCard_Name { get; set; }
    }
}
