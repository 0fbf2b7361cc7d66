/*
 * Turns a stored commission-type value into its Chinese label, either as plain text or wrapped in
 * a font tag with a fixed colour for each type.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem
{
	/// <summary>
	/// 提成方式转换
	/// </summary>
	public class CommisionTypeConverter
    {
		#region 方法
		public static string Convert_Value_ToText(string value) 
		{
			// Enum.Parse ignores case and accepts either a member name or a number. A name it does
			// not know throws ArgumentException, while a number that names no member falls to
			// default and comes back unchanged.
			CommisionType objValue = (CommisionType)Enum.Parse(typeof(CommisionType), value.ToString(),true);
			
			switch (objValue)
			{
				case CommisionType.None:
					return "不计提";
					
				case CommisionType.ByRate:
					return "按比例计提";
					
				case CommisionType.ByAmount:
					return "按金额计提";
					
				default:
					return value.ToString();
			}
		}
		
		public static string Convert_Value_ToText(string value, bool showColor) 
		{
			CommisionType objValue = (CommisionType)Enum.Parse(typeof(CommisionType), value.ToString(),true);
			
			switch (objValue)
			{
				case CommisionType.None:
					return "<font color='black'>不计提</font>";
					
				case CommisionType.ByRate:
					return "<font color='green'>按比例计提</font>";
					
				case CommisionType.ByAmount:
					return "<font color='orange'>按金额计提</font>";
					
				default:
					return value.ToString();
			}
		}
		#endregion
    }
}
