/*
 * Reads and writes rows of the prefixed Gift_Donate_Master table through SQLHelper, with every SQL
 * text built once per instance from the table prefix. Insert and the single-column updates of
 * BizNo, Bill_Status and CX_BizNo run on a caller-supplied SqlTransaction. Insert hands back the
 * new RID, which those updates take as their key, so a caller can insert a row and then stamp its
 * numbers in one transaction. Delete, Update and the non-paged reads open their own connection
 * from DBConfig.ConnectionString, while the paged list and the count use the inherited
 * ConnectionString. GetParameters carries GiftDonateInfo fields into SQL, and FillEntity carries
 * columns back out.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale
{
    /// <summary>
    /// 数据访问类:GiftDonate
    /// </summary>
    public class GiftDonate : DAOBase
    {
        /// <summary>
        /// Prefix for messages of rethrown exceptions, followed by the class and method name. A
        /// failed insert, for example, reads DAL.GiftDonate.GiftDonate.Insert(...): followed by the
        /// original message.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftDonate.";
        /// <summary>
        /// Inserts one master row and selects SCOPE_IDENTITY() in the same batch, so the
        /// ExecuteScalar call in Insert receives the RID generated for that row. RID is not in the
        /// column list and is left to the database.
        /// </summary>
        private string SQL_INSERT =
            @"INSERT INTO " + Tb_Prefix + @"Gift_Donate_Master(Shop_Code,Shop_Name,Donate_Type,Donate_BizNo,BizNo,CardNo,MemberID,Name,MobileNo,Customer_Type,Bill_Status,Bill_Type,BCX_BizNo,CX_BizNo,Stock_Bill_No,Operate_Date,Operator_Code,Operator_Name,Remark)VALUES(@Shop_Code,@Shop_Name,@Donate_Type,@Donate_BizNo,@BizNo,@CardNo,@MemberID,@Name,@MobileNo,@Customer_Type,@Bill_Status,@Bill_Type,@BCX_BizNo,@CX_BizNo,@Stock_Bill_No,@Operate_Date,@Operator_Code,@Operator_Name,@Remark);SELECT SCOPE_IDENTITY() AS ID";
        private string SQL_DELETE =
            "DELETE FROM " + Tb_Prefix + "Gift_Donate_Master WHERE RID=@RID";
        /// <summary>
        /// Rewrites the descriptive columns of one row by RID. Donate_BizNo, Bill_Status,
        /// Bill_Type, BCX_BizNo, CX_BizNo and Stock_Bill_No are not in the SET list, so Update
        /// leaves them as stored; the keyed single-column methods change the ones they cover.
        /// </summary>
        private string SQL_UPDATE =
            "UPDATE " + Tb_Prefix + @"Gift_Donate_Master SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Donate_Type=@Donate_Type,BizNo=@BizNo,CardNo=@CardNo,MemberID=@MemberID,Name=@Name,MobileNo=@MobileNo,Customer_Type=@Customer_Type,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Remark=@Remark WHERE RID=@RID";
        /// <summary>
        /// Single-column updates keyed by RID, each used by one method that runs on the caller's
        /// transaction.
        /// </summary>
        private string SQL_UPDATE_BIZNO =
         "UPDATE " + Tb_Prefix + "Gift_Donate_Master SET BizNo=@BizNo WHERE RID=@RID";
        private string SQL_UPDATE_STOCK_BILL_NO =
          "UPDATE " + Tb_Prefix + "Gift_Donate_Master SET Stock_Bill_No=@Stock_Bill_No WHERE RID=@RID";
        private string SQL_UPDATE_BILLSTATUS =
           "UPDATE " + Tb_Prefix + "Gift_Donate_Master SET Bill_Status=@Bill_Status WHERE RID=@RID";
        private string SQL_UPDATE_CXBIZNO =
           "UPDATE " + Tb_Prefix + "Gift_Donate_Master SET CX_BizNo=@CX_BizNo WHERE RID=@RID";
        private string SQL_GETENTITY =
           "SELECT * FROM " + Tb_Prefix + "Gift_Donate_Master WHERE RID=@RID";
        private string SQL_GETENTITY_BY_BIZNO =
           "SELECT * FROM " + Tb_Prefix + "Gift_Donate_Master WHERE BizNo=@BizNo";
        /// <summary>
        /// Same query as SQL_GETENTITY. ExistsByID only checks whether a first row comes back and
        /// never reads its columns.
        /// </summary>
        private string SQL_EXISTS_BY_ID =
         "SELECT * FROM " + Tb_Prefix + "Gift_Donate_Master WHERE RID=@RID";
        /// <summary>
        /// Matches on Shop_Name, which is not a key, so ExistsByName reports whether any donation
        /// row carries that shop name.
        /// </summary>
        private string SQL_EXISTS_BY_NAME =
         "SELECT * FROM " + Tb_Prefix + "Gift_Donate_Master WHERE Shop_Name=@Shop_Name";
        private string SQL_GETLIST =
          "SELECT * FROM " + Tb_Prefix + "Gift_Donate_Master";
        /// <summary>
        /// GetDataListCnt appends a space and an optional WHERE clause to this text.
        /// </summary>
        private string SQL_GETLIST_CNT =
         "SELECT COUNT(*) FROM " + Tb_Prefix + "Gift_Donate_Master";
        /// <summary>
        /// Name of a stored procedure, carrying the same table prefix, which the paged GetDataList
        /// calls with CommandType.StoredProcedure.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// Because this field is static, it is set when the type initializes, before any instance
        /// field initializer above concatenates it into the SQL strings, even though it appears
        /// later in the source. The prefix is read from DBConfig only once.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Parameter array held by the instance. Insert, Update and the transactional single-column
        /// updates assign a new array here on each call, while Delete and the read methods build
        /// local arrays.
        /// </summary>
        private SqlParameter[] parms;

        #region 构造方法

        public GiftDonate()
        {
        }
        #endregion

        #region IDAL

        /// <summary>
        /// 新增一条记录
        /// </summary>
        /// <returns>成功返回true,主表主键ID通过masterID输出</returns>
        public bool Insert(GiftDonateInfo entity, SqlTransaction trans, out int masterID)
        {
            // Assigned first because an out parameter must be set on every path. It stays 0 when
            // the scalar is null or not positive, and the method still returns true in that case.
            masterID = 0;
            try
            {
                parms = GetParameters(entity);
                // Runs on the connection of the given transaction, so other connections see the
                // row only after the caller commits. SCOPE_IDENTITY() arrives as a numeric object;
                // a value of 57, for example, passes the Convert.ToInt32 check, and int.Parse of
                // "57" sets masterID to 57.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    masterID = int.Parse(insertedID.ToString());
                }
                return true;
            }
            catch (Exception e)
            {
                // Only the original message is carried into the new exception, prefixed with
                // CODE_PATH and the method name.
                throw new Exception(CODE_PATH + "GiftDonate.Insert(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新业务单号
        /// </summary>
        /// <param name="bizNo">业务单据号</param>
        /// <param name="chargeID">入库单RID</param>
        public bool UpdateBizNo(string bizNo, int chargeID, SqlTransaction trans)
        {
            try
            {
                // bizNo is bound to BizNo, and chargeID is used as the RID of the row to change.
                parms = new SqlParameter[]{
						SQLHelper.MakeInParam("@BizNo",  SqlDbType.VarChar, bizNo),
						SQLHelper.MakeInParam("@RID",SqlDbType.Int,chargeID)
											};
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_BIZNO, parms);
                // True only when at least one row matched. A RID with no row gives false rather
                // than an exception.
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GiftDonate.UpdateBizNo(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新出库单号
        /// </summary>
        /// <param name="stockBillNo">出库单号</param>
        /// <param name="RID">关联主表RID</param>
        public bool UpdateStockBillNo(string stockBillNo, int RID, SqlTransaction trans)
        {
            throw new Exception("已经作废!");
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="rID">主键ID</param>
        public bool Delete(int rID)
        {
            try
            {
                // Uses its own connection from DBConfig.ConnectionString and takes no transaction,
                // so the delete is not part of any caller's transaction.
                SqlParameter[] parms = GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GiftDonate.Delete(...):" + e.Message);
            }
        }

        /// <summary>
        /// 修改一条记录
        /// </summary>
        /// <returns>成功返回true,失败返回false</returns>
        public bool Update(GiftDonateInfo entity)
        {
            try
            {
                // GetParameters also supplies values for columns that SQL_UPDATE does not set.
                // Those parameters are sent but are not referenced by the statement, and @RID from
                // entity.RID selects the row.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GiftDonate.Update(...):" + e.Message);
            }
        }

        /// <summary>
        /// 判断记录是否存在
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool returnValue = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Only the presence of a first row is tested. The reader is closed after the Read
                // call on the normal path.
                SqlDataReader reader = SQLHelper.ExecuteReader(
                    DBConfig.ConnectionString,
                    CommandType.Text,
                    this.SQL_EXISTS_BY_ID,
                    parms);
                if (reader.Read())
                {
                    returnValue = true;
                }
                reader.Close();
                return returnValue;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GiftDonate.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// 判断记录是否存在
        /// </summary>
        public bool ExistsByName(string shop_Name)
        {
            bool returnValue = false;
            try
            {
                SqlParameter[] parms = {
						SQLHelper.MakeInParam("@Shop_Name",  SqlDbType.VarChar,shop_Name)
										};
                SqlDataReader reader = SQLHelper.ExecuteReader(
                    DBConfig.ConnectionString,
                    CommandType.Text,
                    this.SQL_EXISTS_BY_NAME,
                    parms);
                if (reader.Read())
                {
                    returnValue = true;
                }
                reader.Close();
                return returnValue;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GiftDonate.ExistsByName(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据主键ID获取一个实体类
        /// </summary>
        public GiftDonateInfo GetEntity(int rID)
        {
            // Created before the query, so a RID with no row returns this unfilled entity instead
            // of null; callers cannot test for null to detect a missing row.
            GiftDonateInfo entity = new GiftDonateInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据业务单号获取一个实体类
        /// </summary>
        public GiftDonateInfo GetEntity(string bizNo)
        {
            // If several rows share the BizNo, only the first row the reader returns is used. With
            // no match, the unfilled entity comes back.
            GiftDonateInfo entity = new GiftDonateInfo();
            try
            {
                SqlParameter[] parms ={
						SQLHelper.MakeInParam("@BizNo", SqlDbType.VarChar, bizNo)
					};

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY_BY_BIZNO, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Donate.GetEntity(...):" + e.Message);
            }
        }
        /// <summary>
        /// 赋值
        /// </summary>
        private void FillEntity(GiftDonateInfo entity, SqlDataReader dr)
        {
            // Columns are read by name, so the SELECT * queries must return columns with these
            // names. Text columns go through ToString, which turns a database NULL into an empty
            // string.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.Donate_Type = dr["Donate_Type"].ToString();
            entity.Donate_BizNo = dr["Donate_BizNo"].ToString();
            entity.BizNo = dr["BizNo"].ToString();
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Name = dr["Name"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Customer_Type = dr["Customer_Type"].ToString();
            entity.Bill_Status = dr["Bill_Status"].ToString();
            entity.Bill_Type = dr["Bill_Type"].ToString();
            entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
            entity.CX_BizNo = dr["CX_BizNo"].ToString();
            // Assigned only when the column holds a value. For a NULL, the entity keeps whatever
            // default GiftDonateInfo gives it, rather than an empty string.
            if (dr["Stock_Bill_No"] != null && dr["Stock_Bill_No"] != System.DBNull.Value)
            {
                entity.Stock_Bill_No = dr["Stock_Bill_No"].ToString();
            }
            entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Remark = dr["Remark"].ToString();
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty. Only a copy is uppercased and trimmed, so the
            // filter appended below keeps its original text and case.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The filter must be a bare condition because the code adds WHERE 1=1 AND itself; for
            // example, " where Bill_Status=1" trims to "WHERE BILL_STATUS=1" and throws. This is a
            // plain prefix match, so a condition that starts with a column name beginning with AND
            // is rejected as well. These throws sit before the try block, so their messages carry
            // no CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"" + "where" + "\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"" + "and" + "\"开头！");
            }

            string strSql = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: the filter Bill_Status='1' with orderBy RID DESC gives SELECT * FROM
                // <prefix>Gift_Donate_Master WHERE 1=1 AND Bill_Status='1' ORDER BY RID DESC. With
                // both empty, the bare SELECT returns every row in table order.
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                // Only the first result table of the DataSet is returned.
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 分页获得数据列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"" + "where" + "\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"" + "and" + "\"开头！");
            }

            // The filter is passed without WHERE, together with the table name, RID as the key
            // column, the sort text, and the page number and size. How these are applied is
            // decided by the stored procedure.
            SqlParameter[] parms ={
					SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Gift_Donate_Master"),
					SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName",  SqlDbType.VarChar, "RID"),
					SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
					SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
	                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
				};
            try
            {
                // Uses the inherited ConnectionString, not the DBConfig.ConnectionString used by
                // the non-paged list.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获得数据列表记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the checks sit inside the try, so their exceptions are caught below and
                // rethrown with the CODE_PATH prefix added.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"" + "where" + "\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"" + "and" + "\"开头！");
                }

                // Example: Bill_Status='1' gives SELECT COUNT(*) FROM <prefix>Gift_Donate_Master
                // WHERE Bill_Status='1'. An empty filter leaves a trailing space and counts all
                // rows. No 1=1 is needed because the filter forms the whole condition.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlCnt = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back from SQL Server as a boxed int, which this direct cast
                // unboxes.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlCnt);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取SqlParameter数组
        /// </summary>
        private SqlParameter[] GetParameters(GiftDonateInfo entity)
        {
            // The parameters bind to the statements by name, not by position. That lets
            // SQL_INSERT, which ignores @RID, and SQL_UPDATE, which ignores several status
            // columns, share this one array.
            SqlParameter[] parms ={
                SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
                SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name),
                SQLHelper.MakeInParam("@Donate_Type", SqlDbType.VarChar, entity.Donate_Type),
                SQLHelper.MakeInParam("@Donate_BizNo", SqlDbType.VarChar, entity.Donate_BizNo),
                SQLHelper.MakeInParam("@BizNo", SqlDbType.VarChar, entity.BizNo),
                SQLHelper.MakeInParam("@CardNo", SqlDbType.VarChar, entity.CardNo),
                SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, entity.MemberID),
                SQLHelper.MakeInParam("@Name", SqlDbType.VarChar, entity.Name),
                SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, entity.MobileNo),
                SQLHelper.MakeInParam("@Customer_Type", SqlDbType.VarChar, entity.Customer_Type),
                SQLHelper.MakeInParam("@Bill_Status", SqlDbType.VarChar, entity.Bill_Status),
                SQLHelper.MakeInParam("@Bill_Type", SqlDbType.VarChar, entity.Bill_Type),
                SQLHelper.MakeInParam("@BCX_BizNo", SqlDbType.VarChar, entity.BCX_BizNo),
                SQLHelper.MakeInParam("@CX_BizNo", SqlDbType.VarChar, entity.CX_BizNo),
                SQLHelper.MakeInParam("@Stock_Bill_No", SqlDbType.VarChar,  entity.Stock_Bill_No),
                SQLHelper.MakeInParam("@Operate_Date", SqlDbType.DateTime, entity.Operate_Date),
                SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
                SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar, entity.Remark)
        };
            return parms;
        }

        /// <summary>
        /// 获取Key的参数数组
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = { 
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
											};
            return parms;
        }

        /// <summary>
        /// 更新订单状态
        /// </summary>
        public bool UpdateBillStatus(int key, string billStatus, SqlTransaction trans)
        {
            try
            {
                // Writes the status for one RID on the caller's transaction. The value is stored
                // exactly as given, because no allowed set of values is checked here.
                parms = new SqlParameter[]{
						SQLHelper.MakeInParam("@RID",  SqlDbType.Int,key),
						SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar,billStatus)
											};
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_BILLSTATUS, parms);
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GiftDonate.UpdateBillStatus(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新出库单号
        /// </summary>
        /// <param name="key">关联主表RID</param>
        /// <param name="cxBizNo">出库单号</param>
        public bool UpdateCXBizNo(int key, string cxBizNo, SqlTransaction trans)
        {
            try
            {
                // Writes CX_BizNo for one RID on the caller's transaction and returns false when
                // no row has that RID.
                parms = new SqlParameter[]{
						SQLHelper.MakeInParam("@RID",  SqlDbType.Int,key),
						SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar,cxBizNo)
											};
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_CXBIZNO, parms);
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GiftDonate.UpdateCXBizNo(...):" + e.Message);
            }
        }
        #endregion
    }
}
