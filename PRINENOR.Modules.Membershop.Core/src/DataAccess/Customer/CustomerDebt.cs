/*
 * Reads and writes rows of the prefixed Charge_Customer_Debts table. Each row records an amount a
 * customer owes at a shop for a consumption and, once repaid, who recorded the repayment and when.
 * Single-row writes and lookups bind their values through GetParameters or GetKeyParameter. List,
 * count and sum queries instead append a caller-supplied SQL filter, after checking that it does
 * not open with WHERE or AND. Insert, DeleteByConsumeBizNo and GetEntityByBizNo run on the
 * caller's SqlTransaction, while the other methods open their own connection, and each method
 * rethrows any failure as a plain Exception whose message is the method path followed by the
 * original message.
 */
using System;
using System.Transactions;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core.Models.Customer;
using PRINENOR.Modules.Membershop.Core.Config;
namespace PRINENOR.Modules.Membershop.Core.DataAccess.Customer
{
    /// <summary>
    ///  CustomerDebt 数据访问类
    /// </summary>
    public class CustomerDebt : DAOBase
    {
        private const String CODE_PATH = "DAL.CustomerDebt.";
        #region TSQL
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Charge_Customer_Debts(Shop_Code,Shop_Name,Customer_Name,MobileNo,Consume_BizNo,Consume_Date,Consume_Operator_Code,Consume_Operator_Name,Consume_Amount,Is_Repaied,Repay_Operator_Code,Repay_Operator_Name,Repay_Date,Remark)VALUES(@Shop_Code,@Shop_Name,@Customer_Name,@MobileNo,@Consume_BizNo,@Consume_Date,@Consume_Operator_Code,@Consume_Operator_Name,@Consume_Amount,@Is_Repaied,@Repay_Operator_Code,@Repay_Operator_Name,@Repay_Date,@Remark)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Charge_Customer_Debts WHERE RID=@RID";
        /// <summary>
        /// Matches on the consumption business number rather than the key, so one call removes
        /// every debt row that shares that number.
        /// </summary>
        private string SQL_DELETE_BY_CONSUMEBIZNO = "DELETE FROM " + Tb_Prefix + "Charge_Customer_Debts WHERE Consume_BizNo=@Consume_BizNo";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Charge_Customer_Debts SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Customer_Name=@Customer_Name,MobileNo=@MobileNo,Consume_BizNo=@Consume_BizNo,Consume_Date=@Consume_Date,Consume_Operator_Code=@Consume_Operator_Code,Consume_Operator_Name=@Consume_Operator_Name,Consume_Amount=@Consume_Amount,Is_Repaied=@Is_Repaied,Repay_Operator_Code=@Repay_Operator_Code,Repay_Operator_Name=@Repay_Operator_Name,Repay_Date=@Repay_Date,Remark=@Remark WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Charge_Customer_Debts WHERE RID=@RID";
        private string SQL_GETENTITY_BY_CONSUMEBIZNO = "SELECT * FROM " + Tb_Prefix + "Charge_Customer_Debts WHERE Consume_BizNo=@Consume_BizNo";
        /// <summary>
        /// Selects whole rows, but ExistsByID only checks whether a first row can be read.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Charge_Customer_Debts WHERE RID=@RID";
        /// <summary>
        /// The match is on Shop_Name, so ExistsByName reports whether any debt row exists for that
        /// shop name.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Charge_Customer_Debts WHERE Shop_Name=@Shop_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Charge_Customer_Debts";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Charge_Customer_Debts";
        /// <summary>
        /// SUM returns NULL when the filter matches no rows, and GetTotalConsumeAmount turns that
        /// into zero.
        /// </summary>
        private string SQL_GET_TOTALAMOUNT = "SELECT SUM(Consume_Amount) as TotalAmount FROM " + Tb_Prefix + "Charge_Customer_Debts";
        /// <summary>
        /// Name of the paging stored procedure. The paged GetDataList passes it the table name,
        /// filter, key column, ordering, page index and page size.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// Sets only the repayment columns, so the consumption details of the row stay as they are.
        /// </summary>
        private string SQL_REPAY = "UPDATE " + Tb_Prefix + "Charge_Customer_Debts SET Is_Repaied=@Is_Repaied,Repay_Operator_Code=@Repay_Operator_Code,Repay_Operator_Name=@Repay_Operator_Name,Repay_Date=@Repay_Date WHERE RID=@RID";
        #endregion
        /// <summary>
        /// Static fields are initialised when the type is first used, before any instance exists.
        /// The instance SQL strings above therefore already see this prefix, even though it is
        /// declared after them.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Holds the array built by the most recent Insert, Update or Repay on this instance. The
        /// other methods build local arrays.
        /// </summary>
        private SqlParameter[] parms;

