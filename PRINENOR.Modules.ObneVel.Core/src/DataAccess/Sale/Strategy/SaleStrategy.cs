/*
 * Maps the prefixed Sale_Strategies table to SaleStrategyInfo through SQLHelper, keyed everywhere
 * by the string Strategy_Code. Inserts, full updates, status updates and single-column updates
 * count as successful when at least one row is affected. Existence checks by code or by name look
 * for a first readable row, and GetEntity copies one row onto a new entity. List, page and count
 * queries take a caller-written filter that must not begin with WHERE or AND. UpdateFieldValue
 * alone runs on a caller's SqlTransaction and takes its target column from a caller-given name,
 * which QuoteFieldName brackets. The parms field is set by the four write methods and passed by
 * the unpaged GetDataList.
 */
using System;
using System.Data;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Sale.Strategy
{
    /// <summary>
    /// Derives from DAOBase, whose ConnectionString member the paged list and count queries use;
    /// the other methods that connect by string use DBConfig.ConnectionString.
    /// </summary>
    public class SaleStrategy : DAOBase
    {
        //代码路径
        private const string CODE_PATH = "DAL.SaleStrategy.";

        /// <summary>
        /// Read once from DBConfig when the type is initialised, then concatenated into each SQL
        /// string field below as instances are created; SQL_UPDATE_FIELDVALUE keeps a {0} slot that
        /// string.Format later fills with the quoted column name.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;
        // insert
        string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Sale_Strategies" +
                                  "(" +
                                  "Strategy_Code," +
                                  "Strategy_Name," +
                                  "Strategy_Desc," +
                                  "Biz_Type," +
                                  "Category_Code," +
                                  "Limit_Age_Range," +
                                  "Limit_Sex," +
                                  "Limit_Customer_Type," +
                                  "Limit_Member_Level," +
                                  "Discount_Range_Type," +
                                  "Begin_Date," +
                                  "End_Date," +
                                  "Status," +
                                  "Is_Donate_Amount," +
                                  "Is_Donate_Gift," +
                                  "Is_Donate_Point," +
                                  "Is_Donate_Voucher," +
                                  "Is_Discount_Amount," +
                                  "Is_Discount_Rate," +
                                  "Create_Date," +
                                  "Create_Operator_Code," +
                                  "Create_Operator_Name," +
                                  "Shop_Code" +
                                  ")" +
                                  "VALUES" +
                                  "(" +
                                  "@Strategy_Code," +
                                  "@Strategy_Name," +
                                  "@Strategy_Desc," +
                                  "@Biz_Type," +
                                  "@Category_Code," +
                                  "@Limit_Age_Range," +
                                  "@Limit_Sex," +
                                  "@Limit_Customer_Type," +
                                  "@Limit_Member_Level," +
                                  "@Discount_Range_Type," +
                                  "@Begin_Date," +
                                  "@End_Date," +
                                  "@Status," +
                                  "@Is_Donate_Amount," +
                                  "@Is_Donate_Gift," +
                                  "@Is_Donate_Point," +
                                  "@Is_Donate_Voucher," +
                                  "@Is_Discount_Amount," +
                                  "@Is_Discount_Rate," +
                                  "@Create_Date," +
                                  "@Create_Operator_Code," +
                                  "@Create_Operator_Name," +
                                  "@Shop_Code" +
                                  ")";

        //delete
        string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Sale_Strategies" +
                                  " WHERE Strategy_Code=@Strategy_Code";
        //update
        string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Sale_Strategies SET " +
                                  "Strategy_Code=@Strategy_Code," +
                                  "Strategy_Name=@Strategy_Name," +
                                  "Strategy_Desc=@Strategy_Desc," +
                                  "Biz_Type=@Biz_Type," +
                                  "Category_Code=@Category_Code," +
                                  "Limit_Age_Range=@Limit_Age_Range," +
                                  "Limit_Sex=@Limit_Sex," +
                                  "Limit_Customer_Type=@Limit_Customer_Type," +
                                  "Limit_Member_Level=@Limit_Member_Level," +
                                  "Discount_Range_Type=@Discount_Range_Type," +
                                  "Begin_Date=@Begin_Date," +
                                  "End_Date=@End_Date," +
                                  "Status=@Status," +
                                  "Is_Donate_Amount=@Is_Donate_Amount," +
                                  "Is_Donate_Gift=@Is_Donate_Gift," +
                                  "Is_Donate_Point=@Is_Donate_Point," +
                                  "Is_Donate_Voucher=@Is_Donate_Voucher," +
                                  "Is_Discount_Amount=@Is_Discount_Amount," +
                                  "Is_Discount_Rate=@Is_Discount_Rate," +
                                  "Create_Date=@Create_Date," +
                                  "Create_Operator_Code=@Create_Operator_Code," +
                                  "Create_Operator_Name=@Create_Operator_Name," +
                                  "Shop_Code=@Shop_Code" +
                                  " WHERE Strategy_Code=@Strategy_Code";

        //Update Status
        string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "Sale_Strategies SET " +
                                "Status=@Status" +
                                " WHERE Strategy_Code=@Strategy_Code";

        //Update FieldValue
        string SQL_UPDATE_FIELDVALUE = "UPDATE " + Tb_Prefix + "Sale_Strategies SET " +
                                "{0}=@Field_Value" +
                                " WHERE Strategy_Code=@Strategy_Code";

        // select one
        string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Sale_Strategies" +
                                  " WHERE Strategy_Code=@Strategy_Code";

        //exists by id
        string SQL_EXISTS_BY_ID =
            "SELECT * FROM " + Tb_Prefix + "Sale_Strategies" +
            " WHERE Strategy_Code=@Strategy_Code";

        //exists by name
        string SQL_EXISTS_BY_NAME =
            "SELECT * FROM " + Tb_Prefix + "Sale_Strategies" +
            " WHERE Strategy_Name=@Strategy_Name";

        // 返回所有实体的查询(select)语句
        string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Sale_Strategies";

        //返回实体数量
        string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Sale_Strategies";

        //分页存储过程名称
        string PRO_GETLIST = Tb_Prefix + "Pager201301";

        // 参数数组
        private SqlParameter[] parms;

        /// <summary>
        /// 向数据库插入新记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>插入操作是否成功</returns>
        public Boolean Insert(SaleStrategyInfo entity)
        {
            // All 23 columns, including the create date and the creating operator, come straight
            // from the entity; nothing is defaulted here.
            try
            {
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                        CommandType.Text, SQL_INSERT, parms);

                // Returns false only when no rows were affected; database errors surface as the
                // wrapped exception below instead.
                return (result > 0) ? true : false;
            }
            catch(Exception ex)
            {
                // Only the message survives; callers see a plain Exception whose text starts
                // "DAL.SaleStrategy.SaleStrategy.Insert(...):".
                throw new Exception(CODE_PATH + "SaleStrategy.Insert(...):" 
                    + ex.Message);
            }
        }

        /// <summary>
        /// 从数据库删除一条记录
        /// </summary>
        /// <param name="strategy_Code">实体ID</param>
        /// <returns>删除对象操作是否成功</returns>
        public Boolean Delete(string strategy_Code)
        {
            // Deletes by Strategy_Code, so an unknown code affects nothing and returns false.
            try
            {
                SqlParameter[] parm = GetKeyParameter(strategy_Code);

                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                        CommandType.Text, SQL_DELETE, parm);

                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.Delete(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 修改数据库中的数据
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>修改数据库中数据操作是否成功</returns>
        public Boolean Update(SaleStrategyInfo entity)
        {
            try
            {
                // SQL_UPDATE sets Strategy_Code from the same @Strategy_Code it matches on, so
                // this method cannot change a strategy's code; every other column, the Create_*
                // fields included, is overwritten from the entity.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                    CommandType.Text, SQL_UPDATE, parms);

                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.Update(...):"
                    + ex.Message);
            }
        }
        /// <summary>
        /// Changes only the Status column of the strategy whose code equals key, leaving all other
        /// columns untouched.
        /// </summary>
        public Boolean UpdateStatus(string key, string value)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Status",  SqlDbType.VarChar,value),
                    SQLHelper.MakeInParam("@Strategy_Code",  SqlDbType.VarChar,key)
	            };
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                    CommandType.Text, SQL_UPDATE_STATUS, parms);

                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.UpdateStatus(...):"
                    + ex.Message);
            }
        }
        /// <summary>
        /// Sets one caller-named column to value for the strategy coded key. The value is always
        /// sent as VarChar, so a non-text column relies on SQL Server converting the string, and a
        /// failed conversion comes back as the wrapped exception.
        /// </summary>
        public Boolean UpdateFieldValue(string key, string value, string fieldName, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Field_Value",  SqlDbType.VarChar,value),
                    SQLHelper.MakeInParam("@Strategy_Code",  SqlDbType.VarChar,key)
	            };
                // Example: fieldName "Is_Donate_Gift" gives UPDATE P_Sale_Strategies SET
                // [Is_Donate_Gift]=@Field_Value WHERE Strategy_Code=@Strategy_Code.
                string sql = string.Format(SQL_UPDATE_FIELDVALUE,QuoteFieldName(fieldName));
                // Runs through the caller's transaction rather than DBConfig.ConnectionString, and
                // commit or rollback is left to the caller, so this change succeeds or fails
                // together with the caller's other work.
                int result = SQLHelper.ExecuteNonQuery(trans,
                    CommandType.Text, sql, parms);

                // A key that matches no strategy returns false, and the caller decides whether
                // that should roll back the transaction.
                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.UpdateFieldValue(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 以ID判断指定记录是否存在
        /// </summary>
        /// <param name="strategy_Code">唯一ID</param>
        /// <returns>指定记录是否存在</returns>
        public Boolean ExistsByID(string strategy_Code)
        {
            // Starts false, so a query that yields no row reports absence.
            Boolean exists = false;

            try
            {
                SqlParameter[] parm = GetKeyParameter(strategy_Code);

                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                 CommandType.Text, SQL_EXISTS_BY_ID, parm);

                // Only the presence of a first row matters; the full rows selected by
                // SQL_EXISTS_BY_ID are not read.
                if (dataReader.Read())
                {
                    exists = true;
                }
                dataReader.Close();

                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.ExistsByID(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 以策略名称判断指定记录是否存在
        /// </summary>
        /// <param name="strategy_Name">策略名称</param>
        /// <returns>指定记录是否存在</returns>
        public Boolean ExistsByName(string strategy_Name)
        {
            Boolean exists = false;

            try
            {
                // Matches Strategy_Name by SQL equality, so it finds a strategy with exactly this
                // name whatever its code.
                SqlParameter[] parm = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Strategy_Name", SqlDbType.VarChar, strategy_Name)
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
                throw new Exception(CODE_PATH + "SaleStrategy.ExistsByName(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 将一条数据库记录转换为实体
        /// </summary>
        /// <param name="strategy_Code">实体唯一ID</param>
        /// <returns>实体</returns>
        public SaleStrategyInfo GetEntity(string strategy_Code)
        {
            // Returned unfilled, never null, when no strategy has the given code.
            SaleStrategyInfo entity = new SaleStrategyInfo();

            try
            {
                SqlParameter[] parm = GetKeyParameter(strategy_Code);

                SqlDataReader dataReader =
                   SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parm);
                if (dataReader.Read())
                {
                    // String columns go through ToString, so SQL NULL becomes an empty string, and
                    // the Is_* flags stay as text instead of becoming booleans.
                    entity.Strategy_Code = dataReader["Strategy_Code"].ToString();
                    entity.Strategy_Name = dataReader["Strategy_Name"].ToString();
                    entity.Strategy_Desc = dataReader["Strategy_Desc"].ToString();
                    entity.Biz_Type = dataReader["Biz_Type"].ToString();
                    entity.Category_Code = dataReader["Category_Code"].ToString();
                    entity.Limit_Age_Range = dataReader["Limit_Age_Range"].ToString();
                    entity.Limit_Sex = dataReader["Limit_Sex"].ToString();
                    entity.Limit_Customer_Type = dataReader["Limit_Customer_Type"].ToString();
                    entity.Limit_Member_Level = dataReader["Limit_Member_Level"].ToString();
                    entity.Discount_Range_Type = dataReader["Discount_Range_Type"].ToString();
                    // Convert.ToDateTime throws on a NULL Begin_Date, End_Date or Create_Date, and
                    // the catch below reports that as a GetEntity failure.
                    entity.Begin_Date = Convert.ToDateTime(dataReader["Begin_Date"]);
                    entity.End_Date = Convert.ToDateTime(dataReader["End_Date"]);
                    entity.Status = dataReader["Status"].ToString();
                    entity.Is_Donate_Amount = dataReader["Is_Donate_Amount"].ToString();
                    entity.Is_Donate_Gift = dataReader["Is_Donate_Gift"].ToString();
                    entity.Is_Donate_Point = dataReader["Is_Donate_Point"].ToString();
                    entity.Is_Donate_Voucher = dataReader["Is_Donate_Voucher"].ToString();
                    entity.Is_Discount_Amount = dataReader["Is_Discount_Amount"].ToString();
                    entity.Is_Discount_Rate = dataReader["Is_Discount_Rate"].ToString();
                    entity.Create_Date = Convert.ToDateTime(dataReader["Create_Date"]);
                    entity.Create_Operator_Code = dataReader["Create_Operator_Code"].ToString();
                    entity.Create_Operator_Name = dataReader["Create_Operator_Name"].ToString();
                    entity.Shop_Code = dataReader["Shop_Code"].ToString();
                }

                dataReader.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetEntity(...):"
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
            // Null becomes empty, so the checks below and the IsNullOrEmpty test need no separate
            // null handling.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // Upper-casing and trimming also catch forms such as " Where x=1" that would clash
            // with the fixed WHERE 1=1 AND prefix; these throws come before the try, so their
            // messages carry no CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: "Status='1' AND Biz_Type='A'" with orderBy "Begin_Date DESC" yields
                // SELECT * FROM P_Sale_Strategies WHERE 1=1 AND Status='1' AND Biz_Type='A' ORDER
                // BY Begin_Date DESC.
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended word for word after ORDER BY, so it must hold only the
                // columns and their directions.
                sql = sql + " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString,
                        CommandType.Text, sql, parms);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetDataList(...):"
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
            // Applies the same filter checks as the unpaged overload before building the
            // procedure's parameters.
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

            // The paging procedure gets the prefixed table name, Strategy_Code as its key column,
            // the bare filter, the ordering, and the page index and size as passed; no WHERE is
            // added here, and page numbering is decided by the procedure.
            SqlParameter[] parms = new SqlParameter[] 
	        { 
	            SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Sale_Strategies"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Strategy_Code"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize),
	        };

            try
            {
                // Connects via the inherited ConnectionString and calls PRO_GETLIST as a stored
                // procedure.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,
                    CommandType.StoredProcedure, PRO_GETLIST, parms);

                // Only the first result table is returned; any later result sets from the
                // procedure are not passed back.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetDataList(...):"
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
            // Here the filter checks sit inside the try, so their messages come back prefixed with
            // CODE_PATH and the method name.
            try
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

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // A bare WHERE is used here, not WHERE 1=1 AND.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // Example: "Status='1'" gives SELECT COUNT(*) FROM P_Sale_Strategies WHERE
                // Status='1'; an empty filter leaves only a trailing space, so every row is
                // counted.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // SQL Server returns COUNT(*) as int, so the unboxing cast matches, and no
                // parameters are passed because the filter is literal SQL.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetDataListCnt(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 返回增加、更新数据时使用的SqlParameter数组
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>SqlParameter数组</returns>
        private SqlParameter[] GetParameters(SaleStrategyInfo entity)
        {
            // Create the parameters array
            SqlParameter[] parms = new SqlParameter[] 
	        { 
	            SQLHelper.MakeInParam("@Strategy_Code", SqlDbType.VarChar, entity.Strategy_Code),
                SQLHelper.MakeInParam("@Strategy_Name", SqlDbType.VarChar, entity.Strategy_Name),
                SQLHelper.MakeInParam("@Strategy_Desc", SqlDbType.VarChar, entity.Strategy_Desc),
                SQLHelper.MakeInParam("@Biz_Type", SqlDbType.VarChar, entity.Biz_Type),
                SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, entity.Category_Code),
                SQLHelper.MakeInParam("@Limit_Age_Range", SqlDbType.VarChar, entity.Limit_Age_Range),
                SQLHelper.MakeInParam("@Limit_Sex", SqlDbType.VarChar, entity.Limit_Sex),
                SQLHelper.MakeInParam("@Limit_Customer_Type", SqlDbType.VarChar, entity.Limit_Customer_Type),
                SQLHelper.MakeInParam("@Limit_Member_Level", SqlDbType.VarChar, entity.Limit_Member_Level),
                SQLHelper.MakeInParam("@Discount_Range_Type", SqlDbType.VarChar, entity.Discount_Range_Type),
                SQLHelper.MakeInParam("@Begin_Date", SqlDbType.DateTime, entity.Begin_Date),
                SQLHelper.MakeInParam("@End_Date", SqlDbType.DateTime, entity.End_Date),
                SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status),
                SQLHelper.MakeInParam("@Is_Donate_Amount", SqlDbType.VarChar, entity.Is_Donate_Amount),
                SQLHelper.MakeInParam("@Is_Donate_Gift", SqlDbType.VarChar, entity.Is_Donate_Gift),
                SQLHelper.MakeInParam("@Is_Donate_Point", SqlDbType.VarChar, entity.Is_Donate_Point),
                SQLHelper.MakeInParam("@Is_Donate_Voucher", SqlDbType.VarChar, entity.Is_Donate_Voucher),
                SQLHelper.MakeInParam("@Is_Discount_Amount", SqlDbType.VarChar, entity.Is_Discount_Amount),
                SQLHelper.MakeInParam("@Is_Discount_Rate", SqlDbType.VarChar, entity.Is_Discount_Rate),
                SQLHelper.MakeInParam("@Create_Date", SqlDbType.DateTime, entity.Create_Date),
                SQLHelper.MakeInParam("@Create_Operator_Code", SqlDbType.VarChar, entity.Create_Operator_Code),
                SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
                SQLHelper.MakeInParam("@Create_Operator_Name", SqlDbType.VarChar, entity.Create_Operator_Name)
	        };

            // The array holds 23 parameters, one for each column of SQL_INSERT and SQL_UPDATE.
            // Begin_Date, End_Date and Create_Date are sent as DateTime and all the rest, the Is_*
            // flags included, as VarChar. Shop_Code comes before Create_Operator_Name here, the
            // reverse of the SQL, which does not matter because text commands bind parameters by
            // name.
            return parms;
        }

        /// <summary>
        /// 返回操作记录时用于指定记录位置的SqlParameter数组
        /// </summary>
        /// <param name="strategy_Code">策略编码</param>
        /// <returns>SqlParameter数组</returns>
        private SqlParameter[] GetKeyParameter(string strategy_Code)
        {
            // Provides the single @Strategy_Code parameter used by Delete, ExistsByID and
            // GetEntity; a new array is built on each call, so no SqlParameter is attached to two
            // commands.
            SqlParameter[] parm = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@Strategy_Code",  SqlDbType.VarChar, strategy_Code)
                };

            return parm;
        }

        /// <summary>
        /// Turns a column name into a bracketed SQL Server identifier: it trims the name, removes
        /// one enclosing [ ] pair, doubles each ] inside and wraps the result in brackets.
        /// </summary>
        private static string QuoteFieldName(string fieldName)
        {
            // A null name becomes empty and ends up as [].
            string name = (fieldName ?? string.Empty).Trim();
            // Example: " [Status] " trims to "[Status]", is stripped to Status and is returned as
            // [Status].
            if (name.StartsWith("[") && name.EndsWith("]") && name.Length >= 2)
            {
                name = name.Substring(1, name.Length - 2);
            }
            // Doubling ] is how SQL Server escapes it inside brackets, so "a]b" becomes [a]]b],
            // which the server reads as the single name a]b.
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
