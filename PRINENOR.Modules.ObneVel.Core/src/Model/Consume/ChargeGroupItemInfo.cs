/*
 * Describes one detail line of a charge group: type, code, name, unit, price and quantity, with
 * MasterID holding the group number named in its comment. String getters return "" for null
 * fields. Clone returns a field-for-field copy, which ChargeGroupInfo.Clone uses for each item.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Consume
{
	[Serializable]
	public class ChargeGroupItemInfo
	{
        /// <summary>
        /// 编号
        /// </summary>
        int _RID;
        public int RID
		{
			get { return _RID; }
			set { _RID = value; }
		}
		
        /// <summary>
        /// 组合项目编号
        /// </summary>
        int _MasterID;
        /// <summary>
        /// MasterID is an int that defaults to 0, and nothing here checks it against a group's RID.
        /// </summary>
        public int MasterID
		{
			get { return _MasterID; }
			set { _MasterID = value; }
		}
		
        /// <summary>
        /// 项目类型
        /// </summary>
        string _Item_Type;
        public string Item_Type
		{
            get { return _Item_Type == null ? string.Empty : _Item_Type; }
			set { _Item_Type = value; }
		}
		
        /// <summary>
        /// 项目编号
        /// </summary>
        string _Item_Code;
        public string Item_Code
		{
            get { return _Item_Code == null ? string.Empty : _Item_Code; }
			set { _Item_Code = value; }
		}
		
        /// <summary>
        /// 项目名称
        /// </summary>
        string _Item_Name;
        public string Item_Name
		{
            get { return _Item_Name == null ? string.Empty : _Item_Name; }
			set { _Item_Name = value; }
		}
		
        /// <summary>
        /// 单位
        /// </summary>
        string _Unit;
        public string Unit
		{
            get { return _Unit == null ? string.Empty : _Unit; }
			set { _Unit = value; }
		}
		
        /// <summary>
        /// 价格
        /// </summary>
        decimal _Price;
        public decimal Price
		{
			get { return _Price; }
			set { _Price = value; }
		}
		
        /// <summary>
        /// 数量
        /// </summary>
        decimal _Quantity;
        /// <summary>
        /// Quantity is a decimal, so a fractional amount such as 1.5 is kept exactly; no line total
        /// is computed here.
        /// </summary>
        public decimal Quantity
		{
			get { return _Quantity; }
			set { _Quantity = value; }
		}
		
		/// <summary>
		/// 克隆
		/// </summary>
		/// <returns></returns>
		public ChargeGroupItemInfo Clone()
		{
			// All eight properties are copied, and strings go through the getters, so a null field
			// becomes "" in the copy.
			ChargeGroupItemInfo info = new ChargeGroupItemInfo();
			info.RID = this.RID;
			info.MasterID = this.MasterID;
			info.Item_Type = this.Item_Type;
			info.Item_Code = this.Item_Code;
			info.Item_Name = this.Item_Name;
			info.Unit = this.Unit;
			info.Price = this.Price;
			info.Quantity = this.Quantity;
			return info;
		}
	}
}
