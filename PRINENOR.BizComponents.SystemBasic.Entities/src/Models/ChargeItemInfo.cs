using System;
using System.Collections.Generic;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
	/// <summary>
	/// Description: ChargeItemInfo 
	///收费项目信息(中西药、透析项目、线下消费项目等)
	/// </summary>
	[Serializable()]
	public class ChargeItemInfo
	{
		#region 实体属性变量
		
		/// <summary>
		/// 流水
		/// </summary>
		private int _RID;
		
		
		/// <summary>
		/// 项目类型
		/// </summary>
		private string _Item_Type;
		
		
		/// <summary>
		/// 项目代码
		/// </summary>
		private string _Item_Code;
		
		
		/// <summary>
		/// 项目名称
		/// </summary>
		private string _Item_Name;
		
		
		/// <summary>
		/// 输入码
		/// </summary>
		private string _Input_Code;
		
		
		/// <summary>
		/// 项目单位
		/// </summary>
		private string _Unit;
		
		
		/// <summary>
		/// 零售价
		/// </summary>
		private decimal _Price;
		
		
		/// <summary>
		/// 采购价
		/// </summary>
		private decimal _Purchase_Price;
		
		
		/// <summary>
		/// 项目照片
		/// </summary>
		private string _Item_Image;
		
		
		/// <summary>
		/// 创建日期
		/// </summary>
		private DateTime _Create_Date;
		
		
		/// <summary>
		/// 创建人代码
		/// </summary>
		private string _Operator_Code;
		
		
		/// <summary>
		/// 创建人
		/// </summary>
		private string _Operator_Name;
		
		
		/// <summary>
		/// 项目类别代码
		/// </summary>
		private string _Category_Code;
		
		
		/// <summary>
		/// 计提方式
		/// </summary>
		private string _Commision_Type;
		
		
		/// <summary>
		/// 计提系数
		/// </summary>
		private decimal _Commision_XS;
		
		
		/// <summary>
		/// 支持活动营销
		/// </summary>
		private string _Is_Support_SaleActivity;
		
		
		/// <summary>
		/// 是否系统定义
		/// </summary>
		private string _Is_SysDefine;
		
		
		/// <summary>
		/// 是否自动管理库存
		/// </summary>
		private string _Is_Auto_StockManage;
		
		
		/// <summary>
		/// 库存报警提示值
		/// </summary>
		private decimal _Min_Level_Number;
		
		
		/// <summary>
		/// 最大库存量
		/// </summary>
		private decimal _Max_Level_Number;
		
		
		/// <summary>
		/// 消费时需要档案号
		/// </summary>
		private string _Is_DeviceID_Enabled;
		
		
		/// <summary>
		/// 是否有规格
		/// </summary>
		private string _Is_Spec_Enabled;
		
		
		/// <summary>
		/// 备注
		/// </summary>
		private string _Remark;
		
		
		/// <summary>
		/// 消费时会员的折扣
		/// </summary>
		private decimal _Member_Discount;
		
		
		/// <summary>
		/// 会员价(根据当前活动计算出来的会员适用价格)
		/// </summary>
		private decimal _Member_Price;
		
		
		/// <summary>
		/// 状态
		/// </summary>
		private string _Status;
		
		
		/// <summary>
		/// 项目描述
		/// </summary>
		private string _Item_Desc;
		
		
		/// <summary>
		/// 星级
		/// </summary>
		private byte _Stars;
		
		
		/// <summary>
		/// 销售数量
		/// </summary>
		private int _Order_Count;
		
		
		/// <summary>
		/// 用户评论数量
		/// </summary>
		private int _Comment_Count;
		
		
		/// <summary>
		/// 用户评论好评数量
		/// </summary>
		private int _Haoping_Count;
		
		
		/// <summary>
		/// 用户评论差评数量
		/// </summary>
		private int _Chaping_Count;
		
		
		/// <summary>
		/// 分享次数
		/// </summary>
		private int _Share_Count;
		
		
		/// <summary>
		/// 支持用户评论
		/// </summary>
		private string _Is_Support_Comment;
		
		
		/// <summary>
		/// 支持预约系统
		/// </summary>
		private string _Is_Support_Appointment;
		
		
		/// <summary>
		/// 已发布到门户
		/// </summary>
		private string _Is_ReleasedToPortal;
		
		
		/// <summary>
		/// 已发布到门店
		/// </summary>
		private string _Is_ReleasedToShop;
		
		
		/// <summary>
		/// 门店代码
		/// </summary>
		private string _Shop_Code;
		
				
		
		/// <summary>
		/// 项目规格列表
		/// </summary>
		private List<ChargeItemSpecInfo> _Specs;
		
		#endregion

		#region 实体属性
		
		/// <summary>
		/// 流水
		/// </summary>
		public int RID
		{
			// RID defaults to 0 until it is loaded from storage.
			get { return _RID; }
			set{ _RID = value; }        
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
		/// 项目代码
		/// </summary>
		public string Item_Code
		{
			get { return _Item_Code == null ? string.Empty : _Item_Code; }
			set{ _Item_Code = value; }        
		}
		
		
		/// <summary>
		/// 项目名称
		/// </summary>
		public string Item_Name
		{
			get { return _Item_Name == null ? string.Empty : _Item_Name; }
			set{ _Item_Name = value; }        
		}
		
		
		/// <summary>
		/// 输入码
		/// </summary>
		public string Input_Code
		{
			get { return _Input_Code == null ? string.Empty : _Input_Code; }
			set{ _Input_Code = value; }        
		}
		
		
		/// <summary>
		/// 项目单位
		/// </summary>
		public string Unit
		{
			get { return _Unit == null ? string.Empty : _Unit; }
			set{ _Unit = value; }        
		}
		
		
		/// <summary>
		/// 零售价
		/// </summary>
		public decimal Price
		{
			// A decimal that defaults to 0 when it is not set, so an unpriced item reads as free.
			get { return _Price; }
			set{ _Price = value; }        
		}
		
		
		/// <summary>
		/// 采购价
		/// </summary>
		public decimal Purchase_Price
		{
			get { return _Purchase_Price; }
			set{ _Purchase_Price = value; }        
		}
		
		
		/// <summary>
		/// 项目照片
		/// </summary>
		public string Item_Image
		{
			get { return _Item_Image == null ? string.Empty : _Item_Image; }
			set{ _Item_Image = value; }        
		}
		
		
		/// <summary>
		/// 创建日期
		/// </summary>
		public DateTime Create_Date
		{
			// The default is DateTime.MinValue when it is never set.
			get { return _Create_Date; }
			set{ _Create_Date = value; }        
		}
		
		
		/// <summary>
		/// 创建人代码
		/// </summary>
		public string Operator_Code
		{
			get { return _Operator_Code == null ? string.Empty : _Operator_Code; }
			set{ _Operator_Code = value; }        
		}
		
		
		/// <summary>
		/// 创建人
		/// </summary>
		public string Operator_Name
		{
			get { return _Operator_Name == null ? string.Empty : _Operator_Name; }
			set{ _Operator_Name = value; }        
		}
		
		
		/// <summary>
		/// 项目类别代码
		/// </summary>
		public string Category_Code
		{
			get { return _Category_Code == null ? string.Empty : _Category_Code; }
			set{ _Category_Code = value; }        
		}
		
		
		/// <summary>
		/// 计提方式
		/// </summary>
		public string Commision_Type
		{
			get { return _Commision_Type == null ? string.Empty : _Commision_Type; }
			set{ _Commision_Type = value; }        
		}
		
		
		/// <summary>
		/// 计提系数
		/// </summary>
		public decimal Commision_XS
		{
			// How this factor is read depends on Commision_Type, either as a rate or as a fixed
			// amount.
			get { return _Commision_XS; }
			set{ _Commision_XS = value; }        
		}
		
		
		/// <summary>
		/// 支持活动营销
		/// </summary>
		public string Is_Support_SaleActivity
		{
			get { return _Is_Support_SaleActivity == null ? string.Empty : _Is_Support_SaleActivity; }
			set{ _Is_Support_SaleActivity = value; }        
		}
		
		
		/// <summary>
		/// 是否系统定义
		/// </summary>
		public string Is_SysDefine
		{
			get { return _Is_SysDefine == null ? string.Empty : _Is_SysDefine; }
			set{ _Is_SysDefine = value; }        
		}
		
		
		/// <summary>
		/// 是否自动管理库存
		/// </summary>
		public string Is_Auto_StockManage
		{
			get { return _Is_Auto_StockManage == null ? string.Empty : _Is_Auto_StockManage; }
			set{ _Is_Auto_StockManage = value; }        
		}
		
		
		/// <summary>
		/// 库存报警提示值
		/// </summary>
		public decimal Min_Level_Number
		{
			// Both stock limits default to 0, and nothing here checks that the minimum does not
			// exceed the maximum.
			get { return _Min_Level_Number; }
			set{ _Min_Level_Number = value; }        
		}
		
		
		/// <summary>
		/// 最大库存量
		/// </summary>
		public decimal Max_Level_Number
		{
			get { return _Max_Level_Number; }
			set{ _Max_Level_Number = value; }        
		}
		
		
		/// <summary>
		/// 消费时需要档案号
		/// </summary>
		public string Is_DeviceID_Enabled
		{
			get { return _Is_DeviceID_Enabled == null ? string.Empty : _Is_DeviceID_Enabled; }
			set{ _Is_DeviceID_Enabled = value; }        
		}
		
		
		/// <summary>
		/// 是否有规格
		/// </summary>
		public string Is_Spec_Enabled
		{
			get { return _Is_Spec_Enabled == null ? string.Empty : _Is_Spec_Enabled; }
			set{ _Is_Spec_Enabled = value; }        
		}
		
		
		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			get { return _Remark == null ? string.Empty : _Remark; }
			set{ _Remark = value; }        
		}
		
		
		/// <summary>
		/// 消费时会员的折扣
		/// </summary>
		public decimal Member_Discount
		{
			get { return _Member_Discount; }
			set{ _Member_Discount = value; }        
		}
		
		
		/// <summary>
		/// 会员价(根据当前活动计算出来的会员适用价格)
		/// </summary>
		public decimal Member_Price
		{
			// A value computed for the current activity and stored as it was given; it is not
			// derived from Price or Member_Discount here.
			get { return _Member_Price; }
			set{ _Member_Price = value; }        
		}
		
		
		/// <summary>
		/// 状态
		/// </summary>
		public string Status
		{
			get { return _Status == null ? string.Empty : _Status; }
			set{ _Status = value; }        
		}
		
		
		/// <summary>
		/// 项目描述
		/// </summary>
		public string Item_Desc
		{
			get { return _Item_Desc == null ? string.Empty : _Item_Desc; }
			set{ _Item_Desc = value; }        
		}
		
		
		/// <summary>
		/// 星级
		/// </summary>
		public byte Stars
		{
			// A byte, so values are limited to 0 to 255.
			get { return _Stars; }
			set{ _Stars = value; }        
		}
		
		
		/// <summary>
		/// 销售数量
		/// </summary>
		public int Order_Count
		{
			get { return _Order_Count; }
			set{ _Order_Count = value; }        
		}
		
		
		/// <summary>
		/// 用户评论数量
		/// </summary>
		public int Comment_Count
		{
			get { return _Comment_Count; }
			set{ _Comment_Count = value; }        
		}
		
		
		/// <summary>
		/// 用户评论好评数量
		/// </summary>
		public int Haoping_Count
		{
			get { return _Haoping_Count; }
			set{ _Haoping_Count = value; }        
		}
		
		
		/// <summary>
		/// 用户评论差评数量
		/// </summary>
		public int Chaping_Count
		{
			get { return _Chaping_Count; }
			set{ _Chaping_Count = value; }        
		}
		
		
		/// <summary>
		/// 分享次数
		/// </summary>
		public int Share_Count
		{
			get { return _Share_Count; }
			set{ _Share_Count = value; }        
		}
		
		
		/// <summary>
		/// 支持用户评论
		/// </summary>
		public string Is_Support_Comment
		{
			get { return _Is_Support_Comment == null ? string.Empty : _Is_Support_Comment; }
			set{ _Is_Support_Comment = value; }        
		}
		
		
		/// <summary>
		/// 支持预约系统
		/// </summary>
		public string Is_Support_Appointment
		{
			get { return _Is_Support_Appointment == null ? string.Empty : _Is_Support_Appointment; }
			set{ _Is_Support_Appointment = value; }        
		}
		
		
		/// <summary>
		/// 已发布到门户
		/// </summary>
		public string Is_ReleasedToPortal
		{
			get { return _Is_ReleasedToPortal == null ? string.Empty : _Is_ReleasedToPortal; }
			set{ _Is_ReleasedToPortal = value; }        
		}
		
		
		/// <summary>
		/// 已发布到门店
		/// </summary>
		public string Is_ReleasedToShop
		{
			get { return _Is_ReleasedToShop == null ? string.Empty : _Is_ReleasedToShop; }
			set{ _Is_ReleasedToShop = value; }        
		}
		
		
		/// <summary>
		/// 门店代码
		/// </summary>
		public string Shop_Code
		{
			get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
			set{ _Shop_Code = value; }        
		}
		
				
		/// <summary>
		/// 项目规格列表
		/// </summary>
		public List<ChargeItemSpecInfo> Specs
		{
			// Created on first read, so Specs is never null to callers; reading it also stores the
			// new list on the object.
			get
			{
				if (_Specs == null) 
                    _Specs = new List<ChargeItemSpecInfo>(); 
                return _Specs;
			}
			// The setter accepts null, but the next read replaces it with an empty list.
			set{ _Specs = value; }
		}
		#endregion
		
		#region 克隆方法
		/// <summary>
		/// The spec list is deep-copied, so changing the clone's specs leaves the original
		/// untouched. Every scalar field must also be listed here, or new fields will be lost from
		/// the clone.
		/// </summary>
		public ChargeItemInfo Clone()
		{
			ChargeItemInfo objInfo = new ChargeItemInfo();
			
			
			objInfo.RID = this.RID;
			
			objInfo.Item_Type = this.Item_Type;
			
			objInfo.Item_Code = this.Item_Code;
			
			objInfo.Item_Name = this.Item_Name;
			
			objInfo.Input_Code = this.Input_Code;
			
			objInfo.Unit = this.Unit;
			
			objInfo.Price = this.Price;
			
			objInfo.Purchase_Price = this.Purchase_Price;
			
			objInfo.Item_Image = this.Item_Image;
			
			objInfo.Create_Date = this.Create_Date;
			
			objInfo.Operator_Code = this.Operator_Code;
			
			objInfo.Operator_Name = this.Operator_Name;
			
			objInfo.Category_Code = this.Category_Code;
			
			objInfo.Commision_Type = this.Commision_Type;
			
			objInfo.Commision_XS = this.Commision_XS;
			
			objInfo.Is_Support_SaleActivity = this.Is_Support_SaleActivity;
			
			objInfo.Is_SysDefine = this.Is_SysDefine;
			
			objInfo.Is_Auto_StockManage = this.Is_Auto_StockManage;
			
			objInfo.Min_Level_Number = this.Min_Level_Number;
			
			objInfo.Max_Level_Number = this.Max_Level_Number;
			
			objInfo.Is_DeviceID_Enabled = this.Is_DeviceID_Enabled;
			
			objInfo.Is_Spec_Enabled = this.Is_Spec_Enabled;
			
			objInfo.Remark = this.Remark;
			
			objInfo.Member_Discount = this.Member_Discount;
			
			objInfo.Member_Price = this.Member_Price;
			
			objInfo.Status = this.Status;
			
			objInfo.Item_Desc = this.Item_Desc;
			
			objInfo.Stars = this.Stars;
			
			objInfo.Order_Count = this.Order_Count;
			
			objInfo.Comment_Count = this.Comment_Count;
			
			objInfo.Haoping_Count = this.Haoping_Count;
			
			objInfo.Chaping_Count = this.Chaping_Count;
			
			objInfo.Share_Count = this.Share_Count;
			
			objInfo.Is_Support_Comment = this.Is_Support_Comment;
			
			objInfo.Is_Support_Appointment = this.Is_Support_Appointment;
			
			objInfo.Is_ReleasedToPortal = this.Is_ReleasedToPortal;
			
			objInfo.Is_ReleasedToShop = this.Is_ReleasedToShop;
			
			objInfo.Shop_Code = this.Shop_Code;
			
						
			List<ChargeItemSpecInfo> arrSpecs = new List<ChargeItemSpecInfo>();
			// Reading Specs through the property allocates an empty list on the source if it had
			// none.
			foreach (ChargeItemSpecInfo spec in this.Specs)
			{
			    // Each spec is cloned rather than shared, so the two items own separate spec
			    // objects.
			    arrSpecs.Add(spec.Clone());
			}
			objInfo.Specs = arrSpecs;
			
			return objInfo;
		}
		#endregion		
	}
}
