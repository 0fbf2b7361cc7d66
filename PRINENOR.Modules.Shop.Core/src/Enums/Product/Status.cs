/*
 * Holds the product status codes "1" to "3" as string constants, with a converter to labels.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Enums.Product
{
    /// <summary>
    /// 商品状态（va_Shop_Products.Status）
    /// </summary>
    public class Status
    {
        /// <summary>未发布</summary>
        public const string Unpublished = "1";
        /// <summary>已发布</summary>
        public const string Published = "2";
        /// <summary>已下架</summary>
        public const string OffShelf = "3";

        public static List<string> GetList()
        {
            return new List<string> { Unpublished, Published, OffShelf };
        }
    }
}

namespace PRINENOR.Modules.Shop.Core.Enums.Product.Converter
{
    public class StatusConverter
    {
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            string text;
            switch (value)
            {
                case Status.Unpublished: text = "未发布"; break;
                case Status.Published: text = "已发布"; break;
                case Status.OffShelf: text = "已下架"; break;
                default: return value;
            }
            // With showColor, only Published is green, while Unpublished and OffShelf are grey.
            // Unknown codes never reach this line, so they are returned bare.
            return showColor ? "<font color='" + (value == Status.Published ? "green" : "#aaaaaa") + "'>" + text + "</font>" : text;
        }
    }
}
