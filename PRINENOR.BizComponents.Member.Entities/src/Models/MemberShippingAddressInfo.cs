/*
 * Holds one shipping address belonging to a member, with region codes and names, contact details,
 * a default flag and a creation time. Each string property hides a null backing field by returning
 * an empty string, while the int key and the date pass through unchanged. Clone builds a new
 * instance by copying every property through these getters, so the copy never carries a null
 * string even when the source field was null.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    /// <summary>
    /// Marks the type for runtime serialization, which works on the private fields, so a null
    /// string field is serialized as null rather than as the empty string the getters return.
    /// </summary>
    [Serializable()]
    public class MemberShippingAddressInfo
    {
        /// <summary>
        /// 主键
        /// </summary>
        private int _RID;
        private string _MemberID;
        private string _Customer_Name;
        private string _Customer_Mobile;
        private string _Customer_Phone;
        private string _Customer_Email;
        private string _Province_Code;
        private string _Province_Name;
        private string _City_Code;
        private string _City_Name;
        private string _District_Code;
        private string _District_Name;
        private string _Address;
        private string _Address_Name;
        /// <summary>
        /// Kept as a string, so this class applies no format to the default flag; an unset value
        /// reads back as an empty string.
        /// </summary>
        private string _Is_Default;
        /// <summary>
        /// Never assigned here, so an instance that is not given a date reports DateTime.MinValue.
        /// </summary>
        private DateTime _Create_Date;

        /// <summary>
        /// 主键
        /// </summary>
        public int RID
        {
            set { _RID = value; }
            get { return _RID; }
        }
        public string MemberID
        {
            set { _MemberID = value; }
            // Setting null and then reading gives an empty string; for example, after MemberID =
            // null, MemberID.Length returns 0 instead of throwing.
            get { return _MemberID == null ? string.Empty : _MemberID; }
        }
        public string Customer_Name
        {
            set { _Customer_Name = value; }
            get { return _Customer_Name == null ? string.Empty : _Customer_Name; }
        }
        public string Customer_Mobile
        {
            set { _Customer_Mobile = value; }
            get { return _Customer_Mobile == null ? string.Empty : _Customer_Mobile; }
        }
        public string Customer_Phone
        {
            set { _Customer_Phone = value; }
            get { return _Customer_Phone == null ? string.Empty : _Customer_Phone; }
        }
        public string Customer_Email
        {
            set { _Customer_Email = value; }
            get { return _Customer_Email == null ? string.Empty : _Customer_Email; }
        }
        public string Province_Code
        {
            set { _Province_Code = value; }
            get { return _Province_Code == null ? string.Empty : _Province_Code; }
        }
        public string Province_Name
        {
            set { _Province_Name = value; }
            get { return _Province_Name == null ? string.Empty : _Province_Name; }
        }
        public string City_Code
        {
            set { _City_Code = value; }
            get { return _City_Code == null ? string.Empty : _City_Code; }
        }
        public string City_Name
        {
            set { _City_Name = value; }
            get { return _City_Name == null ? string.Empty : _City_Name; }
        }
        public string District_Code
        {
            set { _District_Code = value; }
            get { return _District_Code == null ? string.Empty : _District_Code; }
        }
        public string District_Name
        {
            set { _District_Name = value; }
            get { return _District_Name == null ? string.Empty : _District_Name; }
        }
        public string Address
        {
            set { _Address = value; }
            get { return _Address == null ? string.Empty : _Address; }
        }
        public string Address_Name
        {
            set { _Address_Name = value; }
            get { return _Address_Name == null ? string.Empty : _Address_Name; }
        }
        public string Is_Default
        {
            set { _Is_Default = value; }
            get { return _Is_Default == null ? string.Empty : _Is_Default; }
        }
        public DateTime Create_Date
        {
            set { _Create_Date = value; }
            get { return _Create_Date; }
        }
        #region Model
        /// <summary>
        /// Copies field by field through the public properties; strings are immutable, so sharing
        /// them with the source leaves the two instances independent.
        /// </summary>
        public MemberShippingAddressInfo Clone()
        {
            MemberShippingAddressInfo _resulet = new MemberShippingAddressInfo();
            // The key is copied too, so the clone carries the same RID as the source and cannot be
            // told apart from it by key.
            _resulet.RID = this.RID;
            // Reads through the getter, so a null source field arrives here as an empty string.
            _resulet.MemberID = this.MemberID;
            _resulet.Customer_Name = this.Customer_Name;
            _resulet.Customer_Mobile = this.Customer_Mobile;
            _resulet.Customer_Phone = this.Customer_Phone;
            _resulet.Customer_Email = this.Customer_Email;
            _resulet.Province_Code = this.Province_Code;
            _resulet.Province_Name = this.Province_Name;
            _resulet.City_Code = this.City_Code;
            _resulet.City_Name = this.City_Name;
            _resulet.District_Code = this.District_Code;
            _resulet.District_Name = this.District_Name;
            _resulet.Address = this.Address;
            _resulet.Address_Name = this.Address_Name;
            _resulet.Is_Default = this.Is_Default;
            _resulet.Create_Date = this.Create_Date;
            return _resulet;
        }
        #endregion Model
    }
}
