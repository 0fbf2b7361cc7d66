/*
 * Reads and writes rows of the prefixed ChargeBook_Item table, each keyed by RID and tied to a
 * parent record through MasterID, with item, price, quantity, charges and waiter details. Insert
 * takes a caller's SqlTransaction so items can be written in the same unit of work as other
 * statements, while Update, Delete and the lookups go through SQLHelper with a connection string.
 * GetParameters serves both write statements, and GetKeyParameter binds the single key as @ID for
 * the delete, existence and entity lookups. The list and count methods splice a caller's filter
 * fragment into SQL after refusing fragments that begin with WHERE or AND. All failures are
 * rethrown as a new Exception led by CODE_PATH and the method name.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Consume;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Consume
{
    /// <summary>
    /// Description:充值追加
    /// Create date: 2015-07-06
    /// </summary>    
    public class ChargeBookItem : DAOBase
    {        
        /// <summary>
        /// RID is not in the column list, so the RID value bound from the entity is not used by
        /// this statement.
        /// </summary>
        private string SQL_INSERT = string.Concat("INSERT INTO ", Tb_Prefix, "ChargeBook_Item(MasterID,Item_Type,Item_Code,Item_Name,Unit,Price,Quantity,Charges,Remark,Waiter_Code,Waiter_Name)VALUES(@MasterID,@Item_Type,@Item_Code,@Item_Name,@Unit,@Price,@Quantity,@Charges,@Remark,@Waiter_Code,@Waiter_Name)");
        private string SQL_DELETE = string.Concat("DELETE FROM ", Tb_Prefix, "ChargeBook_Item WHERE RID=@ID");
        private string SQL_UPDATE = string.Concat("UPDATE ", Tb_Prefix, "ChargeBook_Item SET MasterID=@MasterID,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,Quantity=@Quantity,Charges=@Charges,Remark=@Remark WHERE RID=@RID");
        private string SQL_GETENTITY = string.Concat("SELECT * FROM ", Tb_Prefix, "ChargeBook_Item WHERE RID=@ID");
        private string SQL_EXISTS_BY_ID = string.Concat("SELECT * FROM ", Tb_Prefix, "ChargeBook_Item WHERE RID=@ID");
        /// <summary>
        /// Matches Item_Name across all rows, not within one MasterID.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = string.Concat("SELECT * FROM ", Tb_Prefix, "ChargeBook_Item WHERE Item_Name=@Item_Name");
        private string SQL_GETLIST = string.Concat("SELECT * FROM ", Tb_Prefix, "ChargeBook_Item");
        private string SQL_GETLIST_CNT = string.Concat("SELECT COUNT(*) FROM ", Tb_Prefix, "ChargeBook_Item");
        /// <summary>
        /// The paging procedure name is built with the same table prefix.
        /// </summary>
        private string PRO_GETLIST = string.Concat(Tb_Prefix, "Pager201301");

        private const string CODE_PATH = "DAL.ChargeBookItem.";
        /// <summary>
        /// Holds the parameters of the latest Insert or Update; the other methods build local
        /// arrays.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 添加数据源
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool Insert(ChargeBookItemInfo entity, SqlTransaction trans)
        {
            try
            {
                // Builds the same parameter array that Update uses; SQL_INSERT simply leaves @RID
                // unreferenced.
                parms = GetParameters(entity);
                // Runs on the transaction's connection, so the row becomes permanent only when the
                // caller commits.
                int iResult = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // Any positive row count is success; database errors come through the catch rather
                // than as false.
                return (iResult > 0 ? true : false);
            }
            catch (Exception ex)
            {
                // Only the caught message is kept; the original exception is not attached as an
                // inner exception.
                throw new Exception(CODE_PATH + "ChargeBookItem.Insert(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除数据源
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool Delete(int ID)
        {
            try
            {
                // ID is the RID value of the row to remove.
                SqlParameter[] sqlparms = GetKeyParameter(ID);
                int iResult = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, sqlparms);
                // False when no row has that RID.
                return (iResult > 0 ? true : false);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookItem.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新数据源
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Update(ChargeBookItemInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // False when entity.RID matches no row. MasterID is in the SET list, so an update
                // can also move the row to another parent.
                int iResult = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return (iResult > 0 ? true : false);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookItem.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据记录ID判断该数据是否存在
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool ExistsByID(int ID)
        {
            bool isResult = false;
            try
            {
                SqlParameter[] sqlparms = GetKeyParameter(ID);
                // Only the existence of a first row is tested; the columns are not read.
                SqlDataReader sqlReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, sqlparms);
                if (sqlReader.Read())
                {
                    isResult = true;
                }
                sqlReader.Close();
                return isResult;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookItem.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据实体名称判断该数据是否存在
        /// </summary>
        /// <returns></returns>
        public bool ExistsByName(string item_Name)
        {
            bool isResult = false;
            try
            {
                SqlParameter[] sqlparms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name),
                };
                SqlDataReader sqlReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, sqlparms);
                // True if any row, under any MasterID, carries exactly that name.
                if (sqlReader.Read())
                {
                    isResult = true;
                }
                sqlReader.Close();
                return isResult;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookItem.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获得一个实体
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ChargeBookItemInfo GetEntity(int ID)
        {
            // A missing RID returns this unfilled object, never null.
            ChargeBookItemInfo entity = new ChargeBookItemInfo();
            try
            {
                SqlParameter[] sqlparms = GetKeyParameter(ID);
                SqlDataReader sqlReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, sqlparms);
                if (sqlReader.Read())
                {
                    // Numeric columns go through Convert, which throws on NULL and lands in the
                    // catch; text columns use ToString, which turns NULL into an empty string.
                    entity.RID = Convert.ToInt32(sqlReader["RID"]);
                    entity.MasterID = Convert.ToInt32(sqlReader["MasterID"]);
                    entity.Item_Type = sqlReader["Item_Type"].ToString();
                    entity.Item_Code = sqlReader["Item_Code"].ToString();
                    entity.Item_Name = sqlReader["Item_Name"].ToString();
                    entity.Unit = sqlReader["Unit"].ToString();
                    entity.Price = Convert.ToDecimal(sqlReader["Price"]);
                    entity.Quantity = Convert.ToDecimal(sqlReader["Quantity"]);
                    entity.Charges = Convert.ToDecimal(sqlReader["Charges"]);
                    entity.Remark = sqlReader["Remark"].ToString();
                    entity.Waiter_Code = sqlReader["Waiter_Code"].ToString();
                    entity.Waiter_Name = sqlReader["Waiter_Name"].ToString();
                }
                sqlReader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookItem.GetEntity(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获得键值列表
        /// </summary>
        /// <param name="sqlFilter">
        /// 条件-不要包含WHERE关键字,首尾不要包含AND关键字
        /// 参数不能包含such key words:select insert delete from update count()
        /// </param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as no filter.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // These checks run outside the try, so their exceptions are not prefixed with
            // CODE_PATH. The prefix test uses the trimmed, upper-cased copy, so " where RID=1" is
            // refused.
            if(sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");            
            string strSql = SQL_GETLIST;
            if ((sqlFilter != null) && (sqlFilter != string.Empty))
            {
                // For example, filter "MasterID=12" with orderBy "RID" gives SELECT * FROM
                // <prefix>ChargeBook_Item WHERE 1=1 AND MasterID=12 ORDER BY RID.
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if ((orderBy != null) && (orderBy != string.Empty))
            {
                strSql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, parms);
                // Only the first table of the DataSet is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookItem.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 带分页获得键值列表
        /// </summary>
        /// <param name="currPage">当前页码(当前页指针)</param>
        /// <param name="pageSize">每页大小(一页多少行)</param>
        /// <param name="sqlFilter">条件-不要包含WHERE关键字,首尾不要包含AND关键字；参数不能包含such key words:select insert delete from update count()</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if(sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");                           
            // The procedure receives the bare filter without WHERE, plus the order clause and the
            // page number and size exactly as given.
            SqlParameter[] sqlParms = new SqlParameter[]{
                                   SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,"va_ChargeBook_Item"),
                                   SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                                   SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"ID"),
                                   SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                   SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                   SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
                                };
            try
            {
                // Uses the ConnectionString inherited from DAOBase instead of
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, sqlParms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookItem.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获得行数
        /// </summary>
        /// <param name="sqlFilter">SQL过滤器，不含SQL语句中Where关键词</param>
        /// <returns></returns>        
        public int GetDataListCnt(string sqlFilter)
        {
            // Here the validation throws are inside the try, so they come back wrapped with the
            // CODE_PATH prefix.
            try
            {
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if(sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");    
                if ((sqlFilter != null) && (sqlFilter != string.Empty))
                {
                    // For example, filter "MasterID=12" yields SELECT COUNT(*) FROM
                    // <prefix>ChargeBook_Item WHERE MasterID=12, and an empty filter counts all
                    // rows.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string cmdText = SQL_GETLIST_CNT + " " + sqlFilter;
                // Convert.ToInt32 turns the scalar result into an int whatever numeric type comes
                // back.
                return Convert.ToInt32(SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, cmdText));
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookItem.GetDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 构建SQL参数
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(ChargeBookItemInfo entity)
        {
            // One array serves both writes: @RID is referenced only by SQL_UPDATE, while
            // @Item_Type, @Waiter_Code and @Waiter_Name are referenced only by SQL_INSERT. Price,
            // Quantity and Charges are sent as Decimal.
            return new SqlParameter[]{                                   
                                   SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                                   SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID),
                                   SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type),
                                   SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
                                   SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
                                   SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
                                   SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
                                   SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
                                   SQLHelper.MakeInParam("@Charges",SqlDbType.Decimal,entity.Charges),
                                   SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
                                   SQLHelper.MakeInParam("@Waiter_Code",SqlDbType.VarChar,entity.Waiter_Code),
                                   SQLHelper.MakeInParam("@Waiter_Name",SqlDbType.VarChar,entity.Waiter_Name),
                               };
        }
        /// <summary>
        /// 构建SQL参数
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int ID)
        {
            // Named @ID, not @RID, to match SQL_DELETE, SQL_GETENTITY and SQL_EXISTS_BY_ID.
            return new SqlParameter[]{                                    
                                SQLHelper.MakeInParam("@ID", SqlDbType.Int, ID)                                
                                };
        }

        /// <summary>
        /// Declared last but static, so it is set before any instance field initializer reads it,
        /// and the SQL fields above always see its value.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;        
    }
}
