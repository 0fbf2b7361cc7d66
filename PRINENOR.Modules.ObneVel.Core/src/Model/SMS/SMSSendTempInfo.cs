/*
 * Holds one row as plain auto-properties with no logic. An unset Create_Date reads as
 * DateTime.MinValue and the strings as null.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.SMS
{
    /// <summary>
    /// SMSSendTempInfo
    /// </summary>
    [Serializable]
    public class SMSSendTempInfo
    {
        public int RID { get; set; }
        public string MemberID { get; set; }
        public string Operator_Code { get; set; }
        public DateTime Create_Date { get; set; }
        public string Session_ID { get; set; }
    }
}
