/*
 * Serializable row that ties a Template_ID and a Region_ID to an integer AddWight and a decimal
 * AddPrice.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// ShippingFeeRegionInfo
    /// </summary>
    [Serializable]
    public class ShippingFeeRegionInfo
    {
        public int Template_ID { get; set; }
        public int Region_ID { get; set; }
        public int AddWight { get; set; }
        public decimal AddPrice { get; set; }
    }
}
