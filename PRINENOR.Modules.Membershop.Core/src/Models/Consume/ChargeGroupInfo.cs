/*
 * Holds one charge group: its name, input code, package price, creator, remark, sort order, status
 * and shop, plus the list of ChargeGroupItemInfo entries that belong to it. String properties
 * never return null; a null field reads back as an empty string. The constructor makes sure Items
 * starts as an empty list. Clone builds an independent copy by copying each scalar property and
 * calling ChargeGroupItemInfo.Clone for every item, so changes to the copy's list or items leave
 * the original untouched.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.Consume
{
    /// <summary>
    /// 收费组模型
    /// </summary>
    [Serializable]
    public class ChargeGroupInfo
    {
        /// <summary>
        /// Backing fields start at their defaults until a setter runs: null for the strings, 0 for
        /// the numbers and DateTime.MinValue for _Create_Date.
        /// </summary>
        private int _RID;
        private string _Group_Name;
        private string _Input_Code;
        private decimal _Costs;
        private DateTime _Create_Date;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Remark;
        private int _Sort_Index;
        private string _Status;
        private string _Shop_Code;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChargeGroupInfo()
        {
            // Items is an auto-property with no initializer, so on a new instance it is always
            // null here and the list is always created. The setter can still replace it later,
            // including with null.
            if (this.Items == null)
            {
                this.Items = new List<ChargeGroupItemInfo>();
            }
        }

        /// <summary>
        /// 编号
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Group_Name
        {
            get
            {
                // Null maps to string.Empty, but the field itself keeps null, so assigning null
                // and then reading gives "". Every other string property of this class follows the
                // same pattern.
                if (_Group_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Group_Name;
                }
            }
            set { _Group_Name = value; }
        }

        /// <summary>
        /// 简码
        /// </summary>
        public string Input_Code
        {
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
        /// 套餐价
        /// </summary>
        public decimal Costs
        {
            // Costs is a decimal with no range check, and nothing here relates it to the Price and
            // Quantity of the entries in Items.
            get { return _Costs; }
            set { _Costs = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime Create_Date
        {
            get { return _Create_Date; }
            set { _Create_Date = value; }
        }

        /// <summary>
        /// 创建人工号
        /// </summary>
        public string Operator_Code
        {
            get
            {
                if (_Operator_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Operator_Code;
                }
            }
            set { _Operator_Code = value; }
        }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string Operator_Name
        {
            get
            {
                if (_Operator_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Operator_Name;
                }
            }
            set { _Operator_Name = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                if (_Remark == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Remark;
                }
            }
            set { _Remark = value; }
        }

        /// <summary>
        /// 排序号
        /// </summary>
        public int Sort_Index
        {
            get { return _Sort_Index; }
            set { _Sort_Index = value; }
        }

        /// <summary>
        /// 状态 1启用 0禁用
        /// </summary>
        public string Status
        {
            // Any string is accepted, so nothing here limits Status to the two values named in the
            // summary. A status that was never set reads as "", not "0".
            get
            {
                if (_Status == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Status;
                }
            }
            set { _Status = value; }
        }

        /// <summary>
        /// 所属门店代码 空表示全部门店
        /// </summary>
        public string Shop_Code
        {
            // Because null reads back as "", a shop code that was never set looks the same as one
            // set to "", which the summary treats as all shops.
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
        /// 该收费组下的收费项目
        /// </summary>
        public List<ChargeGroupItemInfo> Items { get; set; }

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns></returns>
        public ChargeGroupInfo Clone()
        {
            // The new instance's constructor already gives it an empty Items list, which is
            // replaced further down.
            ChargeGroupInfo p = new ChargeGroupInfo();
            p.RID = this.RID;
            // Values are copied through the getters, so a null source field becomes string.Empty
            // in the copy. Strings are immutable, so sharing them is harmless.
            p.Group_Name = this.Group_Name;
            p.Input_Code = this.Input_Code;
            p.Costs = this.Costs;
            p.Create_Date = this.Create_Date;
            p.Operator_Code = this.Operator_Code;
            p.Operator_Name = this.Operator_Name;
            p.Remark = this.Remark;
            p.Sort_Index = this.Sort_Index;
            p.Status = this.Status;
            p.Shop_Code = this.Shop_Code;

            List<ChargeGroupItemInfo> items = new List<ChargeGroupItemInfo>();
            // Items is enumerated directly, so it must be non-null when Clone is called. An empty
            // list gives a copy with an empty list.
            foreach (var item in this.Items)
            {
                // Each entry is cloned rather than added as is, so the copy and the original never
                // share an item object. With 3 items, the copy gets 3 new objects in the same
                // order.
                items.Add(item.Clone());
            }
            p.Items = items;

            return p;
        }

    }

}
