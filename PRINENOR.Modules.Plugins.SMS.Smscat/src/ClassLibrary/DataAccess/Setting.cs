/*
 * Reads and writes the Smscat SMS signature and its position. Update binds both values through
 * GetParameters and runs one two-statement batch that writes them to the plugin settings table and
 * to the 'smscat' row of the shared interfaces table. GetEntity reads the first settings row back,
 * and both methods rethrow any failure as a plain Exception whose message starts with CODE_PATH.
 */
namespace PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.DataAccess
{
	using System;
	using System.Data;
	using System.Configuration;
	using System.Data.SqlClient;
	//
	using PRINENOR.Utils;
	using PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Config;

	/// <summary>
	/// 短信
	/// </summary>
	public class Setting : DAOBase
	{
		#region 定义变量
        /// <summary>
        /// Holds the parameters built by the latest Update call on this instance; GetParameters
        /// fills its own local array of the same name.
        /// </summary>
        private SqlParameter[] parms;
		private const string CODE_PATH = "DAL.Setting.";
		#endregion

        /// <summary>
        /// 表名前缀 
        /// 帮助：静态构造函数在创建第一个类实例之前自动调用。 
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;


		#region SQL语句

		/// <summary>
		/// 更新
		/// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_Interface_Smscat_Settings SET Signature=@Signature,Signature_Position=@Signature_Position;"
            + "UPDATE " + Tb_Prefix + "SMS_Interfaces SET Signature=@Signature,Signature_Position=@Signature_Position WHERE Interface_ID='smscat'";

		/// <summary>
		/// 获得实体
		/// </summary>
		private string SQL_GETENTITY = "SELECT TOP 1 * FROM " + Tb_Prefix + "SMS_Interface_Smscat_Settings";
		#endregion

		#region 构造函数

		/// <summary>
		/// 构造函数
		/// </summary>
		public Setting()
		{
		}
		#endregion

		#region 私有方法：GetParameters(..)

		/// <summary>
		/// 设置实体参数
		/// </summary>
		/// <param name="entity">实体对象</param> 
		/// <returns>插入参数</returns> 
		private SqlParameter[] GetParameters(Model.SettingInfo entity)
		{
			// Both are VarChar, and their names must match the @Signature and @Signature_Position
			// markers used in both statements of SQL_UPDATE.
			SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Signature", SqlDbType.VarChar, entity.Signature),
				SQLHelper.MakeInParam("@Signature_Position", SqlDbType.VarChar, entity.Signature_Position)
														 };
			return parms;
		}
		#endregion

		#region 基本方法：Update(更新)

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="entity">实体对象</param> 
		/// <returns>返回布尔值</returns> 
        public bool Update(Model.SettingInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
				int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				// True when the helper reports any affected row; the settings statement has no
				// WHERE clause, so it rewrites every row of that table.
				return (count > 0 ? true : false);
			}
			catch (Exception ex)
			{
                // Only the message text is carried on, e.g. "DAL.Setting.Setting.Update(...):"
                // followed by the inner message.
                throw new Exception(CODE_PATH + "Setting.Update(...):" + ex.Message);
			}
		}
        #endregion

		#region 扩展方法：GetEntity()
		/// <summary>
		/// 获得实体
		/// </summary>
		/// <returns>返回实体对象</returns> 
        public Model.SettingInfo GetEntity()
		{
            // Created up front so an empty settings table yields an object with default field
            // values instead of null.
            Model.SettingInfo entity = new Model.SettingInfo();
			try
			{
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY);
				if (dr.Read())
				{
					// A DBNull column becomes an empty string through ToString.
					entity.Signature = dr["Signature"].ToString();
                    entity.Signature_Position = dr["Signature_Position"].ToString();
				}
				dr.Close();
				return entity;
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Setting.GetEntity(...):" + ex.Message);
			}
        }
        #endregion
	}
}
