/*
 * Turns stored announcement flag and status strings into display text. Each nested converter
 * parses the string into its Announcement enum and then switches to a label. The two flag
 * converters show a check mark for Yes and nothing for No, and the status converter gives Chinese
 * labels. Null or empty input is passed back unchanged before any parsing.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    public class AnnouncementConverter
    {
        public class IsHeghlightConverter
        {
            public static string Convert_Value_ToText(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Enum.Parse with ignoreCase accepts a member name in any case, such as "yes", or
                // a numeric string such as "1"; text that is neither throws ArgumentException.
                Announcement.IsHighlight state = (Announcement.IsHighlight)Enum.Parse(typeof(Announcement.IsHighlight), value.ToString(), true);
                switch (state)
                {
                    case Announcement.IsHighlight.No:
                        return "";

                    case Announcement.IsHighlight.Yes:
                        return "√";
                }

                // Only a numeric string outside the enum reaches this line: "3" parses to
                // IsHighlight value 3, matches no case and comes back as "3".
                return value.ToString();
            }
        }

        public class IsSetTopConverter
        {
            public static string Convert_Value_ToText(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                Announcement.IsSetTop state = (Announcement.IsSetTop)Enum.Parse(typeof(Announcement.IsSetTop), value.ToString(), true);
                switch (state)
                {
                    case Announcement.IsSetTop.No:
                        return "";

                    case Announcement.IsSetTop.Yes:
                        return "√";
                }

                return value.ToString();
            }
        }

        public class StatusConverter
        {
            public static string Convert_Value_ToText(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // For Status, "2" or "released" gives the released label, while "0" or "4" falls
                // through and returns the input text.
                Announcement.Status state = (Announcement.Status)Enum.Parse(typeof(Announcement.Status), value.ToString(), true);
                switch (state)
                {
                    case Announcement.Status.Draft:
                        return "草稿";

                    case Announcement.Status.Released:
                        return "已发布";

                    case Announcement.Status.StopReleased:
                        return "已停止发布";
                }

                return value.ToString();
            }
        }
    }
}
