/*
 * Holds one member's charge item as a serializable record: which item it is, its unit, how much
 * was bought and how much has been consumed, and when it expires. Every string property reads back
 * as an empty string rather than null. Clone builds a field-for-field copy through those same
 * getters.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models
{
    [Serializable]
    public class MemberChargeItemInfo
    {
        /// <summary>
        /// Record key. It is zero until assigned, and Clone copies it unchanged, so a clone carries
        /// the same RID as its source.
        /// </summary>
        private int _RID;
        /// <summary>
        /// 会员代码
        /// </summary>
        private string _MemberID;
        /// <summary>
        /// 充值项目类型
        /// </summary>
        private string _Item_Type;
        /// <summary>
        /// 充值项目代码
        /// </summary>
        private string _Item_Code;
        /// <summary>
        /// 充值项目名称
        /// </summary>
        private string _Item_Name;
        /// <summary>
        /// 计量单位
        /// </summary>
        private string _Unit;
        /// <summary>
        /// 数量
        /// </summary>
        private decimal _Quantity;
        /// <summary>
        /// 已消费数量
        /// </summary>
        private decimal _Consumed_Quantity;
        /// <summary>
        /// 过期时间
        /// </summary>
        private DateTime _Expire_Date;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        public string MemberID
        {
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }

        public string Item_Type
        {
            get { return _Item_Type == null ? string.Empty : _Item_Type; }
            set { _Item_Type = value; }
        }

        public string Item_Code
        {
            get { return _Item_Code == null ? string.Empty : _Item_Code; }
            set { _Item_Code = value; }
        }

        public string Item_Name
        {
            get { return _Item_Name == null ? string.Empty : _Item_Name; }
            set { _Item_Name = value; }
        }

        public string Unit
        {
            get { return _Unit == null ? string.Empty : _Unit; }
            set { _Unit = value; }
        }

        /// <summary>
        /// Quantity and Consumed_Quantity are stored independently. Either one accepts any decimal,
        /// including a negative one, and nothing here computes what remains or checks one against
        /// the other.
        /// </summary>
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }

        public decimal Consumed_Quantity
        {
            get { return _Consumed_Quantity; }
            set { _Consumed_Quantity = value; }
        }

        /// <summary>
        /// Holds DateTime.MinValue, the field's default, until a value is assigned.
        /// </summary>
        public DateTime Expire_Date
        {
            get { return _Expire_Date; }
            set { _Expire_Date = value; }
        }

        /// <summary>
        /// Copies through the public getters, so a null string field comes out as an empty string
        /// in the clone: a source whose _Unit is null yields a clone whose _Unit is "". Every
        /// member is a string, a decimal, an int or a DateTime, so the copy shares no mutable state
        /// with its source.
        /// </summary>
        public MemberChargeItemInfo Clone() {
            MemberChargeItemInfo clone = new MemberChargeItemInfo();
            clone.RID = this.RID;
            clone.MemberID = this.MemberID;
            clone.Item_Type = this.Item_Type;
            clone.Item_Code = this.Item_Code;
            clone.Item_Name = this.Item_Name;
            clone.Unit = this.Unit;
            clone.Quantity = this.Quantity;
            clone.Consumed_Quantity = this.Consumed_Quantity;
            clone.Expire_Date = this.Expire_Date;

            return clone;
        }
    }
}
