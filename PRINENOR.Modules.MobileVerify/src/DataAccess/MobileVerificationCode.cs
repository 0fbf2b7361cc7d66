/*
 * Data access for the Mobile_VerificationCodes table, whose name is prefixed with
 * DBConfig.Tb_Prefix. Insert and DeleteOldVerificationCodes run parameterized statements keyed on
 * business type and mobile number. The read methods either append a caller-supplied filter and
 * ordering to SELECT text, or hand both to a paging stored procedure. Every method catches any
 * failure and throws a new Exception whose message is the method path followed by the original
 * message, so callers get the text but not the original exception type or stack. The instance
 * field parms is shared state: Insert fills it, and the two text queries pass whatever it holds.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.FX.Core;
using PRINENOR.FX.Exceptions;
using PRINENOR.Utils;
using PRINENOR.Modules.MobileVerify.Config;
using PRINENOR.Modules.MobileVerify.Model;

namespace PRINENOR.Modules.MobileVerify.DataAccess
{
    /// <summary>
    /// 手机验证码 数据访问
    /// </summary>
    public class MobileVerificationCode : DAOBase
    {
        #region 使用的变量
        private const string CODE_PATH = "DAL.MobileVerificationCode.";
        /// <summary>
        /// Read once when the type is first used, so the SQL strings of every instance are built
        /// with the prefix configured at that moment.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Mobile_VerificationCodes(Biz_Type,MobileNo,VerificationCode,Create_Date,Expire_Date)VALUES(@Biz_Type,@MobileNo,@VerificationCode,@Create_Date,@Expire_Date)";
        private string SQL_DELETEOLDVERIFICATIONCODES = "DELETE FROM " + Tb_Prefix + "Mobile_VerificationCodes" + @" WHERE Biz_Type=@Biz_Type AND MobileNo=@MobileNo";

        /// <summary>
        /// The {0} placeholder is filled by string.Format in GetTopXDataList; topNum 1 gives
        /// "SELECT TOP 1 * FROM" followed by the prefixed table name.
        /// </summary>
        private string SQL_GETTOPXLIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Mobile_VerificationCodes";

        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Mobile_VerificationCodes";

        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Mobile_VerificationCodes";

        /// <summary>
        /// Stored procedure used by the paged GetDataList; its name carries the same table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        public bool Insert(MobileVerificationCodeInfo entity)
        {
            try
            {
                // Fills the shared parms field rather than a local, so later reads on this
                // instance see these parameters too.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was written.
                return result > 0;
            }
            catch (Exception e)
            {
                throw (new Exception("DAL.MobileVerificationCode.MobileVerificationCode.Insert(...):" + e.Message));
            }
        }

        /// <summary>
        /// Removes every stored code for the given business type and mobile number; false only
        /// means no row matched, not that something failed.
        /// </summary>
        public bool DeleteOldVerificationCodes(string bizType, string mobileNo)
        {
            try
            {
                SqlParameter[] parameters = new SqlParameter[]{
				SQLHelper.MakeInParam("@Biz_Type",SqlDbType.VarChar, bizType),
                SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar, mobileNo)
			};
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETEOLDVERIFICATIONCODES, parameters);
                return result > 0;
            }
            catch (Exception e)
            {
                throw (new Exception("DAL.MobileVerificationCode.MobileVerificationCode.DeleteOldVerificationCodes(...):" + e.Message));
            }
        }


        /// <summary>
        /// Returns at most topNum rows. sqlFilter is a raw SQL condition without a leading WHERE or
        /// AND, and orderBy is a raw column list without ORDER BY; null or empty values simply omit
        /// those clauses.
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // Upper-casing and trimming make the check case-insensitive and blind to leading
            // spaces, so " where x=1" is rejected just like "WHERE x=1".
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            string sqlStr = string.Format(SQL_GETTOPXLIST, topNum.ToString());
            if (!String.IsNullOrEmpty(sqlFilter))
                sqlStr += " WHERE 1=1 AND " + sqlFilter;
            if (!String.IsNullOrEmpty(orderBy))
                sqlStr += " ORDER BY " + orderBy;

            try
            {
                // Only the first table of the returned DataSet is used.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlStr, parms);
                return (ds.Tables[0]);
            }
            catch (Exception e)
            {
                throw (new Exception("DAL.MobileVerificationCode.MobileVerificationCode.GetTopXDataList(...):" + e.Message));
            }
        }



        /// <summary>
        /// Same checks and clause building as GetTopXDataList, but without TOP, so every matching
        /// row comes back.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            string sqlStr = SQL_GETLIST;
            if (!String.IsNullOrEmpty(sqlFilter))
                sqlStr += " WHERE 1=1 AND " + sqlFilter;
            if (!String.IsNullOrEmpty(orderBy))
                sqlStr += " ORDER BY " + orderBy;

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlStr, parms);
                return (ds.Tables[0]);
            }
            catch (Exception e)
            {
                throw (new Exception("DAL.MobileVerificationCode.MobileVerificationCode.GetDataList(...):" + e.Message));
            }
        }

        /// <summary>
        /// Paged variant that builds no SQL text: table name, filter, order and page values go to
        /// the stored procedure as parameters, with RID as the key field. The leading WHERE/AND
        /// checks still apply.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            SqlParameter[] @params = new SqlParameter[] { 
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar,Tb_Prefix+ "Mobile_VerificationCodes"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int,pageSize)};
            try
            {
                // Uses the ConnectionString inherited from DAOBase, whereas the text queries use
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, @params);
                return (ds.Tables[0]);
            }
            catch (Exception e)
            {
                throw (new Exception("DAL.MobileVerificationCode.MobileVerificationCode.GetDataList(...):" + e.Message));
            }
        }


        /// <summary>
        /// Counts rows matching the filter. Here a non-empty filter gets a plain "WHERE " prefix
        /// without the 1=1 term.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

                // With an empty filter the statement ends in a trailing space and counts every row
                // in the table.
                if (!String.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;

                string sqlStr = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as an int, so the unboxing cast matches the scalar from the
                // first column of the first row.
                return ((int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlStr));
            }
            catch (Exception e)
            {
                throw (new Exception("DAL.MobileVerificationCode.MobileVerificationCode.GetDataListCnt(...):" + e.Message));
            }
        }

        #region 转换为SqlParameter[]
        /// <summary>
        /// Per-instance parameter array; only Insert assigns it, and it is null on a fresh
        /// instance.
        /// </summary>
        SqlParameter[] parms;

        private SqlParameter[] GetParameters(MobileVerificationCodeInfo entity)
        {
            SqlParameter[] parameters = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID",SqlDbType.Int, entity.RID),
				SQLHelper.MakeInParam("@Biz_Type",SqlDbType.VarChar, entity.Biz_Type),
				SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar, entity.MobileNo),
				SQLHelper.MakeInParam("@VerificationCode",SqlDbType.VarChar, entity.VerificationCode),
				SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime, entity.Create_Date),
				SQLHelper.MakeInParam("@Expire_Date",SqlDbType.DateTime, entity.Expire_Date)
			};
            return parameters;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parameters = new SqlParameter[]{ 
				    SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			    };
            return parameters;
        }
        #endregion



    }
}
