/*
 * Data access for the Cancelled_Cards table, which holds one row per card number, using SQL
 * strings that include the configured table prefix. Insert runs on a caller-supplied
 * SqlTransaction, while Delete, Update, the Exists checks and GetEntity execute against
 * DBConfig.ConnectionString, so only inserts can join a wider transaction. Records are identified
 * by CardNo through GetKeyParameter or GetParameters. The list methods splice a caller-supplied
 * filter and order clause into SQL, reject filters that start with WHERE or AND, and page through
 * the prefixed Pager201301 stored procedure.
 */
using System;
using System.Data;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model;
using System.Data.SqlClient;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    public class CancelledCard : DAOBase
    {
        //代码路径
        private const string CODE_PATH = "DAL.CancelledCard.";

        static string Tb_Prefix = DBConfig.Tb_Prefix;
        // insert
        string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Cancelled_Cards" +
                                  "(" +
                                  "CardNo," +
                                  "Operate_Date," +
                                  "Operator_Code," +
                                  "Operator_Name," +
                                  "Shop_Code," +
                                  "Shop_Name" +
                                  ")" +
                                  "VALUES" +
                                  "(" +
                                  "@CardNo," +
                                  "@Operate_Date," +
                                  "@Operator_Code," +
                                  "@Operator_Name," +
                                  "@Shop_Code," +
                                  "@Shop_Name" +
                                  ")";

        //delete
        string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Cancelled_Cards" +
                                  " WHERE CardNo=@CardNo";
        //update
        string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Cancelled_Cards SET " +
                                  "CardNo=@CardNo," +
                                  "Operate_Date=@Operate_Date," +
                                  "Operator_Code=@Operator_Code," +
                                  "Operator_Name=@Operator_Name," +
                                  "Shop_Code=@Shop_Code," +
                                  "Shop_Name=@Shop_Name" +
                                  " WHERE CardNo=@CardNo";
        // select one
        string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Cancelled_Cards" +
                                  " WHERE CardNo=@CardNo";

        //exists by id
        string SQL_EXISTS_BY_ID =
            "SELECT * FROM " + Tb_Prefix + "Cancelled_Cards" +
            " WHERE CardNo=@CardNo";

        //exists by name
        string SQL_EXISTS_BY_NAME =
            "SELECT * FROM " + Tb_Prefix + "Cancelled_Cards" +
            " WHERE Operator_Name=@Operator_Name";

        // 返回所有实体的查询(select)语句
        string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Cancelled_Cards";

        //返回实体数量
        string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Cancelled_Cards";

        //分页存储过程名称
        string PRO_GETLIST = Tb_Prefix + "Pager201301";

        // 参数数组
        private SqlParameter[] parms;

        /// <summary>
        /// 向数据库插入新记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="trans">SqlTransaction对象</param>
        /// <returns>插入操作是否成功</returns>
        public Boolean Insert(CancelledCardInfo entity, SqlTransaction trans)
        {
            try
            {
                // Runs inside the caller's transaction, so the new row becomes permanent only if
                // the caller commits that transaction.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);

                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.Insert(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 从数据库删除一条记录
        /// </summary>
        /// <param name="cardNo">实体ID</param>
        /// <returns>删除对象操作是否成功</returns>
        public Boolean Delete(string cardNo)
        {
            try
            {
                // Delete keys on CardNo alone and runs outside any transaction. Deleting a card
                // number that has no row returns false instead of throwing.
                SqlParameter[] parm = GetKeyParameter(cardNo);

                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                        CommandType.Text, SQL_DELETE, parm);

                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.Delete(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 修改数据库中的数据
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>修改数据库中数据操作是否成功</returns>
        public Boolean Update(CancelledCardInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Update reuses the full six-value parameter set. Because the WHERE clause uses
                // @CardNo, only an existing row with the entity's CardNo is changed; otherwise the
                // method returns false.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                    CommandType.Text, SQL_UPDATE, parms);

                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.Update(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 以ID判断指定记录是否存在
        /// </summary>
        /// <param name="cardNo">唯一ID</param>
        /// <returns>指定记录是否存在</returns>
        public Boolean ExistsByID(string cardNo)
        {
            Boolean exists = false;

            try
            {
                SqlParameter[] parm = GetKeyParameter(cardNo);

                // Any returned row counts as existing: only the result of Read is used, and the
                // row's values are ignored.
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                 CommandType.Text, SQL_EXISTS_BY_ID, parm);

                if (dataReader.Read())
                {
                    exists = true;
                }
                dataReader.Close();

                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.ExistsByID(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 以操作员姓名判断指定记录是否存在
        /// </summary>
        /// <param name="operator_Name">操作员姓名</param>
        /// <returns>指定记录是否存在</returns>
        public Boolean ExistsByName(string operator_Name)
        {
            Boolean exists = false;

            try
            {
                // Built inline because the key helper only produces @CardNo. The method returns
                // true if any cancelled card row was recorded under this operator name.
                SqlParameter[] parm = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operator_Name)
                    };
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                 CommandType.Text, SQL_EXISTS_BY_NAME, parm);

                if (dataReader.Read())
                {
                    exists = true;
                }
                dataReader.Close();

                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.ExistsByName(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 将一条数据库记录转换为实体
        /// </summary>
        /// <param name="cardNo">实体唯一ID</param>
        /// <returns>实体</returns>
        public CancelledCardInfo GetEntity(string cardNo)
        {
            // The entity is created before the query, so a card number with no row yields a new
            // entity with default properties, not null. Callers must check its fields to detect
            // that the row is absent.
            CancelledCardInfo entity = new CancelledCardInfo();

            try
            {
                SqlParameter[] parm = GetKeyParameter(cardNo);

                SqlDataReader dataReader =
                   SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parm);
                if (dataReader.Read())
                {
                    entity.CardNo = dataReader["CardNo"].ToString();
                    // Operate_Date is converted without a DBNull check, so a NULL date makes
                    // Convert.ToDateTime throw InvalidCastException. NULL text columns become
                    // empty strings through DBNull.ToString.
                    entity.Operate_Date = Convert.ToDateTime(dataReader["Operate_Date"]);
                    entity.Operator_Code = dataReader["Operator_Code"].ToString();
                    entity.Operator_Name = dataReader["Operator_Name"].ToString();
                    entity.Shop_Code = dataReader["Shop_Code"].ToString();
                    entity.Shop_Name = dataReader["Shop_Name"].ToString();
                }

                dataReader.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.GetEntity(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 取得所有(或满足条件(sqlFilter参数构成的条件)的)记录
        /// </summary>
        /// <param name="sqlFilter">用于限制（或过滤）记录集的sql语句(可选,不以[where]或[and]开头)</param>
        /// <param name="orderBy">用于提供排序字段(可选,不以[order by]开头)</param>
        /// <returns>所有或指定记录集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty. The prefix checks use a trimmed upper-case copy,
            // so both " where x=1" and "And x=1" are rejected, while the untrimmed original is
            // what gets appended. These checks sit outside the try, so rejections reach callers
            // without the CODE_PATH prefix.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;

            // For example, sqlFilter "Shop_Code='01'" with orderBy "Operate_Date DESC" gives
            // SELECT * FROM <prefix>Cancelled_Cards WHERE 1=1 AND Shop_Code='01' ORDER BY
            // Operate_Date DESC. Both texts are inserted verbatim, so callers must quote and
            // escape literals themselves.
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString,
                        CommandType.Text, sql, parms);

                // Only the first result table of the DataSet is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.GetDataList(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 取得所有(或满足条件(sqlFilter参数构成的条件)的)记录的指定页
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">用于限制（或过滤）记录集的sql语句(可选,不以[where]或[and]开头)</param>
        /// <param name="orderBy">用于提供排序字段(可选,不以[order by]开头)</param>
        /// <returns>所有或指定记录集的指定页</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // This local array shadows the parms field. The stored procedure receives the prefixed
            // table name, the raw filter, CardNo as the key field, the order text, and the page
            // index and size; how the page is built is decided inside the procedure.
            SqlParameter[] parms = new SqlParameter[] 
	        { 
	            SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Cancelled_Cards"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "CardNo"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize),
	        };

            try
            {
                // Runs as CommandType.StoredProcedure, so PRO_GETLIST is sent as a procedure name,
                // not as SQL text.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,
                    CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.GetDataList(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 取得所有(或满足条件(sqlFilter参数构成的条件)的)记录的数量
        /// </summary>
        /// <param name="sqlFilter">用于限制（或过滤）记录集的sql语句(可选,不以[where]或[and]开头)</param>
        /// <returns>记录数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the validation sits inside the try, so a rejected filter reaches the caller
                // rewrapped with the CODE_PATH prefix, unlike in GetDataList.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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
                    // There is no "1=1 AND" here: "Shop_Code='01'" becomes SELECT COUNT(*) FROM
                    // <prefix>Cancelled_Cards WHERE Shop_Code='01', and an empty filter leaves a
                    // count over the whole table.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // SQL Server returns COUNT(*) as an int, which is what lets the direct (int)
                // unboxing of the scalar succeed.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.GetDataListCnt(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 返回增加、更新数据时使用的SqlParameter数组
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>SqlParameter数组</returns>
        private SqlParameter[] GetParameters(CancelledCardInfo entity)
        {
            // Create the parameters array
            SqlParameter[] parms = new SqlParameter[] 
	        { 
	            SQLHelper.MakeInParam("@CardNo", SqlDbType.VarChar, entity.CardNo),
                SQLHelper.MakeInParam("@Operate_Date", SqlDbType.DateTime, entity.Operate_Date),
                SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
                SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name)
	        };

            // Insert and Update share this array, so its parameter names must match both
            // SQL_INSERT and SQL_UPDATE. Operate_Date is typed DateTime and the other five values
            // are VarChar.
            return parms;
        }

        /// <summary>
        /// 返回操作记录时用于指定记录位置的SqlParameter数组
        /// </summary>
        /// <param name="cardNo">卡号</param>
        /// <returns>SqlParameter数组</returns>
        private SqlParameter[] GetKeyParameter(string cardNo)
        {
            // This single @CardNo parameter serves Delete, ExistsByID and GetEntity. A fresh array
            // is built on each call, so callers never share one.
            SqlParameter[] parm = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@CardNo",  SqlDbType.VarChar, cardNo)
                };

            return parm;
        }
    }
}
