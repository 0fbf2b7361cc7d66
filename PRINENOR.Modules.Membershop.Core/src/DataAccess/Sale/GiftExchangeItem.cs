/*
 * Reads and writes line items of the prefixed Gift_Exchange_Items table as GiftExchangeItemInfo
 * entities; each item is linked by MasterID to a Gift_Exchange_Master row. Insert takes the
 * caller's transaction, so the item joins whatever else the caller does in it. The other writes
 * and lookups run alone on DBConfig.ConnectionString and key on RID. Lists and counts read the
 * master-item inner join; they reject filters starting with WHERE or AND, then append the caller's
 * filter and order text. GetDataListCnt rewrites the SQL_GETLIST_CNT field on its first call, and
 * later calls on the same instance reuse the result. All failures surface as plain Exceptions
 * prefixed with CODE_PATH.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Sale;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale
{
    public class GiftExchangeItem:DAOBase
    {
        /// <summary>
        /// Messages read DAL.GiftExchangeDetail.GiftExchangeDetail.Insert(...): or the same with
        /// another method name, followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftExchangeDetail.";
        /// <summary>
        /// Overwritten by Insert and Update just before each statement. The other methods build
        /// their own local arrays instead.
        /// </summary>
        private SqlParameter[] parms;
        //本类继承与抽象类DAOBase
        //连接字符串设置及SQL语句计数 复制以下代码
        static string Tb_Prefix = DBConfig.Tb_Prefix;

        //兑换礼品项目表插入
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Gift_Exchange_Items(MasterID,Item_Type,Item_Code,Item_Name,Unit,Price,Quantity,Amount)"
                                  + "VALUES(@MasterID,@Item_Type,@Item_Code,@Item_Name,@Unit,@Price,@Quantity,@Amount)";
        //兑换礼品项目表删除
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Gift_Exchange_Items WHERE RID=@RID";
        //兑换礼品项目表更新
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Gift_Exchange_Items "
                                  + "SET MasterID=@MasterID,Item_Type=@Item_Type,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount "
                                  + "WHERE RID=@RID";
        //兑换礼品项目表通过ID得到子的实体
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Gift_Exchange_Items WHERE RID=@RID";
        //通过ID判断子是否存在
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Gift_Exchange_Items WHERE RID=@RID";
        //通过名称判断子是否存在
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Gift_Exchange_Items WHERE Item_Name=@Item_Name";
        //兑换礼品项目表得到一个列表
        private string SQL_GETLIST = "SELECT "
                                   +     //兑换礼品主表
                                     "m.Shop_Code,m.Shop_Name,m.CardNo,m.MemberID,m.Name,m.MobileNo,m.BizNo,m.Cost_Points,m.Bill_Status,m.Bill_Type,m.BCX_BizNo,m.CX_BizNo,m.Stock_Bill_No,m.Operate_Date,m.Operator_Code,m.Operator_Name,m.Remark,m.Settle_Account_Flag,"
                                    //明细
                                     +  "d.* "
                                     +  "FROM " + Tb_Prefix + "Gift_Exchange_Master m INNER JOIN " + Tb_Prefix + "Gift_Exchange_Items d ON m.RID=d.MasterID";
        //兑换礼品项目表得到计录总数
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";
        //分页存储过程
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// 兑换礼品子表插入
        /// </summary>
        /// <param name="entity">兑换礼品子实体</param>
        public bool Insert(GiftExchangeItemInfo entity, SqlTransaction trans)
        {
            try
            {
                // GetParameters supplies @RID as well, but SQL_INSERT does not reference it, so
                // the new row's RID never comes from the entity.
                parms = GetParameters(entity);//兑换礼品子实体列表
                // Runs on the caller's transaction, so the row persists only if the caller
                // commits. The caller owns that transaction and its connection.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // Returns true when a row was written; failures throw instead of returning false.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 兑换礼品子表删除
        /// </summary>
        /// <param name="rID">主键值</param>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] MyParms = GetKeyParameter(rID);//对值进行设置 以SQL代码格式
                // Unlike Insert, this runs outside any transaction. Returns false when no item has
                // that RID.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, MyParms);//执行
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 兑换礼品子表更新
        /// </summary>
        /// <param name="entity">兑换礼品子实体</param>
        public bool Update(GiftExchangeItemInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // SQL_UPDATE matches on RID and reassigns every other column, including MasterID,
                // from the entity. Returns false when entity.RID matches no row.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 兑换礼品子表是否已存在 通过ID
        /// </summary>
        /// <param name="rID">主键值</param>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] MyParms = GetKeyParameter(rID);//对值进行设置 以SQL代码格式
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, MyParms);
                // One readable row is enough to return true.
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 兑换礼品子表是否已存在 通过名字
        /// </summary>
        public bool ExistsByName(string item_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] MyParms = { //对值进行设置
                    SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name)
                };
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, MyParms);
                // The exact name is matched across items of every master, and duplicates still
                // give true.
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 兑换礼品子得到实体
        /// </summary>
        /// <param name="rID">主键值</param>
        public GiftExchangeItemInfo GetEntity(Int32 rID)
        {
            // Returned unchanged when no row matches, so callers get an empty entity and never
            // null.
            GiftExchangeItemInfo entity = new GiftExchangeItemInfo();
            try
            {
                SqlParameter[] MyParms = GetKeyParameter(rID);//对键值进行设置
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, MyParms);//执行
                if (reader.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on a NULL column (DBNull), which
                    // ends in the catch. The string columns become empty strings through ToString
                    // instead.
                    entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.MasterID = Convert.ToInt32(reader["MasterID"]);
                    entity.Item_Type = reader["Item_Type"].ToString();
                    entity.Item_Code = reader["Item_Code"].ToString();
                    entity.Item_Name = reader["Item_Name"].ToString();
                    entity.Unit = reader["Unit"].ToString();
                    entity.Price = Convert.ToDecimal(reader["Price"]);
                    entity.Quantity = Convert.ToDecimal(reader["Quantity"]);
                    entity.Amount = Convert.ToDecimal(reader["Amount"]);

                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 兑换礼品子获取所有记录
        /// </summary>
        /// <param name="sqlFilter">SQL返回结果集过虑条件(如:A='a' AND B='b')</param>
        /// <param name="orderBy">SQL排序表达式(如:A ASC, B DESC)</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null becomes empty, which leaves the query without a WHERE clause.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;//判断参数是否为空 如果为空给空的字符串
            // Checked in trimmed upper-case form, so " where d.Unit='box'" is rejected, as is any
            // filter whose first word starts with those letters. The original text, not this copy,
            // is what gets appended.
            string userCondition = sqlFilter.ToUpper().Trim();
            // 检查参数[sqlFilter]的值是否以"where" 或 "and"开头
            if (userCondition.StartsWith("WHERE"))//判断开始
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (userCondition.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;//得到列表的代码
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                // A column found in both tables, such as RID, needs the m or d alias here. For
                // example, d.Item_Type='1' gives ... ON m.RID=d.MasterID WHERE 1=1 AND
                // d.Item_Type='1'.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                // The checks above sit outside the try, so their messages reach the caller without
                // CODE_PATH. Only the first result table is returned.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);//执行
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.GetDataList(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 兑换礼品子分页获取记录 主KEY请赋值为"RID"
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="sqlFilter">SQL返回结果集过虑条件(如:A='a' AND B='b')</param>
        /// <param name="orderBy">SQL排序表达式(如:A ASC, B DESC)</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string userCondition = sqlFilter.ToUpper().Trim();

            // 检查参数[sqlFilter]的值是否以"where" 或 "and"开头
            if (userCondition.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (userCondition.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The join, in parentheses, goes to the stored procedure as @TableName. Its select
            // list leaves out m.RID, so the RID named as the key field is the item's own.
            string tableName = "(" + SQL_GETLIST + ")";
            // 分页存储过程的参数
            SqlParameter[] parms = { 
                                       SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, tableName),//单表查询名
                                       SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),//查询条件
                                       SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),//选择的主KEY
                                       SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),//排序
                                       SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int , currPage),//当前页码
                                       SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize) //记录数设置
                                   };
            try
            {
                // Uses the inherited ConnectionString, not DBConfig.ConnectionString. currPage and
                // pageSize are passed on without any range check.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);//存储过程
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 兑换礼品子分页得到总数
        /// </summary>
        /// <param name="sqlFilter">SQL返回结果集过虑条件(如:A='a' AND B='b')</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The checks here run inside the try, so a rejected filter is rethrown with the
                // CODE_PATH prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string userCondition = sqlFilter.ToUpper().Trim();
                // 检查参数[sqlFilter]的值是否以"where" 或 "and"开头
                if (userCondition.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (userCondition.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                // Rewrites the instance field. The first call replaces {0} with the parenthesised
                // join aliased as t, giving SELECT COUNT(*) FROM (SELECT ... ) as t. Later calls
                // on the same instance find no placeholder, so String.Format returns the text
                // unchanged and the same query is reused.
                SQL_GETLIST_CNT = String.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t");
                if (!String.IsNullOrEmpty(sqlFilter))
                {
                    // The filter applies outside the derived table t, so it names output columns
                    // without the m and d aliases. For example, Unit='box' gives ... as t WHERE
                    // Unit='box'.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns a boxed int, which the cast unboxes. Without a filter, the
                // whole join is counted.
                return (int)SQLHelper.ExecuteScalar(
                           ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 兑换礼品子设置参数
        /// </summary>
        /// <param name="entity"3>兑换礼品子子实体 </param>
        private SqlParameter[] GetParameters(GiftExchangeItemInfo entity)
        {
            // Shared by Insert and Update: all nine names match SQL_UPDATE, and SQL_INSERT uses
            // every name except @RID. Price, Quantity and Amount go as Decimal, with no check that
            // Amount equals Price times Quantity.
            SqlParameter[] parms = {
                //参数表列表
					           SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID) ,
                               SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID),
                               SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type),
                               SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
                               SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
                               SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
                               SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
                               SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
                               SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount)
                                      };
            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Used by Delete, ExistsByID and GetEntity, whose statements all match on @RID.
            SqlParameter[] parms = {
						           SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
                                   };
            return parms;
        }
    }
}
