/*
 * Reads and writes rows of the prefixed ChargeItem_Specs table, where each row pairs an item ID
 * with a spec code, value, price and order index. Single-row operations go by the RID key or by
 * Spec_Code. They build SqlParameter arrays through GetParameters or GetKeyParameter and run them
 * through SQLHelper. List queries instead splice the caller's filter and sort text into SQL, after
 * rejecting a filter that starts with WHERE or AND. Rows come back either as ChargeItemSpecInfo
 * objects filled from a reader by FillEntity, or as DataTables whose rows ConvertDataRowToEntity
 * turns into entities one at a time.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    ///<summary>
    ///商品费用规格数字访问
    ///</summary>
	public class ChargeItemSpec:DAOBase
	{
		public ChargeItemSpec()
		{}
        private const string CODE_PATH = "DAL.ChargeItemSpec.";
        /// <summary>
        /// Read from DBConfig once, when the type is first used. Every instance then builds its SQL
        /// text below from this copy, so the table name in each statement is fixed at construction.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region 数据库相关操作
        #region SQL 语句
        //新增命令
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_Specs(ItemID,Spec_Code,Spec_Value,Spec_Price,Order_Index)"
                                            + "VALUES(@ItemID,@Spec_Code,@Spec_Value,@Spec_Price,@Order_Index)";
        //删除命令
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_Specs WHERE RID=@RID";

        //根据spec code删除命令
        private string SQL_DELETE_BY_SPECCODE = "DELETE FROM " + Tb_Prefix + "ChargeItem_Specs WHERE Spec_Code=@Spec_Code";

        //修改命令
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_Specs SET ItemID=@ItemID,Spec_Code=@Spec_Code,Spec_Value=@Spec_Value,Spec_Price=@Spec_Price,Order_Index=@Order_Index WHERE RID=@RID";

        //查询实体命令
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Specs WHERE RID=@RID";

        //是否存在(根据key)
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Specs WHERE RID=@RID";

        //是否存在(根据name)
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Specs WHERE ";

        //查询数据列表（#UNI#）
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Specs";

        //查询数据列表(带记录统计)
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Specs";

        //查询TopX行
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItem_Specs";
        //独有
        //根据规格编码查询价格
        private string SQL_GETITEMPRICE = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Specs WHERE Spec_Code=@Spec_Code";
        #endregion

        //存储过程名称
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        //参数数组
        private SqlParameter[] parms;
        #region Insert(新增插入)
        /// <summary>
        /// 新增插入
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>true/false</returns>
        public bool Insert(ChargeItemSpecInfo entity)
        {
            try
            {
                // Insert and Update store their array in the shared parms field. The array also
                // carries @RID, which the INSERT text does not reference, because both statements
                // take the same GetParameters output.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // The affected-row count decides the result: a normal insert reports 1 and gives
                // true, and 0 gives false.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // The rethrown exception carries the method path followed by the original message.
                // Every method in these classes closes with this same pattern.
                throw new Exception("DAL.ChargeItemSpec.Insert(...):" + ex.Message);
            }
        }
        #endregion

        #region Delete(根据物理主键删除)
        /// <summary>
        /// 根据物理主键删除
        /// </summary>
        /// <param name="rID">物理主键</param>
        /// <returns>true/false</returns>
        public bool Delete(int rID)
        {
            try
            {
                // RID is bound as a single Int @RID for the delete, exists and get-entity
                // statements alike.
                SqlParameter[] parms = GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // True when a row with this RID was removed. A RID that matches nothing gives
                // false, not an error.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemSpec.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region DeleteBySpecCode(根据规格编码删除)
        /// <summary>
        /// 根据规格编码删除
        /// </summary>
        /// <param name="specCode">规格编码</param>
        /// <returns>true/false</returns>
        public bool DeleteBySpecCode(string specCode)
        {
            try
            {
                // Spec_Code is not the key, so one call deletes every row that shares the code.
                SqlParameter[] parms ={
                                        SQLHelper.MakeInParam("@Spec_Code",SqlDbType.VarChar,specCode)
                                       };
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE_BY_SPECCODE, parms);
                // True if one or more rows went. For example, three rows with the same code give a
                // count of 3 and true, while no match gives false.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemSpec.DeleteBySpecCode(...):" + ex.Message);
            }
        }
        #endregion

        #region Update(修改)
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>true/false</returns>
        public bool Update(ChargeItemSpecInfo entity)
        {
            try
            {
                // The UPDATE rewrites every column of the row whose RID equals entity.RID. The
                // entity must therefore carry the RID of an existing row and full values for all
                // other fields.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // Zero affected rows, as when the RID does not exist, gives false.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemSpec.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region ExistsByID(根据物理主键判断是否存在)
        /// <summary>
        /// 根据物理主键判断是否存在
        /// </summary>
        /// <param name="rID">物理主键</param>
        /// <returns>true/false</returns>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Only whether a first row can be read matters; the columns that SELECT * returns
                // are never looked at.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemSpec.ExistsByID(...):" + ex.Message);
            }

        }
        #endregion

        #region GetEntity(根据物理主键查询实体)
        /// <summary>
        /// 根据物理主键查询实体
        /// </summary>
        /// <param name="rID">物理主键</param>
        /// <returns>实体</returns>
        public ChargeItemSpecInfo GetEntity(int rID)
        {
            // The entity is created before the query, so when no row has this RID the caller gets
            // this unfilled object, never null.
            ChargeItemSpecInfo entity = new ChargeItemSpecInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Only the first row is read, since RID is the physical key.
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemSpec.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 填充实体
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="dr">数据流</param>
        private void FillEntity(ChargeItemSpecInfo entity, SqlDataReader dr)
        {
            // There are no DBNull checks here. A NULL in RID, ItemID, Spec_Price or Order_Index
            // makes Convert throw InvalidCastException, while NULL text columns become empty
            // strings through ToString.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.ItemID = Convert.ToInt32(dr["ItemID"]);
            entity.Spec_Code = dr["Spec_Code"].ToString();
            entity.Spec_Value = dr["Spec_Value"].ToString();
            entity.Spec_Price = Convert.ToDecimal(dr["Spec_Price"]);
            entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
        }
        #endregion

        #region GetDataList(查询数据列表)

        #region 通过SQL Script实现的分页、查询所有数据方法
        /// <summary>
        /// 查询数据列表
        /// </summary>
        /// <param name="sqlFilter">查询语句</param>
        /// <param name="orderBy">排序字段，注意不要加"order by"</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which leaves out the WHERE clause and returns the
            // whole table.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The check works on the trimmed, upper-cased prefix, so " where ItemID=3" and "And
            // ItemID=3" are both refused. So is any filter whose first word merely begins with
            // those letters.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND"))
            { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            string SQL_GETLIST_BASE = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // With sqlFilter "ItemID=3" and orderBy "Order_Index", the text becomes SELECT *
                // FROM <prefix>ChargeItem_Specs WHERE 1=1 AND ItemID=3 ORDER BY Order_Index. The
                // 1=1 gives the appended AND something to follow.
                SQL_GETLIST_BASE += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                SQL_GETLIST_BASE += " ORDER BY " + orderBy;
            }
            // The validation exceptions above are thrown outside this try, so they reach the
            // caller without the method-path prefix. Only database errors are wrapped.
            try
            {
                DataSet ds =
                    SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_GETLIST_BASE);
                // The rows are in the first table of the DataSet, and ConvertDataRowToEntity can
                // map each one to an entity.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemSpec.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region 通过存储过程的分页实现
        /// <summary>
        /// 查询数据列表(#UNI#)
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">查询条件，这里是指where后面的部分，不带where关键词</param>
        /// <param name="orderBy">排序条件，这里是指order by后面的部分，不带order by关键词</param>
        /// <returns>指定对象的集合</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // The filter rules are the same as in the unpaged overload. Here, though, the filter
            // and order text are passed to the stored procedure as parameters instead of being
            // spliced into SQL.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND"))
            { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            // The procedure receives the table name, RID as the key column, the caller's filter
            // and order, and currPage and pageSize exactly as passed; no range check is made here.
            SqlParameter[] parms = {
                                        SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix+"ChargeItem_Specs"),       //表名
                                        SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),                   //条件
                                        SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),             //主键
                                        SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),                         //排序字段名
                                        SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),                             // 当前页数
                                        SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)                          //页大小
                                        };
            try
            {
                // This overload uses the inherited ConnectionString, not the
                // DBConfig.ConnectionString that the other queries use.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemSpec.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region GetDataListCnt(查询符合条件的数据条目数)
        /// <summary>
        /// 查询符合条件的数据条目数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Validation runs inside the try here, so a filter that starts with WHERE or AND
                // comes back with the DAL.ChargeItemSpec.GetDataListCnt(...): prefix on its
                // message.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND"))
                { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // No 1=1 AND is added here. Filter "ItemID=3" yields SELECT COUNT(*) FROM
                    // <prefix>ChargeItem_Specs WHERE ItemID=3, and an empty filter leaves only a
                    // trailing space and counts all rows.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string SQL_GETLIST_BASE = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) arrives as a boxed int, which the cast unboxes. When no rows match, the
                // count is 0.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQL_GETLIST_BASE);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemSpec.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
        #endregion

        #region GetTopXDataList(查询数据列表TopX行)
        /// <summary>
        /// 查询数据列表(#UNI#)TopX
        /// </summary>
        /// <param name="topNum">TopX</param>
        /// <param name="sqlFilter">查询语句</param>
        /// <param name="orderBy">排序字段，注意不要加"order by"</param>
        /// <returns>数据集</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND"))
            { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            // The row limit is written into the text through the {0} placeholder. For example,
            // topNum 5 gives SELECT TOP 5 * FROM <prefix>ChargeItem_Specs, and topNum 0 returns an
            // empty table.
            string SQL_GETLIST_BASE = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                SQL_GETLIST_BASE += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // Without orderBy, the query itself does not fix which rows fall inside the top
                // count.
                SQL_GETLIST_BASE += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds =
                    SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_GETLIST_BASE);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemSpec.GetTopXDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region GetParameters(获取参数数组)

        /// <summary>
        /// 获取参数数组
        /// </summary>
        /// <param name="entity">ChargeItemSpec实体</param>
        /// <returns>参数数组</returns>
        private SqlParameter[] GetParameters(ChargeItemSpecInfo entity)
        {
            // The names match the @ placeholders in SQL_INSERT and SQL_UPDATE, and @RID serves the
            // UPDATE's WHERE clause. Spec_Price is bound as Decimal so its fraction reaches the
            // column.
            SqlParameter[] parms={
                                            SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                                            SQLHelper.MakeInParam("@ItemID",SqlDbType.Int,entity.ItemID),
                                            SQLHelper.MakeInParam("@Spec_Code",SqlDbType.VarChar,entity.Spec_Code),
                                            SQLHelper.MakeInParam("@Spec_Value",SqlDbType.VarChar,entity.Spec_Value),
                                            SQLHelper.MakeInParam("@Spec_Price",SqlDbType.Decimal,entity.Spec_Price),
                                            SQLHelper.MakeInParam("@Order_Index",SqlDbType.Int,entity.Order_Index)
                                        };
            return parms;
        }

        /// <summary>
        /// 获取参数数组(主键)
        /// </summary>
        /// <param name="rID">物理主键</param>
        /// <returns>参数数组</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms ={
                                        SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)                                           
                                       };
            return parms;
        }
        #endregion

        #region ConvertDataRowToEntity(将DataRow对象转换为ChargeItemSpec实体对象)
        /// <summary>
        /// 将DataRow对象转换为ChargeItemSpec实体对象
        /// </summary>
        /// <param name="row">数据行对象</param>
        /// <returns>ChargeItemSpec实体对象</returns>
        public ChargeItemSpecInfo ConvertDataRowToEntity(DataRow row)
        {
            // Intended for rows of the DataTables that the list methods return. Each column is
            // copied only when it is not DBNull, so a NULL leaves that property as new
            // ChargeItemSpecInfo() set it, instead of throwing as FillEntity would.
            ChargeItemSpecInfo entity = new ChargeItemSpecInfo();

            #region 属性赋值
            // The row's table must contain every named column, because indexing a DataRow by a
            // missing column name throws ArgumentException.
            if (row["RID"] != DBNull.Value)
            {
                entity.RID = Convert.ToInt32(row["RID"]);
            }
            if (row["ItemID"] != DBNull.Value)
            {
                entity.ItemID = Convert.ToInt32(row["ItemID"]);
            }
            if (row["Spec_Code"] != DBNull.Value)
            {
                entity.Spec_Code = row["Spec_Code"].ToString();
            }
            if (row["Spec_Value"] != DBNull.Value)
            {
                entity.Spec_Value = row["Spec_Value"].ToString();
            }
            if (row["Spec_Price"] != DBNull.Value)
            {
                entity.Spec_Price = Convert.ToDecimal(row["Spec_Price"]);
            }
            if (row["Order_Index"] != DBNull.Value)
            {
                entity.Order_Index = Convert.ToInt32(row["Order_Index"]);
            }
            #endregion

            return entity;
        }

        #endregion
        #region 业务特殊方法
        #region GetItemPrice(根据规格编码取得单价)
        /// <summary>
        /// 根据规格编码取得单价
        /// </summary>
        /// <param name="itemSpecCode">规格编码</param>
        /// <returns>单价</returns>
        public decimal GetItemPrice(string itemSpecCode)
        {
            // Starting at 0.00M means an unknown spec code returns zero, which the caller cannot
            // tell apart from a spec priced at zero.
            decimal price = 0.00M;
            try
            {
                SqlParameter[] parms ={
                                        SQLHelper.MakeInParam("@Spec_Code",SqlDbType.VarChar,itemSpecCode)                                           
                                       };

                // Nothing here makes Spec_Code unique, and the query has no ORDER BY. If several
                // rows share the code, the price comes from whichever row the reader returns
                // first.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETITEMPRICE, parms);
                if (dr.Read())
                {
                    // A NULL Spec_Price makes Convert.ToDecimal throw, and the error is then
                    // rethrown with the GetItemPrice path.
                    price = Convert.ToDecimal(dr["Spec_Price"]);
                }
                dr.Close();
                return price;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemSpec.GetItemPrice(...):" + ex.Message);
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
