using System;

namespace PRINENOR.BizComponents.CommonEntities.Enums
{
    /// <summary>
    /// Display text for a yes/no flag ("1" 是, "0" 否), written like DictDataStatusConverter; a value
    /// that names no member comes back as given.
    /// </summary>
    public class YesNoConverter
    {
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            YesNo yesNo = (YesNo)Enum.Parse(typeof(YesNo), value, true);
            switch (yesNo)
            {
                case YesNo.Yes:
                    return showColor ? "<font color='green'>是</font>" : "是";

                case YesNo.No:
                    return showColor ? "<font color='#aaaaaa'>否</font>" : "否";
            }

            return value;
        }
    }
}
