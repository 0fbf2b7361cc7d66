using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
	/// <summary>
	/// Description: ChargeItemSpecInfo 
	///收费项目规格
	/// </summary>
	[Serializable()]
	public class ChargeItemSpecInfo
	{
		#region 实体属性变量
		
		/// <summary>
		/// 序号
		/// </summary>
		private int _RID;
		
		
		/// <summary>
		/// 项目ID
		/// </summary>
		private int _ItemID;
		
		
		/// <summary>
		/// 收费项目规格编码
		/// </summary>
		private string _Spec_Code;
		
		
		/// <summary>
		/// 规格码值
		/// </summary>
		private string _Spec_Value;
		
		
		/// <summary>
		/// 规格价
		/// </summary>
		private decimal _Spec_Price;
		
		
		/// <summary>
		/// 显示顺序
		/// </summary>
		private int _Order_Index;
		
		#endregion

		#region 实体属性
		
		/// <summary>
		/// 序号
		/// </summary>
		public int RID
		{
			get { return _RID; }
			set{ _RID = value; }        
		}
		
		
		/// <summary>
		/// 项目ID
		/// </summary>
		public int ItemID
		{
			// Links to the parent ChargeItemInfo.RID; Clone copies it as it stands and does not
			// repoint it.
			get { return _ItemID; }
			set{ _ItemID = value; }        
		}
		
		
		/// <summary>
		/// 收费项目规格编码
		/// </summary>
		public string Spec_Code
		{
			get { return _Spec_Code == null ? string.Empty : _Spec_Code; }
			set{ _Spec_Code = value; }        
		}
		
		
		/// <summary>
		/// 规格码值
		/// </summary>
		public string Spec_Value
		{
			get { return _Spec_Value == null ? string.Empty : _Spec_Value; }
			set{ _Spec_Value = value; }        
		}
		
		
		/// <summary>
		/// 规格价
		/// </summary>
		public decimal Spec_Price
		{
			get { return _Spec_Price; }
			set{ _Spec_Price = value; }        
		}
		
		
		/// <summary>
		/// 显示顺序
		/// </summary>
		public int Order_Index
		{
			get { return _Order_Index; }
			set{ _Order_Index = value; }        
		}
		
		#endregion
		
		#region 克隆方法
		/// <summary>
		/// A flat copy; RID and ItemID are kept, so the clone refers to the same stored row and
		/// parent item.
		/// </summary>
		public ChargeItemSpecInfo Clone()
		{
			ChargeItemSpecInfo objInfo = new ChargeItemSpecInfo();
			
			
			objInfo.RID = this.RID;
			
			objInfo.ItemID = this.ItemID;
			
			objInfo.Spec_Code = this.Spec_Code;
			
			objInfo.Spec_Value = this.Spec_Value;
			
			objInfo.Spec_Price = this.Spec_Price;
			
			objInfo.Order_Index = this.Order_Index;
			
			return objInfo;
		}
		#endregion		
	}
}
