/*
 * Serializable row that pairs a PayOccasion_Code with a PayType_Code and carries an int RID.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// ThePaymentInfo
    /// </summary>
    [Serializable]
    public class ThePaymentInfo
    {
        public int RID { get; set; }
        public string PayOccasion_Code { get; set; }
        public string PayType_Code { get; set; }
    }
}
