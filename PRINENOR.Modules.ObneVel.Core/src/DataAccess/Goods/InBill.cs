/*
 * Reads and writes rows of the prefixed ChargeItem_In_Master table through SQLHelper. Insert runs
 * on the caller's transaction and returns the new key through masterID. Delete, Update and the
 * lookups run on DBConfig.ConnectionString without a transaction, and the paged list and the count
 * use the inherited ConnectionString. Entities are bound to parameters by GetParameters or by key
 * through GetKeyParameter, and GetEntity maps result columns inline. The instance field parms is
 * written by Insert and Update and passed by the unpaged GetDataList.
 */
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Utils;
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
    /// <summary>
    /// Derives from DAOBase, from which the paged list and the count take ConnectionString.
    /// </summary>
    public class InBill:DAOBase
    {
		#region 构造函数
        public InBill()
        {}
		
		#endregion
		
		#region  数据表对应的SQL语句

        /// <summary>
        /// Read once when the type initializes, so the SQL strings below embed the prefix held at
        /// that time.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// The batch inserts the bill and then selects SCOPE_IDENTITY(), the identity value created
        /// in this scope, so ExecuteScalar receives it as its single value. RID itself is not
        /// inserted.
        /// </summary>
        private string SQL_INSERT =
@"INSERT INTO " + Tb_Prefix + @"ChargeItem_In_Master
(Bill_No,Out_Bill_No,Invoice_No,Storage_Code,Storage_Name,In_Class_Code,In_Class_Name,Supplier_Code,Supplier_Name,Supplier_Type,Register_Code,Register_Name,Register_Date,Checker_Code,Checker_Name,Check_Date,Bill_Amount,Print_Count,Last_Print_Date,Status,Remark,Shop_Code,Shop_Name)VALUES
(@Bill_No,@Out_Bill_No,@Invoice_No,@Storage_Code,@Storage_Name,@In_Class_Code,@In_Class_Name,@Supplier_Code,@Supplier_Name,@Supplier_Type,@Register_Code,@Register_Name,@Register_Date,@Checker_Code,@Checker_Name,@Check_Date,@Bill_Amount,@Print_Count,@Last_Print_Date,@Status,@Remark,@Shop_Code,@Shop_Name);
SELECT SCOPE_IDENTITY() AS ID;";
			
		private string SQL_DELETE = 
			@"DELETE FROM " + Tb_Prefix + @"ChargeItem_In_Master
			       WHERE RID=@RID";

	    /// <summary>
	    /// Every column except RID is overwritten from the entity, including Print_Count and
	    /// Last_Print_Date.
	    /// </summary>
	    private string SQL_UPDATE = 
@"UPDATE " + Tb_Prefix + @"ChargeItem_In_Master SET 
                          Bill_No=@Bill_No,Out_Bill_No=@Out_Bill_No,Invoice_No=@Invoice_No,Storage_Code=@Storage_Code,Storage_Name=@Storage_Name,In_Class_Code=@In_Class_Code,In_Class_Name=@In_Class_Name,Supplier_Code=@Supplier_Code,Supplier_Name=@Supplier_Name,Supplier_Type=@Supplier_Type,Register_Code=@Register_Code,Register_Name=@Register_Name,Register_Date=@Register_Date,Checker_Code=@Checker_Code,Checker_Name=@Checker_Name,Check_Date=@Check_Date,Bill_Amount=@Bill_Amount,Print_Count=@Print_Count,Last_Print_Date=@Last_Print_Date,Status=@Status,Remark=@Remark,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name
			WHERE RID=@RID";
			
     	private string SQL_GETENTITY =
@"SELECT * FROM " + Tb_Prefix + @"ChargeItem_In_Master
		       WHERE RID=@RID";

	    private string SQL_EXISTS_BY_ID = 
			@"SELECT * FROM " + Tb_Prefix + @"ChargeItem_In_Master
			       WHERE RID=@RID";

        /// <summary>
        /// Looks up by Storage_Name, so ExistsByName answers whether any bill row carries that
        /// storage name.
        /// </summary>
        private string SQL_EXISTS_BY_NAME =
            @"SELECT * FROM " + Tb_Prefix + @"ChargeItem_In_Master
			       WHERE Storage_Name=@Storage_Name";

        private string SQL_GETLIST =
@"SELECT * FROM " + Tb_Prefix + @"ChargeItem_In_Master";

		private string SQL_GETLIST_CNT =
@"SELECT COUNT(*) FROM " + Tb_Prefix + @"ChargeItem_In_Master";

		/// <summary>
		/// Same paging procedure name that ChargeItemDict builds from Tb_Prefix.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";
		
		
		
		#endregion

        #region 参数
        /// <summary>
        /// Written by Insert and Update and passed by the unpaged GetDataList; null until one of
        /// those writers runs on this instance.
        /// </summary>
        private SqlParameter[] parms;

        private const string CODE_PATH = "DAL.InBill.";
        #endregion


        #region 实现接口
        /// <summary>
        /// Returns true whenever no exception occurs. masterID stays 0 unless the batch returns a
        /// positive identity, so masterID, not the return value, tells whether a key came back.
        /// </summary>
        public bool Insert(InBillInfo entity, SqlTransaction trans, out int masterID)
        {
            masterID = 0;
            try
            {
                parms = GetParameters(entity);
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, this.SQL_INSERT, parms);
                // SCOPE_IDENTITY() arrives as a boxed decimal. Convert.ToInt32 accepts that type,
                // and its text, for example "57", parses as an int.
                if (insertedID != null && Convert.ToInt32(insertedID) >0)
                {
                    masterID = int.Parse(insertedID.ToString());
                }
                return true;
            }
            catch (Exception ex)
            {

                throw new Exception("DAL.InBill.InBill.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        public bool Delete(int rID)
        {
			try
			{
                SqlParameter[] keyParms = GetKeyParameter(rID);
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, keyParms);
				return rowsAffected > 0 ? true : false;
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.InBill.InBill.Delete(...):" + ex.Message );
			}
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        public bool Update(InBillInfo entity)
        {
			try
			{
                parms = GetParameters(entity);
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text, this.SQL_UPDATE, parms);
				return rowsAffected > 0 ? true : false;
			}
			catch(Exception ex)
			{
                throw new Exception("DAL.InBill.InBill.Update(...):" + ex.Message);
			}
        }

        /// <summary>
        /// 根据ID值检查记录是否存在
        /// </summary>
        public bool ExistsByID(int rID)
        {
			bool exists = false;
			try
			{
                SqlParameter[] keyParms = GetKeyParameter(rID);
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, keyParms);
				// True as soon as one row is read.
				if (dataReader.Read())
				{
					exists = true;
				}
				dataReader.Close();
				return exists;
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.InBill.InBill.ExistsByID(...):" + ex.Message);
			}
        }

        /// <summary>
        /// 根据名称值检查记录是否存在
        /// </summary>
        public bool ExistsByName(string storage_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] keyParms = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@Storage_Name",SqlDbType.VarChar,storage_Name)
                };
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, keyParms);
                if (dataReader.Read())
                {
                    exists = true;
                }
                dataReader.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InBill.InBill.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到一个实体对象
        /// </summary>
        public InBillInfo GetEntity(int rID)
        {
            InBillInfo entity = new InBillInfo();
            try
            {
                SqlParameter[] keyParms = GetKeyParameter(rID);
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, keyParms);
                // Dates and numbers go through Convert, which throws on DBNull, so a bill with a
                // NULL Check_Date or Last_Print_Date fails to load here. String columns turn
                // DBNull into empty text.
                if (dataReader.Read())
                {
                    entity.RID = Convert.ToInt32(dataReader["RID"]);
                    entity.Bill_No = dataReader["Bill_No"].ToString();
                    entity.Out_Bill_No = dataReader["Out_Bill_No"].ToString();
                    entity.Invoice_No = dataReader["Invoice_No"].ToString();
                    entity.Storage_Code = dataReader["Storage_Code"].ToString();
                    entity.Storage_Name = dataReader["Storage_Name"].ToString();
                    entity.In_Class_Code = dataReader["In_Class_Code"].ToString();
                    entity.In_Class_Name = dataReader["In_Class_Name"].ToString();
                    entity.Supplier_Code = dataReader["Supplier_Code"].ToString();
                    entity.Supplier_Name = dataReader["Supplier_Name"].ToString();
                    entity.Supplier_Type = dataReader["Supplier_Type"].ToString();
                    entity.Register_Code = dataReader["Register_Code"].ToString();
                    entity.Register_Name = dataReader["Register_Name"].ToString();
                    entity.Register_Date = Convert.ToDateTime(dataReader["Register_Date"]);
                    entity.Checker_Code = dataReader["Checker_Code"].ToString();
                    entity.Checker_Name = dataReader["Checker_Name"].ToString();
                    entity.Check_Date = Convert.ToDateTime(dataReader["Check_Date"]);
                    entity.Bill_Amount = Convert.ToDecimal(dataReader["Bill_Amount"]);
                    entity.Print_Count = Convert.ToInt32(dataReader["Print_Count"]);
                    entity.Last_Print_Date = Convert.ToDateTime(dataReader["Last_Print_Date"]);
                    entity.Status = dataReader["Status"].ToString();
                    entity.Remark = dataReader["Remark"].ToString();
                    entity.Shop_Code = dataReader["Shop_Code"].ToString();
                    entity.Shop_Name = dataReader["Shop_Name"].ToString();

                }
                dataReader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.InBill.InBill.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到数据列表(DataTable)
        /// </summary>
		public DataTable GetDataList( string sqlFilter, string orderBy)
		{
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // A bare condition is required: "where Status='1'" trims and upper-cases to "WHERE
            // STATUS='1'" and is rejected because the method adds WHERE 1=1 AND itself. These
            // checks sit outside the try, so the message carries no method prefix.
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
                
                // Filter text is appended as SQL over ChargeItem_In_Master columns: Status='1'
                // gives "SELECT * FROM <prefix>ChargeItem_In_Master WHERE 1=1 AND Status='1'".
                strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql = strSql + " ORDER BY " + orderBy;
            }

			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.InBill.InBill.GetDataList(...):" + ex.Message);
			}
		}

		
        /// <summary>
        /// 得到数据列表(DataTable)(通过存储过程得到列表)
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
 
            // Unlike ChargeItemDict, this passes the plain prefixed table name as @TableName. This
            // local array hides the instance parms field, which stays unchanged.
            SqlParameter[] parms = new SqlParameter[]
            {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "ChargeItem_In_Master"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };

			try
			{
				// Uses the inherited ConnectionString rather than DBConfig.ConnectionString.
				DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.InBill.InBill.GetDataList(...):" + ex.Message );
			}
        }

		
		
        /// <summary>
        /// 得到数据列表的记录条数(通过SQL语句获取)
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
			try
			{
                // These checks run inside the try, so a rejected filter surfaces with the
                // GetDataListCnt prefix.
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
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // An empty filter leaves a trailing space after the table name, which SQL Server
                // ignores.
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;

				// COUNT(*) returns a SQL int, so the boxed result unboxes directly to int.
				return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
			}
			catch(Exception ex)
			{
                throw new Exception("DAL.InBill.InBill.GetDataListCnt(...):" + ex.Message);
			}
        }

        #endregion
		
		#region 通用处理方法

        /// <summary>
        /// 获取参数SqlParameter[]
        /// </summary>
        private SqlParameter[] GetParameters(InBillInfo entity)
        {
            // Binds RID as well, for the update's WHERE clause; the insert text does not reference
            // it.
            SqlParameter[] parms = new SqlParameter[]
			{
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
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
				SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status),
				SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar, entity.Remark),
                SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name),
			};
            return parms;
        }
		
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID parameter, used by Delete, ExistsByID and GetEntity.
            SqlParameter[] prams = new SqlParameter[]
			{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID),
			};
            return prams;
        }

		#endregion
    }
}
