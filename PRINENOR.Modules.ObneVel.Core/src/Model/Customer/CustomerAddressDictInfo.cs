/*
 * Keeps one cached customer address entry tied to a shop code and name and an input code. String
 * properties never return null, and Clone copies the five properties into a fresh instance,
 * turning any null string into string.Empty.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Customer
{
    /// <summary>
    /// 客户地址本缓存表实体类
    /// </summary>
    [Serializable]
    public class CustomerAddressDictInfo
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
        /// <summary>
        /// Shop_Code and Shop_Name are stored independently; nothing keeps them consistent, so
        /// changing one does not change the other.
        /// </summary>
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
        /// 客户地址
        /// </summary>
        private string _Address;
        public string Address
        {
            get { if (_Address == null) return string.Empty; return _Address; }
            set { _Address = value; }
        }
        /// <summary>
        /// 录入客户编码
        /// </summary>
        private string _Input_Code;
        public string Input_Code
        {
            get { if (_Input_Code == null) return string.Empty; return _Input_Code; }
            set { _Input_Code = value; }
        }

        /// <summary>
        /// A property added to this class must be added here as well, or the copy will keep its
        /// default value.
        /// </summary>
        public CustomerAddressDictInfo Clone()
        {
            CustomerAddressDictInfo cloneObj = new CustomerAddressDictInfo();
            cloneObj.RID = this.RID;
            cloneObj.Shop_Code = this.Shop_Code;
            cloneObj.Shop_Name = this.Shop_Name;
            cloneObj.Address = this.Address;
            cloneObj.Input_Code = this.Input_Code;
            return cloneObj;
        }
    }
}
