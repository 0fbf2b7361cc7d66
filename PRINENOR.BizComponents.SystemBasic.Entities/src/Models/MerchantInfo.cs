/*
 * Serializable merchant record with no logic; all fourteen fields are strings, including the
 * status, business hours, category code and API settings.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// MerchantInfo
    /// </summary>
    [Serializable]
    public class MerchantInfo
    {
        public string Merchant_Code { get; set; }
        public string Merchant_Name { get; set; }
        public string Merchant_Manager { get; set; }
        public string Merchant_Address { get; set; }
        public string Merchant_Phone { get; set; }
        public string Input_Code { get; set; }
        public string Shop_Photo { get; set; }
        public string BusinessHours { get; set; }
        public string Category_Code { get; set; }
        /// <summary>
        /// Merchant_Status and API_Status are separate strings, so each can be set without touching
        /// the other.
        /// </summary>
        public string Merchant_Status { get; set; }
        public string API_Key { get; set; }
        public string API_Privs { get; set; }
        public string API_Status { get; set; }
        public string Remark { get; set; }
    }
}
