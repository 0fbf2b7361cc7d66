/*
 * Reads payment rows from the prefixed ThePayments table, which holds RID, PayOccasion_Code and
 * PayType_Code. GetEntity looks up a row by PayType_Code and maps it through FillEntity. The list,
 * paged list, count and top-N list all take a bare filter condition and add WHERE themselves.
 * ConvertDataRowToEntity turns a row from those DataTables back into a ThePaymentInfo and skips
 * null columns. GetParameters binds all three entity columns as parameters. Errors are rethrown as
 * new Exceptions prefixed with CODE_PATH.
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
    ///  ThePayment 数据访问类
    /// </summary>
    public class ThePayment : DAOBase
    {
        /// <summary>
        /// Messages read e.g. "DAL.ThePayment.GetEntity(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.ThePayment.";

        /// <summary>
        /// Static, so it is available when the instance SQL strings are initialized.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// PayType_Code is the lookup key even though the table also has RID.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ThePayments WHERE PayType_Code=@PayType_Code";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ThePayments";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ThePayments";
        /// <summary>
        /// {0} receives the row limit in GetTopXDataList.
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ThePayments";
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        private SqlParameter[] parms;
        #region IDAO 成员

        /// <summary>
        /// 获取业务实体
        /// </summary>
        /// <param name="payType_Code"></param>
        /// <returns></returns>
        public ThePaymentInfo GetEntity(string payType_Code)
        {
            // An empty entity is returned when no row matches, never null.
            ThePaymentInfo Entity = new ThePaymentInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(payType_Code);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // Only the first row is mapped, through the shared FillEntity.
                    FillEntity(Entity, reader);
                }
                // The reader is closed explicitly; it is not in a using block.
                reader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
            return Entity;
        }
        /// <summary>
        /// Maps one reader row. Convert.ToInt32 throws on a DBNull RID, whereas
        /// ConvertDataRowToEntity skips null columns.
        /// </summary>
        private void FillEntity(ThePaymentInfo entity, SqlDataReader dr)
        {
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.PayOccasion_Code = dr["PayOccasion_Code"].ToString();
            entity.PayType_Code = dr["PayType_Code"].ToString();
        }

        /// <summary>
        /// sql条件改造表示获取所有记录
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as no filter.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // A case-insensitive prefix test on the trimmed copy, needed because " WHERE 1=1 AND "
            // is prepended below.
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
                // E.g. "PayOccasion_Code='A'" gives "SELECT * FROM {prefix}ThePayments WHERE 1=1
                // AND PayOccasion_Code='A'".
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                // Returns the first table of the DataSet.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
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
            // Names must match the paging procedure. The filter is passed bare.
            SqlParameter[] parms = new SqlParameter[]
				{
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "ThePayments"),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"PayType_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
				};

            try
            {
                // This uses ConnectionString rather than DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The checks are inside the try, so a refused filter comes back with the CODE_PATH
                // prefix.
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
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // E.g. "PayType_Code='X'" gives "SELECT COUNT(*) FROM {prefix}ThePayments WHERE
                // PayType_Code='X'".
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) is an int, so the cast unboxes directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取TopX条业务实体
        /// </summary>
        /// <param name="topNum"></param>
        /// <returns></returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            // The same bare-filter rules as the list methods apply here.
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
            // E.g. topNum 5, filter "PayOccasion_Code='A'" and orderBy "RID" give "SELECT TOP 5 *
            // FROM {prefix}ThePayments WHERE 1=1 AND PayOccasion_Code='A' ORDER BY RID". TOP
            // applies after WHERE and ORDER BY. Without orderBy, SQL Server does not define which
            // rows are taken. topNum 0 returns no rows, and a negative value makes SQL Server
            // raise an error, which is rewrapped.
            string sql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                // Runs as plain text and returns the first table.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        // 构造函数参数
        private SqlParameter[] GetParameters(ThePaymentInfo entity)
        {
            // Binds RID as Int and both codes as VarChar.
            SqlParameter[] parameters = {					
                            SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),			
                            SQLHelper.MakeInParam("@PayOccasion_Code",SqlDbType.VarChar,entity.PayOccasion_Code),			
                            SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar,entity.PayType_Code)			
                        };

            return parameters;
        }
        private SqlParameter[] GetKeyParameter(string payType_Code)
        {
            // Binds the lookup code as VarChar for GetEntity.
            SqlParameter[] parameters = { 
            					SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar,payType_Code)			
            				};
            return parameters;
        }

        /// <summary>
        /// DataRow转实体对象
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public ThePaymentInfo ConvertDataRowToEntity(DataRow row)
        {
            // Works on rows from any of the list methods. A row without one of these columns makes
            // the DataRow indexer throw ArgumentException.
            ThePaymentInfo Entity = new ThePaymentInfo();
            // A DBNull column is skipped, leaving the entity's default value for that property.
            if (row["RID"] != DBNull.Value)
            {
                Entity.RID = Convert.ToInt32(row["RID"]);
            }
            if (row["PayOccasion_Code"] != DBNull.Value)
            {
                Entity.PayOccasion_Code = row["PayOccasion_Code"].ToString();
            }
            if (row["PayType_Code"] != DBNull.Value)
            {
                Entity.PayType_Code = row["PayType_Code"].ToString();
            }
            return Entity;
        }
        #endregion

    }
}
