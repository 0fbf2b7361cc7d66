/*
 * Serializable shipping way that refers to a fee template by its int Template_ID and to an express
 * company by its string ExpressCompany_Code.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// ShippingWayInfo
    /// </summary>
    [Serializable]
    public class ShippingWayInfo
    {
        public int Way_ID { get; set; }
        public string Way_Name { get; set; }
        public int Order_Index { get; set; }
        public int Template_ID { get; set; }
        public string ExpressCompany_Code { get; set; }
        public string Way_Remark { get; set; }
        public string Status { get; set; }
    }
}
