using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
	/// <summary>
	/// Description: ChargeItemCategoryInfo 
	///收费项目类别(中西药类别、透析类别、线下消费项目类别...)
	/// </summary>
	[Serializable()]
	public class ChargeItemCategoryInfo
	{
		#region 实体属性变量
		
		/// <summary>
		/// 类别编码
		/// </summary>
		private string _Category_Code;
		
		
		/// <summary>
		/// 类别名称
		/// </summary>
		private string _Category_Name;
		
		
		/// <summary>
		/// 父类编码
		/// </summary>
		private string _Parent_Code;
		
		
		/// <summary>
		/// 类别路径
		/// </summary>
		private string _Category_Path;
		
		
		/// <summary>
		/// 类别级别 0开始计数
		/// </summary>
		private int _Category_Level;
		
		
		/// <summary>
		/// 是否末级节点
		/// </summary>
		private string _IsLastNode;
		
		
		/// <summary>
		/// 显示顺序
		/// </summary>
		private int _Order_Index;
		
		
		/// <summary>
		/// 项目类型
		/// </summary>
		private string _Item_Type;
		
		
		/// <summary>
		/// 系统定义
		/// </summary>
		private string _Is_SysDefine;
		
		
		/// <summary>
		/// 类别状态
		/// </summary>
		private string _Status;
		
		#endregion

		#region 实体属性
		
		/// <summary>
		/// 类别编码
		/// </summary>
		public string Category_Code
		{
			// A null code reads as an empty string, so lookups by an unset code match "" and not
			// null.
			get { return _Category_Code == null ? string.Empty : _Category_Code; }
			set{ _Category_Code = value; }        
		}
		
		
		/// <summary>
		/// 类别名称
		/// </summary>
		public string Category_Name
		{
			get { return _Category_Name == null ? string.Empty : _Category_Name; }
			set{ _Category_Name = value; }        
		}
		
		
		/// <summary>
		/// 父类编码
		/// </summary>
		public string Parent_Code
		{
			// A top-level category is expected to have an empty parent, either from null or an
			// explicit "".
			get { return _Parent_Code == null ? string.Empty : _Parent_Code; }
			set{ _Parent_Code = value; }        
		}
		
		
		/// <summary>
		/// 类别路径
		/// </summary>
		public string Category_Path
		{
			get { return _Category_Path == null ? string.Empty : _Category_Path; }
			set{ _Category_Path = value; }        
		}
		
		
		/// <summary>
		/// 类别级别 0开始计数
		/// </summary>
		public int Category_Level
		{
			// Counting starts at 0, so a root category is level 0.
			get { return _Category_Level; }
			set{ _Category_Level = value; }        
		}
		
		
		/// <summary>
		/// 是否末级节点
		/// </summary>
		public string IsLastNode
		{
			get { return _IsLastNode == null ? string.Empty : _IsLastNode; }
			set{ _IsLastNode = value; }        
		}
		
		
		/// <summary>
		/// 显示顺序
		/// </summary>
		public int Order_Index
		{
			// An int that defaults to 0, so categories that are never given an order all tie.
			get { return _Order_Index; }
			set{ _Order_Index = value; }        
		}
		
		
		/// <summary>
		/// 项目类型
		/// </summary>
		public string Item_Type
		{
			get { return _Item_Type == null ? string.Empty : _Item_Type; }
			set{ _Item_Type = value; }        
		}
		
		
		/// <summary>
		/// 系统定义
		/// </summary>
		public string Is_SysDefine
		{
			get { return _Is_SysDefine == null ? string.Empty : _Is_SysDefine; }
			set{ _Is_SysDefine = value; }        
		}
		
		
		/// <summary>
		/// 类别状态
		/// </summary>
		public string Status
		{
			get { return _Status == null ? string.Empty : _Status; }
			set{ _Status = value; }        
		}
		
		#endregion
		
		#region 克隆方法
		/// <summary>
		/// A flat copy; every field is a string or an int, so no nested objects are shared.
		/// </summary>
		public ChargeItemCategoryInfo Clone()
		{
			ChargeItemCategoryInfo objInfo = new ChargeItemCategoryInfo();
			
			
			objInfo.Category_Code = this.Category_Code;
			
			objInfo.Category_Name = this.Category_Name;
			
			objInfo.Parent_Code = this.Parent_Code;
			
			objInfo.Category_Path = this.Category_Path;
			
			objInfo.Category_Level = this.Category_Level;
			
			objInfo.IsLastNode = this.IsLastNode;
			
			objInfo.Order_Index = this.Order_Index;
			
			objInfo.Item_Type = this.Item_Type;
			
			objInfo.Is_SysDefine = this.Is_SysDefine;
			
			objInfo.Status = this.Status;
			
			return objInfo;
		}
		#endregion		
	}
}
