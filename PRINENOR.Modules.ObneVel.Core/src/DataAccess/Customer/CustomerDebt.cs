/*
 * Reads and writes rows of the prefixed Customer_Debts table, each holding a consumption charged
 * to a customer and its later repayment. Writes bind values from a CustomerDebtInfo through
 * GetParameters, or the key alone through GetKeyParameter, and run through SQLHelper on a fresh
 * DBConfig connection or inside a caller's SqlTransaction. Single-row reads map the first returned
 * row through FillEntity. List, count and total queries take a raw filter that must not begin with
 * WHERE or AND. Errors are rethrown as plain Exceptions prefixed with CODE_PATH and the method
 * label.
 */
namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Customer
{

    #region 引用命名空间
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using PRINENOR.Utils;
    using PRINENOR.Modules.ObneVel.Core.Config;
    #endregion

    /// <summary>
    /// 数据访问类:CustomerDebtInfo。
    /// </summary>
    public class CustomerDebt : DAOBase 
    {
        /// <summary>
        /// Prefix for every rethrown error message; joined with the method label, a failed insert
        /// reports "DAL.CustomerDebt.CustomerDebt.Insert(...):" followed by the original message
        /// text.
        /// </summary>
        private const string CODE_PATH = "DAL.CustomerDebt.";

        #region SQL语句
        // 插入SQL
        private string SQL_INSERT = string.Concat(
            "INSERT INTO ", Tb_Prefix, "Customer_Debts",
            "(Shop_Code,Shop_Name,Customer_Name,MobileNo,Consume_BizNo,Consume_Date,Consume_Operator_Code,Consume_Operator_Name,Consume_Amount,Is_Repaied,Repay_Operator_Code,Repay_Operator_Name,Repay_Date,Remark)", 
            "VALUES(@Shop_Code,@Shop_Name,@Customer_Name,@MobileNo,@Consume_BizNo,@Consume_Date,@Consume_Operator_Code,@Consume_Operator_Name,@Consume_Amount,@Is_Repaied,@Repay_Operator_Code,@Repay_Operator_Name,@Repay_Date,@Remark)");

        // 删除SQL
        private string SQL_DELETE = string.Concat(
            "DELETE FROM ", Tb_Prefix, "Customer_Debts",
            " WHERE ",
            " RID=@RID");

        // 删除SQL
        private string SQL_DELETE_BY_CONSUMEBIZNO = string.Concat(
            "DELETE FROM ", Tb_Prefix, "Customer_Debts",
            " WHERE ",
            " Consume_BizNo=@Consume_BizNo");

        // 更新SQL
        private string SQL_UPDATE = string.Concat(
            "UPDATE ", Tb_Prefix, "Customer_Debts",
            " SET ",
            " Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Customer_Name=@Customer_Name,MobileNo=@MobileNo,Consume_BizNo=@Consume_BizNo,Consume_Date=@Consume_Date,Consume_Operator_Code=@Consume_Operator_Code,Consume_Operator_Name=@Consume_Operator_Name,Consume_Amount=@Consume_Amount,Is_Repaied=@Is_Repaied,Repay_Operator_Code=@Repay_Operator_Code,Repay_Operator_Name=@Repay_Operator_Name,Repay_Date=@Repay_Date,Remark=@Remark",
            " WHERE ",
            " RID=@RID");

        // 获取实体SQL
        private string SQL_GETENTITY = string.Concat(
            "SELECT ",
            " *",
            " FROM ", Tb_Prefix, "Customer_Debts",
            " WHERE ",
            " RID=@RID");

        // 获取实体SQL
        private string SQL_GETENTITY_BY_CONSUMEBIZNO = string.Concat(
            "SELECT ",
            " *",
            " FROM ", Tb_Prefix, "Customer_Debts",
            " WHERE ",
            " Consume_BizNo=@Consume_BizNo");

        // 是否存在的SQL
        private string SQL_EXISTS_BY_ID = string.Concat(
            "SELECT ",
            " *",
            " FROM ", Tb_Prefix, "Customer_Debts",
            " WHERE ",
            " RID=@RID");

        // 是否存在的SQL
        private string SQL_EXISTS_BY_NAME = string.Concat(
            "SELECT ",
            " *",
            " FROM ", Tb_Prefix, "Customer_Debts",
            " WHERE ",
            " Shop_Name=@Shop_Name");

        // 获取列表SQL
        private string SQL_GETLIST = string.Concat(
            " SELECT ",
            " *",
            " FROM " + Tb_Prefix + "Customer_Debts");

        // 获取列表SQL(返回记录数)
        private string SQL_GETLIST_CNT = string.Concat(
            " SELECT ",
            " COUNT(*)",
            " FROM " + Tb_Prefix + "Customer_Debts");

        // 获取消费总额
        private string SQL_GET_TOTALAMOUNT = string.Concat(
            " SELECT ",
            " SUM(Consume_Amount) as TotalAmount",
            " FROM " + Tb_Prefix + "Customer_Debts");

        // 存储过程名称
        private string PRO_GETLIST = string.Concat(Tb_Prefix, "Pager201301");

        /// <summary>
        /// Being static, this is assigned when the class is initialized, before any instance field
        /// initializer runs, so the SQL strings declared earlier in the class already see the
        /// configured table prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        // 还款时的SQL
        private string SQL_REPAY = string.Concat(
            "UPDATE ", Tb_Prefix, "Customer_Debts",
            " SET ",
            " Is_Repaied=@Is_Repaied,Repay_Operator_Code=@Repay_Operator_Code,Repay_Operator_Name=@Repay_Operator_Name,Repay_Date=@Repay_Date",
            " WHERE ",
            " RID=@RID");

        #endregion

        /// <summary>
        /// 对应SQL的参数
        /// </summary>
        private SqlParameter[] parms;

        #region 增加、删除、更新

        /// <summary>
        /// 创建一条数据
        /// </summary>
        public bool Insert(PRINENOR.Modules.ObneVel.Core.Model.Customer.CustomerDebtInfo entity, SqlTransaction trans)
        {
            try
            {
                // The array is stored in the shared parms field. GetParameters also supplies @RID,
                // which the insert text never references, because RID is not in the inserted
                // column list.
                parms = GetParameters(entity);
                // Runs on the caller's transaction, so the new row commits or rolls back together
                // with the caller's other work in that transaction.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was inserted; zero affected rows gives false rather
                // than an exception.
                return result > 0 ? true : false;

            }
            catch (Exception ex)
            {
                // Only the message text of the caught exception is carried into the new one, after
                // the CODE_PATH and method prefix.
                throw new Exception(CODE_PATH + "CustomerDebt.Insert(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                // Delete runs on its own DBConfig connection, outside any transaction, and matches
                // on the primary key only.
                SqlParameter[] parms = GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no row has that RID.
                return result > 0 ? true : false;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool DeleteByConsumeBizNo(string consumeBizNo, SqlTransaction trans)
        {
            try
            {
                // Only the business number is bound here; the row key plays no part in this
                // delete.
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Consume_BizNo",SqlDbType.VarChar,consumeBizNo),
			    };
                // Joins the caller's transaction and removes every row carrying this business
                // number, not just one; the result is true if at least one row went.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_BY_CONSUMEBIZNO, parms);
                return result > 0 ? true : false;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.DeleteByConsumeBizNo(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(PRINENOR.Modules.ObneVel.Core.Model.Customer.CustomerDebtInfo entity)
        {
            try
            {
                // Binds all fifteen values. The WHERE clause uses @RID, so entity.RID must be the
                // key of an existing row, and every other column is overwritten with the entity's
                // current values, empty ones included.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no row has entity.RID.
                return result > 0 ? true : false;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.Update(...):" + ex.Message);
            }
        }

        #endregion

        #region 是否存在

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool ExistsByID(int rID)
        {
            // Stays false when the query returns no row.
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // The query returns whole rows, but only whether a first row exists decides the
                // result.
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (rdr.Read())
                {
                    result = true;
                }
                rdr.Close();
                return result;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool ExistsByName(string shop_Name)
        {
            bool result = false;
            try
            {
                // Checks the Shop_Name column of debt rows: true when at least one debt row
                // carries this shop name under the database's comparison rules.
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,shop_Name),
			    };
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (rdr.Read())
                {
                    result = true;
                }
                rdr.Close();
                return result;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.ExistsByName(...):" + ex.Message);
            }
        }


        #endregion

        #region 获取实体

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public PRINENOR.Modules.ObneVel.Core.Model.Customer.CustomerDebtInfo GetEntity(int rID)
        {
            // Created before the query, so a miss returns a freshly constructed CustomerDebtInfo
            // rather than null; callers must inspect its fields to tell a miss from a hit.
            PRINENOR.Modules.ObneVel.Core.Model.Customer.CustomerDebtInfo entity = new PRINENOR.Modules.ObneVel.Core.Model.Customer.CustomerDebtInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // RID is the key, so at most one row is expected and only the first is read.
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public PRINENOR.Modules.ObneVel.Core.Model.Customer.CustomerDebtInfo GetEntityByBizNo(string bizNo, SqlTransaction trans)
        {
            // As in GetEntity, a miss returns a new unfilled entity instead of null.
            PRINENOR.Modules.ObneVel.Core.Model.Customer.CustomerDebtInfo entity = new PRINENOR.Modules.ObneVel.Core.Model.Customer.CustomerDebtInfo();
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Consume_BizNo",SqlDbType.VarChar,bizNo),
			    };
                // Runs under the caller's transaction, so it can see debt rows written earlier in
                // that same transaction before it commits.
                SqlDataReader dr = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_GETENTITY_BY_CONSUMEBIZNO, parms);
                // If several rows share the business number, only the first one returned is
                // mapped.
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 填充实体
        /// </summary>
        private void FillEntity(PRINENOR.Modules.ObneVel.Core.Model.Customer.CustomerDebtInfo entity, SqlDataReader dr)
        {
            // Column names must match the table; an absent column makes the reader's indexer
            // throw.
            entity.RID = Convert.ToInt32(dr["RID"]);
            // ToString turns a database NULL into an empty string, so text fields never come back
            // null from this mapping.
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.Customer_Name = dr["Customer_Name"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Consume_BizNo = dr["Consume_BizNo"].ToString();
            entity.Consume_Date = Convert.ToDateTime(dr["Consume_Date"]);
            entity.Consume_Operator_Code = dr["Consume_Operator_Code"].ToString();
            entity.Consume_Operator_Name = dr["Consume_Operator_Name"].ToString();
            entity.Consume_Amount = Convert.ToDecimal(dr["Consume_Amount"]);
            // Is_Repaied is kept as text, the same form Repay writes from its isRepaied argument.
            entity.Is_Repaied = dr["Is_Repaied"].ToString();
            entity.Repay_Operator_Code = dr["Repay_Operator_Code"].ToString();
            entity.Repay_Operator_Name = dr["Repay_Operator_Name"].ToString();
            entity.Repay_Date = Convert.ToDateTime(dr["Repay_Date"]);
            entity.Remark = dr["Remark"].ToString();
		
        }

        #endregion

        #region 获取列表

        /// <summary>
        /// 获取列表全部数据
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
			// A null filter becomes empty, so the checks below and the IsNullOrEmpty test treat it
			// as no filter at all.
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Trimming and upper-casing make the check ignore case and leading spaces: "  where
            // Shop_Code='S01'" and "And RID>1" are both rejected.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The method supplies its own WHERE and AND, so a filter carrying either would produce
            // broken SQL. These throws sit before the try block and reach the caller without the
            // CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
						
	    	string sqlText = SQL_GETLIST;		
            //组织where语句
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                // Worked case: filter "Shop_Code='S01'" with orderBy "RID DESC" builds " SELECT *
                // FROM <prefix>Customer_Debts WHERE 1=1 AND Shop_Code='S01' ORDER BY RID DESC".
                // Both texts go in verbatim and must be valid SQL for this table.
                sqlText = sqlText + " WHERE 1=1 AND " + sqlFilter;
            }
						
	    	//组织order语句
			if (!String.IsNullOrEmpty(orderBy))
            {
                // Appended only when orderBy is non-empty; otherwise row order is left to the
                // database.
                sqlText = sqlText + " ORDER BY " + orderBy;
            }
						
            try
            {
                DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText, parms);
                // Only the first result table is returned; a filter matching nothing gives an
                // empty table.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取列表数据(带分页功能)
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
			// Same null handling and prefix checks as the unpaged overload, again thrown before
			// the try block.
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
            // The paging procedure receives the prefixed table name, the raw filter without WHERE,
            // the key column RID, the order text, and the page index and size as values.
            SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, Tb_Prefix + "Customer_Debts"),
					SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
					SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
					SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
					SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)};

            try
            {
                // Uses the inherited ConnectionString and calls the procedure named by
                // PRO_GETLIST, the prefixed Pager201301.
                DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取列表记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
				// Unlike GetDataList, the validation here runs inside try, so a rejected filter
				// surfaces wrapped with the CODE_PATH prefix.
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
				
				if (!String.IsNullOrEmpty(sqlFilter))
				{
					// The count query adds a bare WHERE, without the 1=1 guard that the list query
					// uses.
					sqlFilter = "WHERE " + sqlFilter;
				}
				
				// Worked case: filter "Is_Repaied='1'" gives " SELECT COUNT(*) FROM
				// <prefix>Customer_Debts WHERE Is_Repaied='1'"; an empty filter leaves only a
				// trailing space and counts every row.
				string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) yields an int in SQL Server, so the object result unboxes straight to
                // int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion

        #region 内部方法

        /// <summary>
        /// 生成Command参数
        /// </summary>
        private SqlParameter[] GetParameters(PRINENOR.Modules.ObneVel.Core.Model.Customer.CustomerDebtInfo entity)
        {
			// Names must match the placeholders in SQL_INSERT and SQL_UPDATE; one array serves
			// both statements, with @RID used only by the update.
			return new SqlParameter[]{
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
				SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
				SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
				SQLHelper.MakeInParam("@Customer_Name",SqlDbType.VarChar,entity.Customer_Name),
				SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
				SQLHelper.MakeInParam("@Consume_BizNo",SqlDbType.VarChar,entity.Consume_BizNo),
				SQLHelper.MakeInParam("@Consume_Date",SqlDbType.DateTime,entity.Consume_Date),
				SQLHelper.MakeInParam("@Consume_Operator_Code",SqlDbType.VarChar,entity.Consume_Operator_Code),
				SQLHelper.MakeInParam("@Consume_Operator_Name",SqlDbType.VarChar,entity.Consume_Operator_Name),
				SQLHelper.MakeInParam("@Consume_Amount",SqlDbType.Decimal,entity.Consume_Amount),
				SQLHelper.MakeInParam("@Is_Repaied",SqlDbType.VarChar,entity.Is_Repaied),
				SQLHelper.MakeInParam("@Repay_Operator_Code",SqlDbType.VarChar,entity.Repay_Operator_Code),
				SQLHelper.MakeInParam("@Repay_Operator_Name",SqlDbType.VarChar,entity.Repay_Operator_Name),
				SQLHelper.MakeInParam("@Repay_Date",SqlDbType.DateTime,entity.Repay_Date),
				SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark)};
        }

        /// <summary>
        /// 生成Command参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
			// Key-only parameter shared by Delete, ExistsByID and GetEntity, whose statements all
			// filter on RID=@RID.
			return new SqlParameter[]{
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)};
        }

        #endregion
        
        #region 扩展方法

        /// <summary>
        /// 根据条件获取消费总额
        /// </summary>
        public void GetTotalConsumeAmount(string sqlFilter,out decimal totalAmount)
        {
            // Assigned first, so the out value is 0 whenever the query yields no usable sum.
            totalAmount = 0.0M;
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

                // Same filter rules as GetDataListCnt: validated inside try, then prefixed with a
                // bare WHERE.
                if (!String.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string sqlText = SQL_GET_TOTALAMOUNT + " " + sqlFilter;
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sqlText);
                // SUM over zero matching rows returns NULL, read back as DBNull, so an empty match
                // leaves totalAmount at 0 instead of reaching Convert; rows of 12.50 and 7.50 give
                // 20.00.
                if (dr.Read() && dr["TotalAmount"] != null && dr["TotalAmount"] != DBNull.Value)
                {
                    totalAmount =Convert.ToDecimal(dr["TotalAmount"]);                    
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetTotalConsumeAmount(...):" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// 还款
        /// </summary>
        public bool Repay(int RID, string isRepaied, string operatorCode, string operatorName, DateTime repayDate)
        {
            try
            {
                // Overwrites the shared parms field. Only the key and the four repayment values
                // are bound, so the consumption columns of the row stay as they were.
                parms = new SqlParameter[]{
				    SQLHelper.MakeInParam("@RID",SqlDbType.Int,RID),
				    SQLHelper.MakeInParam("@Is_Repaied",SqlDbType.VarChar,isRepaied),
				    SQLHelper.MakeInParam("@Repay_Operator_Code",SqlDbType.VarChar,operatorCode),
				    SQLHelper.MakeInParam("@Repay_Operator_Name",SqlDbType.VarChar,operatorName),
				    SQLHelper.MakeInParam("@Repay_Date",SqlDbType.DateTime,repayDate)};

                // Runs on its own DBConfig connection with no transaction, so it commits at once,
                // independently of any caller's unit of work.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_REPAY, parms);
                // False when no row has the given RID.
                return result > 0 ? true : false;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.Repay(...):" + ex.Message);
            }
        }
    }
}
