/*
 * Answers permission questions for an operator account, using the role, privilege and module
 * tables that carry the configured prefix. GetRole loads the user's role row and IsAdmin reads its
 * administrator flag. The public methods build on these two: the visible privilege nodes (all of
 * them for administrators, otherwise those granted to the role), the modules that contain at least
 * one visible node, a page check that matches the current request path against each privilege's
 * default page, and the export and global-data flags. No result is cached, so every public call
 * runs fresh queries.
 */
using System;
using System.Data;
using System.Web;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace Dalrora.UPMS.API
{
    /// <summary>
    /// 用户权限：模块、菜单节点与页面访问
    /// </summary>
    public class Privilege
    {
        /// <summary>
        /// The prefix is read once when the type initializes, and the SQL strings below keep it for
        /// the life of the process.
        /// </summary>
        private static readonly string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Because of the inner join, a user whose RoleID matches no role gets no row, the same
        /// result as an unknown account.
        /// </summary>
        private static readonly string SQL_GET_ROLE = "SELECT R.RoleID,R.IsAdministrator,R.CanExportData FROM " + Tb_Prefix + "UPMS_Users U INNER JOIN " + Tb_Prefix + "UPMS_Roles R ON U.RoleID=R.RoleID WHERE U.UserID=@UserID";

        /// <summary>
        /// The rows come back ordered by module, parent, group and sort index, so callers receive
        /// siblings already in display order.
        /// </summary>
        private static readonly string SQL_ALL_PRIVS = "SELECT PrivilegeID,ParentID,ModuleID,PrivilegeName,PrivilegeDesc,DefaultPageURL,Icon,GroupNum,SortIndex FROM " + Tb_Prefix + "UPMS_Privileges ORDER BY ModuleID,ParentID,GroupNum,SortIndex";

        private static readonly string SQL_ROLE_PRIVS = "SELECT P.PrivilegeID,P.ParentID,P.ModuleID,P.PrivilegeName,P.PrivilegeDesc,P.DefaultPageURL,P.Icon,P.GroupNum,P.SortIndex FROM " + Tb_Prefix + "UPMS_Privileges P INNER JOIN " + Tb_Prefix + "UPMS_RolePrivileges RP ON P.PrivilegeID=RP.PrivilegeID WHERE RP.RoleID=@RoleID ORDER BY P.ModuleID,P.ParentID,P.GroupNum,P.SortIndex";

        private static readonly string SQL_MODULES = "SELECT ModuleID,ModuleName,SortIndex FROM " + Tb_Prefix + "UPMS_Modules ORDER BY SortIndex";

        /// <summary>
        /// The column is lowered and compared with the lowered request path, so the match ignores
        /// case. One page can belong to several privileges, so this can return many rows.
        /// </summary>
        private static readonly string SQL_PAGE_PRIVS = "SELECT PrivilegeID FROM " + Tb_Prefix + "UPMS_Privileges WHERE LOWER(DefaultPageURL)=@PageURL";

        /// <summary>
        /// 用户角色：RoleID、IsAdministrator、CanExportData；无账号时 null
        /// </summary>
        private static DataRow GetRole(string userID)
        {
            // A null userID is sent as an empty string, so the parameter always has a value.
            DataTable dtb = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_GET_ROLE,
                SQLHelper.MakeInParam("@UserID", SqlDbType.VarChar, userID ?? string.Empty)).Tables[0];
            return dtb.Rows.Count > 0 ? dtb.Rows[0] : null;
        }

        private static bool IsAdmin(DataRow role)
        {
            // A null role, meaning no account, counts as non-administrator. The flag must be
            // exactly 1.
            return role != null && Convert.ToInt32(role["IsAdministrator"]) == 1;
        }

        /// <summary>
        /// 得到用户可见的全部权限节点（管理员为全部节点）
        /// </summary>
        public static DataTable GetUserPrivilegesOfNode(string userID)
        {
            DataRow role = GetRole(userID);
            if (IsAdmin(role))
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_ALL_PRIVS).Tables[0];
            }
            // A missing account queries role 0, which returns only the privileges granted to
            // RoleID 0.
            int roleID = role == null ? 0 : Convert.ToInt32(role["RoleID"]);
            return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_ROLE_PRIVS,
                SQLHelper.MakeInParam("@RoleID", SqlDbType.Int, roleID)).Tables[0];
        }

        /// <summary>
        /// 得到用户拥有权限节点的模块
        /// </summary>
        public static DataTable GetUserModules(string userID)
        {
            DataTable dtbModules = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_MODULES).Tables[0];
            DataTable dtbPrivs = GetUserPrivilegesOfNode(userID);
            // The loop walks backwards so that RemoveAt does not shift rows it has not visited
            // yet. A forward loop would skip the row after each removal.
            for (int i = dtbModules.Rows.Count - 1; i >= 0; i--)
            {
                // Converting to Int32 gives a numeric filter expression. For example, module 3 is
                // removed when no visible node has ModuleID=3.
                if (dtbPrivs.Select("ModuleID=" + Convert.ToInt32(dtbModules.Rows[i]["ModuleID"])).Length == 0)
                {
                    dtbModules.Rows.RemoveAt(i);
                }
            }
            return dtbModules;
        }

        /// <summary>
        /// 当前请求的页面是否可访问：管理员全部可访问；不属于任何权限节点的页面为公共页面
        /// </summary>
        public static bool HasAccessPrivilege(Passport.AuthType authType, string userID, ref bool isAdministrator, ref bool isCommonPage)
        {
            DataRow role = GetRole(userID);
            // An unknown account is refused before either ref flag is set, so the caller's values
            // stay unchanged.
            if (role == null) return false;
            isAdministrator = IsAdmin(role);

            // The lowered virtual path of the executing file, for example "/admin/user_list.aspx",
            // must match DefaultPageURL in that same form.
            string pageURL = HttpContext.Current.Request.CurrentExecutionFilePath.ToLower();
            DataTable dtbPagePrivs = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_PAGE_PRIVS,
                SQLHelper.MakeInParam("@PageURL", SqlDbType.VarChar, pageURL)).Tables[0];
            // A page that belongs to no privilege is a common page, and any account with a role
            // may open it.
            isCommonPage = dtbPagePrivs.Rows.Count == 0;
            if (isAdministrator || isCommonPage) return true;

            // A non-administrator may open the page if any privilege linked to it is among the
            // user's nodes. For example, if the page sits under privileges 12 and 15 and the role
            // holds 15, the check passes.
            DataTable dtbUserPrivs = GetUserPrivilegesOfNode(userID);
            foreach (DataRow row in dtbPagePrivs.Rows)
            {
                if (dtbUserPrivs.Select("PrivilegeID=" + Convert.ToInt32(row["PrivilegeID"])).Length > 0) return true;
            }
            return false;
        }

        /// <summary>
        /// 是否有数据导出权限
        /// </summary>
        public static bool HasDataExportPrivs(string userID)
        {
            DataRow role = GetRole(userID);
            // Administrators can always export. Other roles need CanExportData equal to 1.
            return IsAdmin(role) || (role != null && Convert.ToInt32(role["CanExportData"]) == 1);
        }

        /// <summary>
        /// 是否有全局数据权限（可查看、维护所有门店的数据）：管理员角色
        /// </summary>
        public static bool HasGlobalDataPrivs(string userID)
        {
            // Global data rights are exactly the administrator flag.
            return IsAdmin(GetRole(userID));
        }

    }
}
