/*
 * Holds a code, a name and a status as plain strings, all null until assigned.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.SMS
{
    /// <summary>
    /// SMSSendReasonInfo
    /// </summary>
    [Serializable]
    public class SMSSendReasonInfo
    {
        public string Reason_Name { get; set; }
        public string Reason_Code { get; set; }
        public string Status { get; set; }
    }
}
