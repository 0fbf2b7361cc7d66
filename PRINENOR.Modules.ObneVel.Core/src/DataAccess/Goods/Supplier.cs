/*
 * Reads and writes rows of the ChargeItem_Supplier_Dict table, whose name carries the
 * DBConfig.Tb_Prefix prefix and whose key is Supplier_Code. All calls go through SQLHelper.
 * Single-row writes and lookups build named parameters with GetParameters or GetKeyParameter. They
 * report success as a nonzero affected-row count, or as at least one row being read. The unpaged
 * list and count queries append caller-supplied filter and sort text to fixed SELECT statements,
 * while the paged list passes that text as parameters to the Pager201301 stored procedure. Each
 * public method wraps a failure of its database call in a plain Exception whose message starts
 * with CODE_PATH and the method name.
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
    /// 药品供应商 数据访问层
    /// </summary>
    public class Supplier : DAOBase
    {
        /// <summary>
        /// Prefix for rethrown exception messages; with the literal in each catch it yields, for
        /// example, "DAL.Supplier.Supplier.Insert(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.Supplier.";

        /// <summary>
        /// 表前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// The column list and placeholders must stay aligned with the four parameters built by
        /// GetParameters. The static Tb_Prefix is copied from DBConfig once, when the type is
        /// initialised, so these statement strings do not follow later changes to
        /// DBConfig.Tb_Prefix.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " +
                                    Tb_Prefix +
                                    "ChargeItem_Supplier_Dict(" +
                                    "Supplier_Code," +
                                    "Supplier_Name," +
                                    "Input_Code," +
                                    "Status" +
                                    ")VALUES(" +
                                    "@Supplier_Code," +
                                    "@Supplier_Name," +
                                    "@Input_Code," +
                                    "@Status" +
                                    ")";

        /// <summary>
        /// Deletes by key alone, using the single parameter from GetKeyParameter.
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " +
                                    Tb_Prefix +
                                    "ChargeItem_Supplier_Dict WHERE Supplier_Code=@Supplier_Code";
        private string SQL_UPDATE = "UPDATE " +
                                    Tb_Prefix +
                                    "ChargeItem_Supplier_Dict SET " +
                                    "Supplier_Code=@Supplier_Code," +
                                    "Supplier_Name=@Supplier_Name," +
                                    "Input_Code=@Input_Code," +
                                    "Status=@Status WHERE " +

                                    "Supplier_Code=@Supplier_Code" +
                                        "";
        /// <summary>
        /// Changes only Status, leaving name and input code untouched.
        /// </summary>
        private string SQL_UPDATE_STATUS = "UPDATE " +
                                    Tb_Prefix +
                                    "ChargeItem_Supplier_Dict SET " +
                                    "Status=@Status WHERE " +

                                    "Supplier_Code=@Supplier_Code" +
                                        "";
        /// <summary>
        /// Selects every column, but GetEntity maps only the four it reads by name.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " +
                                        Tb_Prefix +
                                        "ChargeItem_Supplier_Dict WHERE Supplier_Code=@Supplier_Code";
        /// <summary>
        /// ExistsByID decides on whether this query yields at least one row, not on a count.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " +
                                          Tb_Prefix +
                                          "ChargeItem_Supplier_Dict WHERE Supplier_Code=@Supplier_Code";
        /// <summary>
        /// Plain equality on Supplier_Name, so a partial name does not match.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " +
                                       Tb_Prefix +
                                       "ChargeItem_Supplier_Dict WHERE Supplier_Name=@Supplier_Name";
        /// <summary>
        /// Base texts that GetDataList and GetDataListCnt extend with WHERE and ORDER BY clauses.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Supplier_Dict";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Supplier_Dict";

        /// <summary>
        /// Name of the paging stored procedure, also prefixed, called by the paged GetDataList.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Instance field assigned by Insert, Update and UpdateStatus and passed on by the unpaged
        /// GetDataList. Delete, both Exists methods, GetEntity and the paged GetDataList each
        /// declare a local of the same name that hides this field.
        /// </summary>
        SqlParameter[] parms;

        /// <summary>
        /// 添加对象
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Insert(SupplierInfo entity)
        {
            try
            {
                // SqlClient binds text-command parameters by name, so the order of the four
                // parameters in the array does not matter.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // True when a row was written. A database error reaches the catch below as an
                // exception rather than producing false.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                // Only the inner message is carried over; the original exception is not attached
                // as InnerException.
                throw new Exception(CODE_PATH + "Supplier.Insert(...):" + e.Message);
            }
        }


        /// <summary>
        /// 删除指定Key对象
        /// </summary>
        /// <returns></returns>
        public bool Delete(string supplier_Code)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(supplier_Code);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no row had that code.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Supplier.Delete(...):" + e.Message);
            }
        }

        /// <summary>
        /// 保存更改（根据主键修改实体信息）
        /// </summary>
        /// <returns></returns>
        public bool Update(SupplierInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no supplier has the entity's code, so Update never creates a missing
                // row.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Supplier.Update(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新数据状态
        /// </summary>
        /// <returns></returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key fills @Supplier_Code and value fills @Status, the reverse of their order
                // here; binding is by name.
                parms = new SqlParameter[]{
                                            SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, value),
                                            SQLHelper.MakeInParam("@Supplier_Code", SqlDbType.VarChar, key)
                                            };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                // False when no row had that code.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Supplier.UpdateStatus(...):" + e.Message);
            }
        }

        /// <summary>
        /// 判断对象是否存在 (根据ID)
        /// </summary>
        /// <returns></returns>
        public bool ExistsByID(string supplier_Code)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(supplier_Code);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One successful Read is enough; any further matching rows are never fetched.
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Supplier.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// 判断对象是否存在 (根据名称)
        /// </summary>
        /// <returns></returns>
        public bool ExistsByName(string supplier_Name)
        {
            bool exists = false;
            try
            {
                // Built inline because GetKeyParameter only covers the code column.
                SqlParameter[] parms = new SqlParameter[]{
                                                        SQLHelper.MakeInParam("@Supplier_Name", SqlDbType.VarChar, supplier_Name)
                                                        };
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Supplier.ExistsByName(...):" + e.Message);
            }
        }

        /// <summary>
        /// supplier_Code指定对象的实体
        /// </summary>
        /// <returns>SupplierInfo</returns>
        public SupplierInfo GetEntity(string supplier_Code)
        {
            // Created before the query, so an unknown code returns this unfilled object instead of
            // null; a null check cannot reveal a missing supplier.
            SupplierInfo entity = new SupplierInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(supplier_Code);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // ToString turns a NULL column (DBNull) into an empty string, so none of these
                    // four fields is set to null here.
                    entity.Supplier_Code = reader["Supplier_Code"].ToString();
                    entity.Supplier_Name = reader["Supplier_Name"].ToString();
                    entity.Input_Code = reader["Input_Code"].ToString();
                    entity.Status = reader["Status"].ToString();

                }
                reader.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Supplier.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取记录集
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty. The checks below use an upper-cased, trimmed copy, so "
            // where Status='1'" is rejected as well.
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
            // For example, sqlFilter "Status='1'" with orderBy "Supplier_Name DESC" gives "SELECT
            // * FROM <prefix>ChargeItem_Supplier_Dict WHERE 1=1 AND Status='1' ORDER BY
            // Supplier_Name DESC".
            string cmdText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The constant 1=1 lets the filter be joined with a leading AND without checking
                // what precedes it.
                cmdText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                cmdText += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText, parms);
                // The result is the first table of the returned DataSet.
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取记录集[分页]
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">sqlFilter[不包含where]</param>
        /// <param name="orderBy">orderBy[不包含order by]</param>
        /// <returns>DataTable</returns>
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

            // Filter and sort text travel as parameter values without their WHERE or ORDER BY
            // keywords, together with the prefixed table name, Supplier_Code as key field, and the
            // page number and size.
            SqlParameter[] parms = new SqlParameter[] {
                                             SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "ChargeItem_Supplier_Dict"),
                                             SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                                             SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Supplier_Code"),
                                             SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                                             SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                                             SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
                                             };
            try
            {
                // CommandType.StoredProcedure makes PRO_GETLIST be taken as a procedure name, not
                // as SQL text.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + e.Message);
            }
        }
        /// <summary>
        /// 获取记录集数量[不分页]
        /// </summary>
        /// <param name="sqlFilter">sqlFilter[不包含where]</param>
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Unlike in GetDataList, the validation runs inside the try block, so its messages
                // come back wrapped with the CODE_PATH prefix.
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

                // For example, "Status='1'" gives "SELECT COUNT(*) FROM
                // <prefix>ChargeItem_Supplier_Dict WHERE Status='1'", and an empty filter leaves
                // only a trailing space.
                string cmdTxt = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as int, so the unboxing cast matches the scalar's
                // type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, cmdTxt);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataListCnt(...):" + e.Message);
            }
        }


        /// <summary>
        /// Shared by Insert and Update; the parameter names must match the placeholders in
        /// SQL_INSERT and SQL_UPDATE.
        /// </summary>
        private SqlParameter[] GetParameters(SupplierInfo entity)
        {
            SqlParameter[] parms = new SqlParameter[]{
                                                    SQLHelper.MakeInParam("@Supplier_Code", SqlDbType.VarChar, entity.Supplier_Code),
                                                    SQLHelper.MakeInParam("@Supplier_Name", SqlDbType.VarChar, entity.Supplier_Name),
                                                    SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code),
                                                    SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status)
                                                    };
            return parms;
        }

        /// <summary>
        /// 获取主键参数
        /// </summary>
        /// <returns>key</returns>
        private SqlParameter[] GetKeyParameter(string supplier_Code)
        {
            // Shared by Delete, ExistsByID and GetEntity, whose statements all filter on
            // @Supplier_Code.
            SqlParameter[] parms = new SqlParameter[]{
                                                    SQLHelper.MakeInParam("@Supplier_Code", SqlDbType.VarChar, supplier_Code)
                                        };
            return parms;
        }
    }
}
