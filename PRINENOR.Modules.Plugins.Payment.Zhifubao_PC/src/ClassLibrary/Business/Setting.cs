/*
 * Reads and updates the va_Payment_Interface_Zhifubao_PC settings table. Update reports an empty
 * table through its out message rather than an exception, and in that case GetEntity returns an
 * empty SettingInfo. Database errors are rethrown with CODE_PATH and the method name in front.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.Model;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.Business
{
    /// <summary>
    /// 接口设置（单行表）
    /// </summary>
    public class Setting
    {
        private const string CODE_PATH = "Core.Setting.";
        /// <summary>
        /// Fixed table name; no prefix from configuration is applied.
        /// </summary>
        private const string TABLE = "va_Payment_Interface_Zhifubao_PC";

        /// <summary>
        /// There is no WHERE clause, so every row is rewritten.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + TABLE + " SET Payment_Interface_ID=@Payment_Interface_ID,Partner=@Partner,Seller_ID=@Seller_ID,Seller_Account_No=@Seller_Account_No,MD5Key=@MD5Key,Notify_URL=@Notify_URL";
        private string SQL_GETENTITY = "SELECT TOP 1 * FROM " + TABLE;

        /// <summary>
        /// 更新；表中无行时返回 false
        /// </summary>
        public bool Update(SettingInfo entity, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@Payment_Interface_ID", SqlDbType.VarChar, entity.Payment_Interface_ID),
                    SQLHelper.MakeInParam("@Partner", SqlDbType.VarChar, entity.Partner),
                    SQLHelper.MakeInParam("@Seller_ID", SqlDbType.VarChar, entity.Seller_ID),
                    SQLHelper.MakeInParam("@Seller_Account_No", SqlDbType.VarChar, entity.Seller_Account_No),
                    SQLHelper.MakeInParam("@MD5Key", SqlDbType.VarChar, entity.MD5Key),
                    SQLHelper.MakeInParam("@Notify_URL", SqlDbType.VarChar, entity.Notify_URL)
                };
                // Zero affected rows means the table has no row to update.
                if (SQLHelper.ExecuteNonQuery(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms) > 0) return true;
                errorMsg = "接口设置不存在！";
                return false;
            }
            catch (Exception ex)
            {
                // Only the original message is kept in the new exception.
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到实体；表中无行时各字段为空
        /// </summary>
        public SettingInfo GetEntity()
        {
            SettingInfo entity = new SettingInfo();
            try
            {
                // The query takes no parameters, so an empty array is passed.
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, new SqlParameter[0]);
                if (dr.Read())
                {
                    // DBNull columns become empty strings through ToString.
                    entity.Payment_Interface_ID = dr["Payment_Interface_ID"].ToString();
                    entity.Partner = dr["Partner"].ToString();
                    entity.Seller_ID = dr["Seller_ID"].ToString();
                    entity.Seller_Account_No = dr["Seller_Account_No"].ToString();
                    entity.MD5Key = dr["MD5Key"].ToString();
                    entity.Notify_URL = dr["Notify_URL"].ToString();
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }
    }
}
