/*
 * Reads and writes rows of the gift inbound bill master table, whose name is the configured table
 * prefix plus Gift_In_Master. It works through SQLHelper calls that run parameterised SQL text or
 * a paging stored procedure. Insert runs on a transaction the caller supplies and hands back the
 * new identity; the other methods use a connection string and return a success flag, an existence
 * flag, a filled entity, a count or a DataTable. GetParameters maps an InBillInfo onto the
 * parameter set shared by Insert and Update, and FillEntity maps a reader row back onto an entity.
 * Database errors are rethrown as a plain Exception whose message starts with CODE_PATH and the
 * method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Utils;


namespace PRINENOR.Modules.Membershop.Core.DataAccess.Gift
{
    public class InBill : DAOBase
    {
        /// <summary>
        /// Read once when the type is initialised. Every SQL string below is built from it, so a
        /// later change to DBConfig.Tb_Prefix does not reach them.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;  //数据表名的前缀。因为多个分销店铺会共用一个数据库，所以用表名作为区分分销的依据。
        /// <summary>
        /// In this class it only prefixes rethrown exception messages, e.g.
        /// "DAL.InBill.InBill.Insert(...):" followed by the caught exception's message.
        /// </summary>
        private const string CODE_PATH = "DAL.InBill.";   //程序集与命名空间路径：将用于访问底层EC时使用。

        #region SQL语句字符串定义======================================================
        /// <summary>
        /// Two statements run in one batch: the insert, then SCOPE_IDENTITY(), which gives the
        /// identity created by this insert in the same scope. ExecuteScalar in Insert reads that
        /// identity as the single result. RID is not in the column list, so the entity's RID is
        /// ignored on insert.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "Gift_In_Master(Bill_No,Out_Bill_No,Invoice_No,Storage_Code,Storage_Name,In_Class_Code,In_Class_Name,Supplier_Code,Supplier_Name,Supplier_Type,Register_Code,Register_Name,Register_Date,Checker_Code,Checker_Name,Check_Date,Bill_Amount,Print_Count,Last_Print_Date,Last_Print_Operator,Status,Remark,Shop_Code,Shop_Name)" +
                                       "VALUES(@Bill_No,@Out_Bill_No,@Invoice_No,@Storage_Code,@Storage_Name,@In_Class_Code,@In_Class_Name,@Supplier_Code,@Supplier_Name,@Supplier_Type,@Register_Code,@Register_Name,@Register_Date,@Checker_Code,@Checker_Name,@Check_Date,@Bill_Amount,@Print_Count,@Last_Print_Date,@Last_Print_Operator,@Status,@Remark,@Shop_Code,@Shop_Name);"
                                       + "SELECT SCOPE_IDENTITY() AS ID";  //返回主键值;
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Gift_In_Master WHERE RID=@RID";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Gift_In_Master SET Bill_No=@Bill_No,Out_Bill_No=@Out_Bill_No,Invoice_No=@Invoice_No,Storage_Code=@Storage_Code,Storage_Name=@Storage_Name,In_Class_Code=@In_Class_Code,In_Class_Name=@In_Class_Name,Supplier_Code=@Supplier_Code,Supplier_Name=@Supplier_Name,Supplier_Type=@Supplier_Type,Register_Code=@Register_Code,Register_Name=@Register_Name,Register_Date=@Register_Date,Checker_Code=@Checker_Code,Checker_Name=@Checker_Name,Check_Date=@Check_Date,Bill_Amount=@Bill_Amount,Print_Count=@Print_Count,Last_Print_Date=@Last_Print_Date,Status=@Status,Remark=@Remark,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name WHERE RID=@RID";
        /// <summary>
        /// Print_Count is incremented in the statement rather than taken from the caller, so each
        /// call adds one to the stored value. It matches by bill number, so every row with that
        /// number is updated.
        /// </summary>
        private string SQL_UPDATE_PRINTINFO = "UPDATE " + Tb_Prefix + "Gift_In_Master SET Last_Print_Date=@Last_Print_Date,Last_Print_Operator=@Last_Print_Operator,Print_Count=Print_Count+1 WHERE BILL_NO=@BILL_NO";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Gift_In_Master WHERE RID=@RID";
        private string SQL_GETENTITY_BY_BILLNO = "SELECT * FROM " + Tb_Prefix + "Gift_In_Master WHERE Bill_No=@Bill_No";
        /// <summary>
        /// Only used to test whether a row comes back; the selected columns are not read.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Gift_In_Master WHERE RID=@RID";
        /// <summary>
        /// ExistsByName matches on Storage_Name with the exact value passed in.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Gift_In_Master WHERE Storage_Name=@Storage_Name";
        /// <summary>
        /// Base texts for GetDataList and GetDataListCnt; those methods append the WHERE and ORDER
        /// BY parts.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Gift_In_Master";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Gift_In_Master";
        /// <summary>
        /// Name of the paging stored procedure, prefixed like the table. Only its name and the
        /// parameters passed in the paged GetDataList are fixed here.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion SQL定义结束==========================================================

        #region 构造函数================================================================
        public InBill()
            : base()
        {
        }
        #endregion

        #region 添加、删除、修改===============================================================

        #region 添加
        /// <summary>
        /// Parameter array held on the instance and overwritten on each call to Insert, Update and
        /// UpdatePrintInfo. The other methods build local arrays instead.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 添加新记录实现方法，新主键值作为引用参数(out)返回。
        /// </summary>
        /// <param name="entity">需添加的实体对象（其中主键值将被忽略，相关处理将由底层代码统一负责）。</param>
        /// <param name="trans">与此方法应使用的事务。</param>
        /// <param name="masterID">新添加记录的主键值(作为引用参数返回)。</param>
        /// <returns>bool值，True表示成功，False失败。</returns>
        public bool Insert(InBillInfo entity, SqlTransaction trans, out int masterID)
        {
            // Set first so the out parameter has a value even when no positive identity comes
            // back.
            masterID = 0;
            try
            {
                parms = this.GetParameters(entity);
                // Runs on the caller's transaction, so the caller commits or rolls back the row,
                // not this method. The scalar is the ID produced by the trailing SELECT
                // SCOPE_IDENTITY().
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                // SCOPE_IDENTITY() returns a numeric value, hence the conversion. For example, a
                // result of 57 gives masterID 57, while a null or non-positive result leaves
                // masterID at 0.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    masterID = int.Parse(insertedID.ToString());     //新插入记录的主键（Identity）值。
                }
                // Returns true whenever the batch finished without an exception, even if masterID
                // stayed 0. Callers must check masterID to know whether a key came back.
                return true;
            }
            catch (Exception e)
            {
                // Only the caught exception's message is kept; its type and stack trace are not
                // attached to the new exception.
                throw new Exception(CODE_PATH + "InBill.Insert(...):" + e.Message);
            }
        }
        #endregion

        #region 删除
        /// <summary>
        /// 根据ID，删除一条数据
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                // A missing RID affects zero rows and gives false rather than an exception.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return rowsAffected > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.Delete(...):" + e.Message);
            }
        }
        #endregion

        #region 修改
        /// <summary>
        /// 修改一条主记录
        /// </summary>
        public bool Update(InBillInfo entity)
        {
            try
            {
                // Reuses the full parameter set. The entity's RID selects the row, and if no row
                // matches the method returns false.
                parms = this.GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.Update(...):" + e.Message);
            }
        }


        /// <summary>
        /// 更新打印信息
        /// </summary>
        public bool UpdatePrintInfo(string billNo, DateTime printDate, string printOperator)
        {
            try
            {
                // printDate and printOperator become the last-print fields. No count is passed
                // because the statement increments it itself.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Last_Print_Date",SqlDbType.DateTime , printDate),
                    SQLHelper.MakeInParam("@Last_Print_Operator",SqlDbType.VarChar,printOperator),
                    SQLHelper.MakeInParam("@Bill_No",SqlDbType.VarChar, billNo),
                };

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_PRINTINFO, parms);
                // True when at least one row carries that bill number.
                return rowsAffected > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "UpdatePrintInfo(...):" + e.Message);
            }
        }
        #endregion

        #endregion

        #region ================是否存在==========

        /// <summary>
        /// 根据ID号是否存在
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Any returned row counts as existing. The reader is closed before the method
                // returns.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据name是否存在
        /// </summary>
        public bool ExistsByName(string storage_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms ={
		SQLHelper.MakeInParam("@Storage_Name", SqlDbType.VarChar, storage_Name),
		};

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                // One match on Storage_Name is enough for true; duplicate names make no
                // difference.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.ExistsByName(...):" + e.Message);
            }
        }


        #endregion

        #region 读取记录===============================================================

        /// <summary>
        /// 根据ID，获取实例。
        /// </summary>
        public InBillInfo GetEntity(int rID)
        {
            // Created before the query, so a missing RID yields an entity with its constructor
            // defaults instead of null.
            InBillInfo entity = new InBillInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Only the first row is read; RID is the key being matched.
                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据单号，获取实例对象。
        /// </summary>
        public InBillInfo GetEntity(string billNo)
        {
            InBillInfo entity = new InBillInfo();
            try
            {
                SqlParameter[] parms ={
		SQLHelper.MakeInParam("@Bill_No", SqlDbType.VarChar, billNo),
		};

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_BILLNO, parms);
                // If several rows share the bill number, only the first row the database returns
                // fills the entity. If none match, the entity keeps its defaults.
                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// Copies one reader row onto the entity by column name. Text columns use ToString, so a
        /// NULL there becomes an empty string. The date, amount and count columns go through
        /// Convert, which cannot turn DBNull into those types, so those columns must hold values.
        /// </summary>
        private void FillEntity(InBillInfo entity, SqlDataReader dr)
        {
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Bill_No = dr["Bill_No"].ToString();
            entity.Out_Bill_No = dr["Out_Bill_No"].ToString();
            entity.Invoice_No = dr["Invoice_No"].ToString();
            entity.Storage_Code = dr["Storage_Code"].ToString();
            entity.Storage_Name = dr["Storage_Name"].ToString();
            entity.In_Class_Code = dr["In_Class_Code"].ToString();
            entity.In_Class_Name = dr["In_Class_Name"].ToString();
            entity.Supplier_Code = dr["Supplier_Code"].ToString();
            entity.Supplier_Name = dr["Supplier_Name"].ToString();
            entity.Supplier_Type = dr["Supplier_Type"].ToString();
            entity.Register_Code = dr["Register_Code"].ToString();
            entity.Register_Name = dr["Register_Name"].ToString();
            entity.Register_Date = Convert.ToDateTime(dr["Register_Date"]);
            entity.Checker_Code = dr["Checker_Code"].ToString();
            entity.Checker_Name = dr["Checker_Name"].ToString();
            entity.Check_Date = Convert.ToDateTime(dr["Check_Date"]);
            entity.Bill_Amount = Convert.ToDecimal(dr["Bill_Amount"]);
            entity.Print_Count = Convert.ToInt32(dr["Print_Count"]);
            entity.Last_Print_Date = Convert.ToDateTime(dr["Last_Print_Date"]);
            entity.Last_Print_Operator = dr["Last_Print_Operator"].ToString();
            entity.Status = dr["Status"].ToString();
            entity.Remark = dr["Remark"].ToString();
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
        }

        /// <summary>
        /// 根据指定过滤条件、指定排序方式，返回DataTable
        /// </summary>
        /// <param name="sqlFilter">过滤条件(不含 where关键字)）</param>
        /// <param name="orderBy">排  序</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which leaves the query without a WHERE clause.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;

            // The check runs on a trimmed, upper-cased copy, so " where x=1" or "And x=1" are also
            // rejected, while the filter itself is used unchanged.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // These checks sit outside the try block, so the caller gets this message without
                // the CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The 1=1 lets the caller's condition follow AND directly. For example, sqlFilter
                // Status='1' with orderBy Bill_No DESC gives SELECT * FROM <prefix>Gift_In_Master
                // WHERE 1=1 AND Status='1' ORDER BY Bill_No DESC.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                // The single query fills the first table of the returned set.
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据指定过滤条件、指定每页记录数，返回DataTable
        /// </summary>
        /// <param name="sqlFilter">过滤条件(不含 where关键字)）</param>
        /// <param name="orderBy">排 序</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;

            // Same prefix checks as the unpaged overload, also raised without the CODE_PATH
            // prefix.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter goes to the procedure without a WHERE keyword, along with the table name
            // and RID as the key field. currPage and pageSize are passed through unchanged.
            SqlParameter[] parms = new SqlParameter[]{
		SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Gift_In_Master"),
		SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
		SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
		SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
		SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
        SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
		};

            try
            {
                // This call uses the inherited ConnectionString member rather than
                // DBConfig.ConnectionString, which the text queries use.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataList(...):" + e.Message);
            }
        }


        /// <summary>
        /// 根据指定过滤条件，返回记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件(不含 where关键字)）</param>
        /// <returns>返回记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the checks sit inside the try block, so unlike GetDataList their messages
                // reach the caller with the CODE_PATH prefix.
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
                    // Unlike GetDataList, no 1=1 is added. For example, filter Status='1' gives
                    // SELECT COUNT(*) FROM <prefix>Gift_In_Master WHERE Status='1', and an empty
                    // filter counts all rows.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as an int, so the direct unboxing cast holds.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataListCnt(...):" + e.Message);
            }
        }
        #endregion

        #region 辅助方法，获取参数集===========================================================
        /// <summary>
        /// 根据实例，获取参数集
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(InBillInfo entity)
        {
            // Holds one parameter for each column of the insert statement, plus @RID. The insert
            // text never names @RID and the update text never names @Last_Print_Operator, so each
            // statement uses only the parameters it refers to.
            return new SqlParameter[]{
		SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
		SQLHelper.MakeInParam("@Bill_No", SqlDbType.VarChar, entity.Bill_No),
		SQLHelper.MakeInParam("@Out_Bill_No", SqlDbType.VarChar, entity.Out_Bill_No),
		SQLHelper.MakeInParam("@Invoice_No", SqlDbType.VarChar, entity.Invoice_No),
		SQLHelper.MakeInParam("@Storage_Code", SqlDbType.VarChar, entity.Storage_Code),
		SQLHelper.MakeInParam("@Storage_Name", SqlDbType.VarChar, entity.Storage_Name),
		SQLHelper.MakeInParam("@In_Class_Code", SqlDbType.VarChar, entity.In_Class_Code),
		SQLHelper.MakeInParam("@In_Class_Name", SqlDbType.VarChar, entity.In_Class_Name),
		SQLHelper.MakeInParam("@Supplier_Code", SqlDbType.VarChar, entity.Supplier_Code),
		SQLHelper.MakeInParam("@Supplier_Name", SqlDbType.VarChar, entity.Supplier_Name),
		SQLHelper.MakeInParam("@Supplier_Type", SqlDbType.VarChar, entity.Supplier_Type),
		SQLHelper.MakeInParam("@Register_Code", SqlDbType.VarChar, entity.Register_Code),
		SQLHelper.MakeInParam("@Register_Name", SqlDbType.VarChar, entity.Register_Name),
		SQLHelper.MakeInParam("@Register_Date", SqlDbType.DateTime, entity.Register_Date),
		SQLHelper.MakeInParam("@Checker_Code", SqlDbType.VarChar, entity.Checker_Code),
		SQLHelper.MakeInParam("@Checker_Name", SqlDbType.VarChar, entity.Checker_Name),
		SQLHelper.MakeInParam("@Check_Date", SqlDbType.DateTime, entity.Check_Date),
		SQLHelper.MakeInParam("@Bill_Amount", SqlDbType.Decimal, entity.Bill_Amount),
		SQLHelper.MakeInParam("@Print_Count", SqlDbType.Int, entity.Print_Count),
		SQLHelper.MakeInParam("@Last_Print_Date", SqlDbType.DateTime, entity.Last_Print_Date),
		SQLHelper.MakeInParam("@Last_Print_Operator", SqlDbType.VarChar, entity.Last_Print_Operator),
		SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status),
		SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar, entity.Remark),
		SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
		SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name),
		};
        }
        /// <summary>
        /// 根据ID，获取参数集
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // A single @RID parameter, used by Delete, ExistsByID and GetEntity(int).
            return new SqlParameter[]{
		SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID),
		};
        }
        #endregion
    }
}
