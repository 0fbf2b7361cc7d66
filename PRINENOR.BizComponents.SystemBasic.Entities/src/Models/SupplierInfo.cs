/*
 * Serializable supplier record of five strings, including the Shop_Code it belongs to; all of them
 * are null until set.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// SupplierInfo
    /// </summary>
    [Serializable]
    public class SupplierInfo
    {
        public string Supplier_Code { get; set; }
        public string Supplier_Name { get; set; }
        public string Input_Code { get; set; }
        public string Status { get; set; }
        public string Shop_Code { get; set; }
    }
}
