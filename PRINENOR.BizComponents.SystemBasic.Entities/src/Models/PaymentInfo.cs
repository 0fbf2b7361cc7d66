/*
 * Serializable payment type row; Payment_Interface_ID is held as a string code, and the Is_ flags
 * and Status are strings as well.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// PaymentInfo
    /// </summary>
    [Serializable]
    public class PaymentInfo
    {
        public string PayType_Code { get; set; }
        public string PayType_Name { get; set; }
        public string Payment_Interface_ID { get; set; }
        public string Is_SysDefine { get; set; }
        public string Is_Show { get; set; }
        public string Status { get; set; }
    }
}
