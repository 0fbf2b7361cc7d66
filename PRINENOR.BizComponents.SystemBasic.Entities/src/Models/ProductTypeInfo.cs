/*
 * Serializable product type that carries its spec rows; Specs starts as null, not as an empty
 * list, so a caller must create the list before adding to it.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// ProductTypeInfo
    /// </summary>
    [Serializable]
    public class ProductTypeInfo
    {
        public System.Collections.Generic.List<ProductTypeSpecInfo> Specs { get; set; }
        public int Type_ID { get; set; }
        public string Type_Name { get; set; }
        public string Input_Code { get; set; }
        public int Order_Index { get; set; }
        public string Status { get; set; }
    }
}
