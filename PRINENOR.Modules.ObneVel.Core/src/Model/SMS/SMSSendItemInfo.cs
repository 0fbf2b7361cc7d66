/*
 * Serializable record for one text message sent to a member: the shop and operator that sent it,
 * the reason, the planned and operation dates, the message text, the recipient's card, member ID,
 * name and mobile number, and a success flag held as a string rather than a bool.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.SMS
{
    /// <summary>
    /// SMSSendItemInfo
    /// </summary>
    [Serializable]
    public class SMSSendItemInfo
    {
        public string Operator_Name { get; set; }
        public int RID { get; set; }
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        public string Send_Reason { get; set; }
        public int Send_Count { get; set; }
        public DateTime Planning_Send_Date { get; set; }
        public string SMS_Content { get; set; }
        public string Operator_Code { get; set; }
        public DateTime Operate_Date { get; set; }
        public int MasterID { get; set; }
        public string CardNo { get; set; }
        public string MemberID { get; set; }
        public string Name { get; set; }
        public string MobileNo { get; set; }
        public string Is_Suc { get; set; }
    }
}
