/*
 * Reads and writes the WeChat payment settings stored in one base table and three payment-type
 * tables (JSAPI, NATIVE, MICROPAY). Each update method builds the same eight parameters from a
 * SettingInfo, runs its UPDATE inside the caller's transaction and reports whether any row
 * changed. The business layer calls all four within one transaction. GetEntity reads the first row
 * of the base table into a SettingInfo, and ConvertDataRowToEntity does the same mapping from a
 * DataRow.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Model;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.DataAccess
{
    /// <summary>
    /// 商家设置
    /// </summary>
    public class Setting : DAOBase
    {
        private const string CODE_PATH = "DAL.Setting.";

        /// <summary>
        /// Each update overwrites this before use, so it only carries values within a single call.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// Instance field initializers cannot read the inherited instance property Tb_Prefix. This
        /// static field, which hides that property, supplies the prefix to the SQL strings below;
        /// with "va_", the base table is va_Payment_Interface_Weixin.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Config.DBConfig.Tb_Prefix;
        /// <summary>
        /// There is no WHERE clause, so the columns are set on every row of the table; this matches
        /// GetEntity, which reads only one row with TOP 1. Only this statement writes Factory_Code.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"Payment_Interface_Weixin SET Factory_Code=@Factory_Code,AppID=@AppID,AppSecret=@AppSecret,Merchant_ID=@Merchant_ID,APIKey=@APIKey,Notify_URL=@Notify_URL,SSL_Cert_Path=@SSL_Cert_Path,SSL_Cert_Password=@SSL_Cert_Password";
        private string SQL_UPDATE_JSSDK = @"UPDATE " + Tb_Prefix + @"Payment_Interface_Weixin_JSAPI SET AppID=@AppID,AppSecret=@AppSecret,Merchant_ID=@Merchant_ID,APIKey=@APIKey,Notify_URL=@Notify_URL,SSL_Cert_Path=@SSL_Cert_Path,SSL_Cert_Password=@SSL_Cert_Password";
        private string SQL_UPDATE_NATIVE = @"UPDATE " + Tb_Prefix + @"Payment_Interface_Weixin_NATIVE SET AppID=@AppID,AppSecret=@AppSecret,Merchant_ID=@Merchant_ID,APIKey=@APIKey,Notify_URL=@Notify_URL,SSL_Cert_Path=@SSL_Cert_Path,SSL_Cert_Password=@SSL_Cert_Password";
        private string SQL_UPDATE_MICROPAY = @"UPDATE " + Tb_Prefix + @"Payment_Interface_Weixin_MICROPAY SET AppID=@AppID,AppSecret=@AppSecret,Merchant_ID=@Merchant_ID,APIKey=@APIKey,Notify_URL=@Notify_URL,SSL_Cert_Path=@SSL_Cert_Path,SSL_Cert_Password=@SSL_Cert_Password";
        /// <summary>
        /// TOP 1 without ORDER BY returns a single row of the base table; the parameter array sent
        /// with it is empty.
        /// </summary>
        private string SQL_GETENTITY = @"SELECT TOP 1 * FROM " + Tb_Prefix + @"Payment_Interface_Weixin";

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Update(SettingInfo entity, SqlTransaction trans)
        {
            try
            {
                parms  = GetParameters(entity);
                int affectRows = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE, parms);

                // Returns false when the table has no rows, which makes the business layer roll
                // back the whole transaction.
                return affectRows > 0;
            }
            catch (Exception ex)
            {
                // Rethrows with CODE_PATH and the method name in front of the inner message; the
                // business layer adds its own prefix on top.
                throw new Exception(CODE_PATH + @"Setting.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Update_JSSDK(SettingInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                int affectRows = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_JSSDK, parms);

                return affectRows > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"Setting.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Update_NATIVE(SettingInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                int affectRows = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_NATIVE, parms);

                return affectRows > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"Setting.Update_NATIVE(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Update_MICROPAY(SettingInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                int affectRows = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_MICROPAY, parms);

                return affectRows > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"Setting.Update_MICROPAY(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到实体
        /// </summary>
        /// <returns></returns>
        public SettingInfo GetEntity()
        {
            // Created before the query so that an empty table yields a SettingInfo whose
            // properties all return string.Empty, rather than null.
            SettingInfo entity = new SettingInfo();
            try
            {
                SqlParameter[] sPara = GetKeyParameter();
                // This call gets the connection string rather than a transaction, so the read does
                // not take part in the update transaction.
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, sPara);
                // Only the first row is read; any further rows are ignored.
                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据SqlDataReader填充实体
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="dr"></param>
        private void FillEntity(SettingInfo entity, SqlDataReader dr)
        {
            // DBNull.ToString() gives an empty string, so a NULL column becomes "" without a
            // check. A column name the reader lacks throws IndexOutOfRangeException, which
            // GetEntity rewraps.
            entity.Factory_Code = dr["Factory_Code"].ToString();
            entity.AppID = dr["AppID"].ToString();
            entity.AppSecret = dr["AppSecret"].ToString();
            entity.Merchant_ID = dr["Merchant_ID"].ToString();
            entity.APIKey = dr["APIKey"].ToString();
            entity.Notify_URL = dr["Notify_URL"].ToString();
            entity.SSL_Cert_Path = dr["SSL_Cert_Path"].ToString();
            entity.SSL_Cert_Password = dr["SSL_Cert_Password"].ToString();
        }

        /// <summary>
        /// 取得参数对象
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(SettingInfo entity)
        {
            // Every value is sent as VarChar. SettingInfo getters never return null, so a property
            // left unset is sent as an empty string rather than NULL.
            SqlParameter[] parameters ={
                                SQLHelper.MakeInParam("@Factory_Code", SqlDbType.VarChar, entity.Factory_Code),
									SQLHelper.MakeInParam("@AppID", SqlDbType.VarChar, entity.AppID),
									SQLHelper.MakeInParam("@AppSecret", SqlDbType.VarChar, entity.AppSecret),
									SQLHelper.MakeInParam("@Merchant_ID", SqlDbType.VarChar, entity.Merchant_ID),
									SQLHelper.MakeInParam("@APIKey", SqlDbType.VarChar, entity.APIKey),
									SQLHelper.MakeInParam("@Notify_URL", SqlDbType.VarChar, entity.Notify_URL),
									SQLHelper.MakeInParam("@SSL_Cert_Path", SqlDbType.VarChar, entity.SSL_Cert_Path),
									SQLHelper.MakeInParam("@SSL_Cert_Password", SqlDbType.VarChar, entity.SSL_Cert_Password)
                           };
            return parameters;
        }

        /// <summary>
        /// 取得参数对象(用于查询实体)
        /// </summary>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter()
        {
            // Returns an empty array, matching SQL_GETENTITY, which has no parameters.
            SqlParameter[] parameters ={};
            return parameters;
        }

        /// <summary>
        /// 将DataRow转换为实体
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <returns></returns>
        public SettingInfo ConvertDataRowToEntity(DataRow row)
        {
            // NULL columns are skipped, leaving the backing field null, and the getter then
            // returns string.Empty. The result therefore matches what FillEntity gives for the
            // same row.
            SettingInfo entity = new SettingInfo();
            if (row["Factory_Code"] != DBNull.Value)
            {
                entity.Factory_Code = row["Factory_Code"].ToString();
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

    }//Class_End
}
