/*
 * Reads and writes the JSAPI payment settings in the prefixed Payment_Interface_Weixin_JSAPI table
 * and treats that table as one record. Update builds eight VarChar parameters from the entity
 * through GetParameters and runs SQL_UPDATE. GetEntity reads the first row into a new entity
 * through FillEntity. ConvertDataRowToEntity maps a DataRow without touching the database. When
 * Update or GetEntity fails, it throws a new Exception whose text starts with CODE_PATH and the
 * method name and keeps only the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.Config;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.DataAccess
{
	// Setting.cs
	// 支付方式公用参数设置

	/// <summary>
	/// Setting。
	/// </summary>
	public class Setting : DAOBase
	{
		/// <summary>
		/// 构造器。
		/// </summary>
		public Setting()
		{
		}

		// 表名前缀
		private static string Tb_Prefix = DBConfig.Tb_Prefix;

		//获取数据库信息所需变量
		private SqlParameter[] parms;

		// 核心模块路径，用于写入异常信息
		private const string CODE_PATH = "DAL.Setting.";

		//检索变量
		private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Payment_Interface_Weixin_JSAPI SET "
		+ "Payment_Interface_ID=@Payment_Interface_ID,"
		+ "AppID=@AppID,"
		+ "AppSecret=@AppSecret,"
		+ "Merchant_ID=@Merchant_ID,"
		+ "APIKey=@APIKey,"
		+ "Notify_URL=@Notify_URL,"
		+ "SSL_Cert_Path=@SSL_Cert_Path,"
		+ "SSL_Cert_Password=@SSL_Cert_Password";

		/// <summary>
		/// 更新。
		/// </summary>
		/// <returns>bool。</returns>
		public bool Update(SettingInfo entity)
		{
			try
			{
				parms = GetParameters(entity);

				// The statement has no WHERE clause, so every row in the table gets these values.
				// With one stored row, rowsAffected is 1 and the result is true; with an empty
				// table it is 0 and the result is false.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

				return (rowsAffected > 0 ? true : false);
			}
			catch (Exception ex)
			{
				// Only ex.Message carries over into the new exception, prefixed with
				// "DAL.Setting.Setting.Update(...):".
				throw new Exception(CODE_PATH + "Setting.Update(...):" + ex.Message);
			}
		}

		/// <summary>
		/// TOP 1 has no ORDER BY, so if the table holds more than one row, SQL Server decides which
		/// row comes back.
		/// </summary>
		private string SQL_GETENTITY = "SELECT TOP 1 * FROM " + Tb_Prefix + "Payment_Interface_Weixin_JSAPI";
		//获取实体对象
		public SettingInfo GetEntity()
		{
			// The entity is created before the query, so an empty table yields this blank entity
			// instead of null.
			SettingInfo entity = new SettingInfo();
			try
			{
				// GetKeyParameter returns an empty array, so the query runs with no parameters.
				SqlParameter[] parameter = GetKeyParameter();

				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parameter);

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
		/// 编目。
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="dr"></param>
		private void FillEntity(SettingInfo entity, SqlDataReader dr)
		{
			// ToString on a DBNull column gives an empty string, so a NULL column becomes an empty
			// value rather than an error.
			entity.Payment_Interface_ID = dr["Payment_Interface_ID"].ToString();
			entity.AppID = dr["AppID"].ToString();
			entity.AppSecret = dr["AppSecret"].ToString();
			entity.Merchant_ID = dr["Merchant_ID"].ToString();
			entity.APIKey = dr["APIKey"].ToString();
			entity.Notify_URL = dr["Notify_URL"].ToString();
			entity.SSL_Cert_Path = dr["SSL_Cert_Path"].ToString();
			entity.SSL_Cert_Password = dr["SSL_Cert_Password"].ToString();
		}

		//get the common paramenters
		//获取公共参数
		private SqlParameter[] GetParameters(SettingInfo entity)
		{
			// Each name must match a placeholder in SQL_UPDATE, and all eight parameters are typed
			// VarChar.
			SqlParameter[] parameters = new SqlParameter[]{
					SQLHelper.MakeInParam("@Payment_Interface_ID",SqlDbType.VarChar,entity.Payment_Interface_ID),
					SQLHelper.MakeInParam("@AppID",SqlDbType.VarChar,entity.AppID),
					SQLHelper.MakeInParam("@AppSecret",SqlDbType.VarChar,entity.AppSecret),
					SQLHelper.MakeInParam("@Merchant_ID",SqlDbType.VarChar,entity.Merchant_ID),
					SQLHelper.MakeInParam("@APIKey",SqlDbType.VarChar,entity.APIKey),
					SQLHelper.MakeInParam("@Notify_URL",SqlDbType.VarChar,entity.Notify_URL),
					SQLHelper.MakeInParam("@SSL_Cert_Path",SqlDbType.VarChar,entity.SSL_Cert_Path),
					SQLHelper.MakeInParam("@SSL_Cert_Password",SqlDbType.VarChar,entity.SSL_Cert_Password)
			};
			return parameters;
		}

		//验证主键存在与否
		private SqlParameter[] GetKeyParameter()
		{
			// The array is empty because GetEntity's query has no key, but ExecuteReader still
			// receives an array.
			SqlParameter[] parameters = new SqlParameter[]{
			};
			return parameters;
		}

		/// <summary>
		/// DataRow 转换为实体
		/// </summary>
		public SettingInfo ConvertDataRowToEntity(DataRow row)
		{
			// Unlike FillEntity, this checks each column for DBNull and skips it, so a NULL column
			// leaves the new entity's own default for that property.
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
