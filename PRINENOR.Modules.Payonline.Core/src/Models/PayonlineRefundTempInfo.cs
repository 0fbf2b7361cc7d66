/*
 * Holds a refund record with 32 properties, each of which also exists with the same name and type
 * in PayonlineRefundInfo. It carries no platform trade number, no payment type description, no
 * notify, status or result fields, and no processed refund date or amount. Strings read back
 * String.Empty when their field is null, dates start at 1 January 0001, amounts start at 0m, and
 * setters store any value unchecked. Clone copies every property through its getter, so null
 * strings become String.Empty in the copy.
 */
using System;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Payonline.Core.Models
{
    /// <summary>
    /// Serializers that honour [Serializable] read the private fields, so a string set to null is
    /// written as null, not as the String.Empty its getter shows.
    /// </summary>
    [Serializable]
    public class PayonlineRefundTempInfo
    {
        /// <summary>
        /// Starts at 0 and is copied as-is by Clone, so a copy keeps the source's RID.
        /// </summary>
        private Int32 _RID = 0;
        /// <summary>
        /// Strings start as String.Empty, so a fresh instance has no null fields until a setter
        /// receives null.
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
        /// Follows Seller_Account_No directly. The platform trade number field of
        /// PayonlineRefundInfo has no counterpart here.
        /// </summary>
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
        /// <summary>
        /// No payment type description field precedes it, unlike in PayonlineRefundInfo.
        /// </summary>
        private String _Product_Desc = String.Empty;
        /// <summary>
        /// 1 January 0001 equals DateTime.MinValue, so an unset date and one explicitly set to
        /// MinValue read the same.
        /// </summary>
        private DateTime _Request_Refund_Date = new DateTime(0001,1,1);
        /// <summary>
        /// Starts at 0m. Any decimal, negative included, is accepted by the setter.
        /// </summary>
        private Decimal _Request_Refund_Amount = 0m;
        /// <summary>
        /// Last of the request fields. Nothing ties it to the amount or date.
        /// </summary>
        private String _Request_Refund_Reason = String.Empty;
        /// <summary>
        /// Comes straight after the request fields. None of the notify, status, result or processed
        /// refund fields follow it.
        /// </summary>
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
            // Int cannot be null, so no fallback is needed here.
            get { return _RID; }
            set
            {
                _RID = value;
            }
        }

        ///<summary>
        ///Refund_Trade_No
        ///</summary>
        public string Refund_Trade_No
        {
            // Equivalent to _Refund_Trade_No ?? String.Empty. After assigning null, the getter
            // returns "" while the field stays null.
            get { if (_Refund_Trade_No == null) { return String.Empty; } return _Refund_Trade_No; }
            set
            {
                // Stores the value untouched. Trimming, length and null are left to the caller.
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
            // Kept as a string, so leading zeros and formatting characters are preserved as set.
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
            // Returns a copy of the stored date, since DateTime is a value type.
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
            // Returns the stored decimal with its scale unchanged, so 10.50m reads back as 10.50m.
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
            // Null reads as String.Empty, and an empty reason is stored like any other text.
            get { if (_Request_Refund_Reason == null) { return String.Empty; } return _Request_Refund_Reason; }
            set
            {
                _Request_Refund_Reason = value;
            }
        }



        ///<summary>
        ///BizTransaction_Type
        ///</summary>
        public string BizTransaction_Type
        {
            // Null-safe read. The value is free text with no allowed-value check.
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
			// Same null-to-empty read as the other strings. Shop_Code and Shop_Name are set
			// independently and never checked against each other.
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
        public PayonlineRefundTempInfo Clone()
        {
            // Creates a new instance and assigns each property from this one through an object
            // initializer, so null strings in the source land as String.Empty in the copy. Strings
            // are immutable and the date and amount are value types, so later changes to either
            // object do not show in the other. A property added to the class must also be added
            // here, or the copy keeps its initial value.
            return new PayonlineRefundTempInfo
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
                Product_Desc = this.Product_Desc,
                Request_Refund_Date = this.Request_Refund_Date,
                Request_Refund_Amount = this.Request_Refund_Amount,
                Request_Refund_Reason = this.Request_Refund_Reason,
                BizTransaction_Type = this.BizTransaction_Type,
                Shop_Code = this.Shop_Code,
                Shop_Name = this.Shop_Name,
                Operator_Code = this.Operator_Code,
                Operator_Name = this.Operator_Name
            };
        }
    }
}
