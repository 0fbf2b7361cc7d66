/*
 * Maps a dictionary record status to the Chinese normal or disabled label after parsing it into
 * DictDataStatus; the second overload adds HTML colour, green for Enabled and grey for Disabled.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    public class DictDataStatusConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            // Parsing starts at once with no blank guard, so null or empty input throws, and an
            // unknown member name throws ArgumentException.
            DictDataStatus state = (DictDataStatus)Enum.Parse(typeof(DictDataStatus), value.ToString(), true);
            switch (state)
            {
                case DictDataStatus.Enabled:
                    return "正常";

                case DictDataStatus.Disabled:
                    return "停用";
            }

            return value.ToString();
        }

        public static string Convert_Value_ToText(string value, bool showColor)
        {
            DictDataStatus state = (DictDataStatus)Enum.Parse(typeof(DictDataStatus), value.ToString(), true);
            switch (state)
            {
                case DictDataStatus.Enabled:
                    return "<font color='green'>正常</font>";

                case DictDataStatus.Disabled:
                    return "<font color='#aaaaaa'>停用</font>";
            }

            return value.ToString();
        }
    }
}
