/*
 * Holds one send record and its item list as plain auto-properties with no logic. SendItems starts
 * empty, and binary serialization also needs SMSSendItemInfo to be serializable.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.SMS
{
    /// <summary>
    /// SMSSendInfo
    /// </summary>
    [Serializable]
    public class SMSSendInfo
    {
        public System.Collections.Generic.List<SMSSendItemInfo> SendItems { get; set; } = new System.Collections.Generic.List<SMSSendItemInfo>();
        public string Operator_Name { get; set; }
        public int RID { get; set; }
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        public string Send_Reason { get; set; }
        /// <summary>
        /// Send_Count is set on its own and is not kept equal to SendItems.Count.
        /// </summary>
        public int Send_Count { get; set; }
        public DateTime Planning_Send_Date { get; set; }
        public string SMS_Content { get; set; }
        public string Operator_Code { get; set; }
        public DateTime Operate_Date { get; set; }
    }
}
