/*
 * Reads and writes the Yunsms settings. GetEntity copies the first row of the settings table into
 * a SettingInfo. Update writes a SettingInfo back through two UPDATE statements sent as one
 * command. The first statement has no WHERE clause and so writes every row of the settings table,
 * which matches GetEntity reading only TOP 1. The second copies the signature and its position
 * into the SMS_Interfaces row whose Interface_ID is 'yunsms', keeping that shared table in step
 * with these settings.
 */
#region Imports

using System;
using System.Data.SqlClient;

using PRINENOR.FX.Core;
using PRINENOR.Utils;

using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Config;
using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Model;

#endregion
namespace PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.DataAccess
{
    public class Setting : DAOBase
    {
        #region 成员变量及构造方法
        private const string CODE_PATH = "DAL.Setting.";

        /// <summary>
        /// Static, so the table prefix is copied from DBConfig once and reused by every instance's
        /// SQL strings.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        public Setting()
        {
        }
        #endregion

        #region 操作方法
        /// <summary>
        /// 修改记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns></returns>
        public bool Update(SettingInfo entity)
        {
            try
            {
                // GetParameters supplies every name used by both statements; @Signature and
                // @Signature_Position are each defined once and read twice.
                parms = GetParameters(entity);
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_UPDATE, parms);
                // For a batch, ExecuteNonQuery returns the rows affected by both UPDATEs together.
                // One settings row and no 'yunsms' interface row still give 1, so the method
                // returns true.
                return count > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Setting.Update(...):" + e.Message);
            }
        }


        /// <summary>
        /// 根据对象Key获取对象实例
        /// </summary>
        /// <returns></returns>
        public SettingInfo GetEntity()
        {
            SettingInfo entity = new SettingInfo();
            try
            {
                // No parameters: SQL_GETENTITY reads the first row with no filter.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_GETENTITY);
                // With no settings row the caller gets a SettingInfo with nothing read, not null;
                // NULL columns become empty strings through DBNull.ToString.
                if (reader.Read())
                {
                    entity.MainAccount_SID = reader["MainAccount_SID"].ToString();
                    entity.MainAccount_Token = reader["MainAccount_Token"].ToString();
                    entity.SMS_Post_URL = reader["SMS_Post_URL"].ToString();
                    entity.Balance_Query_URL = reader["Balance_Query_URL"].ToString();
                    entity.Signature = reader["Signature"].ToString();
                    // Kept as text; the notification page compares it with "1" for a prefix and
                    // "2" for a suffix.
                    entity.Signature_Position = reader["Signature_Position"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Setting.GetEntity(...):" + e.Message);
            }
        }
        #endregion

        #region 参数和生成SQL语句
        /// <summary>
        /// Holds the parameters built by the latest Update call on this instance.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 生成参数列表
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(SettingInfo entity)
        {
            // Six VarChar values; their names must match the placeholders in SQL_UPDATE.
            SqlParameter[] parameters = {
				    SQLHelper.MakeInParam("@MainAccount_SID",System.Data.SqlDbType.VarChar,entity.MainAccount_SID),
				    SQLHelper.MakeInParam("@MainAccount_Token",System.Data.SqlDbType.VarChar,entity.MainAccount_Token),
				    SQLHelper.MakeInParam("@SMS_Post_URL",System.Data.SqlDbType.VarChar,entity.SMS_Post_URL),
				    SQLHelper.MakeInParam("@Balance_Query_URL",System.Data.SqlDbType.VarChar,entity.Balance_Query_URL),
				    SQLHelper.MakeInParam("@Signature",System.Data.SqlDbType.VarChar,entity.Signature),
				    SQLHelper.MakeInParam("@Signature_Position",System.Data.SqlDbType.VarChar,entity.Signature_Position)};
            return parameters;
        }

        /// <summary>
        /// 修改记录并同步接口的签名设置
        /// </summary>
        private string SQL_UPDATE =
            "UPDATE " + Tb_Prefix + "SMS_Interface_Yunsms_Settings" +
            " SET MainAccount_SID=@MainAccount_SID," +
            "MainAccount_Token=@MainAccount_Token," +
            "SMS_Post_URL=@SMS_Post_URL," +
            "Balance_Query_URL=@Balance_Query_URL," +
            "Signature=@Signature," +
            "Signature_Position=@Signature_Position;" +
            "UPDATE " + Tb_Prefix + "SMS_Interfaces SET " +
            "Signature=@Signature,Signature_Position=@Signature_Position WHERE " +
            "Interface_ID='yunsms'";

        /// <summary>
        /// 根据对象Key获取对象实例SQL语句
        /// </summary>
        private string SQL_GETENTITY = "SELECT TOP 1 * FROM " + Tb_Prefix + "SMS_Interface_Yunsms_Settings";

        #endregion
    }
}
