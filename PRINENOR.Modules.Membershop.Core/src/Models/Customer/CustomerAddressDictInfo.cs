/*
 * Holds one entry of a shop's customer address list: the shop's code and name, the address text
 * and its short input code. Each string property reads string.Empty when its field is null. Clone
 * returns a copy with the same values, turning any null strings into empty ones.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Customer
{
    /// <summary>
    /// 客户地址字典
    /// </summary>
    [Serializable]
    public class CustomerAddressDictInfo
    {
        private int _RID;
        /// <summary>
        /// The shop code and name are stored side by side, and nothing here keeps them consistent,
        /// so changing one leaves the other as it was.
        /// </summary>
        private string _Shop_Code;
        private string _Shop_Name;
        private string _Address;
        private string _Input_Code;

        /// <summary>
        /// 编号
        /// </summary>
        public int RID
        {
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
        /// 客户地址
        /// </summary>
        public string Address
        {
            get
            {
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
        /// 地址简码
        /// </summary>
        public string Input_Code
        {
            // Input_Code is a separate string, not derived from Address, so setting a new Address
            // leaves Input_Code unchanged.
            get
            {
                if (_Input_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Input_Code;
                }
            }
            set { _Input_Code = value; }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public CustomerAddressDictInfo Clone()
        {
            // The trailing comma after the last assignment is allowed in a C# object initializer
            // and has no effect.
            return new CustomerAddressDictInfo()
            {
                RID = this.RID,
                Shop_Code = this.Shop_Code,
                Shop_Name = this.Shop_Name,
                Address = this.Address,
                Input_Code = this.Input_Code,
            };
        }

    }
}
