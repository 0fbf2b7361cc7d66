using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace Dalrora.UPMS.API
{
    /// <summary>
    /// 系统用户（操作员）账号
    /// </summary>
    public class User
    {
        private static readonly string SQL_GET_USER = "SELECT UserID,Password,EmployeeNo,State,RoleID FROM " + DBConfig.Tb_Prefix + "UPMS_Users WHERE UserID=@UserID";

        /// <summary>
        /// 读取用户账号记录，不存在时返回 null
        /// </summary>
        internal static DataRow GetUserRow(string userID)
        {
            if (string.IsNullOrEmpty(userID)) return null;
            DataTable dtb = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_GET_USER,
                SQLHelper.MakeInParam("@UserID", SqlDbType.VarChar, userID)).Tables[0];
            return dtb.Rows.Count > 0 ? dtb.Rows[0] : null;
        }

        /// <summary>
        /// 验证账号与密码（密码以 MD5 存储）
        /// </summary>
        public static bool CheckUserIDAndPassword(string userID, string password)
        {
            DataRow row = GetUserRow(userID);
            if (row == null) return false;
            string md5 = SecurityHelper.Encrypt(password ?? string.Empty, CryptProvider.MD5);
            return string.Equals(row["Password"].ToString(), md5, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 得到账号状态（UserAccountState 的数值）
        /// </summary>
        public static void GetUserState(string userID, ref string userState)
        {
            DataRow row = GetUserRow(userID);
            userState = row == null ? null : row["State"].ToString();
        }

        /// <summary>
        /// 得到账号对应的员工编号
        /// </summary>
        public static string GetUserEmployeeNo(string userID)
        {
            DataRow row = GetUserRow(userID);
            return row == null ? null : row["EmployeeNo"].ToString();
        }

        /// <summary>
        /// 用户可登录（切换到）的门店：Shop_Code、Shop_Name。有全局数据权限的用户为全部门店，其余为其员工所属门店
        /// </summary>
        public static DataTable GetUserCanLoginShops(string userID)
        {
            string sql = "SELECT S.Shop_Code,S.Shop_Name FROM " + DBConfig.Tb_Prefix + "Shops S";
            if (!Privilege.HasGlobalDataPrivs(userID))
            {
                sql += " WHERE S.Shop_Code IN (SELECT E.Shop_Code FROM " + DBConfig.Tb_Prefix + "Employees E INNER JOIN "
                    + DBConfig.Tb_Prefix + "UPMS_Users U ON U.EmployeeNo=E.Employee_Code WHERE U.UserID=@UserID)";
            }
            return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql + " ORDER BY S.Shop_Code",
                SQLHelper.MakeInParam("@UserID", SqlDbType.VarChar, userID ?? string.Empty)).Tables[0];
        }
    }
}
