/*
 * Reads and writes rows of the SS_Donate_Gift_Rules table. Each row ties a promotion strategy code
 * to a gift item: its code, name, unit, quantity and price, plus a charges value. Insert and
 * DeleteByStategyCode run on a SqlTransaction that the caller supplies, so their changes commit or
 * roll back with the caller's other work. Delete, Update and the lookups open their own connection
 * from the configured connection string. Entities become parameter arrays through GetParameters
 * and GetKeyParameter, and GetEntity turns a row back into an entity by column name. Lists come
 * either from a plain SELECT with a filter the caller builds or, one page at a time, from the
 * Pager201301 stored procedure, and GetDataListCnt gives the total for the same kind of filter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Sale.Strategy
{
    /// <summary>
    /// 促销策略－赠送商品规则(Database:va_member_201301, Table:va_SS_Donate_Gift_Rules)
    /// </summary>
    public class SSDonateGiftRule : DAOBase
    {
        #region 数据操作

        //const
        private const string CODE_PATH = "DAL.SSDonateGiftRule.";
        //table prefix
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        //sql
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SS_Donate_Gift_Rules(Strategy_Code,Charges,Item_Code,Item_Name,Unit,Quantity,Price)VALUES(@Strategy_Code,@Charges,@Item_Code,@Item_Name,@Unit,@Quantity,@Price)";

        /// <summary>
        /// Instance field that holds the array Insert and Update build from an entity; Delete,
        /// ExistsByID and GetEntity each declare a local array with the same name, which hides this
        /// field inside those methods.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 插入
        /// </summary>
        /// <returns>是否操作成功</returns>
        public bool Insert(SSDonateGiftRuleInfo entity, SqlTransaction trans)
        {
            // Runs on the caller's transaction and neither commits nor rolls back, so the new row
            // becomes permanent only when the caller commits.
            try
            {
                // GetParameters also supplies @RID, but the INSERT text names only the seven
                // non-key columns, so the entity's RID plays no part in the new row.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was written; a single-row INSERT reports 1 on
                // success.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                // Only the message text is carried over, prefixed with CODE_PATH and the method,
                // e.g. "DAL.SSDonateGiftRule.SSDonateGiftRule.Insert(...):" followed by the
                // database's message.
                throw new Exception(CODE_PATH + "SSDonateGiftRule.Insert(...):" + e.Message);
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <returns>是否操作成功</returns>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SS_Donate_Gift_Rules WHERE RID=@RID";
        /// <summary>
        /// Deletes one rule by RID on its own connection, outside any transaction; returns false
        /// when no row has that RID.
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateGiftRule.Delete(...):" + e.Message);
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        private string SQL_DELETE_BY_STRATEGYCODE = "DELETE FROM " + Tb_Prefix + "SS_Donate_Gift_Rules WHERE Strategy_Code=@Strategy_Code";
        /// <summary>
        /// Removes every gift rule of one strategy inside the caller's transaction. The affected
        /// row count is ignored, so the result is true even when the strategy had no rules; only
        /// the wrapped exception signals failure.
        /// </summary>
        public bool DeleteByStategyCode(string strategyCode,SqlTransaction trans)
        {
            try
            {
                SqlParameter[] parms = { SQLHelper.MakeInParam("@Strategy_Code", SqlDbType.VarChar, strategyCode) };
                SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_BY_STRATEGYCODE, parms);
                return true;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateGiftRule.DeleteByStategyCode(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SS_Donate_Gift_Rules SET Strategy_Code=@Strategy_Code,Charges=@Charges,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Quantity=@Quantity,Price=@Price WHERE RID=@RID";
        /// <summary>
        /// 更新
        /// </summary>
        /// <returns>是否操作成功</returns>
        public bool Update(SSDonateGiftRuleInfo entity)
        {
            try
            {
                // The UPDATE matches on the entity's RID and writes all seven other columns from
                // the entity as it stands, Strategy_Code included; it returns false when no row
                // has that RID.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateGiftRule.Update(...):" + e.Message);
            }
        }

        /// <summary>
        /// 是否已存在该记录
        /// </summary>
        /// <returns>是否存在</returns>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SS_Donate_Gift_Rules WHERE RID=@RID";
        /// <summary>
        /// Returns true as soon as the reader yields a first row for the RID; none of the row's
        /// columns are read.
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (read.Read())
                {
                    result = true;
                }
                read.Close();
                return result;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateGiftRule.ExistsByID(...):" + e.Message);
            }
        }
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SS_Donate_Gift_Rules WHERE Item_Name=@Item_Name";
        /// <summary>
        /// Looks for any gift rule with this exact Item_Name across all strategies, since the query
        /// has no Strategy_Code condition; whether case matters depends on the column's collation.
        /// </summary>
        public bool ExistsByName(string item_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = { SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name) };
                SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (read.Read())
                {
                    result = true;
                }
                read.Close();
                return result;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateGiftRule.ExistsByName(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据ID获得Entity信息
        /// </summary>
        /// <returns>SSDonateGiftRuleInfo</returns>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SS_Donate_Gift_Rules WHERE RID=@RID";
        /// <summary>
        /// Fills a new entity from the row with this RID. When no row matches, the freshly
        /// constructed entity is returned with no field set from the database, so ExistsByID is the
        /// way to tell absence apart.
        /// </summary>
        public SSDonateGiftRuleInfo GetEntity(int rID)
        {
            SSDonateGiftRuleInfo result = new SSDonateGiftRuleInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (read.Read())
                {
                    // Columns are read by name. A NULL in a text column becomes an empty string
                    // through DBNull's ToString, while a NULL in RID, Charges, Quantity or Price
                    // makes Convert throw, which reaches the caller as the wrapped exception.
                    result.RID = Convert.ToInt32(read["RID"]);
                    result.Strategy_Code = read["Strategy_Code"].ToString();
                    result.Charges = Convert.ToDecimal(read["Charges"]);
                    result.Item_Code = read["Item_Code"].ToString();
                    result.Item_Name = read["Item_Name"].ToString();
                    result.Unit = read["Unit"].ToString();
                    result.Quantity = Convert.ToDecimal(read["Quantity"]);
                    result.Price = Convert.ToDecimal(read["Price"]);
                }
                read.Close();
                return result;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateGiftRule.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 查询(sqlFilter不能以Where或And开头，如果是多个条件，请在外层将条件串接好传入)
        /// </summary>
        /// <returns>DataTable</returns>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SS_Donate_Gift_Rules";
        /// <summary>
        /// Builds plain SQL by appending the caller's filter and ordering text verbatim, so both
        /// must be valid T-SQL fragments that use this table's column names.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which returns every row.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Only this trimmed, upper-cased copy is checked; the filter itself is appended
            // unchanged. For example, "  where RID>5" becomes "WHERE RID>5" here and is rejected.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // These checks run before the try block, so their exceptions reach the caller
                // without the CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // With filter "Strategy_Code='S1'" and orderBy "RID DESC", the text becomes
                // "SELECT * FROM" plus the prefixed table, then "WHERE 1=1 AND Strategy_Code='S1'
                // ORDER BY RID DESC"; the 1=1 lets the filter always follow a fixed AND.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateGiftRule.GetDataList(...):" + e.Message);
            }
        }
        /// <summary>
        /// 分页查询(sqlFilter不能以Where或And开头，如果是多个条件，请在外层将条件串接好传入)
        /// </summary>
        /// <returns>DataTable</returns>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// Runs the same filter checks as the unpaged overload, then hands the table name, filter,
        /// key column, ordering, page number and page size to the Pager201301 stored procedure as
        /// named parameters; the rows in the page are decided by that procedure.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The table name goes in as a fixed literal with RID as its key column, and the filter
            // goes in without a leading WHERE or AND, as the checks above require.
            SqlParameter[] pms ={
									SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,"va_SS_Donate_Gift_Rules"),
									SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),                                   
									SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
									SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy), 
									SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
									SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
								};
            try
            {
                // Uses the ConnectionString inherited from DAOBase, whereas Delete, Update and the
                // lookups use DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, pms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateGiftRule.GetDataList(...):" + e.Message);
            }
        }

        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SS_Donate_Gift_Rules";
        /// <summary>
        /// 获取查询列表式总数
        /// </summary>
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Here the filter checks sit inside the try, so their exceptions come back wrapped
            // with the CODE_PATH prefix, unlike in GetDataList.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // No 1=1 is needed because the filter follows WHERE directly:
                    // "Strategy_Code='S1'" yields a COUNT(*) query ending in "WHERE
                    // Strategy_Code='S1'", and an empty filter leaves only a trailing space, so
                    // every row is counted.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // In SQL Server COUNT(*) yields an int, which is the type this unboxing cast to
                // int expects.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateGiftRule.GetDataListCnt(...):" + e.Message);
            }
        }


        /// <summary>
        /// Maps every entity field, RID included, to a typed input parameter; Insert and Update
        /// share this array, and each statement uses only the parameters it names.
        /// </summary>
        private SqlParameter[] GetParameters(SSDonateGiftRuleInfo entity)
        {
            SqlParameter[] parms ={
								SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
								SQLHelper.MakeInParam("@Strategy_Code",SqlDbType.VarChar,entity.Strategy_Code),
								SQLHelper.MakeInParam("@Charges",SqlDbType.Decimal,entity.Charges),
								SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
								SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
								SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
								SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
								SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price)   
								    };
            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms ={
			                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
			                  };
            return parms;
        }

        #endregion

    }
}
