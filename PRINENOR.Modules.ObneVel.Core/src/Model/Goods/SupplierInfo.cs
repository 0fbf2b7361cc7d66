/*
 * Holds one supplier's code, name, input code and status. The properties from Insert to
 * GetDataListCnt are plain string properties, not methods: assigning one only stores a string and
 * runs nothing.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Goods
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
        public string Insert { get; set; }
        public string Delete { get; set; }
        public string Update { get; set; }
        public string UpdateStatus { get; set; }
        public string ExistsByID { get; set; }
        public string ExistsByName { get; set; }
        public string GetEntity { get; set; }
        public string GetDataList { get; set; }
        public string GetDataListCnt { get; set; }
    }
}
