using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
	/// <summary>
	/// Description: DutyInfo 
	///职务
	/// </summary>
	[Serializable()]
	public class DutyInfo
	{
		#region 实体属性变量
		
		/// <summary>
		/// 职务代码
		/// </summary>
		private string _Duty_Code;
		
		
		/// <summary>
		/// 职务名称
		/// </summary>
		private string _Duty_Name;
		
		
		/// <summary>
		/// 输入码
		/// </summary>
		private string _Input_Code;
		
		
		/// <summary>
		/// 状态
		/// </summary>
		private string _Status;
		
		
		/// <summary>
		/// 门店代码
		/// </summary>
		private string _Shop_Code;
		
		#endregion

		#region 实体属性
		
		/// <summary>
		/// 职务代码
		/// </summary>
		public string Duty_Code
		{
			// Getters return an empty string for null, so a new DutyInfo reads as all empty
			// strings.
			get { return _Duty_Code == null ? string.Empty : _Duty_Code; }
			set{ _Duty_Code = value; }        
		}
		
		
		/// <summary>
		/// 职务名称
		/// </summary>
		public string Duty_Name
		{
			get { return _Duty_Name == null ? string.Empty : _Duty_Name; }
			set{ _Duty_Name = value; }        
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
		/// 状态
		/// </summary>
		public string Status
		{
			get { return _Status == null ? string.Empty : _Status; }
			set{ _Status = value; }        
		}
		
		
		/// <summary>
		/// 门店代码
		/// </summary>
		public string Shop_Code
		{
			get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
			set{ _Shop_Code = value; }        
		}
		
		#endregion
		
		#region 克隆方法
		/// <summary>
		/// A field-by-field copy; when fields are added, this list must be extended as well.
		/// </summary>
		public DutyInfo Clone()
		{
			DutyInfo objInfo = new DutyInfo();
			
			
			objInfo.Duty_Code = this.Duty_Code;
			
			objInfo.Duty_Name = this.Duty_Name;
			
			objInfo.Input_Code = this.Input_Code;
			
			objInfo.Status = this.Status;
			
			objInfo.Shop_Code = this.Shop_Code;
			
			return objInfo;
		}
		#endregion		
	}
}
