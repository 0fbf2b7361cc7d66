/*
 * Holds one outgoing stock bill: a header with storage, receiver, register, check and print
 * fields, a list of BillItemInfo lines, and single-line fields from MasterID to Amount carried
 * flat on the bill. Clone copies every field and rebuilds only the line list, so a copy never
 * shares line objects with its source.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Gift
{
    /// <summary>
    /// OutBillInfo
    /// </summary>
    [Serializable]
    public class OutBillInfo
    {
        public System.Collections.Generic.List<BillItemInfo> Items { get; set; } = new System.Collections.Generic.List<BillItemInfo>();
        public string Shop_Code { get; set; }
        public string Bill_No { get; set; }
        public int RID { get; set; }
        public string Storage_Code { get; set; }
        public string Storage_Name { get; set; }
        public string Out_Class_Code { get; set; }
        public string Out_Class_Name { get; set; }
        public DateTime Check_Date { get; set; }
        public string Checker_Code { get; set; }
        public string Checker_Name { get; set; }
        public string Shop_Name { get; set; }
        /// <summary>
        /// These flat line fields sit beside Items, and nothing in this class keeps them in step
        /// with it; Clone copies them unchanged.
        /// </summary>
        public int MasterID { get; set; }
        public string Item_Code { get; set; }
        public string Item_Name { get; set; }
        public string Input_Code { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal Amount { get; set; }
        public string In_Bill_No { get; set; }
        public string Receiver_Code { get; set; }
        public string Receiver_Name { get; set; }
        public string Receiver_Type { get; set; }
        public string Register_Code { get; set; }
        public string Register_Name { get; set; }
        public DateTime Register_Date { get; set; }
        public decimal Bill_Amount { get; set; }
        public int Print_Count { get; set; }
        public DateTime Last_Print_Date { get; set; }
        public string Status { get; set; }
        public string Remark { get; set; }

        /// <summary>
        /// 复制单据；withItems为false时不带明细（明细为空列表）
        /// </summary>
        public OutBillInfo Clone(bool withItems)
        {
            OutBillInfo bill = (OutBillInfo)MemberwiseClone();
            // Without this line the copy would share the source's list. With withItems true, each
            // line is copied through BillItemInfo.Clone; with false, the copy gets an empty list.
            bill.Items = withItems ? Items.ConvertAll(i => i.Clone()) : new System.Collections.Generic.List<BillItemInfo>();
            return bill;
        }
    }
}
