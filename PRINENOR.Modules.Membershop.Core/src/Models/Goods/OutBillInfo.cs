/*
 * Holds one outbound stock bill as a serializable object: a header of codes, names, people, dates,
 * amount, print data and status, plus a list of BillItemInfo lines in Items. The constructor
 * always leaves Items as a new empty list, and every string property reads a stored null back as
 * an empty string. Clone(bool) copies the header through those getters into a fresh instance. Only
 * when asked for a deep copy does it also build a new Items list from each line's own Clone;
 * otherwise the copy keeps the empty list from its constructor.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    /// 出库单
    /// </summary>
    [Serializable()]
    public class OutBillInfo
    {
        #region Model
            /// <summary>
            /// Backing fields start as 0, null or DateTime.MinValue; every string one is read
            /// through a getter that maps null to an empty string.
            /// </summary>
            private int _RID;
            private string _Bill_No;
            /// <summary>
            /// Kept only as text; nothing here looks up or checks the inbound bill it names.
            /// </summary>
            private string _In_Bill_No;
            private string _Storage_Code;
            private string _Storage_Name;
            private string _Out_Class_Code;
            private string _Out_Class_Name;
            private string _Receiver_Code;
            private string _Receiver_Name;
            /// <summary>
            /// Stored as free text: no check ties it to the numbered list on Receiver_Type, so any
            /// string, including one outside 1 to 6, is accepted.
            /// </summary>
            private string _Receiver_Type;
            private string _Register_Code;
            private string _Register_Name;
            /// <summary>
            /// Register_Date, Check_Date and Last_Print_Date stay DateTime.MinValue until set, and
            /// nothing here ties them to Status or Print_Count.
            /// </summary>
            private DateTime _Register_Date;
            private string _Checker_Code;
            private string _Checker_Name;
            private DateTime _Check_Date;
            /// <summary>
            /// Stored as set and not derived from Items; Clone copies this stored value and does
            /// not sum the lines.
            /// </summary>
            private decimal _Bill_Amount;
            /// <summary>
            /// Only a stored number: nothing in this class changes it apart from the setter.
            /// </summary>
            private int _Print_Count;
            private DateTime _Last_Print_Date;
            private string _Last_Print_Operator;
            /// <summary>
            /// A string, not an enum: the getter does not check the value against the codes listed
            /// on Status.
            /// </summary>
            private string _Status;
            private string _Remark;
            private string _Shop_Code;
            private string _Shop_Name;
            /// <summary>
            /// Runs for every new instance, including the one Clone creates, so Items is never null
            /// right after construction.
            /// </summary>
            public OutBillInfo()
            {           
                // The auto-property is still null when the constructor body starts, so this branch
                // always runs and assigns a fresh empty list.
                if(Items == null){
                    Items = new List<BillItemInfo>();
                }
            }
        
            /// <summary>
            /// 单据主记录RID
            /// </summary>
            public int RID
            {
                set{ _RID = value;}
                get{return _RID;}
            }
            /// <summary>
            /// 单据编号
            /// </summary>
            public string Bill_No
            {
                set{ _Bill_No = value;}
                // Example: a bill whose Bill_No was never set reads as an empty string here, and
                // Clone then stores that empty string in the copy.
                get{
					if(_Bill_No == null){
						return string.Empty;
					}
					return _Bill_No;
				}
            }
            /// <summary>
            /// 原入库单号
            /// </summary>
            public string In_Bill_No
            {
                set{ _In_Bill_No = value;}
                get{
					if(_In_Bill_No == null){
						return string.Empty;
					}
					return _In_Bill_No;
				}
            }
            /// <summary>
            /// 出库仓库代码
            /// </summary>
            public string Storage_Code
            {
                set{ _Storage_Code = value;}
                get{
					if(_Storage_Code == null){
						return string.Empty;
					}
					return _Storage_Code;
				}
            }
            /// <summary>
            /// 出库仓库名
            /// </summary>
            public string Storage_Name
            {
                set{ _Storage_Name = value;}
                get{
					if(_Storage_Name == null){
						return string.Empty;
					}
					return _Storage_Name;
				}
            }
            /// <summary>
            /// 出库类型代码
            /// </summary>
            public string Out_Class_Code
            {
                set{ _Out_Class_Code = value;}
                get{
					if(_Out_Class_Code == null){
						return string.Empty;
					}
					return _Out_Class_Code;
				}
            }
            /// <summary>
            /// 出库类型名
            /// </summary>
            public string Out_Class_Name
            {
                set{ _Out_Class_Name = value;}
                get{
					if(_Out_Class_Name == null){
						return string.Empty;
					}
					return _Out_Class_Name;
				}
            }
            /// <summary>
            /// 领用人代码
            /// </summary>
            public string Receiver_Code
            {
                set{ _Receiver_Code = value;}
                get{
					if(_Receiver_Code == null){
						return string.Empty;
					}
					return _Receiver_Code;
				}
            }
            /// <summary>
            /// 领用人名
            /// </summary>
            public string Receiver_Name
            {
                set{ _Receiver_Name = value;}
                get{
					if(_Receiver_Name == null){
						return string.Empty;
					}
					return _Receiver_Name;
				}
            }
            /// <summary>
            /// 领用人类型：
            ///1.专柜
            ///2.总部
            ///3.供应商
            ///4.库存仓库
            ///5.营业员
            ///6.会员
            /// </summary>
            public string Receiver_Type
            {
                set{ _Receiver_Type = value;}
                get{
					if(_Receiver_Type == null){
						return string.Empty;
					}
					return _Receiver_Type;
				}
            }
            /// <summary>
            /// 登记人代码
            /// </summary>
            public string Register_Code
            {
                set{ _Register_Code = value;}
                get{
					if(_Register_Code == null){
						return string.Empty;
					}
					return _Register_Code;
				}
            }
            /// <summary>
            /// 登记人名
            /// </summary>
            public string Register_Name
            {
                set{ _Register_Name = value;}
                get{
					if(_Register_Name == null){
						return string.Empty;
					}
					return _Register_Name;
				}
            }
            /// <summary>
            /// 登记日期
            /// </summary>
            public DateTime Register_Date
            {
                set{ _Register_Date = value;}
                get{return _Register_Date;}
            }
            /// <summary>
            /// 复核人代码
            /// </summary>
            public string Checker_Code
            {
                set{ _Checker_Code = value;}
                get{
					if(_Checker_Code == null){
						return string.Empty;
					}
					return _Checker_Code;
				}
            }
            /// <summary>
            /// 复核人名
            /// </summary>
            public string Checker_Name
            {
                set{ _Checker_Name = value;}
                get{
					if(_Checker_Name == null){
						return string.Empty;
					}
					return _Checker_Name;
				}
            }
            /// <summary>
            /// 复核日期
            /// </summary>
            public DateTime Check_Date
            {
                set{ _Check_Date = value;}
                get{return _Check_Date;}
            }
            /// <summary>
            /// 订单金额
            /// </summary>
            public decimal Bill_Amount
            {
                set{ _Bill_Amount = value;}
                get{return _Bill_Amount;}
            }
            /// <summary>
            /// 打印次数
            /// </summary>
            public int Print_Count
            {
                set{ _Print_Count = value;}
                get{return _Print_Count;}
            }
            /// <summary>
            /// 最后打印日期
            /// </summary>
            public DateTime Last_Print_Date
            {
                set{ _Last_Print_Date = value;}
                get{return _Last_Print_Date;}
            }
            /// <summary>
            /// 最后打印操作人
            /// </summary>
            public string Last_Print_Operator
            {
                set{ _Last_Print_Operator = value;}
                get{
					if(_Last_Print_Operator == null){
						return string.Empty;
					}
					return _Last_Print_Operator;
				}
            }
            /// <summary>
            /// 状态：
            ///1.新建
            ///2.已复核
            /// </summary>
            public string Status
            {
                set{ _Status = value;}
                get{
					if(_Status == null){
						return string.Empty;
					}
					return _Status;
				}
            }
            /// <summary>
            /// 备注
            /// </summary>
            public string Remark
            {
                set{ _Remark = value;}
                get{
					if(_Remark == null){
						return string.Empty;
					}
					return _Remark;
				}
            }
            /// <summary>
            /// 会员商城门店代码
            /// </summary>
            public string Shop_Code
            {
                set{ _Shop_Code = value;}
                get{
					if(_Shop_Code == null){
						return string.Empty;
					}
					return _Shop_Code;
				}
            }
            /// <summary>
            /// 会员商城门店名
            /// </summary>
            public string Shop_Name
            {
                set{ _Shop_Name = value;}
                get{
					if(_Shop_Name == null){
						return string.Empty;
					}
					return _Shop_Name;
				}
            }
        #endregion
        /// <summary>
        /// 单据明细
        /// </summary>
        public List<BillItemInfo> Items { get; set; }

        /// <summary>
        /// Copies the bill; isDeepClone controls whether item lines come along, each as its own
        /// Clone, or the copy is left with no lines.
        /// </summary>
        public OutBillInfo Clone(bool isDeepClone)
        {
            // The constructor runs here, so result.Items already holds an empty list before any
            // copying.
            OutBillInfo result = new OutBillInfo();
            {
                // Header values go through the getters, so null strings become empty strings in
                // the copy; strings are immutable, so no change to one bill reaches the other.
                result.RID =RID;
                result.Bill_No = Bill_No;
                result.In_Bill_No = In_Bill_No;
                result.Storage_Code = Storage_Code;
                result.Storage_Name = Storage_Name;
                result.Out_Class_Code = Out_Class_Code;
                result.Out_Class_Name = Out_Class_Name;
                result.Receiver_Code = Receiver_Code;
                result.Receiver_Name = Receiver_Name;
                result.Receiver_Type = Receiver_Type;
                result.Register_Code = Register_Code;
                result.Register_Name = Register_Name;
                result.Register_Date = Register_Date;
                result.Checker_Code = Checker_Code;
                result.Checker_Name = Checker_Name;
                result.Check_Date = Check_Date;
                result.Bill_Amount =Bill_Amount;
                result.Print_Count = Print_Count;
                result.Last_Print_Date = Last_Print_Date;
                result.Last_Print_Operator = Last_Print_Operator;
                result.Status = Status;
                result.Remark = Remark;
                result.Shop_Code = Shop_Code;
                result.Shop_Name = Shop_Name;
                // With false, this block is skipped and result.Items stays the constructor's empty
                // list, so the copy has zero lines even when the source has several.
                if (isDeepClone)
                {
                    // A new list, so adding or removing lines in the copy does not alter the
                    // source's list.
                    List<BillItemInfo> newItems = new List<BillItemInfo>();
                    // Needs Items to be non-null: the constructor sets it, but the public setter
                    // can replace it with null, and then this loop throws NullReferenceException.
                    foreach (var item in Items)
                    {
                        // Lines are cloned in source order; how deep each copy goes depends on
                        // BillItemInfo.Clone.
                        newItems.Add(item.Clone());
                    }
                    // Replaces the empty list the constructor made with the cloned lines.
                    result.Items = newItems;
                }
            }
            // Example: a source with three lines gives three cloned lines when isDeepClone is true
            // and zero when it is false; header fields match either way.
            return result;
        }
    }
}
