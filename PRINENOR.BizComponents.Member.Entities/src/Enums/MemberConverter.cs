/*
 * Turns the string forms of Member.CreateType, Member.CardType and Member.GotCardFlag into Chinese
 * display labels, each through its own nested class of the same shape. Every method parses the
 * input with case-insensitive Enum.Parse, so a name such as "EntityCard" and a number such as "1"
 * both work. It then picks plain text or an HTML font-wrapped label according to showColor. The
 * string-typed Create_Type, CardType and Got_MemberCard_Flag properties of MemberBasicInfo list
 * the same numeric codes in their summaries.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Enums
{
    public class MemberConverter
    {
        public class CreateTypeConverter
        {
            /// <summary>
            /// There is no empty check here: null fails on value.ToString() with
            /// NullReferenceException, and an empty string makes Enum.Parse throw
            /// ArgumentException. For example, "2" parses to CreateOnPortal and yields 网站注册, or the
            /// orange-tagged form when showColor is true.
            /// </summary>
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                Member.CreateType InstanceValue = (Member.CreateType)Enum.Parse(typeof(Member.CreateType), value.ToString(), true);

                if (showColor)
                {
                    switch (InstanceValue)
                    {
                        case Member.CreateType.CreateInShop:
                            return "<font color='#000000'>店内办理</font>";
                        case Member.CreateType.CreateOnPortal:
                            return "<font color='orange'>网站注册</font>";
                        case Member.CreateType.CreateBySelf:
                            return "<font color='green'>自助办理</font>";
                        // Reached for numbers outside 1 to 3, such as "9"; the input string is
                        // returned as given, with no font tag even when showColor is true.
                        default:
                            return value.ToString();
                    }
                }
                else
                {
                    switch (InstanceValue)
                    {
                        case Member.CreateType.CreateInShop:
                            return "店内办理";
                        case Member.CreateType.CreateOnPortal:
                            return "网站注册";
                        case Member.CreateType.CreateBySelf:
                            return "自助办理";
                        default:
                            return value.ToString();
                    }
                }
            }
        }

        public class CardTypeConverter
        {
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                Member.CardType InstanceValue = (Member.CardType)Enum.Parse(typeof(Member.CardType), value.ToString(), true);

                if (showColor)
                {
                    switch (InstanceValue)
                    {
                        case Member.CardType.EntityCard:
                            return "<font color='#000000'>实体会员卡</font>";
                        case Member.CardType.ElectronicCard:
                            return "<font color='orange'>电子会员卡</font>";
                        default:
                            return value.ToString();
                    }
                }
                else
                {
                    switch (InstanceValue)
                    {
                        case Member.CardType.EntityCard:
                            return "实体会员卡";
                        case Member.CardType.ElectronicCard:
                            return "电子会员卡";
                        default:
                            return value.ToString();
                    }
                }
            }
        }

        public class GotCardFlagConverter
        {
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                // GotCardFlag has No = 0, so "0" maps to 未领取. The string flag in MemberBasicInfo
                // reads as empty when unset, and that throws here instead of mapping to No.
                Member.GotCardFlag InstanceValue = (Member.GotCardFlag)Enum.Parse(typeof(Member.GotCardFlag), value.ToString(), true);

                if (showColor)
                {
                    switch (InstanceValue)
                    {
                        case Member.GotCardFlag.No:
                            return "<font color='orange'>未领取</font>";
                        case Member.GotCardFlag.Yes:
                            return "<font color='green'>已领取</font>";
                        default:
                            return value.ToString();
                    }
                }
                else
                {
                    switch (InstanceValue)
                    {
                        case Member.GotCardFlag.No:
                            return "未领取";
                        case Member.GotCardFlag.Yes:
                            return "已领取";
                        default:
                            return value.ToString();
                    }
                }
            }
        }
    }
}
