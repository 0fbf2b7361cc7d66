/*
 * Serializable spec row of a product type; Spec_Values is one string, so any list of values has to
 * be packed into it and split back out by the caller.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// ProductTypeSpecInfo
    /// </summary>
    [Serializable]
    public class ProductTypeSpecInfo
    {
        public int Spec_ID { get; set; }
        public int ProductType_ID { get; set; }
        public string Spec_Name { get; set; }
        public string Spec_Values { get; set; }
        public int Order_Index { get; set; }
    }
}
