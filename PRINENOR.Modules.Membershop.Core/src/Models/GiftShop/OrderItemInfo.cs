/*
 * Holds one line of a gift shop order: the owning order's number, plus the item's number, type,
 * category, code, name, unit, price, quantity, stored subtotal and an image value. String
 * properties read string.Empty when their fields are null. Clone copies all twelve properties;
 * each is a string or a value type, so the copy can be changed without affecting the original.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.GiftShop
{
    /// <summary>
    /// 订单项数据模型
    /// </summary>
    [Serializable]
    public class OrderItemInfo
    {
        private int _RID;
        /// <summary>
        /// _Order_ID is an int, so it can refer to an order by a numeric identifier but not by its
        /// string order number. Nothing here checks that the order exists.
        /// </summary>
        private int _Order_ID;
        /// <summary>
        /// _Item_ID is a numeric id held alongside the string _Item_Code. Both are stored as given
        /// and not kept in step.
        /// </summary>
        private int _Item_ID;
        private string _Item_Type;
        private string _Item_Category;
        private string _Item_Code;
        private string _Item_Name;
        private string _Unit;
        private decimal _Price;
        private decimal _Quantity;
        /// <summary>
        /// _Amount is stored, not computed. With a Price of 12.5 and a Quantity of 4, it stays at
        /// whatever was assigned unless the setting code writes 50, and changing Quantity later
        /// leaves it unchanged.
        /// </summary>
        private decimal _Amount;//小计
        /// <summary>
        /// _Item_Image is kept as a string and reads "" when unset. Nothing here loads it or checks
        /// what it refers to.
        /// </summary>
        private string _Item_Image; //订单项的图像

        /// <summary>
        /// 业务编号 自增长
        /// </summary>
        public int RID
        {
            get
            {
                return _RID;
            }
            set
            {
                _RID = value;
            }
        }

        /// <summary>
        /// 订单编号
        /// </summary>
        public int Order_ID
        {
            get
            {
                return _Order_ID;
            }
            set
            {
                _Order_ID = value;
            }
        }

        /// <summary>
        /// 项目编号
        /// </summary>
        public int Item_ID
        {
            get
            {
                return _Item_ID;
            }
            set
            {
                _Item_ID = value;
            }
        }

        /// <summary>
        /// 项目类型
        /// </summary>
        public string Item_Type
        {
            get
            {
                // Null maps to string.Empty without writing back. Every string property here
                // follows the same rule.
                if (_Item_Type == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Item_Type;
                }
            }
            set
            {
                _Item_Type = value;
            }
        }

        /// <summary>
        /// 项目分类
        /// </summary>
        public string Item_Category
        {
            get
            {
                if (_Item_Category == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Item_Category;
                }
            }
            set
            {
                _Item_Category = value;
            }
        }

        /// <summary>
        /// 项目代码/赠品代码
        /// </summary>
        public string Item_Code
        {
            get
            {
                if (_Item_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Item_Code;
                }
            }
            set
            {
                _Item_Code = value;
            }
        }

        /// <summary>
        /// 项目名称/赠品名称
        /// </summary>
        public string Item_Name
        {
            get
            {
                if (_Item_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Item_Name;
                }
            }
            set
            {
                _Item_Name = value;
            }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get
            {
                if (_Unit == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Unit;
                }
            }
            set
            {
                _Unit = value;
            }
        }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price
        {
            // Price and Quantity are decimals with no range checks, so zero or negative values are
            // stored as given.
            get
            {
                return _Price;
            }
            set
            {
                _Price = value;
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity
        {
            get
            {
                return _Quantity;
            }
            set
            {
                _Quantity = value;
            }
        }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                _Amount = value;
            }
        }

        /// <summary>
        /// 项图像
        /// </summary>
        public string Item_Image
        {
            get
            {
                if (_Item_Image == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Item_Image;
                }
            }
            set
            {
                _Item_Image = value;
            }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public OrderItemInfo Clone()
        {
            // Nulls in the source come out as "" in the copy, because each value is read through
            // its getter.
            return new OrderItemInfo()
            {
                RID = this.RID,
                Order_ID = this.Order_ID,
                Item_ID = this.Item_ID,
                Item_Type = this.Item_Type,
                Item_Category = this.Item_Category,
                Item_Code = this.Item_Code,
                Item_Name = this.Item_Name,
                Unit = this.Unit,
                Price = this.Price,
                Quantity = this.Quantity,
                Amount = this.Amount,
                Item_Image = this.Item_Image
            };
        }
    }
}
