/*
 * Stores and reads members' charge-item balances in the Member_ChargeItems table, whose name is
 * built from the configured table prefix. Insert and the two quantity updates take the caller's
 * SqlTransaction, so they commit or roll back with the caller's other writes. Delete, the
 * existence checks and the reads open their own connection. The list methods take a filter written
 * without a leading WHERE or AND, plus an ORDER BY expression, append both to fixed SELECT text
 * and return the first result table. Every database failure is rethrown as a plain Exception whose
 * message starts with the class path and method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Sale;

namespace PRINENOR.Modules.Membershop.Core.DataAccess
{
    /// <summary>
    /// Derives from DAOBase, which supplies the ConnectionString that the paged list and the count
    /// use; the other methods read DBConfig.ConnectionString directly.
    /// </summary>
    public class MemberChargeItem:DAOBase
    {
        /// <summary>
        /// Prefix for wrapped exception messages. Each method appends the class name again, so a
        /// message reads DAL.MemberChargeItem.MemberChargeItem.Insert(...): followed by the inner
        /// message.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberChargeItem.";
        /// <summary>
        /// Instance field that Insert, UpdateDonateQuantity and UpdateConsumedQuantity overwrite
        /// with their parameter arrays. GetDataListWithPrice passes whatever the field holds at
        /// that moment, so one instance carries state from call to call and is not meant to be
        /// shared across threads.
        /// </summary>
        private SqlParameter[] parms;
        //本类继承与抽象类DAOBase
        //连接字符串设置及SQL语句计数 复制以下代码
        static string Tb_Prefix = DBConfig.Tb_Prefix;

        //会员优惠项目表插入
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_ChargeItems(MemberID,Item_Type,Item_Code,Item_Name,Unit,Quantity,Consumed_Quantity,Expire_Date)"
                                  + "VALUES(@MemberID,@Item_Type,@Item_Code,@Item_Name,@Unit,@Quantity,@Consumed_Quantity,@Expire_Date)";
        //会员优惠项目表删除
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_ChargeItems WHERE RID=@RID";
        //会员优惠项目表赠送余额
        private string SQL_UPDATE_DONATEQUANTITY = "UPDATE " + Tb_Prefix + "Member_ChargeItems SET Quantity=Quantity+@Quantity "
                                                 + "WHERE MemberID=@MemberID AND Item_Code=@Item_Code AND Expire_Date=@Expire_Date";
        //会员优惠项目表消费余额 +表示退货余额
        private string SQL_UPDATE_CONSUMEDQUANTITY = "UPDATE " + Tb_Prefix + "Member_ChargeItems SET Consumed_Quantity=Consumed_Quantity+@Quantity "
                                                   + "WHERE RID=@RID";
        //会员优惠项目表通过ID得到子的实体
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_ChargeItems WHERE RID=@RID";
        //通过ID判断子是否存在
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_ChargeItems WHERE RID=@RID";
        //通过名称判断子是否存在
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_ChargeItems WHERE Item_Name=@Item_Name";
        //会员优惠项目表得到一个列表
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_ChargeItems";
        //会员优惠项目表得到一个列表 包括单价
        private string SQL_GETLIST_WITHPRIE = "SELECT mc.MemberID,mc.Item_Type,mc.Item_Code,mc.Item_Name,mc.Unit,(mc.Quantity-mc.Consumed_Quantity) as Quantity,mc.Expire_Date,d.Price,d.Category_Code "
                                            + "FROM " + Tb_Prefix + "Member_ChargeItems mc INNER JOIN " + Tb_Prefix + "ChargeItems d on mc.Item_Code=d.Item_Code";
        //会员优惠项目表得到计录总数
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_ChargeItems";
        //分页存储过程
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// 会员优惠子表插入
        /// </summary>
        /// <param name="entity">会员优惠子实体</param>
        public bool Insert(MemberChargeItemInfo entity, SqlTransaction trans)
        {
            // Runs on the transaction's connection, so the new row becomes permanent only when the
            // caller commits. Returns true when at least one row was written.
            try
            {
                // The array also binds @RID, which the INSERT text does not name, so the database
                // ignores it for this statement.
                parms = GetParameters(entity);//会员优惠子实体列表
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message text of the failure is kept, so the original exception type and
                // stack trace do not reach the caller.
                throw new Exception(CODE_PATH + "MemberChargeItem.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员优惠子表删除
        /// </summary>
        /// <param name="rID">主键值</param>
        public bool Delete(int rID)
        {
            // Deletes by primary key on its own connection, outside any transaction. Returns false
            // instead of throwing when no row has that RID.
            try
            {
                SqlParameter[] MyParms = GetKeyParameter(rID);//对值进行设置 以SQL代码格式
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, MyParms);//执行
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员优惠项目表赠送余额
        /// </summary>
        /// <param name="entity">会员优惠子实体</param>
        public bool UpdateDonateQuantity(string memberID, string itemCode, decimal quantity, DateTime expireDate, SqlTransaction trans)
        {
            // Adds quantity to Quantity on every row with this member, this item and exactly this
            // Expire_Date. For example, 10 plus 5 gives 15. Nothing is inserted here: when no row
            // matches all three, the count is 0 and false is returned.
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,quantity),
                    SQLHelper.MakeInParam("@Expire_Date", SqlDbType.DateTime, expireDate),
                               SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID),
                               SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode)
                };
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_DONATEQUANTITY, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.UpdateDonateQuantity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员优惠项目表消费余额
        /// </summary>
        /// <param name="entity">会员优惠子实体</param>
        public bool UpdateConsumedQuantity(int RID, decimal quantity, SqlTransaction trans)
        {
            // Adds the signed amount to Consumed_Quantity on the row with this RID. For example,
            // consumed 3 with quantity 2 becomes 5, and with quantity -1 becomes 2. The result is
            // not clamped to the range 0..Quantity here, and false means the RID matched no row.
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,quantity),
                               SQLHelper.MakeInParam("@RID",SqlDbType.Int,RID)
                };
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_CONSUMEDQUANTITY, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.UpdateConsumedQuantity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员优惠子表是否已存在 通过ID
        /// </summary>
        /// <param name="rID">主键值</param>
        public bool ExistsByID(int rID)
        {
            // Uses the same SELECT * by RID as GetEntity but only asks whether a first row comes
            // back; the row's data is discarded.
            bool exists = false;
            try
            {
                SqlParameter[] MyParms = GetKeyParameter(rID);//对值进行设置 以SQL代码格式
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, MyParms);
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员优惠子表是否已存在 通过名字
        /// </summary>
        public bool ExistsByName(string item_Name)
        {
            // True when any row, for any member, has this Item_Name, as compared by the database.
            bool exists = false;
            try
            {
                SqlParameter[] MyParms = { //对值进行设置
                    SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name)
                };
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, MyParms);
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员优惠子得到实体
        /// </summary>
        /// <param name="rID">主键值</param>
        public MemberChargeItemInfo GetEntity(Int32 rID)
        {
            // Starts from a new entity, so an RID with no row returns an object still holding its
            // defaults, not null. Callers tell the two apart by checking RID or calling
            // ExistsByID.
            MemberChargeItemInfo entity = new MemberChargeItemInfo();
            try
            {
                SqlParameter[] MyParms = GetKeyParameter(rID);//对键值进行设置
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, MyParms);//执行
                if (reader.Read())
                {
                    entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.MemberID =  reader["MemberID"].ToString();
                    entity.Item_Type = reader["Item_Type"].ToString();
                    entity.Item_Code = reader["Item_Code"].ToString();
                    entity.Item_Name = reader["Item_Name"].ToString();
                    entity.Unit = reader["Unit"].ToString();
                    // Both quantities are loaded as stored; the remaining balance is their
                    // difference, which this class computes only in GetDataListWithPrice. Convert
                    // throws on a DBNull column, and the catch below wraps that error.
                    entity.Quantity = Convert.ToDecimal(reader["Quantity"]);
                    entity.Consumed_Quantity = Convert.ToDecimal(reader["Consumed_Quantity"]);
                    entity.Expire_Date=Convert.ToDateTime(reader["Expire_Date"]);

                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员优惠子表得到一个列表
        /// </summary>
        /// <param name="sqlFilter">SQL返回结果集过虑条件(如:A='a' AND B='b')</param>
        /// <param name="orderBy">SQL排序表达式(如:A ASC, B DESC)</param>
        public DataTable GetDataListWithPrice(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty. A trimmed upper-case copy is then tested, so inputs
            // such as " where x" or "And y" are rejected. The test is a plain text prefix, not a
            // whole-word match.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;//判断参数是否为空 如果为空给空的字符串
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
            // The base query joins each member item to ChargeItems on Item_Code, which drops
            // member items with no matching code. It returns Quantity as the remaining balance:
            // Quantity 10 and Consumed_Quantity 3 come back as 7, next to Price and Category_Code.
            string sql = SQL_GETLIST_WITHPRIE;//得到列表的代码
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                // WHERE 1=1 AND lets the filter be appended unchanged. For example, filter
                // mc.MemberID='M1' with order Expire_Date gives ... WHERE 1=1 AND mc.MemberID='M1'
                // ORDER BY Expire_Date. Columns that exist in both tables, such as Item_Code, need
                // the mc or d alias.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                // Passes the instance field parms, which holds the last array stored by Insert or
                // an update on this object, or null if there was none. The query text itself names
                // no parameters.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);//执行
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataListWithPrice(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 会员优惠子表得到一个列表
        /// </summary>
        /// <param name="sqlFilter">SQL返回结果集过虑条件(如:A='a' AND B='b')</param>
        /// <param name="orderBy">SQL排序表达式(如:A ASC, B DESC)</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Same filter rules as GetDataListWithPrice, but selects every column of
            // Member_ChargeItems without the join. Quantity here is therefore the total granted,
            // not the remaining balance, and no parameters are sent.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;//判断参数是否为空 如果为空给空的字符串
            string userCondition = sqlFilter.ToUpper().Trim();
            // 检查参数[sqlFilter]的值是否以"where" 或 "and"开头
            if (userCondition.StartsWith("WHERE"))//判断开始
            {
                // Like the other checks outside a try, this exception is not wrapped with the
                // class path.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (userCondition.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;//得到列表的代码
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);//执行
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataList(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 会员优惠子分页获取记录 主KEY请赋值为"RID"
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="sqlFilter">SQL返回结果集过虑条件(如:A='a' AND B='b')</param>
        /// <param name="orderBy">SQL排序表达式(如:A ASC, B DESC)</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Filter checks run before any database call. The local parms array declared below
            // hides the instance field, so this method neither reads nor changes the shared state.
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
            // 分页存储过程的参数
            SqlParameter[] parms = { 
                                       SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Member_ChargeItems"),//单表查询名
                                       SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),//查询条件
                                       SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),//选择的主KEY
                                       SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),//排序
                                       SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int , currPage),//当前页码
                                       SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize) //记录数设置
                                   };
            // The paging stored procedure receives the table name, the bare filter (no WHERE
            // added), RID as key field, orderBy, and currPage and pageSize as @PageIndex and
            // @PageSize.
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);//存储过程
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员优惠子分页得到总数
        /// </summary>
        /// <param name="sqlFilter">SQL返回结果集过虑条件(如:A='a' AND B='b')</param>
        public int GetDataListCnt(string sqlFilter)
        {
            // Counts with the same filter the paged list takes, so the two can drive one pager.
            // Here the filter gets a plain WHERE: Quantity>0 gives SELECT COUNT(*) FROM
            // <prefix>Member_ChargeItems WHERE Quantity>0, and an empty filter counts the whole
            // table.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string userCondition = sqlFilter.ToUpper().Trim();
                // 检查参数[sqlFilter]的值是否以"where" 或 "and"开头
                if (userCondition.StartsWith("WHERE"))
                {
                    // Unlike the other list methods, these checks sit inside the try, so the
                    // message comes back prefixed with the class path and method name.
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (userCondition.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!String.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int from SQL Server, so the direct unboxing cast matches the
                // scalar's type.
                return (int)SQLHelper.ExecuteScalar(
                           ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员优惠子设置参数
        /// </summary>
        /// <param name="entity"3>会员优惠子子实体 </param>
        private SqlParameter[] GetParameters(MemberChargeItemInfo entity)
        {
            // Builds one parameter per column plus @RID. Each SQL text uses only the names it
            // mentions, and Insert relies on all eight column values being present on the entity.
            SqlParameter[] parms = {
					           SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID) ,
                               SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
                               SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type),
                               SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
                               SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
                               SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
                               SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
                               SQLHelper.MakeInParam("@Consumed_Quantity",SqlDbType.Decimal,entity.Consumed_Quantity),
                               SQLHelper.MakeInParam("@Expire_Date",SqlDbType.DateTime,entity.Expire_Date)
                                      };
            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = {
						           SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
                                   };
            return parms;
        }
    }
}
