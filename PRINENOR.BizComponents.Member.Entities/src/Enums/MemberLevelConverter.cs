/*
 * Gives plain Chinese labels for MemberLevel.Status and MemberLevel.IsDefault, with no colored
 * variant.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Enums
{
    public class MemberLevelConverter
    {
        public class StatusConverter
        {
            public static string Convert_Value_ToText(string value)
            {
                // Accepts "Enabled" in any case, or "1". Since "0" is not a Status member, it
                // parses but comes back as "0" from the default branch.
                MemberLevel.Status result = (MemberLevel.Status)Enum.Parse(typeof(MemberLevel.Status), value.ToString(), true);
                switch (result)
                {
                    case MemberLevel.Status.Enabled:
                        return "启用";
                    case MemberLevel.Status.Disabled:
                        return "停用";
                    default:
                        return value.ToString();
                }
            }
        }

        public class IsDefaultConverter
        {
            public static string Convert_Value_ToText(string value)
            {
                // Here "0" is a real member, No, and returns 否, while "2" falls through and comes
                // back unchanged.
                MemberLevel.IsDefault result = (MemberLevel.IsDefault)Enum.Parse(typeof(MemberLevel.IsDefault), value.ToString(), true);
                switch (result)
                {
                    case MemberLevel.IsDefault.No:
                        return "否";
                    case MemberLevel.IsDefault.Yes:
                        return "是";
                    default:
                        return value.ToString();
                }
            }
        }
    }
}
