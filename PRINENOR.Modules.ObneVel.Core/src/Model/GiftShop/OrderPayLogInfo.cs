/*
 * Holds one payment entry against an order as a plain serializable data object: the order and
 * member it belongs to, the amount paid, the payment type code and name, the time and IP of
 * payment, and free-text fields. All six string properties read back string.Empty instead of null.
 * Clone copies all ten values into a new instance.
 */
using System;
namespace PRINENOR.Modules.ObneVel.Core.Model.GiftShop {
    /// <summary>
    /// Serializable marks the private backing fields below as the state that runtime serialization
    /// writes out and reads back.
    /// </summary>
    [Serializable]
    public class OrderPayLogInfo {
        #region Member Variables

        private int _RID;
        private int _Order_ID;
        private string _MemberID;
        private decimal _Pay_Amount;
        private string _Remark;
        private string _Pay_IP;
        private DateTime _Pay_Date;
        private string _PayType_Code;
        private string _PayType_Name;
        private string _Pay_Item;

        #endregion

        public int RID {
            get { return _RID; }
            set { _RID = value; }
        }

        public int Order_ID {
            get { return _Order_ID; }
            set { _Order_ID = value; }
        }

        /// <summary>
        /// A null value is stored as given but read back as string.Empty, so callers can use string
        /// members without a null check; the backing field itself still holds null.
        /// </summary>
        public string MemberID {
            get {
                if (this._MemberID == null) {
                    return string.Empty;
                }
                return this._MemberID;
            }
            set { _MemberID = value; }
        }

        public decimal Pay_Amount {
            get { return _Pay_Amount; }
            set { _Pay_Amount = value; }
        }

        public string Remark {
            get {
                if (this._Remark == null) {
                    return string.Empty;
                }
                return this._Remark;
            }
            set { _Remark = value; }
        }

        public string Pay_IP {
            get {
                if (this._Pay_IP == null) {
                    return string.Empty;
                }
                return this._Pay_IP;
            }
            set { _Pay_IP = value; }
        }

        /// <summary>
        /// DateTime is a value type, so an instance whose date was never set holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime Pay_Date {
            get { return _Pay_Date; }
            set { _Pay_Date = value; }
        }

        public string PayType_Code {
            get {
                if (this._PayType_Code == null) {
                    return string.Empty;
                }
                return this._PayType_Code;
            }
            set { _PayType_Code = value; }
        }

        public string PayType_Name {
            get {
                if (this._PayType_Name == null) {
                    return string.Empty;
                }
                return this._PayType_Name;
            }
            set { _PayType_Name = value; }
        }

        public string Pay_Item {
            get {
                if (this._Pay_Item == null) {
                    return string.Empty;
                }
                return this._Pay_Item;
            }
            set { _Pay_Item = value; }
        }

        /// <summary>
        /// Values are read through the getters, so a null string field becomes string.Empty in the
        /// copy. For example, a null _Remark is read as string.Empty and then stored as
        /// string.Empty in the clone.
        /// </summary>
        public OrderPayLogInfo Clone() {
            return new OrderPayLogInfo {
                RID = this.RID,
                Order_ID = this.Order_ID,
                MemberID = this.MemberID,
                Pay_Amount = this.Pay_Amount,
                Remark = this.Remark,
                Pay_IP = this.Pay_IP,
                Pay_Date = this.Pay_Date,
                PayType_Code = this.PayType_Code,
                PayType_Name = this.PayType_Name,
                Pay_Item = this.Pay_Item
            };
        }
    }
}
