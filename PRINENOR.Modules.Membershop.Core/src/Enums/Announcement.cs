/*
 * Holds the code sets for member announcements and turns stored values back into display text for
 * lists. Each converter takes the raw string read from a data reader, which can be the enum's
 * number or its name in any letter case, and parses it into the matching enum with Enum.Parse. A
 * switch then picks a label: a check mark or nothing for the two flags, and a Chinese word for the
 * status. Null or empty input comes back unchanged, and a number that parses but names no member
 * comes back as the original text.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
	using System;

    /// <summary>
    /// 会员公告
    /// </summary>
    public class Announcement
    {
        #region 枚举成员

        /// <summary>
        /// 公告类别
        /// </summary>
        public enum AnnoucementType
        {
            /// <summary>
            /// 内部通知
            /// </summary>
            Neibutongzhi = 1,
            /// <summary>
            /// 会员通知
            /// </summary>
            Huiyuantongzhi = 2
        }

        /// <summary>
        /// 是否置顶
        /// </summary>
        public enum IsSetTop
        {
            /// <summary>
            /// 否
            /// </summary>
            No = 0,
            /// <summary>
            /// 是
            /// </summary>
            Yes = 1
        }

        /// <summary>
        /// 是否突出主题
        /// </summary>
        public enum IsHighlight
        {
            /// <summary>
            /// 否
            /// </summary>
            No = 0,
            /// <summary>
            /// 是
            /// </summary>
            Yes = 1
        }

        /// <summary>
        /// 状态
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// 拟稿
            /// </summary>
            Draft = 1,
            /// <summary>
            /// 已发布
            /// </summary>
            Released = 2,
            /// <summary>
            /// 已关闭
            /// </summary>
            Closed = 3
        }

        /// <summary>
        /// 行状态
        /// </summary>
        public enum RowState
        {
            /// <summary>
            /// 正常状态
            /// </summary>
            Normal = 1,
            /// <summary>
            /// 已删除状态
            /// </summary>
            Deleted = 2
        }
        #endregion
	}

    /// <summary>
    ///  会员公告
    /// </summary>
    public class AnnouncementConverter
    {
        #region IsHeghlight转换

        /// <summary>
        /// 将sqlDataReader读出来的字符转换为IsHeghlight枚举类型
        /// </summary>
        public class IsHeghlightConverter
        {
            /// <summary>
            /// 转换函数
            /// </summary> 
            public static string Convert_Value_ToText(string value)
            {
                // Null or empty means the column had no value, so it is returned as it came in,
                // and Enum.Parse is never called.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Case-insensitive parse, so "1", "Yes" and "yes" all give IsHighlight.Yes. Text
                // that is neither a member name nor a number makes Enum.Parse throw
                // ArgumentException, and that exception reaches the caller.
                Announcement.IsHighlight currValue = (Announcement.IsHighlight)Enum.Parse(typeof(Announcement.IsHighlight), value.ToString(), true);
                switch (currValue)
                {

                    // No gives an empty string, so a grid cell stays blank and only highlighted
                    // rows show a mark.
                    case Announcement.IsHighlight.No:
                        return "";
                    case Announcement.IsHighlight.Yes:
                        return "√";
                    // Reached by a number with no member, for example "5", which Enum.Parse
                    // accepts; the raw text "5" is shown.
                    default:
                        return value.ToString();
                }
            }
        }
        #endregion
        #region IsSetTop转换

        /// <summary>
        /// 将sqlDataReader读出来的字符转换为IsSetTop枚举类型
        /// </summary>
        public class IsSetTopConverter
        {
            /// <summary>
            /// 转换函数
            /// </summary> 
            public static string Convert_Value_ToText(string value)
            {
                // The same empty-input passthrough as the highlight converter: the value is
                // returned before any parse.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Parses the top flag the same way, so "0" or "no" becomes No and gives an empty
                // cell, while "1" gives the check mark.
                Announcement.IsSetTop currValue = (Announcement.IsSetTop)Enum.Parse(typeof(Announcement.IsSetTop), value.ToString(), true);
                switch (currValue)
                {

                    case Announcement.IsSetTop.No:
                        return "";
                    case Announcement.IsSetTop.Yes:
                        return "√";
                    default:
                        return value.ToString();
                }
            }
        }
        #endregion
        #region Status转换

        /// <summary>
        /// 将sqlDataReader读出来的字符转换为Status枚举类型
        /// </summary>
        public class StatusConverter
        {
            /// <summary>
            /// 转换函数
            /// </summary> 
            public static string Convert_Value_ToText(string value)
            {
                // Empty status values are returned unchanged.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Trace: "2" parses to Status.Released and gives "已发布", and "closed" parses to
                // Closed because case is ignored.
                Announcement.Status currValue = (Announcement.Status)Enum.Parse(typeof(Announcement.Status), value.ToString(), true);
                switch (currValue)
                {

                    case Announcement.Status.Draft:
                        return "草稿";
                    case Announcement.Status.Released:
                        return "已发布";
                    case Announcement.Status.Closed:
                        return "已关闭";
                    // A number outside 1 to 3, for example "9", is shown as "9" and does not
                    // throw.
                    default:
                        return value.ToString();
                }
            }
        }
        #endregion
    }
}
