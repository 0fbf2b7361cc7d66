/*
 * Lets a user change their own password. The old password is checked first through
 * CheckUserIDAndPassword, and only then is the MD5 string of the new password written to that
 * user's row.
 */
using System.Data;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace Dalrora.UPMS.API
{
    public partial class User
    {
        /// <summary>
        /// 用户修改自己的密码：原密码须正确，新密码以 MD5 存储
        /// </summary>
        public static bool ChangeSelfPassword(string userID, string oldPassword, string newPassword, ref string failureInfo)
        {
            // An unknown account also fails here, with the same message as a wrong password.
            if (!CheckUserIDAndPassword(userID, oldPassword))
            {
                failureInfo = "原密码错误！";
                return false;
            }
            // A null new password is hashed as an empty string. The number of updated rows is not
            // checked, so the method returns true once the old password has matched.
            SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text,
                "UPDATE " + DBConfig.Tb_Prefix + "UPMS_Users SET Password=@Password WHERE UserID=@UserID",
                SQLHelper.MakeInParam("@Password", SqlDbType.VarChar, SecurityHelper.Encrypt(newPassword ?? string.Empty, CryptProvider.MD5)),
                SQLHelper.MakeInParam("@UserID", SqlDbType.VarChar, userID));
            return true;
        }
    }
}
