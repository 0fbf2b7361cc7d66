/*
 * Holds one payment record of an order as a serializable data object, with ids, amount, payer
 * address, date, payment type code and name, and an item code. Every string property stores null
 * as given but reads it back as an empty string, so readers of an instance never see null text.
 * Clone builds a new instance through those getters, so null strings come out as empty strings in
 * the copy. All fields are value types or strings, so the copy shares nothing changeable with its
 * source.
 */
using System;
using System.Xml.Serialization;

namespace PRINENOR.Modules.Membershop.Core.Models.GiftShop
{
    /// <summary>
    /// 订单支付记录
    /// </summary>
    [Serializable()]
    public class OrderPayLogInfo
    {
        #region Model
            /// <summary>
            /// Backing fields start as 0, null or DateTime.MinValue; only the string ones get the
            /// null-to-empty treatment in their getters.
            /// </summary>
            private int _RID;
            private int _Order_ID;
            private string _MemberID;
            private decimal _Pay_Amount;
            private string _Remark;
            private string _Pay_IP;
            /// <summary>
            /// Left as DateTime.MinValue when never set, and Clone copies that value as is.
            /// </summary>
            private DateTime _Pay_Date;
            private string _PayType_Code;
            private string _PayType_Name;
            private string _Pay_Item;
            
            /// <summary>
            /// 自动标识
            /// </summary>
            public int RID
            {
                set { _RID = value; }
                get { return _RID; }
            }
            /// <summary>
            /// 订单ID
            /// </summary>
            public int Order_ID
            {
                set { _Order_ID = value; }
                get { return _Order_ID; }
            }
            /// <summary>
            ///用户ID
            /// </summary>
            public string MemberID
            {
                // The setter stores null unchanged; only reading through the getter turns it into
                // an empty string.
                set { _MemberID = value; }
                get {
                    // Only null is replaced: an empty or whitespace-only ID passes straight
                    // through.
                    if (_MemberID == null)
                    {
                        return string.Empty;
                    }
                    return _MemberID;
                }
            }
            /// <summary>
            /// 支付金额
            /// </summary>
            public decimal Pay_Amount
            {
                // There is no range check, so zero or negative amounts are stored exactly as
                // given.
                set { _Pay_Amount = value; }
                get { return _Pay_Amount; }
            }
            /// <summary>
            /// 备注
            /// </summary>
            public string Remark
            {
                set { _Remark = value; }
                get {
                    if (_Remark == null)
                    {
                        return string.Empty;
                    }
                    return _Remark;
                }
            }
            /// <summary>
            /// 支付IP
            /// </summary>
            public string Pay_IP
            {
                set { _Pay_IP = value; }
                get {
                    if (_Pay_IP == null)
                    {
                        return string.Empty;
                    }
                    return _Pay_IP;
                }
            }
            /// <summary>
            /// 支付日期
            /// </summary>
            public DateTime Pay_Date
            {
                set { _Pay_Date = value; }
                get { return _Pay_Date; }
            }
            /// <summary>
            /// 支付类型
            /// </summary>
            public string PayType_Code
            {
                set { _PayType_Code = value; }
                get {
                    if (_PayType_Code == null)
                    {
                        return string.Empty;
                    }
                    return _PayType_Code;
                }
            }
            /// <summary>
            /// 支付类型名
            /// </summary>
            public string PayType_Name
            {
                set { _PayType_Name = value; }
                get {
                    if (_PayType_Name == null)
                    {
                        return string.Empty;
                    }
                    return _PayType_Name;
                }
            }
            /// <summary>
            /// 支付项（这个现在对应功能应为这个订单的因子码）
            /// </summary>
            public string Pay_Item
            {
                set { _Pay_Item = value; }
                get {
                    if (_Pay_Item == null)
                    {
                        return string.Empty;
                    }
                    return _Pay_Item;
                }
            }


        #endregion
        /// <summary>
        /// Makes a separate instance with the same values; every field is a value type or an
        /// immutable string, so later changes to either object do not reach the other.
        /// </summary>
        public OrderPayLogInfo Clone()
        {
            // Values are read through the getters, so a log whose _Pay_IP is null yields a copy
            // whose field holds an empty string, not null.
            return new OrderPayLogInfo(){RID=RID,Order_ID=Order_ID,MemberID=MemberID,Pay_Amount=Pay_Amount,Remark=Remark,Pay_IP=Pay_IP,Pay_Date=Pay_Date,PayType_Code=PayType_Code,PayType_Name=PayType_Name,Pay_Item=Pay_Item};
        }
    }
}
