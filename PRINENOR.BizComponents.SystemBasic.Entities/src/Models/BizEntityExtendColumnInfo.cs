using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
	/// <summary>
	/// Description: BizEntityExtendColumnInfo 
	///实体扩展列表
	/// </summary>
	[Serializable()]
	public class BizEntityExtendColumnInfo
	{
		#region 实体属性变量
		
		/// <summary>
		/// 流水ID
		/// </summary>
		private int _RID;
		
		
		/// <summary>
		/// 数据表名
		/// </summary>
		private string _Entity_Table_Name;
		
		
		/// <summary>
		/// 实体名称
		/// </summary>
		private string _Entity_Name;
		
		
		/// <summary>
		/// 列名
		/// </summary>
		private string _Col_Name;
		
		
		/// <summary>
		/// 列标题
		/// </summary>
		private string _Col_Title;
		
		
		/// <summary>
		/// 列描述
		/// </summary>
		private string _Col_Desc;
		
		
		/// <summary>
		/// 数据类型	1文本 2整数 3金额 4日期 5可选值
		/// </summary>
		private string _Col_DataType;
		
		
		/// <summary>
		/// 最大长度
		/// </summary>
		private int _Col_MaxCharacters;
		
		
		/// <summary>
		/// 可选值列表(逗号分隔)
		/// </summary>
		private string _Col_Value_Options;
		
		
		/// <summary>
		/// 默认值
		/// </summary>
		private string _Col_DefaultValue;
		
		
		/// <summary>
		/// 是否允许为空
		/// </summary>
		private string _Col_CanBeNull;
		
		
		/// <summary>
		/// 是否在列表显示
		/// </summary>
		private string _Col_ShowInList;
		
		
		/// <summary>
		/// 列宽度
		/// </summary>
		private string _Col_Width;
		
		
		/// <summary>
		/// 文本设置	left居左 center居中 right居右
		/// </summary>
		private string _Col_DataTextAlign;
		
		
		/// <summary>
		/// 列数据源SQL (key,value字段。key列值存在于value列中时，显示value的值；实现编码与显示值的转换。)
		/// </summary>
		private string _Col_DataSourceSQL;
		
		#endregion

		#region 实体属性
		
		/// <summary>
		/// 流水ID
		/// </summary>
		public int RID
		{
			// RID defaults to 0 until it is set.
			get { return _RID; }
			set{ _RID = value; }        
		}
		
		
		/// <summary>
		/// 数据表名
		/// </summary>
		public string Entity_Table_Name
		{
			// Every string getter returns an empty string in place of null, so callers never see
			// null, but they cannot tell an unset value from an empty one.
			get { return _Entity_Table_Name == null ? string.Empty : _Entity_Table_Name; }
			set{ _Entity_Table_Name = value; }        
		}
		
		
		/// <summary>
		/// 实体名称
		/// </summary>
		public string Entity_Name
		{
			get { return _Entity_Name == null ? string.Empty : _Entity_Name; }
			set{ _Entity_Name = value; }        
		}
		
		
		/// <summary>
		/// 列名
		/// </summary>
		public string Col_Name
		{
			get { return _Col_Name == null ? string.Empty : _Col_Name; }
			set{ _Col_Name = value; }        
		}
		
		
		/// <summary>
		/// 列标题
		/// </summary>
		public string Col_Title
		{
			get { return _Col_Title == null ? string.Empty : _Col_Title; }
			set{ _Col_Title = value; }        
		}
		
		
		/// <summary>
		/// 列描述
		/// </summary>
		public string Col_Desc
		{
			get { return _Col_Desc == null ? string.Empty : _Col_Desc; }
			set{ _Col_Desc = value; }        
		}
		
		
		/// <summary>
		/// 数据类型	1文本 2整数 3金额 4日期 5可选值
		/// </summary>
		public string Col_DataType
		{
			// Holds one of the BizEntityExtendColumn.ColDataType codes "1" to "5" as a string.
			get { return _Col_DataType == null ? string.Empty : _Col_DataType; }
			set{ _Col_DataType = value; }        
		}
		
		
		/// <summary>
		/// 最大长度
		/// </summary>
		public int Col_MaxCharacters
		{
			// An int that defaults to 0 when it is not set.
			get { return _Col_MaxCharacters; }
			set{ _Col_MaxCharacters = value; }        
		}
		
		
		/// <summary>
		/// 可选值列表(逗号分隔)
		/// </summary>
		public string Col_Value_Options
		{
			// Comma-separated option list, used when Col_DataType is the options code "5".
			get { return _Col_Value_Options == null ? string.Empty : _Col_Value_Options; }
			set{ _Col_Value_Options = value; }        
		}
		
		
		/// <summary>
		/// 默认值
		/// </summary>
		public string Col_DefaultValue
		{
			get { return _Col_DefaultValue == null ? string.Empty : _Col_DefaultValue; }
			set{ _Col_DefaultValue = value; }        
		}
		
		
		/// <summary>
		/// 是否允许为空
		/// </summary>
		public string Col_CanBeNull
		{
			// A flag held as a string rather than a bool; its exact values are set by whoever
			// fills it.
			get { return _Col_CanBeNull == null ? string.Empty : _Col_CanBeNull; }
			set{ _Col_CanBeNull = value; }        
		}
		
		
		/// <summary>
		/// 是否在列表显示
		/// </summary>
		public string Col_ShowInList
		{
			get { return _Col_ShowInList == null ? string.Empty : _Col_ShowInList; }
			set{ _Col_ShowInList = value; }        
		}
		
		
		/// <summary>
		/// 列宽度
		/// </summary>
		public string Col_Width
		{
			get { return _Col_Width == null ? string.Empty : _Col_Width; }
			set{ _Col_Width = value; }        
		}
		
		
		/// <summary>
		/// 文本设置	left居左 center居中 right居右
		/// </summary>
		public string Col_DataTextAlign
		{
			// The expected values are left, center or right.
			get { return _Col_DataTextAlign == null ? string.Empty : _Col_DataTextAlign; }
			set{ _Col_DataTextAlign = value; }        
		}
		
		
		/// <summary>
		/// 列数据源SQL (key,value字段。key列值存在于value列中时，显示value的值；实现编码与显示值的转换。)
		/// </summary>
		public string Col_DataSourceSQL
		{
			// The query should return key and value columns; a stored key is displayed using its
			// matching value.
			get { return _Col_DataSourceSQL == null ? string.Empty : _Col_DataSourceSQL; }
			set{ _Col_DataSourceSQL = value; }        
		}
		
		#endregion
		
		#region 克隆方法
		/// <summary>
		/// Copies the fields one by one through the properties, so null strings in the source
		/// become empty strings in the copy. Any new field must be added here too, or clones will
		/// silently drop it.
		/// </summary>
		public BizEntityExtendColumnInfo Clone()
		{
			BizEntityExtendColumnInfo objInfo = new BizEntityExtendColumnInfo();
			
			
			objInfo.RID = this.RID;
			
			objInfo.Entity_Table_Name = this.Entity_Table_Name;
			
			objInfo.Entity_Name = this.Entity_Name;
			
			objInfo.Col_Name = this.Col_Name;
			
			objInfo.Col_Title = this.Col_Title;
			
			objInfo.Col_Desc = this.Col_Desc;
			
			objInfo.Col_DataType = this.Col_DataType;
			
			objInfo.Col_MaxCharacters = this.Col_MaxCharacters;
			
			objInfo.Col_Value_Options = this.Col_Value_Options;
			
			objInfo.Col_DefaultValue = this.Col_DefaultValue;
			
			objInfo.Col_CanBeNull = this.Col_CanBeNull;
			
			objInfo.Col_ShowInList = this.Col_ShowInList;
			
			objInfo.Col_Width = this.Col_Width;
			
			objInfo.Col_DataTextAlign = this.Col_DataTextAlign;
			
			objInfo.Col_DataSourceSQL = this.Col_DataSourceSQL;
			
			return objInfo;
		}
		#endregion		
	}
}
