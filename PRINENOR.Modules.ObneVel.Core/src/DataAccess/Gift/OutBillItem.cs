/*
 * Data access for the item lines of gift stock-out bills: single-row insert, update, delete and
 * lookup against the prefixed Gift_Out_Items table, plus list, paged list, count and total queries
 * over those lines joined to Gift_Out_Master. Insert and one GetDataList overload run on a
 * SqlTransaction the caller owns; the rest open connections of their own. Caller filters must not
 * begin with WHERE or AND, are checked for that, and are appended to the shared join text. The
 * paged overload passes the parenthesized join to a stored procedure instead. Errors are rethrown
 * with CODE_PATH and the method name in front of the original message.
 */
using System;
using System.Web;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Config;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Gift
{
    /// <summary>
    /// 出库单明细数据访问类。
    /// </summary>
	public class OutBillItem : DAOBase
    {
        /// <summary>
        /// Message prefix; an Update failure reads "DAL.OutBillItem.OutBillItem.Update(...):" plus
        /// the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.OutBillItem.";
        /// <summary>
        /// Static, so the type initializer sets it before any instance field below concatenates it
        /// into SQL text.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Assigned by Insert and Update; ExistsByID, ExistsByName, GetEntity, GetKeyParameter,
        /// GetParameters and the paged list declare locals of the same name that hide it.
        /// </summary>
        private SqlParameter[] parms;

        #region SQL语句
        /// <summary>
        /// 插入数据，AddParameter方法添加的参数。
        /// </summary> 
        private string SQL_INSERT = "INSERT INTO " +
			Tb_Prefix+ @"Gift_Out_Items(MasterID,Item_Code,Item_Name,Input_Code,Unit,Price,Quantity,Amount)VALUES(@MasterID,@Item_Code,@Item_Name,@Input_Code,@Unit,@Price,@Quantity,@Amount)";

        /// <summary>
        /// 删除数据，AddParameter方法添加的参数。
        /// </summary>
        private string SQL_DELETE = "DELETE FROM "+
			Tb_Prefix+ @"Gift_Out_Items WHERE RID=@RID";

        /// <summary>
        /// 更新数据，AddParameter方法添加的参数。
        /// </summary>
        private string SQL_UPDATE = "UPDATE "+
			Tb_Prefix+ @"Gift_Out_Items SET MasterID=@MasterID,Item_Code=@Item_Code,Item_Name=@Item_Name,Input_Code=@Input_Code,Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount WHERE RID=@RID";

        /// <summary>
        /// 获取实体对像，SqlParameter[]参数。
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM "+
			Tb_Prefix+ @"Gift_Out_Items WHERE RID=@RID";

        /// <summary>
        /// 检查是否存在，SqlParameter[]参数。
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " +
            Tb_Prefix + @"Gift_Out_Items WHERE RID=@RID";

        /// <summary>
        /// 检查名称是否存在，SqlParameter[]参数。
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " +
            Tb_Prefix + @"Gift_Out_Items WHERE Item_Name=@Item_Name";

        /// <summary>
        /// 获取单据列表，SqlParameter[]参数。
        /// </summary>
        private string SQL_GETLIST = "SELECT m.Bill_No,m.In_Bill_No,m.Storage_Code,m.Storage_Name,m.Out_Class_Code,m.Out_Class_Name,m.Receiver_Code,m.Receiver_Name,m.Receiver_Type,m.Register_Code,m.Register_Name,m.Register_Date,m.Checker_Code,m.Checker_Name,m.Check_Date,m.Bill_Amount,m.Print_Count,m.Last_Print_Date,m.Status,m.Remark,m.Shop_Code,m.Shop_Name,i.* FROM " +
            Tb_Prefix + @"Gift_Out_Master m INNER JOIN " + Tb_Prefix + @"Gift_Out_Items i ON m.RID=i.MasterID";

        /// <summary>
        /// 获取数据的行数，SqlParameter[]参数。
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " +
            Tb_Prefix + @"Gift_Out_Master m INNER JOIN " + Tb_Prefix + @"Gift_Out_Items i ON m.RID=i.MasterID";

        /// <summary>
        /// 获取总合计信息，SqlParameter[]参数。
        /// </summary>
        private string SQL_GET_TOTALAMOUNT = @"SELECT SUM(Amount) AS TotalAmount,SUM(Quantity) AS TotalQuantity FROM {0}";

        /// <summary>
        /// 执行存储过程参数。
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region 公用方法
        /// <summary>
        /// 添加一条记录。
        /// </summary>
        /// <param name="entity">实体类</param>
        /// <param name="trans">SqlTransaction 数据库事务。</param>
        /// <returns>成功返回true,否则返回false。</returns>
        public bool Insert(BillItemInfo entity,SqlTransaction trans)
        {
            try 
            {
				// Builds all nine parameters; the insert text names eight columns and leaves @RID
				// unused, so entity.RID has no effect here.
				parms=GetParameters(entity);
				// Runs on trans and its connection, so the new line is kept only if the caller
				// commits.
				int result = SQLHelper.ExecuteNonQuery( trans, CommandType.Text, SQL_INSERT, parms);
				// result counts affected rows; false would mean nothing was inserted.
				return result > 0 ? true : false;
            } 
            catch (Exception ex) 
            {
                // The cause is not kept as an inner exception; only its message survives after the
                // prefix.
                throw new Exception(CODE_PATH+"OutBillItem.Insert(...):"+ex.Message);
            }
        }

        /// <summary>
        /// 删除一条记录。
        /// </summary>
        /// <param name="rID">ID</param>
        /// <returns>成功返回true,否则返回false。</returns>
        public bool Delete(int rID)
        {
            try 
            {
				// Matches by RID alone; the master row and its other lines are untouched.
				SqlParameter[] param = GetKeyParameter(rID);
				// Separate connection, outside any caller transaction.
				int result = SQLHelper.ExecuteNonQuery( DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, param);
				return result > 0 ? true : false;
            } 
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutBillItem.Delete(...):"+ex.Message);
            }
        }

        /// <summary>
        /// 更新一条记录。
        /// </summary>
        /// <param name="entity">实体类</param>
        /// <returns>成功返回true,否则返回false。</returns>
        public bool Update(BillItemInfo entity)
        {
            try 
            {
				// Every column is written from the entity, MasterID included, so a partly filled
				// entity overwrites stored values with its defaults; the row is chosen by
				// entity.RID.
				parms=GetParameters(entity);
				int result = SQLHelper.ExecuteNonQuery( DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				// False when no row carries entity.RID.
				return result > 0 ? true : false;
            } 
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutBillItem.Update(...):"+ex.Message);
            }
        }

        /// <summary>
        /// 检查是否存在。
        /// </summary>
        /// <param name="rID">ID</param>
        /// <returns>成功返回true,否则返回false。</returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
				// Local array hiding the parms field, so this lookup leaves the field alone.
				SqlParameter[] parms = GetKeyParameter(rID);
				SqlDataReader reader = SQLHelper.ExecuteReader( DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID,parms);
                // The query selects every column for the key, but reading one row is enough to
                // answer.
                if (reader.Read()) 
                {
                    exists = true;
                }
                reader.Close();
                return exists;
			}
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutBillItem.ExistsByID(...):"+ex.Message);
            }
        }

        /// <summary>
        /// 检查记录是否存在。
        /// </summary>
        /// <param name="item_Name">记录的名称。</param>
		/// <returns>成功返回true,否则返回false。</returns>
        public bool ExistsByName(string item_Name)
        {
            bool exists = false;
            try
            {
                // Matches Item_Name exactly as sent; a line with that name on any bill counts as
                // existing.
                SqlParameter[] parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name)
                };
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBillItem.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体对像。
        /// </summary>
        /// <param name="rID">ID</param>
        /// <returns>执行成功返回对象实体,否则返回一个空对象。</returns>
        public BillItemInfo GetEntity(int rID)
        {
            // A row that isn't found leaves this freshly constructed entity as the result, so
            // callers get default values rather than null.
            BillItemInfo entity = new BillItemInfo();
            try
            {
				SqlParameter[] parms = GetKeyParameter(rID);
				SqlDataReader reader = SQLHelper.ExecuteReader( DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY,parms);
                if(reader.Read()) 
                {
					// Numeric columns go through Convert, which throws for DBNull, while text
					// columns use ToString, which turns DBNull into an empty string.
					entity.RID= Convert.ToInt32(reader["RID"]);
					entity.MasterID= Convert.ToInt32(reader["MasterID"]);
					entity.Item_Code= reader["Item_Code"].ToString();
					entity.Item_Name= reader["Item_Name"].ToString();
					entity.Input_Code= reader["Input_Code"].ToString();
					entity.Unit= reader["Unit"].ToString();
					entity.Price= Convert.ToDecimal(reader["Price"]);
					entity.Quantity= Convert.ToDecimal(reader["Quantity"]);
					entity.Amount= Convert.ToDecimal(reader["Amount"]);
                }
                // Closed only after all fields are copied out of the current row.
                reader.Close();
                return entity;
            } 
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutBillItem.GetEntity(...):"+ex.Message);
            }
        }

        /// <summary>
        /// 返回数据集。
        /// </summary>
        /// <param name="sqlFilter">SQL过虑条件，如：NTS_Code like 'NTS_%'</param>
        /// <param name="orderBy">排序方式，如：NTS_Code DESC,NTS_Name</param>
        /// <returns>执行成功返回一个带有数据的DataTable对象,否则返回一个空的DataTable对象。</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null is treated as an empty filter, which returns the whole join.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Upper-cased and trimmed only for the test; the original filter text is what gets
            // appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
			string strSql=	SQL_GETLIST;
			if(!string.IsNullOrEmpty(sqlFilter)) {
				// The "1=1 AND" start keeps the clause valid: a filter "m.Status=1" gives "...
				// WHERE 1=1 AND m.Status=1", and names with the m. or i. aliases resolve against
				// the join.
				strSql+=" WHERE 1=1 AND "+ sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy)) {
				// Appended verbatim, for example "i.Item_Code, m.Bill_No".
				strSql+=" ORDER BY "+orderBy;
			}
			
            try 
            {
				// Runs on its own connection; Tables[0] holds the single result set.
				DataSet ds = SQLHelper.ExecuteDataset( DBConfig.ConnectionString, CommandType.Text, strSql,parms);
				return ds.Tables[0];
            } 
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutBillItem.GetDataList(...):"+ex.Message);
            }
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// 返回数据集。
        /// </summary>
        /// <param name="sqlFilter">SQL过虑条件，如：NTS_Code like 'NTS_%'</param>
        /// <param name="orderBy">排序方式，如：NTS_Code DESC,NTS_Name</param>
        /// <param name="trans">SqlTransaction 数据库事务。</param>
        /// <returns>执行成功返回一个带有数据的DataTable对象,否则返回一个空的DataTable对象。</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy, SqlTransaction trans)
        {
            // Same filter checks and query text as the overload above; only the execution differs.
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
            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }

            try
            {
                // Executes on the caller's transaction, so it also sees rows that transaction has
                // written but not yet committed.
                DataSet ds = SQLHelper.ExecuteDataset(trans, CommandType.Text, strSql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBillItem.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// 返回数据集。
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页显示的行数。</param>
        /// <param name="sqlFilter">SQL过虑条件，如：NTS_Code like 'NTS_%'</param>
        /// <param name="orderBy">排序方式，如：NTS_Code DESC,NTS_Name</param>
        /// <returns>执行成功返回一个带有数据的DataTable对象,否则返回一个空的DataTable对象。</returns>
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

            // The master's RID is not selected, so RID in this text refers only to the item key
            // named in @KeyFieldName.
            string sqlCmd = "(" + SQL_GETLIST + ")";
            // Local array, so the parms field is not touched; the filter is sent without a WHERE,
            // and currPage and pageSize go through as given.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,sqlCmd),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {
                // Uses ConnectionString rather than DBConfig.ConnectionString, with PRO_GETLIST
                // run as a stored procedure.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutBillItem.GetDataList(...):"+ex.Message);
            }
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// 获取数据的行数。
        /// </summary>
        /// <param name="sqlFilter">SQL过虑条件，如：NTS_Code like 'NTS_%'</param>
        /// <returns>执行成功返回一个整型,否则返回0。</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // The format checks throw inside the try, so their messages reach the caller with the
            // CODE_PATH prefix added by the catch.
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
                    // Unlike GetDataList, no "1=1 AND" is used: "Status=1" becomes "WHERE
                    // Status=1" after the COUNT join.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlCmd = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as a boxed int, so the direct cast works.
                return (int) SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlCmd);
            } 
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutBillItem.GetDataListCnt(...):"+ex.Message);
            }
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// 获取SqlParameter数组。
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>返回SqlParameter数组。</returns>
        private SqlParameter[] GetParameters(BillItemInfo entity)
        {
            // SqlClient binds text-command parameters by name, so their order here need not follow
            // the column order in either statement.
            SqlParameter[] parms = new SqlParameter[] { 
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
				SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID),
				SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
				SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
				SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code),
				SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
				SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
				SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
				SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount)
				
            };
            return parms;
        }

        /// <summary>
        /// 获取SqlParameter数组。
        /// </summary>
        /// <param name="rID">ID</param>
        /// <returns>返回SqlParameters数组。</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
			// One @RID parameter for Delete, ExistsByID and GetEntity.
			SqlParameter[] parms = new SqlParameter[] { 
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
				
            };
            return parms;
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// 获取合计信息。
        /// </summary>
        /// <param name="sqlFilter">SQL过虑条件，如：NTS_Code like 'NTS_%'</param>
        /// <param name="totalAmount">总金额</param>
        /// <param name="totalQuantity">总数量</param>
        public void GetTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity)
        {
            // Zero defaults cover an empty result and NULL sums.
            totalAmount = 0.0M;
            totalQuantity = 0;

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
                // A non-empty filter gains "WHERE " and is applied outside the derived table t, so
                // it must use t's plain column names, for example "Status=1" rather than
                // "m.Status=1".
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // Replaces {0} with "(SELECT ...) as t" and saves the result in the field, so the
                // next call on this instance starts from text that already holds the join.
                SQL_GET_TOTALAMOUNT = string.Format(SQL_GET_TOTALAMOUNT, "(" + SQL_GETLIST + ") as t");
                string sqlCmd = SQL_GET_TOTALAMOUNT + " " + sqlFilter;
                // Own connection and no parameters; the filter is part of the text.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sqlCmd);
                if (reader.Read())
                {
                    // SUM returns NULL when no row matches; the DBNull test keeps the zero default
                    // in that case.
                    if (reader["TotalAmount"] != null && reader["TotalAmount"] != DBNull.Value)
                    {
                        totalAmount = Convert.ToDecimal(reader["TotalAmount"]);
                    }
                    if (reader["TotalQuantity"] != null && reader["TotalQuantity"] != DBNull.Value)
                    {
                        // The quantity sum is decimal; Convert.ToInt32 rounds half to even, so a
                        // sum of 10.5 yields 10 and 11.5 yields 12.
                        totalQuantity = Convert.ToInt32(reader["TotalQuantity"]);
                    }
                }
                // Closed after both values are read.
                reader.Close();

            }
            catch (Exception ex)
            {
                // Covers both the filter checks and database errors.
                throw new Exception(CODE_PATH + "OutBillItem.GetTotalAmount(...):" + ex.Message);
            }
        }
        #endregion
    }
}
