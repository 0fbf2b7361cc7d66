/*
 * Describes a frequently used customer of a shop: shop code and name, mobile number, name and
 * address. As in the other entities, string getters convert null to string.Empty and Clone copies
 * all six properties into a new instance.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Customer
{
    /// <summary>
    /// 常用客户
    /// </summary>
    [Serializable]
    public class RegularCustomerInfo
    {
        /// <summary>
        /// RID
        /// </summary>
        private int _RID;
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        /// <summary>
        /// 机构ID
        /// </summary>
        private string _Shop_Code;
        public string Shop_Code
        {
            get { if (_Shop_Code == null) return string.Empty; return _Shop_Code; }
            set { _Shop_Code = value; }
        }
        private string _Shop_Name;
        public string Shop_Name
        {
            get { if (_Shop_Name == null) return string.Empty; return _Shop_Name; }
            set { _Shop_Name = value; }
        }
        /// <summary>
        /// 客户手机号码
        /// </summary>
        private string _MobileNo;
        /// <summary>
        /// Kept as text, so leading zeros or a country prefix are preserved; no format check is
        /// made.
        /// </summary>
        public string MobileNo
        {
            get { if (_MobileNo == null) return string.Empty; return _MobileNo; }
            set { _MobileNo = value; }
        }
        /// <summary>
        /// 客户姓名
        /// </summary>
        private string _Customer_Name;
        public string Customer_Name
        {
            get { if (_Customer_Name == null) return string.Empty; return _Customer_Name; }
            set { _Customer_Name = value; }
        }
        /// <summary>
        /// 客户地址
        /// </summary>
        private string _Address;
        public string Address
        {
            get { if (_Address == null) return string.Empty; return _Address; }
            set { _Address = value; }
        }

        /// <summary>
        /// Because strings are immutable and the remaining members are value types, the copy is
        /// fully independent; a null address on the source becomes an empty string on the copy.
        /// </summary>
        public RegularCustomerInfo Clone()
        {
            RegularCustomerInfo cloneObj = new RegularCustomerInfo();
            cloneObj.RID = this.RID;
            cloneObj.Shop_Code = this.Shop_Code;
            cloneObj.Shop_Name = this.Shop_Name;
            cloneObj.MobileNo = this.MobileNo;
            cloneObj.Customer_Name = this.Customer_Name;
            cloneObj.Address = this.Address;
            return cloneObj;
        }
    }
}
