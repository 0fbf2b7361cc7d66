/*
 * Holds one incoming stock bill: a header with supplier, storage, register, check and print
 * fields, a list of BillItemInfo lines, and flat single-line fields from MasterID to Amount. Clone
 * copies every field and gives the copy its own line list, so editing the copied lines never
 * changes the source.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Goods
{
    /// <summary>
    /// InBillInfo
    /// </summary>
    [Serializable]
    public class InBillInfo
    {
        public string Out_Bill_No { get; set; }
        public string Invoice_No { get; set; }
        public string Storage_Code { get; set; }
        public string Storage_Name { get; set; }
        public string In_Class_Code { get; set; }
        public string In_Class_Name { get; set; }
        public string Supplier_Code { get; set; }
        public string Supplier_Name { get; set; }
        public string Supplier_Type { get; set; }
        public string Register_Code { get; set; }
        public string Register_Name { get; set; }
        public DateTime Register_Date { get; set; }
        public string Checker_Code { get; set; }
        public string Checker_Name { get; set; }
        public DateTime Check_Date { get; set; }
        public decimal Bill_Amount { get; set; }
        public int Print_Count { get; set; }
        public DateTime Last_Print_Date { get; set; }
        public string Status { get; set; }
        public string Remark { get; set; }
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        public System.Collections.Generic.List<BillItemInfo> Items { get; set; } = new System.Collections.Generic.List<BillItemInfo>();
        public string Bill_No { get; set; }
        /// <summary>
        /// These flat line fields are strings, unlike the decimal Price, Quantity and Amount of
        /// BillItemInfo, and nothing here keeps them in step with Items.
        /// </summary>
        public string MasterID { get; set; }
        public string Item_Code { get; set; }
        public string Quantity { get; set; }
        public string Item_Name { get; set; }
        public string Unit { get; set; }
        public string Price { get; set; }
        public string Amount { get; set; }
        public int RID { get; set; }

        /// <summary>
        /// 复制单据；withItems为false时不带明细（明细为空列表）
        /// </summary>
        public InBillInfo Clone(bool withItems)
        {
            InBillInfo bill = (InBillInfo)MemberwiseClone();
            // Replaces the list reference that MemberwiseClone copied. For a bill with 2 lines,
            // Clone(true) yields a new list holding 2 new line copies and Clone(false) an empty
            // list; Items must not be null when withItems is true.
            bill.Items = withItems ? Items.ConvertAll(i => i.Clone()) : new System.Collections.Generic.List<BillItemInfo>();
            return bill;
        }
    }
}
