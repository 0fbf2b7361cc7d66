/*
 * Reads and updates rows in the SMS notification template table, where each row is found by its
 * Template_Key. The table name is the configured table prefix followed by
 * SMS_Notification_Templates. The update methods rewrite Template_Value, or Template_Value and
 * Template_ID together, and return whether any row matched. The read methods return either one
 * value through an out parameter or the whole table. Every method passes DBConfig.ConnectionString
 * to SQLHelper and rethrows any failure as a new Exception whose message starts with the class and
 * method path.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using System.Data.SqlClient;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Notification
{
    public class SMSTemplate : DAOBase
    {
        #region 已经存在的
        //此类的编码路径前缀
        private const string CODE_PATH = "DAL.SMSTemplate.";
        /// <summary>
        /// Read from DBConfig once, when the type is initialised. The instance SQL strings below
        /// are built from it when each object is created, so a prefix of "abc_" gives the table
        /// name "abc_SMS_Notification_Templates".
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        //用于缓存输入参数的实例
        private SqlParameter[] parms;


        /// <summary>
        /// Rows are matched on the key alone. If several rows share a key, all of them get the new
        /// value and the method still only reports true.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_Notification_Templates SET Template_Value=@Template_Value WHERE Template_Key=@Template_Key";

        private string SQL_UPDATE_VALUEANDID = "UPDATE " + Tb_Prefix + "SMS_Notification_Templates SET Template_Value=@Template_Value,Template_ID=@Template_ID WHERE Template_Key=@Template_Key"; 
        
        private string SQL_GET_TEMPLATE_VALUE = "SELECT Template_Value FROM " + Tb_Prefix + "SMS_Notification_Templates WHERE Template_Key=@Template_Key";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_Notification_Templates";


        /// <summary>
        /// 更新内容根据key
        /// </summary>
        /// <param name="templateKey"></param>
        /// <param name="templateValue"></param>
        /// <returns></returns>
        public bool UpdateTemplate(string templateKey, string templateValue)
        {
            // An unknown key updates 0 rows, so the method returns false instead of throwing. The
            // rethrown exception carries only the original message text, without the inner
            // exception or its stack trace.
            try
            {
                SqlParameter[] parms = new SqlParameter[] { 
				SQLHelper.MakeInParam("@Template_Value",SqlDbType.VarChar,templateValue),
                SQLHelper.MakeInParam("@Template_Key", SqlDbType.VarChar, templateKey)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected>0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTemplate.UpdateTemplate(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新内容根据key和id
        /// </summary>
        /// <param name="templateKey"></param>
        /// <param name="templateValue"></param>
        /// <returns></returns>
        public bool UpdateTemplate(string templateKey, string templateValue,string templateID)
        {
            try
            {
                // The parameters are listed in a different order from their placeholders in
                // SQL_UPDATE_VALUEANDID. SqlClient binds text-command parameters by name, so the
                // order does not matter.
                SqlParameter[] parms = new SqlParameter[] { 
				SQLHelper.MakeInParam("@Template_Value",SqlDbType.VarChar,templateValue),
                SQLHelper.MakeInParam("@Template_ID", SqlDbType.VarChar, templateID),
                SQLHelper.MakeInParam("@Template_Key", SqlDbType.VarChar, templateKey)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_VALUEANDID, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTemplate.UpdateTemplate(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取短信内容根据所传别名
        /// </summary>
        /// <param name="templateKey"></param>
        /// <param name="templateContent"></param>
        /// <returns></returns>
		public bool GetTemplateContent(string templateKey,out string templateContent)
		{
            // With no matching row, the result is false with an empty string. A row whose
            // Template_Value is NULL also yields an empty string through DBNull's ToString, but
            // returns true. Only the bool tells a missing key apart from an empty value.
            templateContent = string.Empty;
            bool exist = false;
            try
            {
                //生成输入参数的实例
                parms = new SqlParameter[] { 
                                      SQLHelper.MakeInParam("@Template_Key", SqlDbType.VarChar, templateKey)};
                //执行查询语句
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GET_TEMPLATE_VALUE, parms);
                //处理结果集
                if (dr.Read() == true)
                {
                    templateContent = dr["Template_Value"].ToString();
                    exist =true;
                }
                // The value has already been copied out by this point, because the indexer cannot
                // be used once the reader is closed.
                dr.Close();
                return exist;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTemplate.GetTemplateContent(...):" + ex.Message);
            }
		}

        /// <summary>
        /// 获取短信模板内容列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllTemplateDataList()
        {
            try
            {
                // Returns the first table of the DataSet, which holds every column of every
                // template row.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_GETLIST).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.SMSTemplate.GetAllTemplateDataList(...):" + ex.Message);
            }
        }
        #endregion

    }
}
