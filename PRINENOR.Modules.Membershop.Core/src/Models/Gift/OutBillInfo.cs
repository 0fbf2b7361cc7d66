/*
 * Holds serializable records for stock-out bills, stock-out categories, stock ledger entries,
 * on-hand stock rows and suppliers. Each record has a Clone method that copies its values into a
 * new instance. Every string property reads back as string.Empty when its backing field is null.
 * Numeric and DateTime properties return the stored value as is, so an unset date reads as
 * DateTime.MinValue and an unset amount or count reads as zero. No class here validates, derives
 * or totals anything: amounts, quantities, flags and status codes are kept exactly as callers set
 * them. OutBillInfo is the only one that owns a child list, and its Clone argument decides whether
 * those BillItemInfo rows are copied.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.Gift
{
    /// <summary>
    /// 出库明细Model
    /// </summary>
    [Serializable]
    public class OutBillInfo
    {
        /// <summary>
        /// Items is an auto-property with no initializer, so it is still null when this check runs
        /// and the branch is always taken. Every new instance, including each one Clone creates,
        /// therefore starts with an empty list rather than null. Nothing after construction guards
        /// the setter, so a caller can still assign null later.
        /// </summary>
        public OutBillInfo()
        {
            if (this.Items == null)
            {
                this.Items = new List<BillItemInfo>();
            }
        }

        /// <summary>
        /// As an int this defaults to 0 on a new instance, and nothing in this class treats 0 as
        /// "not yet saved" or gives it any other meaning.
        /// </summary>
        private int _RID;
        /// <summary>
        /// RID
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        private string _Bill_No;
        /// <summary>
        /// 出库单号
        /// </summary>
        public string Bill_No
        {
            // Null-to-empty getter: a stored null reads back as string.Empty, so callers can
            // compare or concatenate without a null check. The field itself still holds null until
            // something assigns it. Every string property in this document follows this same
            // pattern.
            get { if (_Bill_No == null) { return string.Empty; } return _Bill_No; }
            set { _Bill_No = value; }
        }
        private string _In_Bill_No;
        /// <summary>
        /// 关联入库单号
        /// </summary>
        public string In_Bill_No
        {
            // This only holds a bill number as text; nothing in this class looks up, links or
            // checks that a stock-in bill with this number exists.
            get { if (_In_Bill_No == null) { return string.Empty; } return _In_Bill_No; }
            set { _In_Bill_No = value; }
        }
        private string _Storage_Code;
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string Storage_Code
        {
            get { if (_Storage_Code == null) { return string.Empty; } return _Storage_Code; }
            set { _Storage_Code = value; }
        }
        private string _Storage_Name;
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string Storage_Name
        {
            get { if (_Storage_Name == null) { return string.Empty; } return _Storage_Name; }
            set { _Storage_Name = value; }
        }
        private string _Out_Class_Code;
        /// <summary>
        /// 出库分类编码
        /// </summary>
        public string Out_Class_Code
        {
            // The code and name here are separate strings; setting one does not update the other,
            // so a caller changing the category must set both to keep them matching.
            get { if (_Out_Class_Code == null) { return string.Empty; } return _Out_Class_Code; }
            set { _Out_Class_Code = value; }
        }
        private string _Out_Class_Name;
        /// <summary>
        /// 出库分类名称
        /// </summary>
        public string Out_Class_Name
        {
            get { if (_Out_Class_Name == null) { return string.Empty; } return _Out_Class_Name; }
            set { _Out_Class_Name = value; }
        }
        private string _Receiver_Code;
        /// <summary>
        /// 领料方编码
        /// </summary>
        public string Receiver_Code
        {
            get { if (_Receiver_Code == null) { return string.Empty; } return _Receiver_Code; }
            set { _Receiver_Code = value; }
        }
        private string _Receiver_Name;
        /// <summary>
        /// 领料方名称
        /// </summary>
        public string Receiver_Name
        {
            get { if (_Receiver_Name == null) { return string.Empty; } return _Receiver_Name; }
            set { _Receiver_Name = value; }
        }
        private string _Receiver_Type;
        /// <summary>
        /// 领料方类型
        /// </summary>
        public string Receiver_Type
        {
            // Free text with no fixed set of values enforced here; whatever is assigned is
            // returned, and unset reads as empty.
            get { if (_Receiver_Type == null) { return string.Empty; } return _Receiver_Type; }
            set { _Receiver_Type = value; }
        }
        private string _Register_Code;
        /// <summary>
        /// 登记人编码
        /// </summary>
        public string Register_Code
        {
            get { if (_Register_Code == null) { return string.Empty; } return _Register_Code; }
            set { _Register_Code = value; }
        }
        private string _Register_Name;
        /// <summary>
        /// 登记人名称
        /// </summary>
        public string Register_Name
        {
            get { if (_Register_Name == null) { return string.Empty; } return _Register_Name; }
            set { _Register_Name = value; }
        }
        private DateTime _Register_Date;
        /// <summary>
        /// 登记时间
        /// </summary>
        public DateTime Register_Date
        {
            // DateTime is a value type and has no null handling in this getter. An instance whose
            // date was never set reads back DateTime.MinValue, and callers must treat that as "not
            // registered" themselves. Check_Date and Last_Print_Date behave the same way.
            get { return _Register_Date; }
            set { _Register_Date = value; }
        }
        private string _Checker_Code;
        /// <summary>
        /// 审核人编码
        /// </summary>
        public string Checker_Code
        {
            get { if (_Checker_Code == null) { return string.Empty; } return _Checker_Code; }
            set { _Checker_Code = value; }
        }
        private string _Checker_Name;
        /// <summary>
        /// 审核人名称
        /// </summary>
        public string Checker_Name
        {
            get { if (_Checker_Name == null) { return string.Empty; } return _Checker_Name; }
            set { _Checker_Name = value; }
        }
        private DateTime _Check_Date;
        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime Check_Date
        {
            // Like Register_Date, this is DateTime.MinValue until set, so an unchecked bill can be
            // recognised only by that value or by Checker_Code being empty, not by a null.
            get { return _Check_Date; }
            set { _Check_Date = value; }
        }
        private decimal _Bill_Amount;
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Bill_Amount
        {
            // This is stored as given and is never recomputed from Items. Adding, removing or
            // editing rows leaves Bill_Amount unchanged until a caller assigns a new total.
            get { return _Bill_Amount; }
            set { _Bill_Amount = value; }
        }
        private int _Print_Count;
        /// <summary>
        /// 打印次数
        /// </summary>
        public int Print_Count
        {
            // A plain counter with no increment logic. Last_Print_Date and Last_Print_Operator are
            // also only set by callers, so keeping the three in step after a print is the caller's
            // job.
            get { return _Print_Count; }
            set { _Print_Count = value; }
        }
        private DateTime _Last_Print_Date;
        /// <summary>
        /// 最后打印时间
        /// </summary>
        public DateTime Last_Print_Date
        {
            get { return _Last_Print_Date; }
            set { _Last_Print_Date = value; }
        }
        private string _Last_Print_Operator;
        /// <summary>
        /// 最后打印操作员
        /// </summary>
        public string Last_Print_Operator
        {
            get { if (_Last_Print_Operator == null) { return string.Empty; } return _Last_Print_Operator; }
            set { _Last_Print_Operator = value; }
        }
        private string _Status;
        /// <summary>
        /// 单据状态
        /// </summary>
        public string Status
        {
            // The bill state is a free string with no allowed values or transitions checked here;
            // an unset status reads as string.Empty.
            get { if (_Status == null) { return string.Empty; } return _Status; }
            set { _Status = value; }
        }
        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { if (_Remark == null) { return string.Empty; } return _Remark; }
            set { _Remark = value; }
        }
        private string _Shop_Code;
        /// <summary>
        /// 门店编号
        /// </summary>
        public string Shop_Code
        {
            get { if (_Shop_Code == null) { return string.Empty; } return _Shop_Code; }
            set { _Shop_Code = value; }
        }
        private string _Shop_Name;
        /// <summary>
        /// 门店名称
        /// </summary>
        public string Shop_Name
        {
            get { if (_Shop_Name == null) { return string.Empty; } return _Shop_Name; }
            set { _Shop_Name = value; }
        }
        /// <summary>
        /// 单据明细
        /// </summary>
        public List<BillItemInfo> Items { get; set; }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <param name="isDeepClone"></param>
        public OutBillInfo Clone(bool isDeepClone)
        {
            // Building through the constructor gives the result its own empty Items list before
            // any values are copied, which decides what a shallow clone ends up with.
            OutBillInfo result = new OutBillInfo();

            // Each string is read through its getter, so a null field in the source arrives as
            // string.Empty in the copy. For example, if the source's Remark was never set, the
            // copy's _Remark field holds an empty string, not null. Strings are immutable, so
            // sharing the references is harmless.
            result.RID = this.RID;
            result.Bill_No = this.Bill_No;
            result.In_Bill_No = this.In_Bill_No;
            result.Storage_Code = this.Storage_Code;
            result.Storage_Name = this.Storage_Name;
            result.Out_Class_Code = this.Out_Class_Code;
            result.Out_Class_Name = this.Out_Class_Name;
            result.Receiver_Code = this.Receiver_Code;
            result.Receiver_Name = this.Receiver_Name;
            result.Receiver_Type = this.Receiver_Type;
            result.Register_Code = this.Register_Code;
            result.Register_Name = this.Register_Name;
            // DateTime, decimal and int values are copied by value, so an unset date is carried
            // over as DateTime.MinValue and an unset amount as 0.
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

            // With isDeepClone false, the rows are neither copied nor shared: the result keeps the
            // empty list from its constructor, so a source with three rows gives a copy with zero
            // rows. With true, a new list receives one BillItemInfo.Clone() result per source row,
            // in the same order.
            if (isDeepClone)
            {
                List<BillItemInfo> items = new List<BillItemInfo>();
                // The foreach throws NullReferenceException if Items has been set to null, and
                // calling Clone on a null element would also throw. A deep clone therefore needs a
                // non-null list with no null entries.
                foreach (BillItemInfo info in this.Items)
                {
                    items.Add(info.Clone());
                }
                // This replaces the constructor's empty list with a list separate from this.Items,
                // so later adding or removing rows on either bill does not change the other's
                // list.
                result.Items = items;
            }

            return result;
        }
    }

    /// <summary>
    /// 出库分类Model
    /// </summary>
    [Serializable]
    public class OutClassInfo
    {
        private string _Class_Code;
        /// <summary>
        /// 分类编码
        /// </summary>
        public string Class_Code
        {
            // Same null-to-empty pattern as OutBillInfo; this class has no collections, so its
            // copy step is a plain field-by-field copy.
            get { if (_Class_Code == null) { return string.Empty; } return _Class_Code; }
            set { _Class_Code = value; }
        }
        private string _Class_Name;
        /// <summary>
        /// 类型名称
        /// </summary>
        public string Class_Name
        {
            get { if (_Class_Name == null) { return string.Empty; } return _Class_Name; }
            set { _Class_Name = value; }
        }
        private string _Is_SysDefine;
        /// <summary>
        /// 系统定义(Y/N)
        /// </summary>
        public string Is_SysDefine
        {
            // Kept as a string rather than a bool. The Y/N convention in the summary is not
            // checked, so any text, including lowercase or empty, is stored and returned as is.
            get { if (_Is_SysDefine == null) { return string.Empty; } return _Is_SysDefine; }
            set { _Is_SysDefine = value; }
        }
        private string _Is_Show;
        /// <summary>
        /// 否界面显示
        /// </summary>
        public string Is_Show
        {
            // This flag is also a string with no validation, so callers deciding visibility must
            // compare the exact text they expect.
            get { if (_Is_Show == null) { return string.Empty; } return _Is_Show; }
            set { _Is_Show = value; }
        }
        private string _Input_Code;
        /// <summary>
        /// 拼音简码
        /// </summary>
        public string Input_Code
        {
            get { if (_Input_Code == null) { return string.Empty; } return _Input_Code; }
            set { _Input_Code = value; }
        }

        public OutClassInfo Clone()
        {
            // Copies all five properties through their getters, so null fields become empty
            // strings in the copy. Every member is a string, so nothing mutable is shared with the
            // source. A same-named class with the same fields exists in the Goods namespace as a
            // distinct type.
            return new OutClassInfo()
            {
                Class_Code = this.Class_Code,
                Class_Name = this.Class_Name,
                Is_SysDefine = this.Is_SysDefine,
                Is_Show = this.Is_Show,
                Input_Code = this.Input_Code
            };
        }
    }

    /// <summary>
    /// 存货台账Model
    /// </summary>
    [Serializable]
    public class StockBookInfo
    {
        private int _RID;
        /// <summary>
        /// RID
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        private int _Stock_ID;
        /// <summary>
        /// 库存ID
        /// </summary>
        public int Stock_ID
        {
            // A separate integer from RID that defaults to 0; nothing in this class checks it
            // against any stock row.
            get { return _Stock_ID; }
            set { _Stock_ID = value; }
        }
        private string _Storage_Code;
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string Storage_Code
        {
            get { if (_Storage_Code == null) { return string.Empty; } return _Storage_Code; }
            set { _Storage_Code = value; }
        }
        private string _Storage_Name;
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string Storage_Name
        {
            get { if (_Storage_Name == null) { return string.Empty; } return _Storage_Name; }
            set { _Storage_Name = value; }
        }
        private string _Item_Code;
        /// <summary>
        /// 货品编码
        /// </summary>
        public string Item_Code
        {
            get { if (_Item_Code == null) { return string.Empty; } return _Item_Code; }
            set { _Item_Code = value; }
        }
        private string _Item_Name;
        /// <summary>
        /// 货品名称
        /// </summary>
        public string Item_Name
        {
            get { if (_Item_Name == null) { return string.Empty; } return _Item_Name; }
            set { _Item_Name = value; }
        }
        private string _Unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { if (_Unit == null) { return string.Empty; } return _Unit; }
            set { _Unit = value; }
        }
        private decimal _Price;
        /// <summary>
        /// 单位成本
        /// </summary>
        public decimal Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        private decimal _This_Quantity;
        /// <summary>
        /// 发生数量
        /// </summary>
        public decimal This_Quantity
        {
            // Pre_Quantity, This_Quantity and After_Quantity are independent fields. The class
            // does not compute After_Quantity from the other two and does not check the sign of
            // This_Quantity. For example, setting Pre_Quantity 10 and This_Quantity 3 leaves
            // After_Quantity at 0 until a caller sets it.
            get { return _This_Quantity; }
            set { _This_Quantity = value; }
        }
        private decimal _Pre_Quantity;
        /// <summary>
        /// 业务前数量
        /// </summary>
        public decimal Pre_Quantity
        {
            get { return _Pre_Quantity; }
            set { _Pre_Quantity = value; }
        }
        private decimal _After_Quantity;
        /// <summary>
        /// 业务后数量
        /// </summary>
        public decimal After_Quantity
        {
            get { return _After_Quantity; }
            set { _After_Quantity = value; }
        }
        private decimal _Amount;
        /// <summary>
        /// 小计金额
        /// </summary>
        public decimal Amount
        {
            // Not derived from Price and This_Quantity: with Price 2.5 and This_Quantity 4, Amount
            // still reads 0 until assigned.
            get { return _Amount; }
            set { _Amount = value; }
        }
        private string _Direction;
        /// <summary>
        /// 收发类型(入库类In/出库类Out/调整类Adj)
        /// </summary>
        public string Direction
        {
            // The In/Out/Adj values named in the summary are not enforced. Any string is stored,
            // and an unset value reads as empty, so filters on direction must allow for that.
            get { if (_Direction == null) { return string.Empty; } return _Direction; }
            set { _Direction = value; }
        }
        private string _Class_Code;
        /// <summary>
        /// 出入库类别编码
        /// </summary>
        public string Class_Code
        {
            get { if (_Class_Code == null) { return string.Empty; } return _Class_Code; }
            set { _Class_Code = value; }
        }
        private string _Class_Name;
        /// <summary>
        /// 出入库类别名称
        /// </summary>
        public string Class_Name
        {
            get { if (_Class_Name == null) { return string.Empty; } return _Class_Name; }
            set { _Class_Name = value; }
        }
        private string _Biz_No;
        /// <summary>
        /// 业务单号
        /// </summary>
        public string Biz_No
        {
            get { if (_Biz_No == null) { return string.Empty; } return _Biz_No; }
            set { _Biz_No = value; }
        }
        private string _TradingObject_Code;
        /// <summary>
        /// 收发单位编码
        /// </summary>
        public string TradingObject_Code
        {
            get { if (_TradingObject_Code == null) { return string.Empty; } return _TradingObject_Code; }
            set { _TradingObject_Code = value; }
        }
        private string _TradingObject_Name;
        /// <summary>
        /// 收发单位名称
        /// </summary>
        public string TradingObject_Name
        {
            get { if (_TradingObject_Name == null) { return string.Empty; } return _TradingObject_Name; }
            set { _TradingObject_Name = value; }
        }
        private DateTime _Operate_Date;
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime Operate_Date
        {
            get { return _Operate_Date; }
            set { _Operate_Date = value; }
        }
        private string _Operator_Code;
        /// <summary>
        /// 操作员编码
        /// </summary>
        public string Operator_Code
        {
            get { if (_Operator_Code == null) { return string.Empty; } return _Operator_Code; }
            set { _Operator_Code = value; }
        }
        private string _Operator_Name;
        /// <summary>
        /// 操作员名称
        /// </summary>
        public string Operator_Name
        {
            get { if (_Operator_Name == null) { return string.Empty; } return _Operator_Name; }
            set { _Operator_Name = value; }
        }
        private string _Shop_Code;
        /// <summary>
        /// 门店编号
        /// </summary>
        public string Shop_Code
        {
            get { if (_Shop_Code == null) { return string.Empty; } return _Shop_Code; }
            set { _Shop_Code = value; }
        }
        private string _Shop_Name;
        /// <summary>
        /// 门店名称
        /// </summary>
        public string Shop_Name
        {
            get { if (_Shop_Name == null) { return string.Empty; } return _Shop_Name; }
            set { _Shop_Name = value; }
        }
        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { if (_Remark == null) { return string.Empty; } return _Remark; }
            set { _Remark = value; }
        }

        public StockBookInfo Clone()
        {
            // A field-by-field copy with no child collections, so the result shares nothing
            // mutable with the source. The only values that change are null strings, which become
            // string.Empty.
            return new StockBookInfo()
            {
                RID = this.RID,
                Stock_ID = this.Stock_ID,
                Storage_Code = this.Storage_Code,
                Storage_Name = this.Storage_Name,
                Item_Code = this.Item_Code,
                Item_Name = this.Item_Name,
                Unit = this.Unit,
                Price = this.Price,
                This_Quantity = this.This_Quantity,
                Pre_Quantity = this.Pre_Quantity,
                After_Quantity = this.After_Quantity,
                Amount = this.Amount,
                Direction = this.Direction,
                Class_Code = this.Class_Code,
                Class_Name = this.Class_Name,
                Biz_No = this.Biz_No,
                TradingObject_Code = this.TradingObject_Code,
                TradingObject_Name = this.TradingObject_Name,
                Operate_Date = this.Operate_Date,
                Operator_Code = this.Operator_Code,
                Operator_Name = this.Operator_Name,
                Shop_Code = this.Shop_Code,
                Shop_Name = this.Shop_Name,
                Remark = this.Remark
            };
        }
    }

    /// <summary>
    /// 库存Model
    /// </summary>
    [Serializable]
    public class StockInfo
    {
        private int _RID;
        /// <summary>
        /// RID
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        private string _Shop_Code;
        /// <summary>
        /// 门店编码
        /// </summary>
        public string Shop_Code
        {
            get { if (_Shop_Code == null) { return string.Empty; } return _Shop_Code; }
            set { _Shop_Code = value; }
        }
        private string _Item_Code;
        /// <summary>
        /// 货品编码
        /// </summary>
        public string Item_Code
        {
            get { if (_Item_Code == null) { return string.Empty; } return _Item_Code; }
            set { _Item_Code = value; }
        }
        private string _Item_Name;
        /// <summary>
        /// 货品名称
        /// </summary>
        public string Item_Name
        {
            get { if (_Item_Name == null) { return string.Empty; } return _Item_Name; }
            set { _Item_Name = value; }
        }
        private decimal _Stock_Count;
        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal Stock_Count
        {
            // A decimal with no range check, so fractional or negative counts are stored as given.
            get { return _Stock_Count; }
            set { _Stock_Count = value; }
        }
        private string _Stock_Status;
        /// <summary>
        /// 状态
        /// </summary>
        public string Stock_Status
        {
            get { if (_Stock_Status == null) { return string.Empty; } return _Stock_Status; }
            set { _Stock_Status = value; }
        }
        private string _Lock_Desc;
        /// <summary>
        /// 锁定原因描述
        /// </summary>
        public string Lock_Desc
        {
            // Stored independently of Stock_Status; nothing here clears the lock reason when the
            // status changes, so callers must reset both together.
            get { if (_Lock_Desc == null) { return string.Empty; } return _Lock_Desc; }
            set { _Lock_Desc = value; }
        }

        public StockInfo Clone()
        {
            // Copies all seven values; as in the other Clone methods, null strings come out as
            // string.Empty.
            return new StockInfo()
            {
                RID = this.RID,
                Shop_Code = this.Shop_Code,
                Item_Code = this.Item_Code,
                Item_Name = this.Item_Name,
                Stock_Count = this.Stock_Count,
                Stock_Status = this.Stock_Status,
                Lock_Desc = this.Lock_Desc
            };
        }
    }

    /// <summary>
    /// 供应商Model
    /// </summary>
    [Serializable]
    public class SupplierInfo
    {
        private string _Supplier_Code;
        /// <summary>
        /// 供应商编码
        /// </summary>
        public string Supplier_Code
        {
            get { if (_Supplier_Code == null) { return string.Empty; } return _Supplier_Code; }
            set { _Supplier_Code = value; }
        }
        private string _Supplier_Name;
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string Supplier_Name
        {
            get { if (_Supplier_Name == null) { return string.Empty; } return _Supplier_Name; }
            set { _Supplier_Name = value; }
        }
        private string _Input_Code;
        /// <summary>
        /// 拼音简码
        /// </summary>
        public string Input_Code
        {
            get { if (_Input_Code == null) { return string.Empty; } return _Input_Code; }
            set { _Input_Code = value; }
        }
        private string _Status;
        /// <summary>
        /// 可用状态
        /// </summary>
        public string Status
        {
            get { if (_Status == null) { return string.Empty; } return _Status; }
            // Availability is a free string; no set of values is checked, and unset reads as
            // empty.
            set { _Status = value; }
        }
        private string _Shop_Code;
        /// <summary>
        /// 门店编码
        /// </summary>
        public string Shop_Code
        {
            get { if (_Shop_Code == null) { return string.Empty; } return _Shop_Code; }
            set { _Shop_Code = value; }
        }

        public SupplierInfo Clone()
        {
            // A copy of the five string values with nulls turned into string.Empty; no references
            // beyond immutable strings are shared.
            return new SupplierInfo()
            {
                Supplier_Code = this.Supplier_Code,
                Supplier_Name = this.Supplier_Name,
                Input_Code = this.Input_Code,
                Status = this.Status,
                Shop_Code = this.Shop_Code
            };
        }
    }
}
