/*
 * Converts a shop status value into an enabled or disabled label, and the coloured overload shows
 * enabled in green and disabled in grey.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums
{
	/// <summary>
	/// 门店状态转换
	/// </summary>
	public class ShopStatusConverter
    {
		#region 方法
		public static string Convert_Value_ToText(string value) 
		{
			ShopStatus objValue = (ShopStatus)Enum.Parse(typeof(ShopStatus), value.ToString(),true);
			
			switch (objValue)
			{
				case ShopStatus.Enabled:
					return "启用";
					
				case ShopStatus.Disabled:
					return "停用";
					
				default:
					return value.ToString();
			}
		}
		
		public static string Convert_Value_ToText(string value, bool showColor) 
		{
			// A status that parses but is neither Enabled nor Disabled returns the input text
			// unchanged and without a font tag.
			ShopStatus objValue = (ShopStatus)Enum.Parse(typeof(ShopStatus), value.ToString(),true);
			
			switch (objValue)
			{
				case ShopStatus.Enabled:
					return "<font color='green'>启用</font>";
					
				case ShopStatus.Disabled:
					return "<font color='#aaaaaa'>停用</font>";
					
				default:
					return value.ToString();
			}
		}
		#endregion
    }
}
