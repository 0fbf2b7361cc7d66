/*
 * Translates an employee status value into an on-the-job or resigned label, and the coloured
 * overload shows resigned staff in grey.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums
{
	/// <summary>
	/// 员工状态转换
	/// </summary>
	public class EmployeeStatusConverter
    {
		#region 方法
		public static string Convert_Value_ToText(string value) 
		{
			EmployeeStatus objValue = (EmployeeStatus)Enum.Parse(typeof(EmployeeStatus), value.ToString(),true);
			
			switch (objValue)
			{
				case EmployeeStatus.OnTheJob:
					return "在职";
					
				case EmployeeStatus.Dimission:
					return "离职";
					
				default:
					return value.ToString();
			}
		}
		
		public static string Convert_Value_ToText(string value, bool showColor) 
		{
			// Only OnTheJob and Dimission have labels. Any other parsed status, for example a
			// numeric string that names no member, comes back as the raw input without markup.
			EmployeeStatus objValue = (EmployeeStatus)Enum.Parse(typeof(EmployeeStatus), value.ToString(),true);
			
			switch (objValue)
			{
				case EmployeeStatus.OnTheJob:
					return "<font color='green'>在职</font>";
					
				case EmployeeStatus.Dimission:
					return "<font color='#aaaaaa'>离职</font>";
					
				default:
					return value.ToString();
			}
		}
		#endregion
    }
}
