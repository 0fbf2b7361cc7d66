/*
 * Converts a gift-type value into a service or product label, either as plain text or wrapped in a
 * green or orange font tag.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift
{
	/// <summary>
	/// 赠品类型转换
	/// </summary>
	public class GiftTypeConverter
    {
		#region 方法
		public static string Convert_Value_ToText(string value) 
		{
			// The ignoreCase flag makes "product" and "Product" parse alike. Text that is neither
			// a member name nor a number throws ArgumentException.
			GiftType objValue = (GiftType)Enum.Parse(typeof(GiftType), value.ToString(),true);
			
			switch (objValue)
			{
				case GiftType.ServiceItem:
					return "服务";
					
				case GiftType.Product:
					return "商品";
					
				default:
					return value.ToString();
			}
		}
		
		public static string Convert_Value_ToText(string value, bool showColor) 
		{
			GiftType objValue = (GiftType)Enum.Parse(typeof(GiftType), value.ToString(),true);
			
			switch (objValue)
			{
				case GiftType.ServiceItem:
					return "<font color='green'>服务</font>";
					
				case GiftType.Product:
					return "<font color='orange'>商品</font>";
					
				default:
					return value.ToString();
			}
		}
		#endregion
    }
}
