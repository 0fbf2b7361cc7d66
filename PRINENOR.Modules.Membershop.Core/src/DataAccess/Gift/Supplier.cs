/*
 * Reads and writes rows of the prefixed Gift_Suppliers table, mapping SupplierInfo objects to SQL
 * parameters and back. Each public method builds a parameter array, through GetParameters or
 * GetKeyParameter in the common cases. It then runs one command through SQLHelper and turns the
 * outcome into a bool, an entity, a DataTable or a count. Any exception is rethrown as a plain
 * Exception whose message is "DAL.Supplier.Supplier.<method>(...):" followed by the caught
 * message. The list and count methods take a raw filter clause, refuse ones starting with WHERE or
 * AND, and either append it to the SQL text or hand it to a paging stored procedure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Gift
{
    /// <summary>
    /// 供应信息操作数据访问类
    /// </summary>
    public class Supplier : DAOBase
    {
        private const string CODE_PATH = "DAL.Supplier.";
        /// <summary>
        /// Holds the array last built by Insert, Update or UpdateStatus; Delete, ExistsByID,
        /// ExistsByName, GetEntity and the paged GetDataList declare a local parms that hides this
        /// field.
        /// </summary>
        SqlParameter[] parms;
        /// <summary>
        /// Read once from DBConfig when the type is initialized; every SQL string below and the
        /// procedure name are built from this value when an instance is created.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region 构造程序
        /// <summary>
        /// constructor
        /// </summary>
        public Supplier()
        {
        }
        #endregion

        #region 内部变量-语句范本
        /// <summary>
        /// The placeholder names must match the names GetParameters creates, because SqlParameter
        /// values bind by name, not by position.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO "+Tb_Prefix+"Gift_Suppliers(Supplier_Code,Supplier_Name,Input_Code,Status,Shop_Code)VALUES(@Supplier_Code,@Supplier_Name,@Input_Code,@Status,@Shop_Code)";
        private string SQL_DELETE = "DELETE FROM "+Tb_Prefix+"Gift_Suppliers WHERE Supplier_Code=@Supplier_Code";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Gift_Suppliers SET Supplier_Code=@Supplier_Code,Supplier_Name=@Supplier_Name,Input_Code=@Input_Code,Status=@Status,Shop_Code=@Shop_Code WHERE Supplier_Code=@Supplier_Code";
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "Gift_Suppliers SET Status=@Status WHERE Supplier_Code=@Supplier_Code";
        /// <summary>
        /// Selects every column so GetEntity can read all five fields; SQL_EXISTS_BY_ID is the same
        /// text and is only tested for whether a row comes back.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM "+Tb_Prefix+"Gift_Suppliers WHERE Supplier_Code=@Supplier_Code";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM "+Tb_Prefix+"Gift_Suppliers WHERE Supplier_Code=@Supplier_Code";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM "+Tb_Prefix+"Gift_Suppliers WHERE Supplier_Name=@Supplier_Name";
        /// <summary>
        /// Has no WHERE of its own; GetDataList appends "WHERE 1=1 AND" plus the filter, while the
        /// count query gets a bare "WHERE" from GetDataListCnt.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM "+Tb_Prefix+"Gift_Suppliers";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM "+Tb_Prefix+"Gift_Suppliers";
        /// <summary>
        /// Name of the paging stored procedure, prefixed like the tables; its parameter list is set
        /// in the paged GetDataList.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region 操作方法
        /// <summary>
        /// 新增供应信息
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns></returns>
        public bool Insert(SupplierInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // ExecuteNonQuery returns the affected row count, so one inserted row gives 1 and
                // true; a database error such as a constraint violation raises an exception and
                // ends in the catch instead of returning false.
                int iRst = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return iRst > 0 ? true : false;
            }
            catch (Exception ex)
            {
              throw new Exception("DAL.Supplier.Supplier.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除供应信息
        /// </summary>
        /// <param name="supplier_Code">供应商编号</param>
        /// <returns></returns>
        public bool Delete(string supplier_Code)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(supplier_Code);
                int iRst = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // A code with no matching row affects 0 rows and returns false rather than
                // throwing.
                return iRst > 0 ? true : false;
            }
            catch (Exception ex)
            {
              throw new Exception("DAL.Supplier.Supplier.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改供应信息
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns></returns>
        public bool Update(SupplierInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int iRst = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // Returns false when no row has the entity's Supplier_Code, since the WHERE then
                // matches nothing.
                return iRst > 0 ? true : false;
            }
            catch (Exception ex)
            {
             throw new Exception("DAL.Supplier.Supplier.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改状态
        /// </summary>
        /// <param name="key">主键Key</param>
        /// <param name="value">状态值</param>
        /// <returns></returns>
        public bool UpdateStatus(string key,string value)
        {
            try
            {
                // Both values are sent as VarChar, and the order in the array does not matter
                // because the placeholders bind by name.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,value),
                   SQLHelper.MakeInParam("@Supplier_Code",SqlDbType.VarChar,key)
                };
                int iRst = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return iRst > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Supplier.Supplier.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断供应信息编号是否已经存在
        /// </summary>
        /// <param name="supplier_Code">供应商编号</param>
        /// <returns>如果已经存在则返回true，否则返回false。</returns>
        public bool ExistsByID(string supplier_Code)
        {
            bool bReturn = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(supplier_Code);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One Read is enough: any row with the code makes the result true, and none of its
                // columns are looked at.
                if (reader.Read())
                {
                    bReturn = true;
                }
                reader.Close();
                return bReturn;
            }
            catch (Exception ex)
            {
             throw new Exception("DAL.Supplier.Supplier.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断供应信息供应商名称是否已经存在
        /// </summary>
        /// <param name="supplier_Name">供应商名称</param>
        /// <returns>如果已经存在则返回true，否则返回false。</returns>
        public bool ExistsByName(string supplier_Name)
        {
            bool bReturn = false;
            try
            {
                // Matches on the name column the same way ExistsByID matches on the code, so a
                // caller can check for a name that is already taken before calling Insert.
                SqlParameter[] parms = 
                {
					SQLHelper.MakeInParam("@Supplier_Name", SqlDbType.VarChar, supplier_Name)
                };
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    bReturn = true;
                }
                reader.Close();
                return bReturn;
            }
            catch (Exception ex)
            {
              throw new Exception("DAL.Supplier.Supplier.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取供应信息数据实体
        /// </summary>
        /// <param name="supplier_Code">供应商编号</param>
        /// <returns></returns>
        public SupplierInfo GetEntity(string supplier_Code)
        {
            // The entity is created before the query, so when no row matches, the method returns
            // an unfilled SupplierInfo, not null, and callers must inspect its fields to tell a
            // hit from a miss.
            SupplierInfo entity = new SupplierInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(supplier_Code);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // ToString on a DBNull column value yields an empty string, so NULL columns
                    // come back as "" rather than null.
                    entity.Supplier_Code = reader["Supplier_Code"].ToString();
                    entity.Supplier_Name = reader["Supplier_Name"].ToString();
                    entity.Input_Code = reader["Input_Code"].ToString();
                    entity.Status = reader["Status"].ToString();
                    entity.Shop_Code = reader["Shop_Code"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
             throw new Exception("DAL.Supplier.Supplier.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取供应信息数据列表
        /// </summary>
        /// <param name="sqlFilter">查询条件子句</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as no filter at all.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            // The upper-cased, trimmed copy is used only for the checks; the original text is what
            // gets appended. For example, "  and Status='1'" becomes "AND STATUS='1'" and is
            // rejected, since the method already supplies "WHERE 1=1 AND".
            string sqlFilterTrim = sqlFilter.ToUpper().Trim();
            if (sqlFilterTrim.StartsWith("WHERE"))
            {
               throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterTrim.StartsWith("AND"))
            {
               throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sqlCmd = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // With filter "Status='1'" and orderBy "Supplier_Code" the command becomes "SELECT
                // * FROM <prefix>Gift_Suppliers WHERE 1=1 AND Status='1' ORDER BY Supplier_Code".
                sqlCmd += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended as plain text and must not contain the words ORDER BY
                // itself.
                sqlCmd += " ORDER BY " + orderBy;
            }
            try
            {
                // Runs without parameters; the single SELECT produces exactly one result table.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlCmd);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Supplier.Supplier.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页获取供应信息数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">查询条件子句</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Applies the same null handling and WHERE/AND checks as the unpaged overload, before
            // any parameter is built.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            string sqlFilterTrim = sqlFilter.ToUpper().Trim();
            if (sqlFilterTrim.StartsWith("WHERE"))
            {
               throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterTrim.StartsWith("AND"))
            {
               throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The procedure gets the table name, the raw filter, the key column, the sort text and
            // the page values, and does the filtering and paging itself, so the filter here
            // carries no WHERE prefix.
            SqlParameter[] parms = {
                                     SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,(Tb_Prefix+"Gift_Suppliers")),
                                     SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                                     SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Supplier_Code"),
                                     SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                     SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                     SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
                                   };
            try
            {
                // Uses this.ConnectionString from DAOBase, while Insert, Update, Delete, the
                // Exists methods, GetEntity and the unpaged GetDataList use
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
           throw new Exception("DAL.Supplier.Supplier.GetDataList(...):" + ex.Message);
            }
        }
       /// <summary>
        /// 获取供应信息数据条数
        /// </summary>
        /// <param name="sqlFilter">查询条件子句</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // The filter checks sit inside the try, so a rejected WHERE or AND filter reaches the
            // caller wrapped with the "GetDataListCnt(...):" prefix, unlike the two GetDataList
            // overloads.
            try
            {
                sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
                string sqlFilterTrim = sqlFilter.ToUpper().Trim();
                if (sqlFilterTrim.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterTrim.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Gets a bare WHERE, so "Status='1'" yields "SELECT COUNT(*) FROM
                    // <prefix>Gift_Suppliers WHERE Status='1'"; an empty filter leaves only a
                    // trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlCmd = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as int, so the unboxing cast matches the scalar's
                // type.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sqlCmd);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Supplier.Supplier.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 构建参数
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(SupplierInfo entity) {
            // Builds one VarChar parameter per column, named to fit both SQL_INSERT and
            // SQL_UPDATE, so Insert and Update share it.
            SqlParameter[] parms =
            {
                    SQLHelper.MakeInParam("@Supplier_Code",SqlDbType.VarChar,entity.Supplier_Code) ,
					SQLHelper.MakeInParam("@Supplier_Name",SqlDbType.VarChar,entity.Supplier_Name) ,
					SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code) ,
					SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status) ,
					SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code) 
            };
            return parms;
        }

        /// <summary>
        /// 构建主键参数
        /// </summary>
        /// <param name="supplier_Code">供应商编号</param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(string supplier_Code) {
            // The single key parameter used by Delete, ExistsByID and GetEntity, whose SQL all
            // filter on @Supplier_Code.
            SqlParameter[] parms =
             {
                    SQLHelper.MakeInParam("@Supplier_Code",SqlDbType.VarChar,supplier_Code) 
            };
            return parms;
        }
        #endregion

    }
}
