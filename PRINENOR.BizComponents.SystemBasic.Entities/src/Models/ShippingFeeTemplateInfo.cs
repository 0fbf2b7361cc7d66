/*
 * Serializable shipping fee template: a base Weight and Price plus an AddWeight and AddPrice, with
 * weights as ints and prices as decimals; no fee is computed here.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// ShippingFeeTemplateInfo
    /// </summary>
    [Serializable]
    public class ShippingFeeTemplateInfo
    {
        public int Template_ID { get; set; }
        public string Template_Name { get; set; }
        public int Weight { get; set; }
        public decimal Price { get; set; }
        public int AddWeight { get; set; }
        public decimal AddPrice { get; set; }
        public int Order_Index { get; set; }
    }
}
