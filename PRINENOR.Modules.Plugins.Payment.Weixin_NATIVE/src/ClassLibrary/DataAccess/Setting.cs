/*
 * Reads and writes the settings of the prefixed Payment_Interface_Weixin_NATIVE table as a
 * SettingInfo. GetEntity reads one row through FillEntity, and Update binds every SettingInfo
 * field through GetParameters. ConvertDataRowToEntity maps a DataRow the same way but leaves
 * columns holding DBNull untouched. Database errors are rethrown as a new Exception whose message
 * starts with CODE_PATH and the method name.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.Model;
using PRINENOR.Utils;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.Config;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.DataAccess
{
    public class Setting : DAOBase
    {
        #region 定义变量
        /// <summary>
        /// Prefix for rethrown messages; Update's message reads "DAL.Setting.Setting.Update(...):"
        /// followed by the original text.
        /// </summary>
        private const string CODE_PATH = "DAL.Setting.";

        /// <summary>
        /// Static, so it is read from DBConfig once, and the instance SQL strings below are built
        /// from it each time a Setting is constructed.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// There is no WHERE clause, so the statement rewrites every row of the table.
        /// </summary>
        private string SQL_UPDATE = 
            @"UPDATE " + Tb_Prefix + "Payment_Interface_Weixin_NATIVE " +
			"SET Payment_Interface_ID=@Payment_Interface_ID,AppID=@AppID,AppSecret=@AppSecret,Merchant_ID=@Merchant_ID,APIKey=@APIKey,Notify_URL=@Notify_URL,SSL_Cert_Path=@SSL_Cert_Path,SSL_Cert_Password=@SSL_Cert_Password";

        /// <summary>
        /// With no ORDER BY and no parameters, this returns one row if the table has any rows.
        /// </summary>
        private string SQL_GETENTITY = "SELECT TOP 1 * FROM " + Tb_Prefix + "Payment_Interface_Weixin_NATIVE";

        /// <summary>
        /// Instance field overwritten by each Update call; GetEntity uses its own local array
        /// instead.
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(SettingInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when the table is empty, since the UPDATE then touches zero rows.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message text of the original exception is carried into the new one.
                throw new Exception(CODE_PATH + "Setting.Update(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <returns></returns>
        public SettingInfo GetEntity()
        {
            SettingInfo entity = new SettingInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter();
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                // With no row the caller gets a SettingInfo with no values assigned.
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }

                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }


        /// <summary>
        /// Column values go through ToString, so a DBNull column arrives as an empty string.
        /// </summary>
        private void FillEntity(SettingInfo entity, SqlDataReader dr)
        {
            entity.Payment_Interface_ID = dr["Payment_Interface_ID"].ToString();
            entity.AppID = dr["AppID"].ToString();
            entity.AppSecret = dr["AppSecret"].ToString();
            entity.Merchant_ID = dr["Merchant_ID"].ToString();
            entity.APIKey = dr["APIKey"].ToString();
            entity.Notify_URL = dr["Notify_URL"].ToString();
            entity.SSL_Cert_Path = dr["SSL_Cert_Path"].ToString();
            entity.SSL_Cert_Password = dr["SSL_Cert_Password"].ToString();
        }

        /// <summary>
        /// Each parameter name must match a placeholder in SQL_UPDATE; all eight fields are sent as
        /// VarChar.
        /// </summary>
        private SqlParameter[] GetParameters(SettingInfo entity)
        {
            SqlParameter[] parms = new SqlParameter[] {
					SQLHelper.MakeInParam("@Payment_Interface_ID",SqlDbType.VarChar,entity.Payment_Interface_ID),
					SQLHelper.MakeInParam("@AppID",SqlDbType.VarChar,entity.AppID),
					SQLHelper.MakeInParam("@AppSecret",SqlDbType.VarChar,entity.AppSecret),
					SQLHelper.MakeInParam("@Merchant_ID",SqlDbType.VarChar,entity.Merchant_ID),
					SQLHelper.MakeInParam("@APIKey",SqlDbType.VarChar,entity.APIKey),
					SQLHelper.MakeInParam("@Notify_URL",SqlDbType.VarChar,entity.Notify_URL),
					SQLHelper.MakeInParam("@SSL_Cert_Path",SqlDbType.VarChar,entity.SSL_Cert_Path),
					SQLHelper.MakeInParam("@SSL_Cert_Password",SqlDbType.VarChar,entity.SSL_Cert_Password)
				};

            return parms;
        }

        /// <summary>
        /// Returns an empty array because SQL_GETENTITY takes no parameters.
        /// </summary>
        private SqlParameter[] GetKeyParameter()
        {
            SqlParameter[] parms = new SqlParameter[] { 
			};

            return parms;
        }

        /// <summary>
        /// 把ADO.NET的结果DataRow转化为实体
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public SettingInfo ConvertDataRowToEntity(DataRow row)
        {
            // Unlike FillEntity, a DBNull column is skipped, so that property keeps whatever value
            // a new SettingInfo has.
            SettingInfo entity = new SettingInfo();
            if (row["Payment_Interface_ID"] != DBNull.Value)
            {
                entity.Payment_Interface_ID = row["Payment_Interface_ID"].ToString();
            }
            if (row["AppID"] != DBNull.Value)
            {
                entity.AppID = row["AppID"].ToString();
            }
            if (row["AppSecret"] != DBNull.Value)
            {
                entity.AppSecret = row["AppSecret"].ToString();
            }
            if (row["Merchant_ID"] != DBNull.Value)
            {
                entity.Merchant_ID = row["Merchant_ID"].ToString();
            }
            if (row["APIKey"] != DBNull.Value)
            {
                entity.APIKey = row["APIKey"].ToString();
            }
            if (row["Notify_URL"] != DBNull.Value)
            {
                entity.Notify_URL = row["Notify_URL"].ToString();
            }
            if (row["SSL_Cert_Path"] != DBNull.Value)
            {
                entity.SSL_Cert_Path = row["SSL_Cert_Path"].ToString();
            }
            if (row["SSL_Cert_Password"] != DBNull.Value)
            {
                entity.SSL_Cert_Password = row["SSL_Cert_Password"].ToString();
            }

            return entity;
        }



    }
}
