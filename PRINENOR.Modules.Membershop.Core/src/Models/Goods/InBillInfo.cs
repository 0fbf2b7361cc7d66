/*
 * Describes an inbound stock bill: its bill, external and invoice numbers, warehouse, inbound
 * class, supplier, who registered and checked it and when, its amount, print history, status,
 * remark, shop, and its item lines in Items. String getters return "" for null fields, while
 * numeric and date properties return stored values, so unset ones read as 0 or DateTime.MinValue.
 * The constructor gives every instance an empty Items list. Clone(isDeepClone) copies every header
 * property and, only when isDeepClone is true, replaces the copy's Items with clones of each line;
 * otherwise the copy keeps the empty list from its own constructor, so item lines are never shared
 * by reference.
 */
using System;
using System.Collections.Generic;
using PRINENOR.FX;
/// <summary>
///入库单信息
/// </summary>
namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    ///入库单信息
    /// </summary>
    [Serializable]
    public class InBillInfo
    {
        public InBillInfo()
        {
            // Items is an auto-property with no initializer, so it is null whenever this check
            // runs and a new list is created; after construction Items reads as an empty list
            // until a caller replaces it.
            if (Items == null)
            {
                // Giving each bill its own list lets callers add lines at once without a null
                // check, and it is why a clone made without isDeepClone ends up with an empty list
                // rather than null.
                Items = new List<BillItemInfo>();
            }
        }

        /// <summary>
        /// 主键
        /// </summary>
        private Int32 _RID;
        /// <summary>
        /// 主键
        /// </summary>
        public Int32 RID
        {
            // Defaults to 0 until a key is assigned; Clone copies it, so a copy keeps the source's
            // RID.
            get
            {
                return this._RID;
            }
            set
            {
                this._RID = value;
            }
        }
        /// <summary>
        /// 入库单编号
        /// </summary>
        private String _Bill_No;
        /// <summary>
        /// 入库单编号
        /// </summary>
        public String Bill_No
        {
            get
            {
                // Null reads as "", so code that checks whether a bill number has been assigned
                // must test for an empty string.
                if (this._Bill_No == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Bill_No;
                }
            }
            set
            {
                this._Bill_No = value;
            }
        }
        /// <summary>
        /// 外票据号
        /// </summary>
        private String _Out_Bill_No;
        /// <summary>
        /// 外票据号
        /// </summary>
        public String Out_Bill_No
        {
            get
            {
                // Kept separate from Bill_No; nothing here relates the two numbers or checks
                // either for uniqueness.
                if (this._Out_Bill_No == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Out_Bill_No;
                }
            }
            set
            {
                this._Out_Bill_No = value;
            }
        }
        /// <summary>
        /// 发票号
        /// </summary>
        private String _Invoice_No;
        /// <summary>
        /// 发票号
        /// </summary>
        public String Invoice_No
        {
            get
            {
                // Stored as plain text with no format check; an unset value reads as "".
                if (this._Invoice_No == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Invoice_No;
                }
            }
            set
            {
                this._Invoice_No = value;
            }
        }
        /// <summary>
        /// 仓库编码
        /// </summary>
        private String _Storage_Code;
        /// <summary>
        /// 仓库编码
        /// </summary>
        public String Storage_Code
        {
            get
            {
                // Storage_Code and Storage_Name are independent strings; setting the code does not
                // fill in the name.
                if (this._Storage_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Storage_Code;
                }
            }
            set
            {
                this._Storage_Code = value;
            }
        }
        /// <summary>
        /// 仓库名称
        /// </summary>
        private String _Storage_Name;
        /// <summary>
        /// 仓库名称
        /// </summary>
        public String Storage_Name
        {
            get
            {
                if (this._Storage_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Storage_Name;
                }
            }
            set
            {
                this._Storage_Name = value;
            }
        }
        /// <summary>
        /// 入库类别编码
        /// </summary>
        private String _In_Class_Code;
        /// <summary>
        /// 入库类别编码
        /// </summary>
        public String In_Class_Code
        {
            get
            {
                // The inbound class code is not checked against any list of codes; any string is
                // kept.
                if (this._In_Class_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._In_Class_Code;
                }
            }
            set
            {
                this._In_Class_Code = value;
            }
        }
        /// <summary>
        /// 入库类别名称
        /// </summary>
        private String _In_Class_Name;
        /// <summary>
        /// 入库类别名称
        /// </summary>
        public String In_Class_Name
        {
            get
            {
                if (this._In_Class_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._In_Class_Name;
                }
            }
            set
            {
                this._In_Class_Name = value;
            }
        }
        /// <summary>
        /// 供应商编码
        /// </summary>
        private String _Supplier_Code;
        /// <summary>
        /// 供应商编码
        /// </summary>
        public String Supplier_Code
        {
            get
            {
                // Supplier fields are copied text, not a link to a SupplierInfo object, so later
                // changes to a supplier record do not reach this bill.
                if (this._Supplier_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Supplier_Code;
                }
            }
            set
            {
                this._Supplier_Code = value;
            }
        }
        /// <summary>
        /// 供应商名称
        /// </summary>
        private String _Supplier_Name;
        /// <summary>
        /// 供应商名称
        /// </summary>
        public String Supplier_Name
        {
            get
            {
                if (this._Supplier_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Supplier_Name;
                }
            }
            set
            {
                this._Supplier_Name = value;
            }
        }
        /// <summary>
        /// 供应商类型
        /// </summary>
        private String _Supplier_Type;
        /// <summary>
        /// 供应商类型
        /// </summary>
        public String Supplier_Type
        {
            get
            {
                // Free text with no fixed set of values; null reads as "".
                if (this._Supplier_Type == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Supplier_Type;
                }
            }
            set
            {
                this._Supplier_Type = value;
            }
        }
        /// <summary>
        /// 单据制单人编码
        /// </summary>
        private String _Register_Code;
        /// <summary>
        /// 单据制单人编码
        /// </summary>
        public String Register_Code
        {
            get
            {
                // Register_Code and Register_Name are stored separately and never synchronised
                // here.
                if (this._Register_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Register_Code;
                }
            }
            set
            {
                this._Register_Code = value;
            }
        }
        /// <summary>
        /// 单据制单人名称
        /// </summary>
        private String _Register_Name;
        /// <summary>
        /// 单据制单人名称
        /// </summary>
        public String Register_Name
        {
            get
            {
                if (this._Register_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Register_Name;
                }
            }
            set
            {
                this._Register_Name = value;
            }
        }
        /// <summary>
        /// 单据制单日期
        /// </summary>
        private DateTime _Register_Date;
        /// <summary>
        /// 单据制单日期
        /// </summary>
        public DateTime Register_Date
        {
            // An unset date reads as DateTime.MinValue rather than null.
            get
            {
                return this._Register_Date;
            }
            set
            {
                this._Register_Date = value;
            }
        }
        /// <summary>
        /// 单据审核人编码
        /// </summary>
        private String _Checker_Code;
        /// <summary>
        /// 单据审核人编码
        /// </summary>
        public String Checker_Code
        {
            get
            {
                // Checker fields stay "" until assigned; the class does not require them to be
                // filled before Check_Date is set.
                if (this._Checker_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Checker_Code;
                }
            }
            set
            {
                this._Checker_Code = value;
            }
        }
        /// <summary>
        /// 单据审核人名称
        /// </summary>
        private String _Checker_Name;
        /// <summary>
        /// 单据审核人名称
        /// </summary>
        public String Checker_Name
        {
            get
            {
                if (this._Checker_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Checker_Name;
                }
            }
            set
            {
                this._Checker_Name = value;
            }
        }
        /// <summary>
        /// 单据审核日期
        /// </summary>
        private DateTime _Check_Date;
        /// <summary>
        /// 单据审核日期
        /// </summary>
        public DateTime Check_Date
        {
            // No order is enforced between Check_Date and Register_Date; either may be MinValue or
            // earlier than the other.
            get
            {
                return this._Check_Date;
            }
            set
            {
                this._Check_Date = value;
            }
        }
        /// <summary>
        /// 单据金额
        /// </summary>
        private Decimal _Bill_Amount;
        /// <summary>
        /// 单据金额
        /// </summary>
        public Decimal Bill_Amount
        {
            // Bill_Amount is not summed from Items; with two lines of Amount 30 and 20 it still
            // reads 0 until a caller sets it to 50.
            get
            {
                return this._Bill_Amount;
            }
            set
            {
                this._Bill_Amount = value;
            }
        }
        /// <summary>
        /// 打印次数
        /// </summary>
        private Int32 _Print_Count;
        /// <summary>
        /// 打印次数
        /// </summary>
        public Int32 Print_Count
        {
            // A plain Int32 counter that defaults to 0; nothing here increments it or ties it to
            // Last_Print_Date and Last_Print_Operator.
            get
            {
                return this._Print_Count;
            }
            set
            {
                this._Print_Count = value;
            }
        }
        /// <summary>
        /// 上次打印日期
        /// </summary>
        private DateTime _Last_Print_Date;
        /// <summary>
        /// 上次打印日期
        /// </summary>
        public DateTime Last_Print_Date
        {
            get
            {
                // Reads as DateTime.MinValue for a bill that has no recorded print.
                return this._Last_Print_Date;
            }
            set
            {
                this._Last_Print_Date = value;
            }
        }
        /// <summary>
        /// 上次打印员
        /// </summary>
        private String _Last_Print_Operator;
        /// <summary>
        /// 上次打印员
        /// </summary>
        public String Last_Print_Operator
        {
            get
            {
                if (this._Last_Print_Operator == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Last_Print_Operator;
                }
            }
            set
            {
                this._Last_Print_Operator = value;
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        private String _Status;
        /// <summary>
        /// 状态
        /// </summary>
        public String Status
        {
            get
            {
                // The status is free text with no values defined in this class; an unset status
                // reads as "".
                if (this._Status == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Status;
                }
            }
            set
            {
                this._Status = value;
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private String _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            get
            {
                if (this._Remark == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Remark;
                }
            }
            set
            {
                this._Remark = value;
            }
        }
        /// <summary>
        /// 店铺代码
        /// </summary>
        private String _Shop_Code;
        /// <summary>
        /// 店铺代码
        /// </summary>
        public String Shop_Code
        {
            get
            {
                // Shop_Code and Shop_Name are independent strings with no link kept between them.
                if (this._Shop_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Shop_Code;
                }
            }
            set
            {
                this._Shop_Code = value;
            }
        }
        /// <summary>
        /// 店铺名称
        /// </summary>
        private String _Shop_Name;
        /// <summary>
        /// 店铺名称
        /// </summary>
        public String Shop_Name
        {
            get
            {
                if (this._Shop_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Shop_Name;
                }
            }
            set
            {
                this._Shop_Name = value;
            }
        }

        /// <summary>
        /// Public setter, so a caller may replace the list, or set it to null, after construction;
        /// Clone iterates it when isDeepClone is true, so it must hold a list at that point.
        /// </summary>
        public List<BillItemInfo> Items
        {
            get;
            set;
        }


        /// <summary>
        /// Copies every header property into a new bill; the isDeepClone flag decides only whether
        /// the item lines come along.
        /// </summary>
        public InBillInfo Clone(bool isDeepClone)
        {
            // Building the copy with new InBillInfo() gives it its own empty Items list, which is
            // what it keeps when isDeepClone is false.
            InBillInfo result = new InBillInfo();
            result.RID = this.RID;
            // Getters return "" for null fields, so the copy's string fields hold "" where the
            // source's held null.
            result.Bill_No = this.Bill_No;
            result.Out_Bill_No = this.Out_Bill_No;
            result.Invoice_No = this.Invoice_No;
            result.Storage_Code = this.Storage_Code;
            result.Storage_Name = this.Storage_Name;
            result.In_Class_Code = this.In_Class_Code;
            result.In_Class_Name = this.In_Class_Name;
            result.Supplier_Code = this.Supplier_Code;
            result.Supplier_Name = this.Supplier_Name;
            result.Supplier_Type = this.Supplier_Type;
            result.Register_Code = this.Register_Code;
            result.Register_Name = this.Register_Name;
            // DateTime and Decimal are value types, so dates and the amount are copied as
            // independent values.
            result.Register_Date = this.Register_Date;
            result.Checker_Code = this.Checker_Code;
            result.Checker_Name = this.Checker_Name;
            result.Check_Date = this.Check_Date;
            result.Bill_Amount = this.Bill_Amount;
            result.Print_Count = this.Print_Count;
            result.Last_Print_Date = this.Last_Print_Date;
            result.Last_Print_Operator = this.Last_Print_Operator;
            result.Status = this.Status;
            result.Remark = this.Remark;
            result.Shop_Code = this.Shop_Code;
            result.Shop_Name = this.Shop_Name;

            // With isDeepClone false the copy carries no item lines at all rather than a shared
            // reference; a source with three lines gives a copy whose Items.Count is 0.
            if (isDeepClone)
            {
                List<BillItemInfo> items = new List<BillItemInfo>();
                // Each line goes through BillItemInfo.Clone, which also copies its device ID list,
                // so edits to the copy's lines do not reach the source.
                foreach (BillItemInfo item in Items)
                {
                    items.Add(item.Clone());
                }
                // Replaces the constructor's empty list with the cloned lines in the source's
                // order.
                result.Items = items;
            }

            return result;
        }
    }
}
