/*
 * Records one change to a member's points: the points changed and the count before and after, as
 * whole numbers, with operator, shop and time; nothing here derives After_Quantity.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model
{
    /// <summary>
    /// MemberPointBookInfo
    /// </summary>
    [Serializable]
    public class MemberPointBookInfo
    {
        public string MemberID { get; set; }
        public int This_Quantity { get; set; }
        public int Pre_Quantity { get; set; }
        public int After_Quantity { get; set; }
        public DateTime Operate_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        public string Remark { get; set; }
        public int RID { get; set; }
    }
}
