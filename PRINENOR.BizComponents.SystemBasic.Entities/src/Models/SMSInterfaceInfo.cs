/*
 * Serializable description of one SMS interface: four page URLs, status, description, send type
 * and signature settings, all held as strings with no validation.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// SMSInterfaceInfo
    /// </summary>
    [Serializable]
    public class SMSInterfaceInfo
    {
        public string Interface_ID { get; set; }
        public string Interface_Name { get; set; }
        public string Interface_ConfigPage_URL { get; set; }
        public string Interface_NotifyPage_URL { get; set; }
        public string Interface_SendPage_URL { get; set; }
        public string Interface_VerificationCodeSendPage_URL { get; set; }
        public string Interface_Status { get; set; }
        public string Interface_Desc { get; set; }
        public string Interface_SendType { get; set; }
        public string Signature { get; set; }
        /// <summary>
        /// A string, so which positions are allowed is not limited by anything here.
        /// </summary>
        public string Signature_Position { get; set; }
    }
}
