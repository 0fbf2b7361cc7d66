/*
 * Holds one line of a charge group: the owning group's number, type, category, code, name, spec
 * code and spec, unit, unit price and quantity. String properties never return null; a null field
 * reads as string.Empty. Clone returns a copy built property by property. Every field is a string
 * or a value type, so the copy shares no mutable state with the original, which is what lets
 * ChargeGroupInfo.Clone deep-copy its Items list with it.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Consume
{
    /// <summary>
    /// 收费组项模型
    /// </summary>
    [Serializable]
    public class ChargeGroupItemInfo
    {
        private int _RID;
        /// <summary>
        /// Holds the owning charge group's number as a plain int. Nothing here checks it against
        /// the group whose Items list contains this entry, and an unset value stays 0.
        /// </summary>
        private int _MasterID;
        private string _Item_Type;
        private string _Item_Category;
        private string _Item_Code;
        private string _Item_Name;
        private string _Item_SpecCode;
        private string _Item_Spec;
        private string _Unit;
        private decimal _Price;
        /// <summary>
        /// Quantity is a decimal, so fractional quantities such as 0.5 can be stored.
        /// </summary>
        private decimal _Quantity;
                
        /// <summary>
        /// 编号
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>
        /// 所属收费组编号
        /// </summary>
        public int MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public string Item_Type
        {
            // Returns string.Empty instead of null without storing it. Every string property of
            // this class repeats this pattern.
            get
            {
                if (_Item_Type == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Item_Type;
                }
            }
            set { _Item_Type = value; }
        }

        /// <summary>
        /// 项目类别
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
            set { _Item_Category = value; }
        }

        /// <summary>
        /// 项目代码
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
            set { _Item_Code = value; }
        }

        /// <summary>
        /// 项目名称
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
            set { _Item_Name = value; }
        }

        /// <summary>
        /// 规格型号代码
        /// </summary>
        public string Item_SpecCode
        {
            get
            {
                if (_Item_SpecCode == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Item_SpecCode;
                }
            }
            set { _Item_SpecCode = value; }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string Item_Spec
        {
            get
            {
                if (_Item_Spec == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Item_Spec;
                }
            }
            set { _Item_Spec = value; }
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
            set { _Unit = value; }
        }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {
            // Price and Quantity are independent decimals and no line total is computed here. A
            // Price of 12.5 with a Quantity of 2 produces no stored 25 anywhere in this class.
            get { return _Price; }
            set { _Price = value; }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
                
        /// <summary>
        /// 复制
        /// </summary>
        /// <returns></returns>
        public ChargeGroupItemInfo Clone()
        {
            ChargeGroupItemInfo p = new ChargeGroupItemInfo();
            // Copying through the getters turns any null string field in the source into
            // string.Empty in the copy. The two therefore match property by property but not
            // always field by field.
            p.RID = this.RID;
            p.MasterID = this.MasterID;
            p.Item_Type = this.Item_Type;
            p.Item_Category = this.Item_Category;
            p.Item_Code = this.Item_Code;
            p.Item_Name = this.Item_Name;
            p.Item_SpecCode = this.Item_SpecCode;
            p.Item_Spec = this.Item_Spec;
            p.Unit = this.Unit;
            p.Price = this.Price;
            p.Quantity = this.Quantity;
                        
            return p;
        }

    }
}
