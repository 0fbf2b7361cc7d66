/*
 * Records one change to a member's account balance: the amount changed and the balance before and
 * after, with operator, shop and time.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model
{
    /// <summary>
    /// MemberAccountBookInfo
    /// </summary>
    [Serializable]
    public class MemberAccountBookInfo
    {
        public int RID { get; set; }
        public string MemberID { get; set; }
        /// <summary>
        /// Nothing here computes After_Amount from Pre_Amount and This_Amount.
        /// </summary>
        public decimal This_Amount { get; set; }
        public decimal Pre_Amount { get; set; }
        public decimal After_Amount { get; set; }
        public DateTime Operate_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        public string Remark { get; set; }
    }
}
