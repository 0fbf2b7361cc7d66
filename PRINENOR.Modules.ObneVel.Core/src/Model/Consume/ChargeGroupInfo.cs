/*
 * Models a combined charge group with header fields such as name, cost, operator, sort order,
 * status and shop, plus a list of ChargeGroupItemInfo detail lines in Items. The constructor gives
 * Items an empty list. Clone makes a deep copy by cloning each detail line through
 * ChargeGroupItemInfo.Clone, so the copy and its lines can be edited without touching the
 * original.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.ObneVel.Core.Model.Consume
{
	[Serializable]
	public class ChargeGroupInfo
	{

		public ChargeGroupInfo()
		{
			// The field initializer has already set _Items to null when this runs, so a new
			// instance always starts with an empty list and not null.
			if (Items == null)
			{
				Items = new List<ChargeGroupItemInfo>();
			}
		}

        /// <summary>
        /// 记录编号
        /// </summary>
        int _RID;
        public int RID
		{
			get { return _RID; }
			set { _RID = value; }
		}
		
        /// <summary>
        /// 组合项目名称
        /// </summary>
        string _Group_Name;
        public string Group_Name
		{
            get { return _Group_Name == null ? string.Empty : _Group_Name; }
			set { _Group_Name = value; }
		}
		
        /// <summary>
        /// 输入码
        /// </summary>
        string _Input_Code;
        public string Input_Code
		{
            get { return _Input_Code == null ? string.Empty : _Input_Code; }
			set { _Input_Code = value; }
		}
		
        /// <summary>
        /// 费用
        /// </summary>
        decimal _Costs;
        /// <summary>
        /// Costs is set directly and is not derived from the Price and Quantity of Items in this
        /// class.
        /// </summary>
        public decimal Costs
		{
			get { return _Costs; }
			set { _Costs = value; }
		}
		
        /// <summary>
        /// 创建日期
        /// </summary>
        DateTime _Create_Date;
        public DateTime Create_Date
		{
			get { return _Create_Date; }
			set { _Create_Date = value; }
		}
		
        /// <summary>
        /// 操作员代码
        /// </summary>
        string _Operator_Code;
        public string Operator_Code
		{
            get { return _Operator_Code == null ? string.Empty : _Operator_Code; }
			set { _Operator_Code = value; }
		}
		
        /// <summary>
        /// 操作员姓名
        /// </summary>
        string _Operator_Name;
        public string Operator_Name
		{
            get { return _Operator_Name == null ? string.Empty : _Operator_Name; }
			set { _Operator_Name = value; }
		}
		
        /// <summary>
        /// 备注
        /// </summary>
        string _Remark;
        public string Remark
		{
            get { return _Remark == null ? string.Empty : _Remark; }
			set { _Remark = value; }
		}
		
        /// <summary>
        /// 排列顺序
        /// </summary>
        int _Sort_Index;
        /// <summary>
        /// Sort_Index starts at 0, and no ordering by it is applied here.
        /// </summary>
        public int Sort_Index
		{
			get { return _Sort_Index; }
			set { _Sort_Index = value; }
		}
		
        /// <summary>
        /// 状态
        /// </summary>
        string _Status;
        public string Status
		{
            get { return _Status == null ? string.Empty : _Status; }
			set { _Status = value; }
		}
		
        /// <summary>
        /// 所属门店代码
        /// </summary>
        string _Shop_Code;
        public string Shop_Code
		{
            get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
			set { _Shop_Code = value; }
		}
		
		List<ChargeGroupItemInfo> _Items = null;
		/// <summary>
		/// 明细项目
		/// </summary>
		public List<ChargeGroupItemInfo> Items
		{
			// The setter accepts any list, including null or a list shared with another object,
			// and takes no copy.
			set { _Items = value; }
			get { return _Items; }
		}
		
		/// <summary>
		/// 克隆
		/// </summary>
		/// <returns></returns>
		public ChargeGroupInfo Clone()
		{
			ChargeGroupInfo info = new ChargeGroupInfo();
			info.RID = this.RID;
			info.Group_Name = this.Group_Name;
			info.Input_Code = this.Input_Code;
			info.Costs = this.Costs;
			info.Create_Date = this.Create_Date;
			info.Operator_Code = this.Operator_Code;
			info.Operator_Name = this.Operator_Name;
			info.Remark = this.Remark;
			info.Sort_Index = this.Sort_Index;
			info.Status = this.Status;
			info.Shop_Code = this.Shop_Code;
			// Clone enumerates this.Items with foreach, so Items must not be null here or the
			// enumeration throws NullReferenceException.
			List<ChargeGroupItemInfo> itemsInfoList = new List<ChargeGroupItemInfo>();
			foreach (ChargeGroupItemInfo iteminfo in this.Items)
			{
				// Each line is cloned, not shared: a group with three items yields a new list of
				// three new item objects in the same order.
				itemsInfoList.Add(iteminfo.Clone());
			}
			info.Items = itemsInfoList;
			return info;
		}
	}
}
