/*
 * Holds one member's shipping address as a mutable, serializable record. Each column is a private
 * backing field exposed through a get/set property, and Clone copies the whole record into a new
 * instance. Every string property reads a null backing field as string.Empty, so a getter never
 * returns null, while the setters store whatever they receive, null included. RID and Create_Date
 * are value types and default to 0 and DateTime.MinValue until assigned. No setter validates its
 * input, so codes, phone numbers and the Is_Default flag are stored as given.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model
{
    /// <summary>会员送货地址信息类[表名: Member_ShippingAddress]</summary>
    [Serializable]
    public class MemberShippingAddressInfo
    {
        #region Private Variables

        /// <summary>
        /// The backing fields hold the raw values as last set. A field left null is reported as an
        /// empty string by its property but stays null here, and runtime serialization of this
        /// [Serializable] type works on these fields.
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
        private string _Is_Default;
        private DateTime _Create_Date;

        #endregion


        #region Public Variables

        /// <summary>记录ID</summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>会员ID</summary>
        public string MemberID
        {
            // The null check runs on every read, so an unassigned or null-assigned MemberID reads
            // as "". A test for a missing member therefore has to compare with string.Empty or use
            // string.IsNullOrEmpty; a null test never succeeds through this getter.
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }

        /// <summary>客户姓名</summary>
        public string Customer_Name
        {
            get { return _Customer_Name == null ? string.Empty : _Customer_Name; }
            set { _Customer_Name = value; }
        }

        /// <summary>客户手机</summary>
        public string Customer_Mobile
        {
            get { return _Customer_Mobile == null ? string.Empty : _Customer_Mobile; }
            set { _Customer_Mobile = value; }
        }

        /// <summary>客户联系电话</summary>
        public string Customer_Phone
        {
            get { return _Customer_Phone == null ? string.Empty : _Customer_Phone; }
            set { _Customer_Phone = value; }
        }

        /// <summary>客户Email</summary>
        public string Customer_Email
        {
            get { return _Customer_Email == null ? string.Empty : _Customer_Email; }
            set { _Customer_Email = value; }
        }

        /// <summary>省份代码</summary>
        public string Province_Code
        {
            get { return _Province_Code == null ? string.Empty : _Province_Code; }
            set { _Province_Code = value; }
        }

        /// <summary>省份名称</summary>
        public string Province_Name
        {
            get { return _Province_Name == null ? string.Empty : _Province_Name; }
            set { _Province_Name = value; }
        }

        /// <summary>城市代码</summary>
        public string City_Code
        {
            get { return _City_Code == null ? string.Empty : _City_Code; }
            set { _City_Code = value; }
        }

        /// <summary>城市名称</summary>
        public string City_Name
        {
            get { return _City_Name == null ? string.Empty : _City_Name; }
            set { _City_Name = value; }
        }

        /// <summary>地区代码</summary>
        public string District_Code
        {
            get { return _District_Code == null ? string.Empty : _District_Code; }
            set { _District_Code = value; }
        }

        /// <summary>地区名称</summary>
        public string District_Name
        {
            get { return _District_Name == null ? string.Empty : _District_Name; }
            set { _District_Name = value; }
        }

        /// <summary>地址</summary>
        public string Address
        {
            get { return _Address == null ? string.Empty : _Address; }
            set { _Address = value; }
        }

        /// <summary>地址简称（如：家，公司等）</summary>
        public string Address_Name
        {
            get { return _Address_Name == null ? string.Empty : _Address_Name; }
            set { _Address_Name = value; }
        }

        /// <summary>是否默认送货地址（取值：0=否 1=是）</summary>
        public string Is_Default
        {
            // The setter does not restrict the value to "0" or "1". An unset flag reads as "",
            // which is neither, so a branch on this flag meets a third case.
            get { return _Is_Default == null ? string.Empty : _Is_Default; }
            set { _Is_Default = value; }
        }

        /// <summary>创建时间</summary>
        public DateTime Create_Date
        {
            // Create_Date is a DateTime struct, so an instance that never had it assigned returns
            // DateTime.MinValue rather than null.
            get { return _Create_Date; }
            set { _Create_Date = value; }
        }

        #endregion

        #region Public Funcs

        /// <summary>会员送货地址信息克隆对象</summary>
        /// <returns>会员送货地址信息克隆对象</returns>
        public MemberShippingAddressInfo Clone()
        {
            // Clone reads through the properties rather than the fields, so any null string in
            // this instance becomes string.Empty in the copy. Strings are immutable and the other
            // members are value types, so the copy shares no mutable state with the original. For
            // example, with _Address null and RID 7, the clone has Address "" and RID 7.
            return new MemberShippingAddressInfo()
            {
                RID = RID,
                MemberID = MemberID,
                Customer_Name = Customer_Name,
                Customer_Mobile = Customer_Mobile,
                Customer_Phone = Customer_Phone,
                Customer_Email = Customer_Email,
                Province_Code = Province_Code,
                Province_Name = Province_Name,
                City_Code = City_Code,
                City_Name = City_Name,
                District_Code = District_Code,
                District_Name = District_Name,
                Address = Address,
                Address_Name = Address_Name,
                Is_Default = Is_Default,
                Create_Date = Create_Date
            };
        }

        #endregion

    }
}
