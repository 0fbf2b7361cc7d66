/*
 * Reads unit records from the table named by the configured prefix plus "Units". It can fetch one
 * row by its integer RID, every matching row, one page of rows through a paging stored procedure,
 * or a count of matching rows. The list and count methods take the filter as bare SQL condition
 * text, validate it, and splice it into their own statements. Failures are rethrown as a plain
 * Exception that starts with CODE_PATH and keeps only the inner message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    ///  Unit 数据访问类
    /// </summary>
    public class Unit : DAOBase
    {
        /// <summary>
        /// Prefix for wrapped error messages. The methods add "UnitDict." after it, so a GetEntity
        /// failure reads "DAL.Basic.UnitDict.GetEntity(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.Basic.";

        /// <summary>
        /// This is read once when the type is initialised, and the SQL strings below copy it at
        /// construction. A later change to DBConfig.Tb_Prefix reaches neither of them.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Units WHERE RID=@RID";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Units";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Units";
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        private SqlParameter[] parms;
        #region IDAO 成员

        /// <summary>
        /// 获取業務實體
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public UnitInfo GetEntity(int rID)
        {
            // The entity is made before the query runs, so a RID with no row gives back this
            // entity with default values rather than null.
            UnitInfo Entity = new UnitInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Only the first row is read; any further rows are ignored.
                if (reader.Read())
                {
                    Entity.RID = Convert.ToInt32(reader["RID"]);
                    Entity.Unit_Name = reader["Unit_Name"].ToString();
                    Entity.Input_Code = reader["Input_Code"].ToString();
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetEntity(...):" + ex.Message);
            }
            return Entity;
        }

        /// <summary>
        /// sql条件改造表示获取所有记录
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which means no WHERE clause is added.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check runs on a trimmed, upper-cased copy, so " where x=1" is rejected too. Any
            // filter starting with the letters AND is also rejected, including one that begins
            // with a column name starting with them. These throws sit outside the try, so their
            // message gets no CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                //对不起，参数[sqlFilter]的值格式不对啦！任何时候都不允许有“where”开头；
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                //对不起，参数[sqlFilter]的值格式不对啦！任何时候都不允许有“and”开头；
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The fixed "1=1" lets the caller's condition follow "AND". For example, filter
                // "Unit_Name='kg'" with orderBy "RID DESC" gives "SELECT * FROM <prefix>Units
                // WHERE 1=1 AND Unit_Name='kg' ORDER BY RID DESC".
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页取记录
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                //对不起，参数[sqlFilter]的值格式不对啦！任何时候都不允许有“where”开头；
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                //对不起，参数[sqlFilter]的值格式不对啦！任何时候都不允许有“and”开头；
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The procedure receives the table name, the key column RID, and the bare filter and
            // order text. How the page index and page size become a row range is decided inside
            // the procedure.
            SqlParameter[] parms = new SqlParameter[] {
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix +"Units"),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
				};

            try
            {
                // This uses the ConnectionString member, while GetEntity and the unpaged
                // GetDataList use DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// sql条件改造表示获取所有记录
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the checks run inside the try, so their messages come out prefixed with
                // "DAL.Basic.UnitDict.GetDataListCnt(...):".
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    //对不起，参数[sqlFilter]的值格式不对啦！任何时候都不允许有“where”开头；
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    //对不起，参数[sqlFilter]的值格式不对啦！任何时候都不允许有“and”开头；
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // There is no "1=1" here. Filter "Unit_Name='kg'" gives "SELECT COUNT(*) FROM
                    // <prefix>Units WHERE Unit_Name='kg'", and an empty filter leaves only a
                    // trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as an int, so the boxed result unboxes directly to
                // int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetDataListCnt(...):" + ex.Message);
            }
        }
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parameters = { 
            					SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)			
            				};
            return parameters;
        }
        #endregion

    }
}
