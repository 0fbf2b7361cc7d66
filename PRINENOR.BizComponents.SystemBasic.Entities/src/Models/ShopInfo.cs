/*
 * Serializable shop record that keeps province, city and district each as a separate code string
 * and name string; nothing in this class keeps a name in step with its code.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// ShopInfo
    /// </summary>
    [Serializable]
    public class ShopInfo
    {
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        public string Shop_Phone { get; set; }
        public string Province_Code { get; set; }
        public string Province_Name { get; set; }
        public string City_Code { get; set; }
        public string City_Name { get; set; }
        public string District_Code { get; set; }
        public string District_Name { get; set; }
        /// <summary>
        /// Stored on its own, apart from City_Code and City_Name, so it is not derived from either
        /// of them.
        /// </summary>
        public string City_InputCode { get; set; }
        public string Shop_Address { get; set; }
        public string Shop_Photo { get; set; }
        public string BusinessHours { get; set; }
        public string Verification_Code { get; set; }
        public string Status { get; set; }
    }
}
