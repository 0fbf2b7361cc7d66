/*
 * Keeps the SMS interface settings: access key id, access key secret and signature. Update writes
 * all three in one command, and that command also copies the signature into the SMS_Interfaces row
 * whose Interface_ID is 'aliyun'. GetEntity reads a single row back into a SettingInfo. Errors are
 * rethrown with CODE_PATH and the method name in front of the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Models;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.DataAccess
{
    public class Setting : DAOBase
    {
         private const string CODE_PATH = "DAL.Setting.";

         /// <summary>
         /// Overwritten on each Update call. GetEntity passes no parameters.
         /// </summary>
         private SqlParameter[] parms;
		/// <summary>
		/// 更新设置
		/// </summary>
		/// <param name="entity">对象实体</param>
		public bool Update(SettingInfo entity)
		{
			try
			{
				//构造参数
				parms = GetParameters(entity);

				// The command text holds two UPDATE statements, and ExecuteNonQuery returns their
				// combined row count. True therefore means at least one of the two tables had a
				// row to update.
				int rowsAffected = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

				return rowsAffected > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "Setting.Update(...):" + ex.Message);
			}
		}
		/// <summary>
		/// 获取设置对象
		/// </summary>
		public SettingInfo GetEntity()
		{
            // With an empty settings table the reader yields no row, and this unfilled entity is
            // returned.
            SettingInfo entity = new SettingInfo();

			try
			{
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY);

				if (dr.Read())
                {
                    entity.AccessKeyId = dr["AccessKeyId"].ToString();
                    entity.AccessKeySecret = dr["AccessKeySecret"].ToString();
                    entity.Signature = dr["Signature"].ToString();
                }
				dr.Close();

				return entity;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "Setting.GetEntity(...):" + ex.Message);
			}
		}
        
        
        //构造参数
		private SqlParameter[] GetParameters(SettingInfo entity)
		{
			// The names match the three placeholders in SQL_UPDATE, and @Signature is used by both
			// of its statements.
			SqlParameter[] parms=new SqlParameter[3];
			parms[0]=SQLHelper.MakeInParam("@AccessKeyId",SqlDbType.VarChar,entity.AccessKeyId);
			parms[1]=SQLHelper.MakeInParam("@AccessKeySecret",SqlDbType.VarChar,entity.AccessKeySecret);
			parms[2]=SQLHelper.MakeInParam("@Signature",SqlDbType.VarChar,entity.Signature);

			return parms;
		}
        #region SQL

        #region SQL_UPDATE 更新设置
		/// <summary>
		/// 更新配置要用到的SqlString
		/// </summary>
        private static string Tb_Prefix = Config.DBConfig.Tb_Prefix;
        /// <summary>
        /// The first statement has no WHERE clause, so every settings row receives the new values,
        /// while GetEntity reads back only one row.
        /// </summary>
        private string SQL_UPDATE =
 @"UPDATE " + Tb_Prefix + "SMS_Interface_Aliyun_Settings" + @" SET AccessKeyId=@AccessKeyId,AccessKeySecret=@AccessKeySecret,Signature=@Signature;"
 + @"UPDATE " + Tb_Prefix + "SMS_Interfaces" + @" SET Signature=@Signature WHERE Interface_ID='aliyun'";
        #endregion

        #region SQL_GETENTITY 获取设置对象
		/// <summary>
		/// 获取设置对象的SQL语句
		/// </summary>
        private string SQL_GETENTITY =
 @"SELECT TOP 1 * FROM " + Tb_Prefix + "SMS_Interface_Aliyun_Settings";
        #endregion

        #endregion
    }
}
