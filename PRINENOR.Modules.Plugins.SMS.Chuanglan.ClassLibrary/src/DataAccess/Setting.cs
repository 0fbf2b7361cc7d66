/*
 * Stores and loads the Chuanglan gateway settings kept in the prefixed
 * SMS_Interface_Chuanglan_Settings table. GetEntity reads a single row into a SettingInfo. Update
 * writes all eight fields back through GetParameters, whose parameter names match the placeholders
 * in SQL_UPDATE. Update also copies the signature and its position into the SMS_Interfaces row
 * whose Interface_ID is 'chuanglan', so both tables change in one command.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Model;
using System.Data.SqlClient;
using PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Config;

namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.DataAccess
{
    /// <summary>
    /// 短信接口配置设置：data access。
    /// </summary>
    public class Setting : DAOBase
    {
        /// <summary>
        /// 代码路径名(消息消息打印用)
        /// </summary>
        const string CODE_PATH = "DAL.Setting.";

        /// <summary>
        /// 表名前缀
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Sql参数数组
        /// </summary>
        SqlParameter[] parms;

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        public bool Update(SettingInfo entity)
        {
            try
            {
                // The eight parameters feed both statements in SQL_UPDATE, where @Signature and
                // @Signature_Position are each used twice.
                this.parms = this.GetParameters(entity);
                // The settings UPDATE has no WHERE, so every row in that table takes the new
                // values. The returned count covers both statements, so with an empty settings
                // table the result can still be true if the SMS_Interfaces row changed.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, parms);
                return rowsAffected > 0  ? true : false;
            }
            catch (Exception ex)
            {
                // The wrapped message starts with "DAL.Setting.Setting.Update(...):" followed by
                // the original message only.
                throw new Exception(CODE_PATH + "Setting.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得配置信息
        /// </summary>
        public SettingInfo GetEntity()
        {
            SettingInfo entity = new SettingInfo();
            try
            {
                // The query is SELECT TOP 1 with no ORDER BY and no parameters, so if several rows
                // exist, which one is read is left to the database.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY);

                // With an empty table Read returns false and the blank SettingInfo created above
                // is returned instead of null.
                if (reader.Read())
                {
                    // ToString turns a database NULL into an empty string, so none of these eight
                    // properties is null when a row was found.
                    entity.MainAccount_SID = reader["MainAccount_SID"].ToString();
                    entity.MainAccount_Token = reader["MainAccount_Token"].ToString();
                    entity.SMS_Post_URL = reader["SMS_Post_URL"].ToString();
                    entity.SMS_Post_URL_GW = reader["SMS_Post_URL_GW"].ToString();
                    entity.Balance_Query_URL = reader["Balance_Query_URL"].ToString();
                    entity.Signature = reader["Signature"].ToString();
                    entity.Signature_Position = reader["Signature_Position"].ToString();
                    entity.SMS_Additional_Text = reader["SMS_Additional_Text"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Setting.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 赋值SQL参数
        /// </summary>
        /// <param name="entity">实体对象</param>
        SqlParameter[] GetParameters(SettingInfo entity)
        {
            // For a text command the placeholders are bound by name, so the order of this array
            // does not have to follow the column order in SQL_UPDATE.
            SqlParameter[] parms ={
                SQLHelper.MakeInParam("@MainAccount_SID", SqlDbType.VarChar, entity.MainAccount_SID),
                SQLHelper.MakeInParam("@MainAccount_Token", SqlDbType.VarChar, entity.MainAccount_Token),
                SQLHelper.MakeInParam("@SMS_Post_URL", SqlDbType.VarChar, entity.SMS_Post_URL),
                SQLHelper.MakeInParam("@SMS_Post_URL_GW", SqlDbType.VarChar, entity.SMS_Post_URL_GW),
                SQLHelper.MakeInParam("@Balance_Query_URL", SqlDbType.VarChar, entity.Balance_Query_URL),
                SQLHelper.MakeInParam("@Signature", SqlDbType.VarChar, entity.Signature),
                SQLHelper.MakeInParam("@Signature_Position", SqlDbType.VarChar, entity.Signature_Position),
                SQLHelper.MakeInParam("@SMS_Additional_Text", SqlDbType.VarChar, entity.SMS_Additional_Text)
            };
            return parms;
        }

        /// <summary>
        /// 数据操作语句
        /// </summary>
        string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_Interface_Chuanglan_Settings SET"
                            + " MainAccount_SID=@MainAccount_SID,"
                            + " MainAccount_Token=@MainAccount_Token,"
                            + " SMS_Post_URL=@SMS_Post_URL,"
                            + " SMS_Post_URL_GW=@SMS_Post_URL_GW,"
                            + " Balance_Query_URL=@Balance_Query_URL,"
                            + " Signature=@Signature,"
                            + " Signature_Position=@Signature_Position,"
                            + " SMS_Additional_Text=@SMS_Additional_Text;"
                            + " UPDATE " + Tb_Prefix + "SMS_Interfaces SET Signature=@Signature,Signature_Position=@Signature_Position WHERE Interface_ID='chuanglan'";
        /// <summary>
        /// 数据操作语句
        /// </summary>
        string SQL_GETENTITY = "SELECT TOP 1 * FROM " + Tb_Prefix + "SMS_Interface_Chuanglan_Settings";
    }
}
