/*
 * Holds one regular customer of a shop: the shop code and name, mobile number, customer name and
 * address. String properties read string.Empty when their fields are null. Clone returns a copy
 * carrying the same six values, with any nulls turned into empty strings.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Customer
{
    /// <summary>
    /// 常客
    /// </summary>
    [Serializable]
    public class RegularCustomerInfo
    {
        private int _RID;
        private string _Shop_Code;
        private string _Shop_Name;
        /// <summary>
        /// _MobileNo is a string, so its digits and any leading zero are kept exactly as set.
        /// Nothing here checks the format or that the number is unique within a shop.
        /// </summary>
        private string _MobileNo;
        private string _Customer_Name;
        private string _Address;

        /// <summary>
        /// 编号
        /// </summary>
        public int RID
        {
            // RID is a plain int, and a new instance reads 0 until a value is assigned.
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>
        /// 店铺代码
        /// </summary>
        public string Shop_Code
        {
            get
            {
                if (_Shop_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Shop_Code;
                }
            }
            set { _Shop_Code = value; }
        }

        /// <summary>
        /// 店铺名称
        /// </summary>
        public string Shop_Name
        {
            get
            {
                if (_Shop_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Shop_Name;
                }
            }
            set { _Shop_Name = value; }
        }

        /// <summary>
        /// 客户手机号
        /// </summary>
        public string MobileNo
        {
            get
            {
                if (_MobileNo == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _MobileNo;
                }
            }
            set { _MobileNo = value; }
        }

        /// <summary>
        /// 客户姓名
        /// </summary>
        public string Customer_Name
        {
            get
            {
                if (_Customer_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Customer_Name;
                }
            }
            set { _Customer_Name = value; }
        }

        /// <summary>
        /// 客户地址
        /// </summary>
        public string Address
        {
            get
            {
                // Address is stored on its own, and nothing here links it to a
                // CustomerAddressDictInfo entry.
                if (_Address == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Address;
                }
            }
            set { _Address = value; }
        }
        
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public RegularCustomerInfo Clone()
        {
            // Every field is a string or an int, so this object-initializer copy shares nothing
            // mutable with the original.
            return new RegularCustomerInfo()
            {
                RID = this.RID,
                Shop_Code = this.Shop_Code,
                Shop_Name = this.Shop_Name,
                MobileNo = this.MobileNo,
                Customer_Name = this.Customer_Name,
                Address = this.Address
            };
        }

    }
}