        #region 公用方法
        /// <summary>
        /// 添加 CustomerDebt
        /// </summary>
        public bool Insert(CustomerDebtInfo entity, SqlTransaction trans)
        {
            try
            {
                #region 装载参数
                // The same full parameter set serves both SQL_INSERT and SQL_UPDATE, so both
                // statements must keep these parameter names.
                this.parms = this.GetParameters(entity);
                #endregion

                // Runs inside the caller's transaction, so this row is kept or discarded together
                // with the rest of that transaction's work.
                int insertCount = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, this.parms);
                // True when at least one row was written. A database failure surfaces as the
                // wrapped exception, not as false.
                return (insertCount > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        ///删除 CustomerDebt
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                #region 装载参数
                SqlParameter[] parms = this.GetKeyParameter(rID);
                #endregion
                // Uses its own connection, so this delete is not part of any transaction the
                // caller holds.
                int delCount = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return (delCount > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.Delete(...):" + ex.Message);
            }
        }

        public bool DeleteByConsumeBizNo(string consumeBizNo,SqlTransaction trans)
        {
            try
            {
                #region 装载参数
                SqlParameter[] parms = new SqlParameter[] { 
                        SQLHelper.MakeInParam("@Consume_BizNo",  SqlDbType.VarChar, consumeBizNo)
                };
                #endregion
                int delCount = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_BY_CONSUMEBIZNO, parms);
                // Returns false when no row carried that business number; that case is not treated
                // as an error.
                return (delCount > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.DeleteByConsumeBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新 CustomerDebt
        /// </summary>
        public bool Update(CustomerDebtInfo entity)
        {
            try
            {
                #region 装载参数
                this.parms = this.GetParameters(entity);
                #endregion
                // WHERE RID=@RID means entity.RID picks the row. Every other column is overwritten
                // from the entity, including the repayment fields.
                int upCode = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, this.parms);
                return (upCode > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool isExist = false;
            try
            {
                #region 装载参数
                SqlParameter[] parms = this.GetKeyParameter(rID);
                #endregion
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Only the presence of a first row matters; no column value is read.
                if (reader.Read())
                {
                    isExist = true;
                }
                reader.Close();
                return isExist;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>
        public bool ExistsByName(string shop_Name)
        {
            bool isExist = false;
            try
            {
                #region 装载参数
                SqlParameter[] parms = new SqlParameter[] { 
                        SQLHelper.MakeInParam("@Shop_Name",  SqlDbType.VarChar, shop_Name)
                };
                #endregion
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    isExist = true;
                }
                reader.Close();
                return isExist;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得 CustomerDebt 实体
        /// </summary>
        public CustomerDebtInfo GetEntity(int rID)
        {
            // Created before the query, so an RID with no row returns this freshly constructed
            // object, with CustomerDebtInfo's own defaults, rather than null.
            CustomerDebtInfo entity = new CustomerDebtInfo();
            try
            {
                #region 装载参数
                SqlParameter[] parms = this.GetKeyParameter(rID);
                #endregion

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    FillEntity(entity, reader);
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.GetEntity(...):" + ex.Message);
            }
        }


        public CustomerDebtInfo GetEntityByBizNo(string bizNo,SqlTransaction trans)
        {
            CustomerDebtInfo entity = new CustomerDebtInfo();
            try
            {
                #region 装载参数
                SqlParameter[] parms = new SqlParameter[] {
                        SQLHelper.MakeInParam("@Consume_BizNo", SqlDbType.VarChar, bizNo)
                    };
                #endregion

                // Reads through the caller's transaction, so a debt row inserted earlier in that
                // same transaction is found here.
                SqlDataReader reader = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_GETENTITY_BY_CONSUMEBIZNO, parms);
                if (reader.Read())
                {
                    // When several debts share the business number, only the first row returned is
                    // mapped.
                    FillEntity(entity, reader);
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// DataReader绑定到实体
        /// </summary>
        private void FillEntity(CustomerDebtInfo entity, SqlDataReader dr)
        {
            // Columns are looked up by name, so a renamed column makes this throw, and the calling
            // method then wraps the error.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.Customer_Name = dr["Customer_Name"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Consume_BizNo = dr["Consume_BizNo"].ToString();
            entity.Consume_Date = Convert.ToDateTime(dr["Consume_Date"]);
            entity.Consume_Operator_Code = dr["Consume_Operator_Code"].ToString();
            entity.Consume_Operator_Name = dr["Consume_Operator_Name"].ToString();
            entity.Consume_Amount = Convert.ToDecimal(dr["Consume_Amount"]);
            // Is_Repaied is kept as text, in the same form Repay and GetParameters write it.
            entity.Is_Repaied = dr["Is_Repaied"].ToString();
            entity.Repay_Operator_Code = dr["Repay_Operator_Code"].ToString();
            entity.Repay_Operator_Name = dr["Repay_Operator_Name"].ToString();
            entity.Repay_Date = Convert.ToDateTime(dr["Repay_Date"]);
            entity.Remark = dr["Remark"].ToString();
        }
        /// <summary>
        /// 动态查询
        /// </summary>
        /// <param name="sqlFilter">
        /// 筛选参数,不能以and或者Where开头,如:@"Consume_BizNo = 'TEST003'";默认值为string.Empty
        /// </param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which yields the unfiltered query.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The test runs on an upper-cased, trimmed copy, so " where x=1" and "And x=1" are
            // refused too. The original text is what goes into the SQL.
            string strFilter = sqlFilter.ToUpper().Trim();
            // These checks sit outside the try block, so their messages reach the caller without
            // the method-path prefix.
            if (strFilter.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (strFilter.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            string cmdGetList = SQL_GETLIST;
            // The filter follows "WHERE 1=1 AND ", which is why it must not start with WHERE or
            // AND. For example, "MobileNo='123'" becomes "... Charge_Customer_Debts WHERE 1=1 AND
            // MobileNo='123'".
            if (!String.IsNullOrEmpty(sqlFilter)) { cmdGetList += " WHERE 1=1 AND " + sqlFilter; }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended word for word, for example "Consume_Date DESC".
                cmdGetList += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdGetList);
                // The command yields one result set, so the first table holds every matching row.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.GetDataList(...):" + ex.Message);
            }
        }


        /// <param name="sqlFilter">
        /// 筛选参数,不能以and或者Where开头,如:@"Bank_Name = 'Test'";默认值为string.Empty
        /// </param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string strFilter = sqlFilter.ToUpper().Trim();
            if (strFilter.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (strFilter.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            // The filter and ordering go to the stored procedure as values, and the procedure is
            // told to use RID as the key column for paging.
            SqlParameter[] parms = {
	            SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix+"Charge_Customer_Debts"), //表名
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter),            //筛选条件
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar, "RID"),            //索引键名称
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar, orderBy),                  //排序
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int, currPage),                    //索引
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int, pageSize)                      //每页记录数
            };
            try
            {
                // Uses the inherited ConnectionString rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 动态查询l累计数
        /// </summary>
        /// <param name="sqlFilter">
        /// 筛选参数,不能以and或者Where开头,如:@"Bank_Name = 'Test'";默认值为string.Empty
        /// </param>
        public int GetDataListCnt(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string strFilter = sqlFilter.ToUpper().Trim();
            try
            {
                // Unlike in GetDataList, these checks sit inside the try block, so their messages
                // come back prefixed with the method path.
                if (strFilter.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (strFilter.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
                // Here the filter follows a bare WHERE. "Shop_Code='001'" gives "SELECT COUNT(*)
                // FROM <prefix>Charge_Customer_Debts WHERE Shop_Code='001'", and with no filter
                // only a trailing space is added.
                if (!String.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }

                string tsql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int, which is what the unboxing cast expects.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, tsql);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得参数
        /// </summary>
        private SqlParameter[] GetParameters(CustomerDebtInfo entity)
        {
            // These names match the parameters of both SQL_INSERT and SQL_UPDATE. A new column has
            // to be added here and in both statements.
            return new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
				SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
				SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name),
				SQLHelper.MakeInParam("@Customer_Name", SqlDbType.VarChar, entity.Customer_Name),
				SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, entity.MobileNo),
				SQLHelper.MakeInParam("@Consume_BizNo", SqlDbType.VarChar, entity.Consume_BizNo),
				SQLHelper.MakeInParam("@Consume_Date", SqlDbType.DateTime, entity.Consume_Date),
				SQLHelper.MakeInParam("@Consume_Operator_Code", SqlDbType.VarChar, entity.Consume_Operator_Code),
				SQLHelper.MakeInParam("@Consume_Operator_Name", SqlDbType.VarChar, entity.Consume_Operator_Name),
				SQLHelper.MakeInParam("@Consume_Amount", SqlDbType.Decimal, entity.Consume_Amount),
				SQLHelper.MakeInParam("@Is_Repaied", SqlDbType.VarChar, entity.Is_Repaied),
				SQLHelper.MakeInParam("@Repay_Operator_Code", SqlDbType.VarChar, entity.Repay_Operator_Code),
				SQLHelper.MakeInParam("@Repay_Operator_Name", SqlDbType.VarChar, entity.Repay_Operator_Name),
				SQLHelper.MakeInParam("@Repay_Date", SqlDbType.DateTime, entity.Repay_Date),
				SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar, entity.Remark)
			};
        }

        /// <summary>
        ///获得键 SqlParameters
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			};
        }
        #endregion


        /// <summary>
        /// The result goes out through totalAmount; the method itself returns nothing.
        /// </summary>
        public void GetTotalConsumeAmount(string sqlFilter,out decimal totalAmount)
        {
            // Set before the try, so the caller gets zero when no sum comes back.
            totalAmount = 0.0M;
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string strFilter = sqlFilter.ToUpper().Trim();
            try
            {
                if (strFilter.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (strFilter.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
                if (!String.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }

                string tsql = SQL_GET_TOTALAMOUNT + " " + sqlFilter;
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, tsql);
                // With no matching rows SUM gives DBNull, so totalAmount stays zero. Otherwise,
                // for example, debts of 30.00 and 12.50 give 42.50.
                if (reader.Read() && reader["TotalAmount"] != null && reader["TotalAmount"] != DBNull.Value)
                {
                    totalAmount = Convert.ToDecimal(reader["TotalAmount"]);
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.GetTotalConsumeAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新 CustomerDebt 偿还条目
        /// </summary>
        public bool Repay(int RID,string isRepaied, string operatorCode,string operatorName,DateTime repayDate)
        {
            try
            {
                #region 装载参数
                // Only the five parameters used by SQL_REPAY are built, which leaves the row's
                // other columns untouched.
                this.parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, RID),
				SQLHelper.MakeInParam("@Is_Repaied", SqlDbType.VarChar, isRepaied),
				SQLHelper.MakeInParam("@Repay_Operator_Code", SqlDbType.VarChar, operatorCode),
				SQLHelper.MakeInParam("@Repay_Operator_Name", SqlDbType.VarChar, operatorName),
				SQLHelper.MakeInParam("@Repay_Date", SqlDbType.DateTime, repayDate)
                };
                #endregion
                int upCode = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_REPAY, this.parms);
                // False when no row has that RID.
                return (upCode > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.CustomerDebt.CustomerDebt.Repay(...):" + ex.Message);
            }
        }
    }
}
