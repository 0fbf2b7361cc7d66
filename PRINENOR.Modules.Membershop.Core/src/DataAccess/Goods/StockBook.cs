/*
 * Reads and writes rows of the prefixed ChargeItem_Stock_Book table. Each row holds a stock
 * movement: item, storage, quantities before and after, amount, direction, trading object,
 * operator and shop. Single-row calls run fixed parameterised statements, with parameters built by
 * GetParameters or GetKeyParameter. The list and count calls splice the caller's filter and order
 * text into the SQL after a shared check on the filter's first word. Insert runs inside the
 * caller's SqlTransaction and the other calls run on a connection string, with failures rewrapped
 * in a plain Exception whose message starts with CODE_PATH.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    /// <summary>
    /// StockBook 数据访问层
    /// </summary>
    public class StockBook : DAOBase
    {

        #region Sql语句定义
        /// <summary>
        /// Read once when the type is first used. The statement strings below are built from it per
        /// instance, so they name the table with whatever prefix the configuration held at that
        /// moment.
        /// </summary>
        private static string Tb_Prefix = Config.DBConfig.Tb_Prefix;
        /// <summary>
        /// Start of every wrapped error message; with the method labels below it gives text such as
        /// "DAL.StockBook.StockBook.Insert(...):" followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.StockBook.";

        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_Stock_Book(Stock_ID,Storage_Code,Storage_Name,Item_Code,Item_Name,Item_SpecCode,Item_Spec,Unit,Price,This_Quantity,Pre_Quantity,After_Quantity,Amount,Direction,Class_Code,Class_Name,Biz_No,TradingObject_Code,TradingObject_Name,Operate_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name,Remark)VALUES(@Stock_ID,@Storage_Code,@Storage_Name,@Item_Code,@Item_Name,@Item_SpecCode,@Item_Spec,@Unit,@Price,@This_Quantity,@Pre_Quantity,@After_Quantity,@Amount,@Direction,@Class_Code,@Class_Name,@Biz_No,@TradingObject_Code,@TradingObject_Name,@Operate_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Remark)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_Stock_Book WHERE RID=@RID";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_Stock_Book SET Stock_ID=@Stock_ID,Storage_Code=@Storage_Code,Storage_Name=@Storage_Name,Item_Code=@Item_Code,Item_Name=@Item_Name,Item_SpecCode=@Item_SpecCode,Item_Spec=@Item_Spec,Unit=@Unit,Price=@Price,This_Quantity=@This_Quantity,Pre_Quantity=@Pre_Quantity,After_Quantity=@After_Quantity,Amount=@Amount,Direction=@Direction,Class_Code=@Class_Code,Class_Name=@Class_Name,Biz_No=@Biz_No,TradingObject_Code=@TradingObject_Code,TradingObject_Name=@TradingObject_Name,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Remark=@Remark WHERE RID=@RID";
        /// <summary>
        /// Returns every column, which GetEntity then reads one by one by name, so a column renamed
        /// in the table makes the reader's indexer throw there.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock_Book WHERE RID=@RID";
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether the reader yields a first
        /// row.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock_Book WHERE RID=@RID";
        /// <summary>
        /// Used by ExistsByName, which matches on Storage_Name alone, so any movement row recorded
        /// under that storage name counts as a match.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock_Book WHERE Storage_Name=@Storage_Name";

        /// <summary>
        /// Base for the unpaged list; GetDataList appends " WHERE 1=1 AND " plus the filter, then
        /// an ORDER BY clause, to it.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock_Book";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Stock_Book";
        /// <summary>
        /// Name of the stored procedure the paged GetDataList calls, formed with the same table
        /// prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Instance field written by Insert and Update; the other methods declare local arrays of
        /// the same name that hide it.
        /// </summary>
        private SqlParameter[] parms;

        #endregion Sql语句定义


        #region 方法

        /// <summary>
        /// 增加记录
        /// </summary>
        public bool Insert(StockBookInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                // The statement joins the caller's transaction, so the row persists only if that
                // transaction is committed; true means at least one row was inserted.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_INSERT, parms);
                return (result > 0);
            }
            catch (Exception ex)
            {
                // Only the message of the original exception is carried over; the new exception
                // has no inner exception.
                throw new System.Exception(CODE_PATH + "StockBook.Insert(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Runs outside any transaction on the configured connection string; false means no
                // row had that RID.
                int result = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
                return (result > 0);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "StockBook.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        public bool Update(StockBookInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Every column except RID is overwritten from the entity, matched on entity.RID;
                // an RID that matches no row yields false rather than an error.
                int result = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, parms);
                return (result > 0);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "StockBook.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查指定主ID的记录是否存在
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {

                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
                // Any returned row is enough; its columns are never read.
                if (dr.Read())
                {
                    result = true;
                }
                // The return value is settled before the reader is closed here.
                dr.Close();
                return result;

            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "StockBook.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查指定名称的记录是否存在
        /// </summary>
        public bool ExistsByName(string storage_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms ={
				    SQLHelper.MakeInParam("@Storage_Name",SqlDbType.VarChar,storage_Name)};

                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;

            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "StockBook.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 从数据源中获取对象实例
        /// </summary>
        public StockBookInfo GetEntity(int rID)
        {
            // Created before the query, so an RID with no row returns this blank instance with its
            // unset defaults instead of null; callers must inspect its fields to tell the two
            // cases apart.
            StockBookInfo entity = new StockBookInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Convert.ToInt32, ToDecimal and ToDateTime throw on DBNull, so a NULL in any
                    // numeric or date column fails the whole read and surfaces as the wrapped
                    // exception. The string columns turn NULL into an empty string through
                    // ToString.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.Stock_ID = Convert.ToInt32(dr["Stock_ID"]);
                    entity.Storage_Code = dr["Storage_Code"].ToString();
                    entity.Storage_Name = dr["Storage_Name"].ToString();
                    entity.Item_Code = dr["Item_Code"].ToString();
                    entity.Item_Name = dr["Item_Name"].ToString();
                    entity.Item_SpecCode = dr["Item_SpecCode"].ToString();
                    entity.Item_Spec = dr["Item_Spec"].ToString();
                    entity.Unit = dr["Unit"].ToString();
                    entity.Price = Convert.ToDecimal(dr["Price"]);
                    entity.This_Quantity = Convert.ToDecimal(dr["This_Quantity"]);
                    entity.Pre_Quantity = Convert.ToDecimal(dr["Pre_Quantity"]);
                    entity.After_Quantity = Convert.ToDecimal(dr["After_Quantity"]);
                    entity.Amount = Convert.ToDecimal(dr["Amount"]);
                    entity.Direction = dr["Direction"].ToString();
                    entity.Class_Code = dr["Class_Code"].ToString();
                    entity.Class_Name = dr["Class_Name"].ToString();
                    entity.Biz_No = dr["Biz_No"].ToString();
                    entity.TradingObject_Code = dr["TradingObject_Code"].ToString();
                    entity.TradingObject_Name = dr["TradingObject_Name"].ToString();
                    entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                    entity.Remark = dr["Remark"].ToString();
                }
                dr.Close();
                return entity;

            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "StockBook.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取所有对象实例
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            ////**************************************
            ////必须的代码，防止前台传过来的参数乱写，改变了SQL的以本意！
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Upper-casing and trimming make the test case-blind and skip leading spaces: " where
            // Shop_Code='01'" becomes "WHERE SHOP_CODE='01'" and throws, while "Shop_Code='01'"
            // passes. The filter itself is appended untrimmed below.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string strSql = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The fixed "1=1" gives the caller's filter a predicate to follow, which is why a
                // filter starting with WHERE or AND is refused above. For example, filter
                // "Item_Code='A'" and order "Operate_Date DESC" append " WHERE 1=1 AND
                // Item_Code='A' ORDER BY Operate_Date DESC" to the base SELECT.
                strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            // A null or empty orderBy adds no ORDER BY, leaving rows in whatever order the server
            // returns them.
            if (!string.IsNullOrEmpty(orderBy)) strSql = strSql + " ORDER BY " + orderBy;
            try
            {
                DataSet result = SQLHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, strSql);
                // Only the first result table is returned.
                return result.Tables[0];
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "StockBook.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取页对象实例
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, String sqlFilter, String orderBy)
        {
            ////**************************************
            ////必须的代码，防止前台传过来的参数乱写，改变了SQL的以本意！
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Same first-word test as the unpaged list; after it the filter text goes to the
            // stored procedure as given, with no WHERE or 1=1 added here.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            ////**************************************
            SqlParameter[] parms = {
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"ChargeItem_Stock_Book"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};
            try
            {
                // Uses the ConnectionString member rather than DBConfig.ConnectionString, passes
                // currPage and pageSize as @PageIndex and @PageSize with RID as the key field
                // name, and returns the first table the procedure produces.
                DataSet result = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parms);
                return result.Tables[0];
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "StockBook.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取总记录数
        /// </summary>
        public int GetDataListCnt(String sqlFilter)
        {
            try
            {
                //**************************************
                //必须的代码，防止前台传过来的参数乱写，改变了SQL的以本意！
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                // These checks sit inside the try, so their messages reach the caller rewrapped
                // with the "DAL.StockBook.StockBook.GetDataListCnt(...):" prefix, unlike the list
                // methods which throw them unwrapped.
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
                    // No "1=1 AND" is inserted here, so filter "Shop_Code='01'" gives "SELECT
                    // COUNT(*) FROM " + table + " WHERE Shop_Code='01'". An empty filter leaves
                    // only a trailing space and counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                //**************************************

                string strSql = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back boxed as an int, so the direct cast unboxes it.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);

            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "StockBook.GetDataListCnt(...):" + ex.Message);
            }
        }


        #endregion  方法

        #region 私有函数

        /// <summary>
        /// 从参数化列表中获取参数
        /// </summary>
        private SqlParameter[] GetParameters(StockBookInfo entity)
        {
            // Always builds all 26 parameters including @RID, so one array serves both INSERT,
            // which ignores @RID, and UPDATE, which uses it in its WHERE clause. The names must
            // match the statements' placeholders exactly, since binding is by name.
            SqlParameter[] paramArray = new SqlParameter[]{
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                        SQLHelper.MakeInParam("@Stock_ID",SqlDbType.Int,entity.Stock_ID),
                        SQLHelper.MakeInParam("@Storage_Code",SqlDbType.VarChar,entity.Storage_Code),
                        SQLHelper.MakeInParam("@Storage_Name",SqlDbType.VarChar,entity.Storage_Name),
                        SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
                        SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
                        SQLHelper.MakeInParam("@Item_SpecCode",SqlDbType.VarChar,entity.Item_SpecCode),
                        SQLHelper.MakeInParam("@Item_Spec",SqlDbType.VarChar,entity.Item_Spec),
                        SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
                        SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
                        SQLHelper.MakeInParam("@This_Quantity",SqlDbType.Decimal,entity.This_Quantity),
                        SQLHelper.MakeInParam("@Pre_Quantity",SqlDbType.Decimal,entity.Pre_Quantity),
                        SQLHelper.MakeInParam("@After_Quantity",SqlDbType.Decimal,entity.After_Quantity),
                        SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount),
                        SQLHelper.MakeInParam("@Direction",SqlDbType.VarChar,entity.Direction),
                        SQLHelper.MakeInParam("@Class_Code",SqlDbType.VarChar,entity.Class_Code),
                        SQLHelper.MakeInParam("@Class_Name",SqlDbType.VarChar,entity.Class_Name),
                        SQLHelper.MakeInParam("@Biz_No",SqlDbType.VarChar,entity.Biz_No),
                        SQLHelper.MakeInParam("@TradingObject_Code",SqlDbType.VarChar,entity.TradingObject_Code),
                        SQLHelper.MakeInParam("@TradingObject_Name",SqlDbType.VarChar,entity.TradingObject_Name),
                        SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date),
                        SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                        SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                        SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                        SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
                        SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark)
                };
            return paramArray;
        }

        /// <summary>
        /// 获取主键参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID parameter shared by Delete, ExistsByID and GetEntity, whose statements
            // all filter on RID=@RID.
            SqlParameter[] paramArray = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
                };

            return paramArray;
        }
        #endregion 私有函数

    }

}
