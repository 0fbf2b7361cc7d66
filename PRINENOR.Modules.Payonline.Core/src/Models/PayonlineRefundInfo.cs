/*
 * Holds one refund record as serializable properties over private backing fields, and Clone copies
 * every property into a new instance. Each string property reads back String.Empty when its
 * backing field is null, so a getter never hands null to a caller, even though the setters store
 * whatever they receive, null included. Dates start at 1 January 0001 and amounts start at zero.
 * No setter checks range, sign, length or format. Clone reads through the getters, so a null
 * string in the source comes out as String.Empty in the copy.
 */
using System;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Payonline.Core.Models
{
    /// <summary>
    /// Serializers that honour [Serializable] write the private fields directly and skip the
    /// getters. A string field set to null is therefore stored as null, not as the String.Empty a
    /// getter would return.
    /// </summary>
    [Serializable]
    public class PayonlineRefundInfo
    {
        /// <summary>
        /// Starts at 0, so an instance whose identifier was never assigned reads 0. Clone copies
        /// the value unchanged, so a copy carries the same RID as its source.
        /// </summary>
        private Int32 _RID = 0;
        /// <summary>
        /// String fields start as String.Empty rather than null, so a new instance reads the same
        /// through its fields and its getters until a setter is given null.
        /// </summary>
        private String _Refund_Trade_No = String.Empty;
        private String _Order_No = String.Empty;
        private String _Factory_Code = String.Empty;
        private String _Factory_Name = String.Empty;
        private String _Payment_Interface_ID = String.Empty;
        private String _Payment_Interface_Name = String.Empty;
        private String _Seller_ID = String.Empty;
        private String _Seller_Account_No = String.Empty;
        /// <summary>
        /// One of ten fields with no counterpart in PayonlineRefundTempInfo. The others are
        /// Pay_Type_Desc, the three Notify fields, Refund_Status, Refund_Result, Refund_Date,
        /// Refund_Amount and Biz_ProcessResult. Every other field matches the temp class by name
        /// and type.
        /// </summary>
        private String _PaymentPlat_Trade_No = String.Empty;
        private String _Biz_Type = String.Empty;
        private String _Biz_No = String.Empty;
        private String _CardNo = String.Empty;
        private String _MemberID = String.Empty;
        private String _Member_Name = String.Empty;
        private String _MobileNo = String.Empty;
        private String _Buyer_ID = String.Empty;
        private String _Buyer_Account_No = String.Empty;
        private String _Buyer_Account_Name = String.Empty;
        private String _Certificate_Type = String.Empty;
        private String _Certificate_No = String.Empty;
        private String _Bank_Code = String.Empty;
        private String _Bank_Name = String.Empty;
        private String _Bank_Card_Type = String.Empty;
        private String _Pay_Type_Desc = String.Empty;
        private String _Product_Desc = String.Empty;
        /// <summary>
        /// 1 January 0001 equals DateTime.MinValue and default(DateTime), with Kind Unspecified. A
        /// date never assigned and a date explicitly set to MinValue therefore cannot be told
        /// apart.
        /// </summary>
        private DateTime _Request_Refund_Date = new DateTime(0001,1,1);
        /// <summary>
        /// Starts at 0m. Decimal is exact base-10, and its scale survives copying, so 12.30m stays
        /// 12.30m through Clone.
        /// </summary>
        private Decimal _Request_Refund_Amount = 0m;
        private String _Request_Refund_Reason = String.Empty;
        private String _Notify_ID = String.Empty;
        /// <summary>
        /// Kept as text rather than DateTime, so nothing parses it. Any string, including one that
        /// is not a valid time, is stored and returned as given.
        /// </summary>
        private String _Notify_Time = String.Empty;
        private String _Notify_Type = String.Empty;
        private String _Refund_Status = String.Empty;
        private String _Refund_Result = String.Empty;
        /// <summary>
        /// Independent of Request_Refund_Date. Both start at 1 January 0001, and nothing here
        /// relates one to the other or orders them.
        /// </summary>
        private DateTime _Refund_Date = new DateTime(0001,1,1);
        /// <summary>
        /// Independent of Request_Refund_Amount. Nothing checks that either amount is non-negative
        /// or that Refund_Amount stays within the requested amount.
        /// </summary>
        private Decimal _Refund_Amount = 0m;
        private String _Biz_ProcessResult = String.Empty;
        private String _BizTransaction_Type = String.Empty;
		private String _Shop_Code = String.Empty;
		private String _Shop_Name = String.Empty;
		private String _Operator_Code = String.Empty;
		private String _Operator_Name = String.Empty;

        ///<summary>
        ///RID
        ///</summary>
        public int RID
        {
            // An int cannot be null, so the getter returns the field directly, without the
            // String.Empty fallback the string properties use.
            get { return _RID; }
            set
            {
                // Accepts any int, zero and negatives included.
                _RID = value;
            }
        }

        ///<summary>
        ///Refund_Trade_No
        ///</summary>
        public string Refund_Trade_No
        {
            // Same result as _Refund_Trade_No ?? String.Empty. After Refund_Trade_No = null, the
            // getter returns "" while the field itself still holds null.
            get { if (_Refund_Trade_No == null) { return String.Empty; } return _Refund_Trade_No; }
            set
            {
                // Stores the value as given: no trimming, no length limit, and null allowed. Only
                // reads normalise null.
                _Refund_Trade_No = value;
            }
        }

        ///<summary>
        ///Order_No
        ///</summary>
        public string Order_No
        {
            get { if (_Order_No == null) { return String.Empty; } return _Order_No; }
            set
            {
                _Order_No = value;
            }
        }

        ///<summary>
        ///Factory_Code
        ///</summary>
        public string Factory_Code
        {
            get { if (_Factory_Code == null) { return String.Empty; } return _Factory_Code; }
            set
            {
                _Factory_Code = value;
            }
        }

        ///<summary>
        ///Factory_Name
        ///</summary>
        public string Factory_Name
        {
            get { if (_Factory_Name == null) { return String.Empty; } return _Factory_Name; }
            set
            {
                _Factory_Name = value;
            }
        }

        ///<summary>
        ///Payment_Interface_ID
        ///</summary>
        public string Payment_Interface_ID
        {
            get { if (_Payment_Interface_ID == null) { return String.Empty; } return _Payment_Interface_ID; }
            set
            {
                _Payment_Interface_ID = value;
            }
        }

        ///<summary>
        ///Payment_Interface_Name
        ///</summary>
        public string Payment_Interface_Name
        {
            get { if (_Payment_Interface_Name == null) { return String.Empty; } return _Payment_Interface_Name; }
            set
            {
                _Payment_Interface_Name = value;
            }
        }

        ///<summary>
        ///Seller_ID
        ///</summary>
        public string Seller_ID
        {
            get { if (_Seller_ID == null) { return String.Empty; } return _Seller_ID; }
            set
            {
                _Seller_ID = value;
            }
        }

        ///<summary>
        ///Seller_Account_No
        ///</summary>
        public string Seller_Account_No
        {
            get { if (_Seller_Account_No == null) { return String.Empty; } return _Seller_Account_No; }
            set
            {
                _Seller_Account_No = value;
            }
        }

        ///<summary>
        ///PaymentPlat_Trade_No
        ///</summary>
        public string PaymentPlat_Trade_No
        {
            // Null reads as String.Empty, as with the other strings. The value is only stored and
            // returned here and never checked against Order_No or Refund_Trade_No.
            get { if (_PaymentPlat_Trade_No == null) { return String.Empty; } return _PaymentPlat_Trade_No; }
            set
            {
                _PaymentPlat_Trade_No = value;
            }
        }

        ///<summary>
        ///Biz_Type
        ///</summary>
        public string Biz_Type
        {
            get { if (_Biz_Type == null) { return String.Empty; } return _Biz_Type; }
            set
            {
                _Biz_Type = value;
            }
        }

        ///<summary>
        ///Biz_No
        ///</summary>
        public string Biz_No
        {
            get { if (_Biz_No == null) { return String.Empty; } return _Biz_No; }
            set
            {
                _Biz_No = value;
            }
        }

        ///<summary>
        ///CardNo
        ///</summary>
        public string CardNo
        {
            // Kept as a string, so leading zeros and separators survive exactly as set.
            get { if (_CardNo == null) { return String.Empty; } return _CardNo; }
            set
            {
                _CardNo = value;
            }
        }

        ///<summary>
        ///MemberID
        ///</summary>
        public string MemberID
        {
            get { if (_MemberID == null) { return String.Empty; } return _MemberID; }
            set
            {
                _MemberID = value;
            }
        }

        ///<summary>
        ///Member_Name
        ///</summary>
        public string Member_Name
        {
            get { if (_Member_Name == null) { return String.Empty; } return _Member_Name; }
            set
            {
                _Member_Name = value;
            }
        }

        ///<summary>
        ///MobileNo
        ///</summary>
        public string MobileNo
        {
            // Stored as plain text with no digit or length check.
            get { if (_MobileNo == null) { return String.Empty; } return _MobileNo; }
            set
            {
                _MobileNo = value;
            }
        }

        ///<summary>
        ///Buyer_ID
        ///</summary>
        public string Buyer_ID
        {
            get { if (_Buyer_ID == null) { return String.Empty; } return _Buyer_ID; }
            set
            {
                _Buyer_ID = value;
            }
        }

        ///<summary>
        ///Buyer_Account_No
        ///</summary>
        public string Buyer_Account_No
        {
            get { if (_Buyer_Account_No == null) { return String.Empty; } return _Buyer_Account_No; }
            set
            {
                _Buyer_Account_No = value;
            }
        }

        ///<summary>
        ///Buyer_Account_Name
        ///</summary>
        public string Buyer_Account_Name
        {
            get { if (_Buyer_Account_Name == null) { return String.Empty; } return _Buyer_Account_Name; }
            set
            {
                _Buyer_Account_Name = value;
            }
        }

        ///<summary>
        ///Certificate_Type
        ///</summary>
        public string Certificate_Type
        {
            get { if (_Certificate_Type == null) { return String.Empty; } return _Certificate_Type; }
            set
            {
                _Certificate_Type = value;
            }
        }

        ///<summary>
        ///Certificate_No
        ///</summary>
        public string Certificate_No
        {
            // Read together with Certificate_Type by nothing in this class. Each can be set on its
            // own, and either may be empty.
            get { if (_Certificate_No == null) { return String.Empty; } return _Certificate_No; }
            set
            {
                _Certificate_No = value;
            }
        }

        ///<summary>
        ///Bank_Code
        ///</summary>
        public string Bank_Code
        {
            get { if (_Bank_Code == null) { return String.Empty; } return _Bank_Code; }
            set
            {
                _Bank_Code = value;
            }
        }

        ///<summary>
        ///Bank_Name
        ///</summary>
        public string Bank_Name
        {
            get { if (_Bank_Name == null) { return String.Empty; } return _Bank_Name; }
            set
            {
                _Bank_Name = value;
            }
        }

        ///<summary>
        ///Bank_Card_Type
        ///</summary>
        public string Bank_Card_Type
        {
            get { if (_Bank_Card_Type == null) { return String.Empty; } return _Bank_Card_Type; }
            set
            {
                _Bank_Card_Type = value;
            }
        }

        ///<summary>
        ///Pay_Type_Desc
        ///</summary>
        public string Pay_Type_Desc
        {
            // Null reads as String.Empty. The copy in Clone goes through this getter too.
            get { if (_Pay_Type_Desc == null) { return String.Empty; } return _Pay_Type_Desc; }
            set
            {
                _Pay_Type_Desc = value;
            }
        }

        ///<summary>
        ///Product_Desc
        ///</summary>
        public string Product_Desc
        {
            get { if (_Product_Desc == null) { return String.Empty; } return _Product_Desc; }
            set
            {
                _Product_Desc = value;
            }
        }

        ///<summary>
        ///Request_Refund_Date
        ///</summary>
        public DateTime Request_Refund_Date
        {
            // DateTime is a value type, so callers get a copy. Changing it does not change the
            // stored date.
            get { return _Request_Refund_Date; }
            set
            {
                _Request_Refund_Date = value;
            }
        }

        ///<summary>
        ///Request_Refund_Amount
        ///</summary>
        public decimal Request_Refund_Amount
        {
            // Returns the stored decimal without rounding or scale change.
            get { return _Request_Refund_Amount; }
            set
            {
                _Request_Refund_Amount = value;
            }
        }

        ///<summary>
        ///Request_Refund_Reason
        ///</summary>
        public string Request_Refund_Reason
        {
            // No length limit applies, and an empty reason is stored the same as any other text.
            get { if (_Request_Refund_Reason == null) { return String.Empty; } return _Request_Refund_Reason; }
            set
            {
                _Request_Refund_Reason = value;
            }
        }

        ///<summary>
        ///Notify_ID
        ///</summary>
        public string Notify_ID
        {
            get { if (_Notify_ID == null) { return String.Empty; } return _Notify_ID; }
            set
            {
                _Notify_ID = value;
            }
        }

        ///<summary>
        ///Notify_Time
        ///</summary>
        public string Notify_Time
        {
            // Returns the raw text stored in _Notify_Time, or "" when it is null. Callers that
            // need a DateTime must parse it themselves.
            get { if (_Notify_Time == null) { return String.Empty; } return _Notify_Time; }
            set
            {
                _Notify_Time = value;
            }
        }

        ///<summary>
        ///Notify_Type
        ///</summary>
        public string Notify_Type
        {
            get { if (_Notify_Type == null) { return String.Empty; } return _Notify_Type; }
            set
            {
                _Notify_Type = value;
            }
        }

        ///<summary>
        ///Refund_Status
        ///</summary>
        public string Refund_Status
        {
            // Free text with no allowed-value check. Any status string, including an empty one, is
            // stored and returned unchanged.
            get { if (_Refund_Status == null) { return String.Empty; } return _Refund_Status; }
            set
            {
                _Refund_Status = value;
            }
        }

        ///<summary>
        ///Refund_Result
        ///</summary>
        public string Refund_Result
        {
            get { if (_Refund_Result == null) { return String.Empty; } return _Refund_Result; }
            set
            {
                _Refund_Result = value;
            }
        }

        ///<summary>
        ///Refund_Date
        ///</summary>
        public DateTime Refund_Date
        {
            // Reads 1 January 0001 until a setter assigns a date.
            get { return _Refund_Date; }
            set
            {
                _Refund_Date = value;
            }
        }

        ///<summary>
        ///Refund_Amount
        ///</summary>
        public decimal Refund_Amount
        {
            // Reads 0m until set. A negative value is accepted and returned as stored.
            get { return _Refund_Amount; }
            set
            {
                _Refund_Amount = value;
            }
        }

        ///<summary>
        ///Biz_ProcessResult
        ///</summary>
        public string Biz_ProcessResult
        {
            get { if (_Biz_ProcessResult == null) { return String.Empty; } return _Biz_ProcessResult; }
            set
            {
                _Biz_ProcessResult = value;
            }
        }

        ///<summary>
        ///BizTransaction_Type
        ///</summary>
        public string BizTransaction_Type
        {
            // Null-safe read like the other strings. Its value is independent of Biz_Type.
            get { if (_BizTransaction_Type == null) { return String.Empty; } return _BizTransaction_Type; }
            set
            {
                _BizTransaction_Type = value;
            }
        }

        ///<summary>
        ///Shop_Code
        ///</summary>
        public string Shop_Code
        {
            get { if (_Shop_Code == null) { return String.Empty; } return _Shop_Code; }
            set
            {
                _Shop_Code = value;
            }
        }

        ///<summary>
        ///Shop_Name
        ///</summary>
        public string Shop_Name
        {
            get { if (_Shop_Name == null) { return String.Empty; } return _Shop_Name; }
            set
            {
                _Shop_Name = value;
            }
        }

        ///<summary>
        ///Operator_Code
        ///</summary>
        public string Operator_Code
        {
            get { if (_Operator_Code == null) { return String.Empty; } return _Operator_Code; }
            set
            {
                _Operator_Code = value;
            }
        }

        ///<summary>
        ///Operator_Name
        ///</summary>
        public string Operator_Name
        {
            // Last property copied in Clone.
            get { if (_Operator_Name == null) { return String.Empty; } return _Operator_Name; }
            set
            {
                _Operator_Name = value;
            }
        }

        ///<summary>
        ///Clone
        ///</summary>
        public PayonlineRefundInfo Clone()
        {
            // Builds a new instance with an object initializer that reads each property of this
            // one and assigns it to the same property on the copy. Strings are immutable and
            // DateTime and decimal are value types, so the copy shares nothing that can be
            // changed. For example, a source with _Order_No null and Refund_Amount 5.00m yields a
            // copy whose field holds String.Empty and whose amount is 5.00m. A property added to
            // the class must also be listed here, or Clone leaves it at its initial value.
            return new PayonlineRefundInfo
            {
                RID = this.RID,
                Refund_Trade_No = this.Refund_Trade_No,
                Order_No = this.Order_No,
                Factory_Code = this.Factory_Code,
                Factory_Name = this.Factory_Name,
                Payment_Interface_ID = this.Payment_Interface_ID,
                Payment_Interface_Name = this.Payment_Interface_Name,
                Seller_ID = this.Seller_ID,
                Seller_Account_No = this.Seller_Account_No,
                PaymentPlat_Trade_No = this.PaymentPlat_Trade_No,
                Biz_Type = this.Biz_Type,
                Biz_No = this.Biz_No,
                CardNo = this.CardNo,
                MemberID = this.MemberID,
                Member_Name = this.Member_Name,
                MobileNo = this.MobileNo,
                Buyer_ID = this.Buyer_ID,
                Buyer_Account_No = this.Buyer_Account_No,
                Buyer_Account_Name = this.Buyer_Account_Name,
                Certificate_Type = this.Certificate_Type,
                Certificate_No = this.Certificate_No,
                Bank_Code = this.Bank_Code,
                Bank_Name = this.Bank_Name,
                Bank_Card_Type = this.Bank_Card_Type,
                Pay_Type_Desc = this.Pay_Type_Desc,
                Product_Desc = this.Product_Desc,
                Request_Refund_Date = this.Request_Refund_Date,
                Request_Refund_Amount = this.Request_Refund_Amount,
                Request_Refund_Reason = this.Request_Refund_Reason,
                Notify_ID = this.Notify_ID,
                Notify_Time = this.Notify_Time,
                Notify_Type = this.Notify_Type,
                Refund_Status = this.Refund_Status,
                Refund_Result = this.Refund_Result,
                Refund_Date = this.Refund_Date,
                Refund_Amount = this.Refund_Amount,
                Biz_ProcessResult = this.Biz_ProcessResult,
                BizTransaction_Type = this.BizTransaction_Type,
                Shop_Code = this.Shop_Code,
                Shop_Name = this.Shop_Name,
                Operator_Code = this.Operator_Code,
                Operator_Name = this.Operator_Name
            };
        }
    }
}
