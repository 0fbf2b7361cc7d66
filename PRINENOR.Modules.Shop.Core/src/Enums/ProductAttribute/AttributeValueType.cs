/*
 * Names the three ways an attribute takes values, single choice, multiple choice and free input,
 * as string codes. GetList returns them in that order, and the converter maps each code to its
 * Chinese label and leaves any other value unchanged.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Enums.ProductAttribute
{
    /// <summary>
    /// 属性（规格）的取值方式：1-单选 2-多选 3-自行输入（无可选值）
    /// </summary>
    public class AttributeValueType
    {
        public const string Single = "1";
        public const string Multiple = "2";
        public const string Input = "3";

        public static List<string> GetList()
        {
            return new List<string> { Single, Multiple, Input };
        }
    }
}

namespace PRINENOR.Modules.Shop.Core.Enums.ProductAttribute.Converter
{
    public class AttributeValueTypeConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            switch (value)
            {
                case AttributeValueType.Single: return "单选";
                case AttributeValueType.Multiple: return "多选";
                case AttributeValueType.Input: return "自行输入";
                default: return value;
            }
        }
    }
}
