/*
 * Saves and loads outbound bill header rows in the prefixed ChargeItem_Out_Master table as
 * OutBillInfo objects, keyed by the integer RID. Insert and GetEntityByBillNo run on a caller's
 * SqlTransaction, so a new header and a lookup by bill number can share one unit of work with
 * other statements. Delete, Update, the existence checks and GetEntity each run on their own
 * connection from DBConfig.ConnectionString. FillEntity maps a row to an object, and GetParameters
 * maps an object to parameters; both cover the same 22 data columns plus RID. The list and count
 * methods build SQL text from a caller's filter, and the unpaged list also sends the instance
 * field parms, which Insert and Update assign.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
	/// <summary>
	/// 出库单
	/// </summary>
	public class OutBill : DAOBase
	{		
		//sql语句中使用的常量
        private const string CODE_PATH = "DAL.OutBill.";
        /// <summary>
        /// The static prefix is read when the type is initialised. Each instance's SQL strings
        /// below are concatenated from it by the field initialisers.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// The trailing SELECT SCOPE_IDENTITY() AS ID makes the batch return the identity value
        /// generated by this INSERT. ExecuteScalar reads it as the first column of the first row.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"ChargeItem_Out_Master(Bill_No,In_Bill_No,Storage_Code,Storage_Name,Out_Class_Code,Out_Class_Name,Receiver_Code,Receiver_Name,Receiver_Type,Register_Code,Register_Name,Register_Date,Checker_Code,Checker_Name,Check_Date,Bill_Amount,Print_Count,Last_Print_Date,Status,Remark,Shop_Code,Shop_Name)VALUES(@Bill_No,@In_Bill_No,@Storage_Code,@Storage_Name,@Out_Class_Code,@Out_Class_Name,@Receiver_Code,@Receiver_Name,@Receiver_Type,@Register_Code,@Register_Name,@Register_Date,@Checker_Code,@Checker_Name,@Check_Date,@Bill_Amount,@Print_Count,@Last_Print_Date,@Status,@Remark,@Shop_Code,@Shop_Name);SELECT SCOPE_IDENTITY() AS ID";
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"ChargeItem_Out_Master WHERE RID=@RID";
        /// <summary>
        /// RID appears only in the WHERE clause. entity.RID selects the row, and all 22 listed
        /// columns are overwritten from the entity, whether or not they changed.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"ChargeItem_Out_Master SET Bill_No=@Bill_No,In_Bill_No=@In_Bill_No,Storage_Code=@Storage_Code,Storage_Name=@Storage_Name,Out_Class_Code=@Out_Class_Code,Out_Class_Name=@Out_Class_Name,Receiver_Code=@Receiver_Code,Receiver_Name=@Receiver_Name,Receiver_Type=@Receiver_Type,Register_Code=@Register_Code,Register_Name=@Register_Name,Register_Date=@Register_Date,Checker_Code=@Checker_Code,Checker_Name=@Checker_Name,Check_Date=@Check_Date,Bill_Amount=@Bill_Amount,Print_Count=@Print_Count,Last_Print_Date=@Last_Print_Date,Status=@Status,Remark=@Remark,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name WHERE RID=@RID";       
        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"ChargeItem_Out_Master WHERE RID=@RID";
        private string SQL_GETENTITY_BY_BILLNO = @"SELECT * FROM " + Tb_Prefix + @"ChargeItem_Out_Master WHERE Bill_No=@Bill_No";
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"ChargeItem_Out_Master WHERE RID=@RID";
        /// <summary>
        /// ExistsByName runs this text, so its lookup column is Storage_Name.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"ChargeItem_Out_Master WHERE Storage_Name=@Storage_Name";
        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"ChargeItem_Out_Master";
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"ChargeItem_Out_Master";
        private string PRO_GETLIST = Tb_Prefix + @"Pager201301";
        /// <summary>
        /// Instance state. Insert and Update assign it, and the unpaged GetDataList passes whatever
        /// it holds with its query.
        /// </summary>
        private SqlParameter[] parms;        

        /// <returns>ID为0表示添加失败</returns>
        public bool Insert(OutBillInfo entity ,SqlTransaction trans,out int masterID)
        {
            // The out value starts at 0, so it is set even when no positive identity is read back.
            masterID = 0;
            try
            {
                parms = GetParameters(entity);
                // The statement runs on the caller's transaction, so the row is permanent only
                // once that transaction commits. Commit and rollback are left to the caller.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                // Example: a scalar of 57 passes the check and becomes masterID 57. A result of 0
                // or below leaves masterID at 0.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    masterID = int.Parse(insertedID.ToString());
                }                
                // True is returned whenever no exception was thrown. masterID, not the return
                // value, tells whether an identity was read.
                return true;
            }
            catch (Exception e)
            {
                // The new message is CODE_PATH plus "OutBill.Insert(...):" and then the original
                // text. The inner exception is not attached.
                throw new Exception(CODE_PATH + "OutBill.Insert(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据对象的 ID 删除记录
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                // This local array hides the parms field, so Delete leaves the shared field as it
                // was.
                SqlParameter[] parms = GetKeyParameter(rID);

                // Runs outside any transaction. The result is false when no row has this RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return rowsAffected > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "OutBill.Delete(...):" + e.Message);
            }
        }

        public bool Update(OutBillInfo entity)
        {
            try
            {
                // The full 23-entry array is reused here. Its @RID entry feeds the WHERE clause of
                // SQL_UPDATE.
                parms = GetParameters(entity);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // An RID that matches no row updates nothing, and the method returns false.
                return rowsAffected > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "OutBill.Update(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据主建检查数据记录在数据表中是否存在
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Reading one row is enough to answer. The reader is closed right after, before
                // the return.
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "OutBill.ExistsByID(...):" + e.Message);
            }
        }
        
        /// <summary>
        /// 根据主表属性检查数据记录在表中是否存在
        /// </summary>
        public bool ExistsByName(string storage_Name)
        {
            bool exists = false;
            try
            {
                // Any row with an equal Storage_Name makes the result true, including when several
                // rows share the name.
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Storage_Name",SqlDbType.VarChar,storage_Name)
					};

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "OutBill.ExistsByName(...):" + e.Message);
            }
        }

        
        /// <summary>
        /// 根据对象的 ID 获取对象实体
        /// </summary>
        public OutBillInfo GetEntity(int rID)
        {
            // Created before the query, so a missing RID returns this unfilled object rather than
            // null.
            OutBillInfo entity = new OutBillInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    FillEntity(entity,dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "OutBill.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// Looks a bill up by Bill_No inside the caller's transaction, so it can see a header
        /// inserted earlier in that transaction before the commit. If several rows share the
        /// number, only the first one read is mapped. When none matches, an empty OutBillInfo is
        /// returned.
        /// </summary>
        public OutBillInfo GetEntityByBillNo(string billNo,SqlTransaction trans)
        {
            OutBillInfo entity = new OutBillInfo();
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Bill_No",SqlDbType.VarChar,billNo)
					};
                SqlDataReader dr = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_GETENTITY_BY_BILLNO, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                // The reader is closed before returning because it holds the transaction's
                // connection, which a SqlConnection cannot use for another command while a reader
                // is open unless multiple active result sets are enabled.
                dr.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "OutBill.GetEntityByBillNo(...):" + e.Message);
            }
        }

        /// <summary>
        /// 对象属性赋值
        /// </summary>
        private void FillEntity(OutBillInfo entity, SqlDataReader dr)
        {
            // Convert.ToInt32, ToDateTime and ToDecimal throw on a database NULL, so a row with an
            // empty RID, date, amount or count fails here and the calling method's catch wraps the
            // error. The string columns instead map NULL to an empty string through ToString.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Bill_No = dr["Bill_No"].ToString();
            entity.In_Bill_No = dr["In_Bill_No"].ToString();
            entity.Storage_Code = dr["Storage_Code"].ToString();
            entity.Storage_Name = dr["Storage_Name"].ToString();
            entity.Out_Class_Code = dr["Out_Class_Code"].ToString();
            entity.Out_Class_Name = dr["Out_Class_Name"].ToString();
            entity.Receiver_Code = dr["Receiver_Code"].ToString();
            entity.Receiver_Name = dr["Receiver_Name"].ToString();
            entity.Receiver_Type = dr["Receiver_Type"].ToString();
            entity.Register_Code = dr["Register_Code"].ToString();
            entity.Register_Name = dr["Register_Name"].ToString();
            entity.Register_Date = Convert.ToDateTime(dr["Register_Date"]);
            entity.Checker_Code = dr["Checker_Code"].ToString();
            entity.Checker_Name = dr["Checker_Name"].ToString();
            entity.Check_Date = Convert.ToDateTime(dr["Check_Date"]);
            entity.Bill_Amount = Convert.ToDecimal(dr["Bill_Amount"]);
            entity.Print_Count = Convert.ToInt32(dr["Print_Count"]);
            entity.Last_Print_Date = Convert.ToDateTime(dr["Last_Print_Date"]);
            entity.Status = dr["Status"].ToString();
            entity.Remark = dr["Remark"].ToString();
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
        }
         


        #region GetDataList, 简单动态查询, 不分页

        /// <summary>
        /// 根据查询条件获取数据列表，不利用存储过程，可以支持order by查询
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            //Where语句处理:去空            
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Trimming and upper-casing make " where x" and "And x" fail alike. The test checks
            // leading letters, so a filter starting with a column name that begins with AND is
            // also refused.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND"))
            { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            string SQLString = SQL_GETLIST;
            // Example: filter Status='1' with orderBy RID DESC produces SELECT * FROM
            // <prefix>ChargeItem_Out_Master WHERE 1=1 AND Status='1' ORDER BY RID DESC. The 1=1
            // lets the filter be appended after a fixed AND.
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                SQLString += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                SQLString += " ORDER BY " + orderBy;
            }            
            try
            {
                // The filter checks above sit outside the try, so their exceptions reach the
                // caller without the CODE_PATH prefix.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString
                    , CommandType.Text, SQLString, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "OutBill.GetDataList(...):" + e.Message);
            }
        }
        #endregion


        #region GetDataList, 利用存储过程, 分页查询

        /// <summary>
        /// 根据查询条件分页获取数据列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //Where语句处理:去空            
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND"))
            { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            // The filter goes to the procedure without a WHERE, with RID as the key field.
            // currPage and pageSize are passed as @PageIndex and @PageSize unchanged.
            SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"ChargeItem_Out_Master"),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
					SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};
            try
            {
                // This uses the inherited ConnectionString rather than DBConfig.ConnectionString,
                // which the single-row methods use.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString
                    , CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "OutBill.GetDataList(...):" + e.Message);
            }
        }
        #endregion

        /// <summary>
        /// 根据SQL语句条件获取数据记录的条数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                //Where语句处理:去空
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                // Unlike in GetDataList, these checks are inside the try, so a refused filter
                // comes back wrapped with the method prefix.
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND"))
                { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

                if (!String.IsNullOrEmpty(sqlFilter))
                {
                    // Example: Status='1' becomes WHERE Status='1', giving SELECT COUNT(*) FROM
                    // <prefix>ChargeItem_Out_Master WHERE Status='1'. An empty filter leaves a
                    // bare count of the whole table, followed by one space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string SQLString = SQL_GETLIST_CNT + " " + sqlFilter;
                
                // COUNT(*) yields an int, so the boxed scalar unboxes directly with this cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQLString);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "OutBill.GetDataListCnt(...):" + e.Message);
            }
        }

        #region SqlParameter[]处理

        /// <summary>
        /// 生成 SqlParameter[] 参数
        /// </summary>
        private SqlParameter[] GetParameters(OutBillInfo entity)
        {
          // @RID is included so the same array can serve SQL_UPDATE's WHERE clause; SQL_INSERT
          // does not reference it. The three dates go as DateTime, Bill_Amount as Decimal, and RID
          // and Print_Count as Int. Every other field goes as VarChar.
          return new SqlParameter[]{
					SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
					SQLHelper.MakeInParam("@Bill_No",SqlDbType.VarChar,entity.Bill_No),
					SQLHelper.MakeInParam("@In_Bill_No",SqlDbType.VarChar,entity.In_Bill_No),
					SQLHelper.MakeInParam("@Storage_Code",SqlDbType.VarChar,entity.Storage_Code),
					SQLHelper.MakeInParam("@Storage_Name",SqlDbType.VarChar,entity.Storage_Name),
					SQLHelper.MakeInParam("@Out_Class_Code",SqlDbType.VarChar,entity.Out_Class_Code),
					SQLHelper.MakeInParam("@Out_Class_Name",SqlDbType.VarChar,entity.Out_Class_Name),
					SQLHelper.MakeInParam("@Receiver_Code",SqlDbType.VarChar,entity.Receiver_Code),
					SQLHelper.MakeInParam("@Receiver_Name",SqlDbType.VarChar,entity.Receiver_Name),
					SQLHelper.MakeInParam("@Receiver_Type",SqlDbType.VarChar,entity.Receiver_Type),
					SQLHelper.MakeInParam("@Register_Code",SqlDbType.VarChar,entity.Register_Code),
					SQLHelper.MakeInParam("@Register_Name",SqlDbType.VarChar,entity.Register_Name),
					SQLHelper.MakeInParam("@Register_Date",SqlDbType.DateTime,entity.Register_Date),
					SQLHelper.MakeInParam("@Checker_Code",SqlDbType.VarChar,entity.Checker_Code),
					SQLHelper.MakeInParam("@Checker_Name",SqlDbType.VarChar,entity.Checker_Name),
					SQLHelper.MakeInParam("@Check_Date",SqlDbType.DateTime,entity.Check_Date),
					SQLHelper.MakeInParam("@Bill_Amount",SqlDbType.Decimal,entity.Bill_Amount),
					SQLHelper.MakeInParam("@Print_Count",SqlDbType.Int,entity.Print_Count),
					SQLHelper.MakeInParam("@Last_Print_Date",SqlDbType.DateTime,entity.Last_Print_Date),
					SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status),
					SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
					SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
					SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name)
                    };
        }

        /// <summary>
        /// Builds the single Int parameter used by the delete, existence and entity statements that
        /// filter on RID.
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[]{
					SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
					};
        }
        #endregion
	}
}
