/*
 * Maps an item-type value to its label for service, product or consumable/material, either as
 * plain text or as coloured HTML font markup.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem
{
	/// <summary>
	/// 项目类型转换
	/// </summary>
	public class ItemTypeConverter
    {
		#region 方法
		public static string Convert_Value_ToText(string value) 
		{
			// Parsing ignores case. A null value throws at ToString before the switch, an unknown
			// name throws ArgumentException, and a parsed value with no case returns the original
			// text.
			ItemType objValue = (ItemType)Enum.Parse(typeof(ItemType), value.ToString(),true);
			
			switch (objValue)
			{
				case ItemType.ServiceItem:
					return "服务";
					
				case ItemType.Product:
					return "商品";
					
				case ItemType.Meterials:
					return "耗材/原料";
					
				default:
					return value.ToString();
			}
		}
		
		public static string Convert_Value_ToText(string value, bool showColor) 
		{
			ItemType objValue = (ItemType)Enum.Parse(typeof(ItemType), value.ToString(),true);
			
			switch (objValue)
			{
				case ItemType.ServiceItem:
					return "<font color='green'>服务</font>";
					
				case ItemType.Product:
					return "<font color='orange'>商品</font>";
					
				case ItemType.Meterials:
					return "<font color='blue'>耗材/原料</font>";
					
				default:
					return value.ToString();
			}
		}
		#endregion
    }
}
