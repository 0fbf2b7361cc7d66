/*
 * Reads and writes the settings record of this SMS interface in SQL Server. GetEntity loads the
 * first row of the settings table into a SettingInfo, and Update writes a SettingInfo back using
 * parameters built by GetParameters. Table names are built from DBConfig.Tb_Prefix, and every call
 * connects with DBConfig.ConnectionString. Both public methods rethrow any failure as a plain
 * Exception whose message begins with this class's code path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Config;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Model;

namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.DataAccess
{
    /// <summary>
    /// 数据库操作类：设置
    /// </summary>
    public class Setting : DAOBase
    {
        #region 常量与变量

        private const string CODE_PATH = "DAL.Setting.";
        /// <summary>
        /// Read once, when the class is first used; each instance then builds its SQL text from
        /// this value.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region SQL

        ////修改
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_Interface_Yuntongxun_Settings SET MainAccount_SID=@MainAccount_SID,MainAccount_Token=@MainAccount_Token,App_ID=@App_ID,Rest_Address=@Rest_Address,Rest_Port=@Rest_Port,Signature=@Signature,Signature_Position=@Signature_Position;"
                                  + "UPDATE " + Tb_Prefix + "SMS_Interfaces SET Signature=@Signature,Signature_Position=@Signature_Position WHERE Interface_ID='yuntongxun'";

        //获取数据表的实体类
        private string SQL_GETENTITY = "SELECT TOP 1 * FROM " + Tb_Prefix + "SMS_Interface_Yuntongxun_Settings";

        #endregion

        /// <summary>
        /// 参数
        /// </summary>
        private SqlParameter[] parms;

        #endregion

        #region 增删改查

        ///<summary>
        ///修改
        ///</summary>
        public bool Update(SettingInfo entity)
        {
            try
            {
                // The first statement has no WHERE clause, so every row of the settings table gets
                // these values. The second statement copies the signature fields onto the
                // yuntongxun row of the interface list.
                this.parms = this.GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, this.parms);
                // Returns true when the count SQLHelper gives for the batch is above zero. If no
                // rows are touched, the result is false, not an error.
                return result > 0;
            }
            catch (Exception exp)
            {
                // Gives a message such as "DAL.Setting.Setting.Update(...):" followed by the
                // original message text.
                throw new Exception(CODE_PATH + "Setting.Update(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据表的实体类
        /// </summary>
        /// <returns>数据表的一行数据</returns>
        public SettingInfo GetEntity()
        {
            // Created before the query, so an empty table still yields an object whose properties
            // all read as empty strings.
            SettingInfo entity = new SettingInfo();

            try
            {
                SqlDataReader sqlDataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY);
                // Only the first row is used. A NULL column comes back as DBNull, whose ToString
                // gives an empty string.
                if (sqlDataReader.Read())
                {
                    entity.MainAccount_SID =  sqlDataReader["MainAccount_SID"].ToString();
                    entity.MainAccount_Token =  sqlDataReader["MainAccount_Token"].ToString();
                    entity.App_ID =  sqlDataReader["App_ID"].ToString();
                    entity.Rest_Address =  sqlDataReader["Rest_Address"].ToString();
                    entity.Rest_Port =  sqlDataReader["Rest_Port"].ToString();
                    entity.Signature =  sqlDataReader["Signature"].ToString();
                    entity.Signature_Position =  sqlDataReader["Signature_Position"].ToString();
                }
                sqlDataReader.Close();
                return entity;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "Setting.GetEntity(...):" + exp.Message);
            }
        }

        #endregion

        #region 私有方法

        private SqlParameter[] GetParameters(SettingInfo entity)
        {
            // Each value is sent as VarChar, Rest_Port included. The SettingInfo getters turn null
            // into an empty string, so an unset value is stored as an empty string, not NULL. The
            // names must match the placeholders in SQL_UPDATE, where @Signature and
            // @Signature_Position are used by both statements.
            SqlParameter[] parms = new SqlParameter[] {
                           SQLHelper.MakeInParam("@MainAccount_SID",SqlDbType.VarChar,entity.MainAccount_SID),
                           SQLHelper.MakeInParam("@MainAccount_Token",SqlDbType.VarChar,entity.MainAccount_Token),
                           SQLHelper.MakeInParam("@App_ID",SqlDbType.VarChar,entity.App_ID),
                           SQLHelper.MakeInParam("@Rest_Address",SqlDbType.VarChar,entity.Rest_Address),
                           SQLHelper.MakeInParam("@Rest_Port",SqlDbType.VarChar,entity.Rest_Port),
                           SQLHelper.MakeInParam("@Signature",SqlDbType.VarChar,entity.Signature),
                           SQLHelper.MakeInParam("@Signature_Position",SqlDbType.VarChar,entity.Signature_Position)
 };
            return parms;
        }

        #endregion

    }
}
