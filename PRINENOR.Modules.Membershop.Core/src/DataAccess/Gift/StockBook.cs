/*
 * Reads and writes rows of the prefixed Gift_Stock_Book table, where each row records one stock
 * movement with item, storage, unit price, quantities before and after, amount, direction and
 * operator. Single-row work goes through text SQL built from the templates below, while lists come
 * either from a filtered SELECT or from the prefixed Pager201301 stored procedure for paging.
 * GetParameters maps every entity field to a named parameter and feeds both Insert and Update, and
 * GetKeyParameter supplies the lone @RID for delete, lookup and existence checks. Insert joins a
 * caller's transaction, while the other methods run on a connection string. Database failures come
 * back as a plain Exception whose message starts with the method path.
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
    /// 商品库存操作日志数据访问类
    /// </summary>
    public class StockBook : DAOBase
    {
        private const string CODE_PATH = "DAL.StockBook.";
        /// <summary>
        /// Parameter array filled by Insert and Update; the other methods declare a local of the
        /// same name, which hides this field inside them.
        /// </summary>
        SqlParameter[] parms;
        /// <summary>
        /// Table-name prefix read once from DBConfig when the type initializes; every SQL template
        /// and the paging call put it in front of the table name, so all statements target the same
        /// prefixed table.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region 构造程序
        /// <summary>
        /// constructor
        /// </summary>
        public StockBook()
        {
        }
        #endregion

        #region 内部变量-语句范本
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Gift_Stock_Book(Stock_ID,Storage_Code,Storage_Name,Item_Code,Item_Name,Unit,Price,This_Quantity,Pre_Quantity,After_Quantity,Amount,Direction,Class_Code,Class_Name,Biz_No,TradingObject_Code,TradingObject_Name,Operate_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name,Remark)VALUES(@Stock_ID,@Storage_Code,@Storage_Name,@Item_Code,@Item_Name,@Unit,@Price,@This_Quantity,@Pre_Quantity,@After_Quantity,@Amount,@Direction,@Class_Code,@Class_Name,@Biz_No,@TradingObject_Code,@TradingObject_Name,@Operate_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Remark)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Gift_Stock_Book WHERE RID=@RID";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Gift_Stock_Book SET Stock_ID=@Stock_ID,Storage_Code=@Storage_Code,Storage_Name=@Storage_Name,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,This_Quantity=@This_Quantity,Pre_Quantity=@Pre_Quantity,After_Quantity=@After_Quantity,Amount=@Amount,Direction=@Direction,Class_Code=@Class_Code,Class_Name=@Class_Name,Biz_No=@Biz_No,TradingObject_Code=@TradingObject_Code,TradingObject_Name=@TradingObject_Name,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Remark=@Remark WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Gift_Stock_Book WHERE RID=@RID";
        /// <summary>
        /// Same query as SQL_GETENTITY; ExistsByID only checks whether the reader yields a row.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Gift_Stock_Book WHERE RID=@RID";
        /// <summary>
        /// Exact match on Storage_Name; several matching rows still count as existing.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Gift_Stock_Book WHERE Storage_Name=@Storage_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Gift_Stock_Book";
        /// <summary>
        /// GetDataListCnt appends the filter text after a space and a WHERE.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM "+Tb_Prefix+"Gift_Stock_Book";
        /// <summary>
        /// Name of the paging stored procedure, also carrying the table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region 操作方法
        /// <summary>
        /// 新增商品库存操作日志
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <param name="trans">事务对象</param>
        /// <returns></returns>
        public bool Insert(StockBookInfo entity, SqlTransaction trans)
        {
            try
            {
                // The command runs on the connection of trans, so the new row commits or rolls
                // back together with the caller's other work in that transaction.
                parms = GetParameters(entity);
                int iRst = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was inserted; a database error never reaches this
                // line because it jumps to the catch.
                return iRst > 0 ? true : false;
            }
            catch (Exception ex)
            {
              // Callers see the method path followed by the original message; only the message
              // text of the original exception is carried over.
              throw new Exception("DAL.StockBook.StockBook.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除商品库存操作日志
        /// </summary>
        /// <param name="rID">RID</param>
        /// <returns></returns>
        public bool Delete(int rID)
        {
            try
            {
                // Runs on its own connection from DBConfig.ConnectionString, outside any
                // transaction; false means no row had that RID.
                SqlParameter[] parms = GetKeyParameter(rID);
                int iRst = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return iRst > 0 ? true : false;
            }
            catch (Exception ex)
            {
              throw new Exception("DAL.StockBook.StockBook.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改商品库存操作日志
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns></returns>
        public bool Update(StockBookInfo entity)
        {
            try
            {
                // Unlike Insert this takes no transaction, so the update commits on its own.
                parms = GetParameters(entity);
                int iRst = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no row matched entity.RID.
                return iRst > 0 ? true : false;
            }
            catch (Exception ex)
            {
             throw new Exception("DAL.StockBook.StockBook.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断商品库存操作日志ID是否已经存在
        /// </summary>
        /// <param name="rID">RID</param>
        /// <returns>如果已经存在则返回true，否则返回false。</returns>
        public bool ExistsByID(int rID)
        {
            bool bReturn = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Reads rows rather than a count; a single Read is enough since any row proves the
                // RID exists.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (reader.Read())
                {
                    bReturn = true;
                }
                reader.Close();
                return bReturn;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockBook.StockBook.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断商品库存操作日志仓间名称是否已经存在
        /// </summary>
        /// <param name="storage_Name">仓间名称</param>
        /// <returns>如果已经存在则返回true，否则返回false。</returns>
        public bool ExistsByName(string storage_Name)
        {
            bool bReturn = false;
            try
            {
                // The name goes in as a VarChar parameter, so quotes inside it are compared
                // literally rather than read as SQL.
                SqlParameter[] parms = 
                {
					SQLHelper.MakeInParam("@Storage_Name", SqlDbType.VarChar, storage_Name)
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
               throw new Exception("DAL.StockBook.StockBook.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商品库存操作日志数据实体
        /// </summary>
        /// <param name="rID">RID</param>
        /// <returns></returns>
        public StockBookInfo GetEntity(int rID)
        {
            // Created before the query, so when no row has this RID the caller gets this unfilled
            // entity back instead of null.
            StockBookInfo entity = new StockBookInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // Text columns go through ToString, which turns a database NULL into an empty
                    // string; the numeric and date columns go through Convert, which throws
                    // InvalidCastException on NULL, and the catch below wraps that.
                    entity.RID = Convert.ToInt32(reader["RID"]);
            entity.Stock_ID = Convert.ToInt32(reader["Stock_ID"]);
                    entity.Storage_Code = reader["Storage_Code"].ToString();
            entity.Storage_Name = reader["Storage_Name"].ToString();
                    entity.Item_Code = reader["Item_Code"].ToString();
            entity.Item_Name = reader["Item_Name"].ToString();
            entity.Unit = reader["Unit"].ToString();
					// Price, the three quantities and Amount are read as decimal, matching the
					// Decimal parameters used when writing them.
					entity.Price = Convert.ToDecimal(reader["Price"]);
					entity.This_Quantity = Convert.ToDecimal(reader["This_Quantity"]);
					entity.Pre_Quantity = Convert.ToDecimal(reader["Pre_Quantity"]);
					entity.After_Quantity = Convert.ToDecimal(reader["After_Quantity"]);
					entity.Amount = Convert.ToDecimal(reader["Amount"]);
            entity.Direction = reader["Direction"].ToString();
                    entity.Class_Code = reader["Class_Code"].ToString();
            entity.Class_Name = reader["Class_Name"].ToString();
                    entity.Biz_No = reader["Biz_No"].ToString();
                    entity.TradingObject_Code = reader["TradingObject_Code"].ToString();
            entity.TradingObject_Name = reader["TradingObject_Name"].ToString();
					entity.Operate_Date = Convert.ToDateTime(reader["Operate_Date"]);
                    entity.Operator_Code = reader["Operator_Code"].ToString();
            entity.Operator_Name = reader["Operator_Name"].ToString();
                    entity.Shop_Code = reader["Shop_Code"].ToString();
            entity.Shop_Name = reader["Shop_Name"].ToString();
            entity.Remark = reader["Remark"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
               throw new Exception("DAL.StockBook.StockBook.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商品库存操作日志数据列表
        /// </summary>
        /// <param name="sqlFilter">查询条件子句</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty so the string calls below cannot fail; an empty filter
            // then adds no WHERE clause at all.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            // The check is case-insensitive and ignores leading spaces, so " where x=1" and "And
            // x=1" are both rejected, because this method supplies its own WHERE 1=1 AND.
            string sqlFilterTrim = sqlFilter.ToUpper().Trim();
            if (sqlFilterTrim.StartsWith("WHERE"))
            {
               // Thrown before the try block, so this message reaches the caller without the
               // method path prefix.
               throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterTrim.StartsWith("AND"))
            {
               throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sqlCmd = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: sqlFilter "Item_Code='A1'" with orderBy "Operate_Date DESC" gives
                // SELECT * FROM the prefixed Gift_Stock_Book WHERE 1=1 AND Item_Code='A1' ORDER BY
                // Operate_Date DESC.
                sqlCmd += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is inserted as written, so it must already be valid ORDER BY text such
                // as a column name followed by ASC or DESC.
                sqlCmd += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlCmd);
                // The statement yields one result set, which is the first table of the DataSet.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockBook.StockBook.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页获取商品库存操作日志数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">查询条件子句</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same null handling and prefix check as the unpaged overload; here the filter reaches
            // the stored procedure as a parameter instead of being appended by this code.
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
            // Procedure inputs: prefixed table name, filter text, RID as key column, sort text,
            // page number and page size; currPage is passed unchanged as @PageIndex, so whether
            // pages count from 0 or 1 is decided by the procedure.
            SqlParameter[] parms = {
                                     SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,(Tb_Prefix+"Gift_Stock_Book")),
                                     SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                                     SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                                     SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                     SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                     SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
                                   };
            try
            {
                // Uses the ConnectionString inherited from DAOBase rather than
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
           throw new Exception("DAL.StockBook.StockBook.GetDataList(...):" + ex.Message);
            }
        }
       /// <summary>
        /// 获取商品库存操作日志数据条数
        /// </summary>
        /// <param name="sqlFilter">查询条件子句</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the checks sit inside the try, so a rejected filter comes back wrapped with
                // the method path prefix.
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
                    // Only WHERE is added, without the 1=1 AND of GetDataList; example:
                    // "Direction='IN'" gives SELECT COUNT(*) FROM the prefixed Gift_Stock_Book
                    // WHERE Direction='IN', and an empty filter leaves just a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlCmd = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as int, so the boxed result unboxes with a direct
                // cast.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sqlCmd);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockBook.StockBook.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 构建参数
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(StockBookInfo entity) {
            // Entry names must match the @names in SQL_INSERT and SQL_UPDATE; @RID comes from
            // entity.RID and serves the WHERE clause of the UPDATE.
            SqlParameter[] parms =
            {
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID) ,
					SQLHelper.MakeInParam("@Stock_ID",SqlDbType.Int,entity.Stock_ID) ,
					SQLHelper.MakeInParam("@Storage_Code",SqlDbType.VarChar,entity.Storage_Code) ,
					SQLHelper.MakeInParam("@Storage_Name",SqlDbType.VarChar,entity.Storage_Name) ,
					SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code) ,
					SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name) ,
					SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit) ,
					SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price) ,
					SQLHelper.MakeInParam("@This_Quantity",SqlDbType.Decimal,entity.This_Quantity) ,
					SQLHelper.MakeInParam("@Pre_Quantity",SqlDbType.Decimal,entity.Pre_Quantity) ,
					SQLHelper.MakeInParam("@After_Quantity",SqlDbType.Decimal,entity.After_Quantity) ,
					SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount) ,
					SQLHelper.MakeInParam("@Direction",SqlDbType.VarChar,entity.Direction) ,
					SQLHelper.MakeInParam("@Class_Code",SqlDbType.VarChar,entity.Class_Code) ,
					SQLHelper.MakeInParam("@Class_Name",SqlDbType.VarChar,entity.Class_Name) ,
					SQLHelper.MakeInParam("@Biz_No",SqlDbType.VarChar,entity.Biz_No) ,
					SQLHelper.MakeInParam("@TradingObject_Code",SqlDbType.VarChar,entity.TradingObject_Code) ,
					SQLHelper.MakeInParam("@TradingObject_Name",SqlDbType.VarChar,entity.TradingObject_Name) ,
					SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date) ,
					SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code) ,
					SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name) ,
					SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code) ,
					SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name) ,
					SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark) 
            };
            return parms;
        }

        /// <summary>
        /// 构建主键参数
        /// </summary>
        /// <param name="rID">RID</param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID) {
            // Shared by Delete, ExistsByID and GetEntity, whose statements each filter on @RID.
            SqlParameter[] parms =
             {
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID) 
            };
            return parms;
        }
        #endregion

    }
}
