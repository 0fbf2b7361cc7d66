/*
 * Holds an incoming gift bill, its header plus a list of BillItemInfo lines, as a serializable
 * data object. The constructor ensures a new bill has a non-null Items list, and string properties
 * read back as empty instead of null. Clone copies every header field, and copies the lines only
 * when isDeepClone is true.
 */
using System;
using PRINENOR.FX.Core;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.Gift
{
    [Serializable]
    public class InBillInfo
    {
        /// <summary>
        /// Items is an auto-property and is null when this body runs, so the check always passes
        /// and each new bill starts with an empty Items list; Clone relies on this in its shallow
        /// case.
        /// </summary>
        public InBillInfo()
        {
            if (Items == null)
            {
                Items = new List<BillItemInfo>();
            }
        }

        private int _RID;        
        public int RID                  { get { return _RID; }                  set { _RID = value; }}
        
        private string _Bill_No;        
        public string Bill_No                  { get { if (_Bill_No == null) {return string.Empty;} return _Bill_No; }                  set { _Bill_No = value; }}
        
        private string _Out_Bill_No;        
        public string Out_Bill_No                  { get { if (_Out_Bill_No == null) {return string.Empty;} return _Out_Bill_No; }                  set { _Out_Bill_No = value; }}
        
        private string _Invoice_No;        
        public string Invoice_No                  { get { if (_Invoice_No == null) {return string.Empty;} return _Invoice_No; }                  set { _Invoice_No = value; }}
        
        private string _Storage_Code;        
        public string Storage_Code                  { get { if (_Storage_Code == null) {return string.Empty;} return _Storage_Code; }                  set { _Storage_Code = value; }}
        
        private string _Storage_Name;        
        public string Storage_Name                  { get { if (_Storage_Name == null) {return string.Empty;} return _Storage_Name; }                  set { _Storage_Name = value; }}
        
        private string _In_Class_Code;        
        public string In_Class_Code                  { get { if (_In_Class_Code == null) {return string.Empty;} return _In_Class_Code; }                  set { _In_Class_Code = value; }}
        
        private string _In_Class_Name;        
        public string In_Class_Name                  { get { if (_In_Class_Name == null) {return string.Empty;} return _In_Class_Name; }                  set { _In_Class_Name = value; }}
        
        private string _Supplier_Code;        
        public string Supplier_Code                  { get { if (_Supplier_Code == null) {return string.Empty;} return _Supplier_Code; }                  set { _Supplier_Code = value; }}
        
        private string _Supplier_Name;        
        public string Supplier_Name                  { get { if (_Supplier_Name == null) {return string.Empty;} return _Supplier_Name; }                  set { _Supplier_Name = value; }}
        
        private string _Supplier_Type;        
        public string Supplier_Type                  { get { if (_Supplier_Type == null) {return string.Empty;} return _Supplier_Type; }                  set { _Supplier_Type = value; }}
        
        private string _Register_Code;        
        public string Register_Code                  { get { if (_Register_Code == null) {return string.Empty;} return _Register_Code; }                  set { _Register_Code = value; }}
        
        private string _Register_Name;        
        public string Register_Name                  { get { if (_Register_Name == null) {return string.Empty;} return _Register_Name; }                  set { _Register_Name = value; }}
        
        /// <summary>
        /// Register_Date, Check_Date and Last_Print_Date are DateTime values that are
        /// DateTime.MinValue until they are set; Clone copies them as they are.
        /// </summary>
        private DateTime _Register_Date;        
        public DateTime Register_Date                  { get { return _Register_Date; }                  set { _Register_Date = value; }}
        
        private string _Checker_Code;        
        public string Checker_Code                  { get { if (_Checker_Code == null) {return string.Empty;} return _Checker_Code; }                  set { _Checker_Code = value; }}
        
        private string _Checker_Name;        
        public string Checker_Name                  { get { if (_Checker_Name == null) {return string.Empty;} return _Checker_Name; }                  set { _Checker_Name = value; }}
        
        private DateTime _Check_Date;        
        public DateTime Check_Date                  { get { return _Check_Date; }                  set { _Check_Date = value; }}
        
        /// <summary>
        /// Bill_Amount is stored as set and is not summed from the Amount of the lines in Items, so
        /// a bill with lines of 2 and 3 keeps Bill_Amount at 0 until it is set.
        /// </summary>
        private decimal _Bill_Amount;        
        public decimal Bill_Amount                  { get { return _Bill_Amount; }                  set { _Bill_Amount = value; }}
        
        /// <summary>
        /// Print_Count is only stored; nothing in this class increments it or updates
        /// Last_Print_Date alongside it.
        /// </summary>
        private int _Print_Count;        
        public int Print_Count                  { get { return _Print_Count; }                  set { _Print_Count = value; }}
        
        private DateTime _Last_Print_Date;        
        public DateTime Last_Print_Date                  { get { return _Last_Print_Date; }                  set { _Last_Print_Date = value; }}
        
        private string _Last_Print_Operator;        
        public string Last_Print_Operator                  { get { if (_Last_Print_Operator == null) {return string.Empty;} return _Last_Print_Operator; }                  set { _Last_Print_Operator = value; }}
        
        private string _Status;        
        public string Status                  { get { if (_Status == null) {return string.Empty;} return _Status; }                  set { _Status = value; }}
        
        private string _Remark;        
        public string Remark                  { get { if (_Remark == null) {return string.Empty;} return _Remark; }                  set { _Remark = value; }}

        /// <summary>
        /// Shop_Code and Shop_Name use the same null-to-empty getter as the other string
        /// properties, written over several lines.
        /// </summary>
        private string _Shop_Code;
        public string Shop_Code
        {
            get { if (_Shop_Code == null) { return string.Empty; } return _Shop_Code; }
            set { _Shop_Code = value; }
        }
        private string _Shop_Name;
        public string Shop_Name
        {
            get { if (_Shop_Name == null) { return string.Empty; } return _Shop_Name; }
            set { _Shop_Name = value; }
        }
        /// <summary>
        /// 赠送业务明细列表
        /// Id	标识列
        /// MasterId	主表Id
        /// ItemCode	商品编码
        /// ItemName	商品名称
        /// InputCode	输入码
        /// Unit	单位
        /// Price	单价
        /// Quantity	数量
        /// Amount	金额
        /// </summary>
        public List<BillItemInfo> Items
        {
            // The setter accepts null and does not replace it, so once Items has been set to null,
            // a deep Clone that enumerates it throws.
            get;
            set;
        }
        /// <summary>
        /// 克隆实体
        /// </summary>
        /// <param name="isDeepClone">是否也要克隆明细列表</param>
        public InBillInfo Clone(bool isDeepClone)
        {
            // The constructor gives the new bill an empty Items list, and that is the list a
            // shallow clone keeps.
            var inBillInfo = new InBillInfo();
            // Each value is copied through its getter, so a null string field in this bill becomes
            // string.Empty in the clone.
            inBillInfo.RID = this.RID;
            inBillInfo.Bill_No = this.Bill_No;
            inBillInfo.Out_Bill_No = this.Out_Bill_No;
            inBillInfo.Invoice_No = this.Invoice_No;
            inBillInfo.Storage_Code = this.Storage_Code;
            inBillInfo.Storage_Name = this.Storage_Name;
            inBillInfo.In_Class_Code = this.In_Class_Code;
            inBillInfo.In_Class_Name = this.In_Class_Name;
            inBillInfo.Supplier_Code = this.Supplier_Code;
            inBillInfo.Supplier_Name = this.Supplier_Name;
            inBillInfo.Supplier_Type = this.Supplier_Type;
            inBillInfo.Register_Code = this.Register_Code;
            inBillInfo.Register_Name = this.Register_Name;
            inBillInfo.Register_Date = this.Register_Date;
            inBillInfo.Checker_Code = this.Checker_Code;
            inBillInfo.Checker_Name = this.Checker_Name;
            inBillInfo.Check_Date = this.Check_Date;
            inBillInfo.Bill_Amount = this.Bill_Amount;
            inBillInfo.Print_Count = this.Print_Count;
            inBillInfo.Last_Print_Date = this.Last_Print_Date;
            inBillInfo.Last_Print_Operator = this.Last_Print_Operator;
            inBillInfo.Status = this.Status;
            inBillInfo.Remark = this.Remark;
            inBillInfo.Shop_Code = this.Shop_Code;
            inBillInfo.Shop_Name = this.Shop_Name;
            // With isDeepClone false, the clone's Items is that fresh empty list, not a reference
            // to this bill's list, so a bill with 5 lines cloned shallowly yields a header with 0
            // lines. With true, the 5 lines are cloned one by one into a new list in the same
            // order.
            if (isDeepClone)
            {
                var lstBillItem = new List<BillItemInfo>();
                // Enumerates this.Items, so a deep clone needs a non-null list; BillItemInfo.Clone
                // gives each copied line its own fields, so changing a line's Quantity on the
                // clone does not reach the source.
                foreach (BillItemInfo info in this.Items)
                {
                    lstBillItem.Add(info.Clone());
                }
                // Assigning the new list replaces the empty one that the constructor created.
                inBillInfo.Items = lstBillItem;
            }
            
            return inBillInfo;
        }
    }
}
