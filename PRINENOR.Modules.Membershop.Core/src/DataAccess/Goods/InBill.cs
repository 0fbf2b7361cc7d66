/*
 * Reads and writes the prefixed ChargeItem_In_Master table as InBillInfo entities through
 * SQLHelper. Only Insert takes a caller's SqlTransaction and returns the new identity. Delete,
 * Update, UpdatePrintInfo, the Exists checks, both GetEntity lookups and the unpaged list run on
 * DBConfig.ConnectionString, while the paged list and the count use the ConnectionString member.
 * GetParameters supplies the parameters for Insert and Update, and FillEntity maps a row back, so
 * a new column needs matching edits to the SQL texts, GetParameters and FillEntity. Failures
 * inside each try block come back as a plain Exception carrying CODE_PATH and the original
 * message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    /// <summary>
    /// 表[_ChargeItem_In_Master]的数据库访问
    /// </summary>
    public class InBill : DAOBase
    {
        private const string CODE_PATH = "DAL.InBill.";
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Inserts 24 columns, every one except RID, then selects SCOPE_IDENTITY() so that Insert
        /// can return the new RID through masterID.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix
            + "ChargeItem_In_Master(Bill_No,Out_Bill_No,Invoice_No,Storage_Code,Storage_Name,In_Class_Code,In_Class_Name,Supplier_Code,Supplier_Name,Supplier_Type,Register_Code,Register_Name,Register_Date,Checker_Code,Checker_Name,Check_Date,Bill_Amount,Print_Count,Last_Print_Date,Last_Print_Operator,Status,Remark,Shop_Code,Shop_Name)"
            + "VALUES(@Bill_No,@Out_Bill_No,@Invoice_No,@Storage_Code,@Storage_Name,@In_Class_Code,@In_Class_Name,@Supplier_Code,@Supplier_Name,@Supplier_Type,@Register_Code,@Register_Name,@Register_Date,@Checker_Code,@Checker_Name,@Check_Date,@Bill_Amount,@Print_Count,@Last_Print_Date,@Last_Print_Operator,@Status,@Remark,@Shop_Code,@Shop_Name);"
            + "SELECT SCOPE_IDENTITY() AS ID";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_In_Master WHERE RID=@RID";
        /// <summary>
        /// Writes every column except RID and Last_Print_Operator; in this class
        /// Last_Print_Operator changes only through Insert and UpdatePrintInfo.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix
            + "ChargeItem_In_Master SET Bill_No=@Bill_No,Out_Bill_No=@Out_Bill_No,Invoice_No=@Invoice_No,Storage_Code=@Storage_Code,Storage_Name=@Storage_Name,In_Class_Code=@In_Class_Code,In_Class_Name=@In_Class_Name,Supplier_Code=@Supplier_Code,Supplier_Name=@Supplier_Name,Supplier_Type=@Supplier_Type,Register_Code=@Register_Code,Register_Name=@Register_Name,Register_Date=@Register_Date,Checker_Code=@Checker_Code,Checker_Name=@Checker_Name,Check_Date=@Check_Date,Bill_Amount=@Bill_Amount,Print_Count=@Print_Count,Last_Print_Date=@Last_Print_Date,Status=@Status,Remark=@Remark,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name"
            + " WHERE RID=@RID";
        /// <summary>
        /// Raises Print_Count by one in the database, for example from 2 to 3, and matches on bill
        /// number, so every row with that Bill_No is updated.
        /// </summary>
        private string SQL_UPDATE_PRINTINFO = "UPDATE " + Tb_Prefix
            + "ChargeItem_In_Master SET Last_Print_Date=@Last_Print_Date,Last_Print_Operator=@Last_Print_Operator,Print_Count=Print_Count+1"
            + " WHERE BILL_NO=@BILL_NO";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Master WHERE RID=@RID";
        /// <summary>
        /// Lookup by bill number, used by the string overload of GetEntity.
        /// </summary>
        private string SQL_GETENTITY_BY_BILLNO = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Master WHERE Bill_No=@Bill_No";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Master WHERE RID=@RID";
        /// <summary>
        /// Matches on Storage_Name, so ExistsByName is true as soon as any bill uses that storage
        /// name.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Master WHERE Storage_Name=@Storage_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Master";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_In_Master";
        /// <summary>
        /// Same prefixed paging procedure the paged GetDataList calls, here run against this table.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #region 插入数据

        /// <summary>
        /// Insert, Update and UpdatePrintInfo overwrite this array; the other methods use local
        /// arrays.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 插入一条记录
        /// 成功：True 失败：throw new Exception
        /// </summary>
        public bool Insert(InBillInfo entity, SqlTransaction trans, out int masterID)
        {
            // An out parameter must be assigned on every path; masterID stays 0 if no positive
            // identity comes back.
            masterID = 0;
            try
            {
                this.parms = GetParameters(entity);
                object result = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, this.parms);
                // An identity of 57 passes the > 0 test and its text parses to masterID 57.
                if (result != null && Convert.ToInt32(result) > 0)
                {
                    masterID = int.Parse(result.ToString());
                }
                // True whenever the insert ran without an exception, even if masterID stayed 0.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.Insert(...):" + ex.Message);
            }
        }
        #endregion

        #region 删除数据

        /// <summary>
        /// 删除记录
        /// 成功：True 失败：throw new Exception
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Runs on its own connection, outside any caller transaction.
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region 更新数据

        /// <summary>
        /// 更新一条记录
        /// 成功：True 失败：throw new Exception
        /// </summary>
        public bool Update(InBillInfo entity)
        {
            try
            {
                this.parms = GetParameters(entity);
                // Matches on entity.RID, so the entity must carry the key of an existing row; an
                // unmatched RID returns false.
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, this.parms);
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新打印信息
        /// 成功：True 失败：throw new Exception
        /// </summary>
        public bool UpdatePrintInfo(string billNo, DateTime printDate, string printOperator)
        {
            try
            {
                // printDate and printOperator become the last-print values, while the count is
                // raised in SQL rather than taken from the caller.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Last_Print_Date",SqlDbType.DateTime,printDate),
                    SQLHelper.MakeInParam("@Last_Print_Operator",SqlDbType.VarChar,printOperator),
                    SQLHelper.MakeInParam("@Bill_No",SqlDbType.VarChar,billNo)
                };
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_PRINTINFO, this.parms);
                // False means no row had that bill number.
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdatePrintInfo(...):" + ex.Message);
            }
        }
        #endregion

        #region 存在数据判定

        /// <summary>
        /// 是否已经存在该记录
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr =
                    SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // The first row read decides existence; its values are ignored.
                if (dr.Read()) result = true;
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否已经存在该记录
        /// </summary>
        public bool ExistsByName(string storage_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Storage_Name",SqlDbType.VarChar,storage_Name)
                };
                SqlDataReader dr =
                    SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read()) result = true;
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体

        /// <summary>
        /// 获取一条记录
        /// 成功：实体 失败：throw new Exception
        /// </summary>
        public InBillInfo GetEntity(int rID)
        {
            // Created before the query, so an RID with no row returns this unfilled InBillInfo
            // rather than null.
            InBillInfo entity = new InBillInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取一条记录
        /// 成功：实体 失败：throw new Exception
        /// </summary>
        public InBillInfo GetEntity(string billNo)
        {
            // Same empty-entity behaviour as the RID overload; if several rows share the bill
            // number, only the first one read is mapped.
            InBillInfo entity = new InBillInfo();
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Bill_No",SqlDbType.VarChar,billNo)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_BILLNO, parms);
                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Expects dr to be positioned on a row. A NULL in RID, Register_Date, Check_Date,
        /// Bill_Amount, Print_Count or Last_Print_Date makes a Convert call throw, which the
        /// calling GetEntity wraps, while NULL text columns become empty strings.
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
        #endregion

        #region 获取数据列表

        /// <summary>
        /// 按查询条件得到数据列表(非分页)
        /// sqlFilter:范例 username = 'test' and password = '123'
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes an empty string so that ToUpper and the checks can run.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The checks sit outside the try block, so a filter starting with WHERE or AND throws
            // unwrapped.
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            string aSQL = SQL_GETLIST;
            // "Status='1'" with orderBy "RID DESC" gives ...ChargeItem_In_Master WHERE 1=1 AND
            // Status='1' ORDER BY RID DESC; both strings go into the SQL text as given.
            if (!string.IsNullOrEmpty(sqlFilter)) { aSQL += " WHERE 1=1 AND " + sqlFilter; }
            if (!string.IsNullOrEmpty(orderBy)) { aSQL += " ORDER BY " + orderBy; }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, aSQL);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按查询条件得到数据列表(分页）
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
            

            // The filter is passed as given, without a WHERE prefix; currPage reaches @PageIndex
            // unchanged.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "ChargeItem_In_Master"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};
            try
            {
                // Uses the ConnectionString member and returns the first table of the procedure's
                // result.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按查询条件得到数据列表总行数
        /// sqlFilter:范例 username = 'test' and password = '123'
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // These checks run inside the try block, so a rejected filter is rethrown with
                // CODE_PATH prefixed.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
                
                if (!string.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }
                // "Status='1'" gives SELECT COUNT(*) FROM ...ChargeItem_In_Master WHERE
                // Status='1'; an empty filter leaves only a trailing space.
                string aSQL = SQL_GETLIST_CNT + " " + sqlFilter;

                // The unboxing cast relies on COUNT(*) returning an int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, aSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 私有方法

        //取参数列表
        private SqlParameter[] GetParameters(InBillInfo entity)
        {
            // One parameter per column, including @RID, which SQL_INSERT does not reference and
            // SQL_UPDATE uses only in its WHERE clause. @Last_Print_Operator is supplied to both,
            // but only SQL_INSERT uses it.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@Bill_No",SqlDbType.VarChar,entity.Bill_No),
                SQLHelper.MakeInParam("@Out_Bill_No",SqlDbType.VarChar,entity.Out_Bill_No),
                SQLHelper.MakeInParam("@Invoice_No",SqlDbType.VarChar,entity.Invoice_No),
                SQLHelper.MakeInParam("@Storage_Code",SqlDbType.VarChar,entity.Storage_Code),
                SQLHelper.MakeInParam("@Storage_Name",SqlDbType.VarChar,entity.Storage_Name),
                SQLHelper.MakeInParam("@In_Class_Code",SqlDbType.VarChar,entity.In_Class_Code),
                SQLHelper.MakeInParam("@In_Class_Name",SqlDbType.VarChar,entity.In_Class_Name),
                SQLHelper.MakeInParam("@Supplier_Code",SqlDbType.VarChar,entity.Supplier_Code),
                SQLHelper.MakeInParam("@Supplier_Name",SqlDbType.VarChar,entity.Supplier_Name),
                SQLHelper.MakeInParam("@Supplier_Type",SqlDbType.VarChar,entity.Supplier_Type),
                SQLHelper.MakeInParam("@Register_Code",SqlDbType.VarChar,entity.Register_Code),
                SQLHelper.MakeInParam("@Register_Name",SqlDbType.VarChar,entity.Register_Name),
                SQLHelper.MakeInParam("@Register_Date",SqlDbType.DateTime,entity.Register_Date),
                SQLHelper.MakeInParam("@Checker_Code",SqlDbType.VarChar,entity.Checker_Code),
                SQLHelper.MakeInParam("@Checker_Name",SqlDbType.VarChar,entity.Checker_Name),
                SQLHelper.MakeInParam("@Check_Date",SqlDbType.DateTime,entity.Check_Date),
                SQLHelper.MakeInParam("@Bill_Amount",SqlDbType.Decimal,entity.Bill_Amount),
                SQLHelper.MakeInParam("@Print_Count",SqlDbType.Int,entity.Print_Count),
                SQLHelper.MakeInParam("@Last_Print_Date",SqlDbType.DateTime,entity.Last_Print_Date),
                SQLHelper.MakeInParam("@Last_Print_Operator",SqlDbType.VarChar,entity.Last_Print_Operator),
                SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status),
                SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
                SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name)
            };
        }

        //取参数列表
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID parameter shared by Delete, ExistsByID and GetEntity(int).
            return new SqlParameter[]{
                   SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
            };
        }
        #endregion



    }//end class
}
