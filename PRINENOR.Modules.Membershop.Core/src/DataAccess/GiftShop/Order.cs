/*
 * Reads and writes rows of the prefixed GiftShop_Orders table as OrderInfo entities through
 * SQLHelper. Each SQL text is built per instance from DBConfig.Tb_Prefix. Insert, UpdateStatus and
 * UpdateShipInfo run inside a SqlTransaction that the caller supplies, so the caller owns commit
 * and rollback. Delete, Update, the Exists checks, GetEntity and the unpaged list run on
 * DBConfig.ConnectionString. Writes take their parameters from GetParameters or GetKeyParameter,
 * and GetEntity maps columns back onto a new OrderInfo. Failures inside each try block are
 * rethrown as a plain Exception whose message is CODE_PATH, a method label and the original
 * message.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop
{
    /// <summary>
    /// 订单数据访问类
    /// </summary>
    public class Order : DAOBase
    {
        /// <summary>
        /// Copied from DBConfig.Tb_Prefix once, when the type is initialized, so every table and
        /// procedure name below uses the prefix as it was at that moment.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Leading part of each wrapped error message; with the method label added it reads like
        /// DAL.Order.Order.Insert(...): followed by the original text.
        /// </summary>
        private const string CODE_PATH = "DAL.Order.";

        /// <summary>
        /// Insert, Update, UpdateStatus and UpdateShipInfo overwrite this array before executing;
        /// Delete, the Exists checks and GetEntity declare a local array of the same name instead.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// Inserts 26 columns, every one except RID, then selects SCOPE_IDENTITY(), so the single
        /// scalar Insert receives is the identity generated by this insert in the same scope.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "GiftShop_Orders(Order_No,MemberID,Member_Name,Order_Costs,Freight,PayType_Code,PayType_Name,Order_TransactionType,Delivery_Code,Delivery_Name,Customer_Name,Customer_Mobile,Customer_Phone,Customer_Email,"
                                                         + "Province_Code,Province_Name,City_Code,City_Name,District_Code,District_Name,Address,Order_Status,Create_Date,Express_Company_Code,Express_Company_Name,TrackingNo)"
                                                         + "VALUES(@Order_No,@MemberID,@Member_Name,@Order_Costs,@Freight,@PayType_Code,@PayType_Name,@Order_TransactionType,@Delivery_Code,@Delivery_Name,@Customer_Name,@Customer_Mobile,@Customer_Phone,@Customer_Email,"
                                                         + "@Province_Code,@Province_Name,@City_Code,@City_Name,@District_Code,@District_Name,@Address,@Order_Status,@Create_Date,@Express_Company_Code,@Express_Company_Name,@TrackingNo);SELECT SCOPE_IDENTITY() AS ID";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "GiftShop_Orders WHERE RID=@RID";
        /// <summary>
        /// Writes every column except RID and the three shipping columns Express_Company_Code,
        /// Express_Company_Name and TrackingNo; in this class only Insert and UpdateShipInfo write
        /// those three.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "GiftShop_Orders SET Order_No=@Order_No,MemberID=@MemberID,Member_Name=@Member_Name,Order_Costs=@Order_Costs,Freight=@Freight,PayType_Code=@PayType_Code,PayType_Name=@PayType_Name,Order_TransactionType=@Order_TransactionType,"
                                    + "Delivery_Code=@Delivery_Code,Delivery_Name=@Delivery_Name,Customer_Name=@Customer_Name,Customer_Mobile=@Customer_Mobile,Customer_Phone=@Customer_Phone,Customer_Email=@Customer_Email,Province_Code=@Province_Code,Province_Name=@Province_Name,City_Code=@City_Code,City_Name=@City_Name,District_Code=@District_Code,"
                                    + "District_Name=@District_Name,Address=@Address,Order_Status=@Order_Status,Create_Date=@Create_Date WHERE RID=@RID";
        /// <summary>
        /// Touches only Order_Status, so the rest of the order row is left as stored.
        /// </summary>
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "GiftShop_Orders SET Order_Status=@Order_Status WHERE RID=@RID";
        private string SQL_UPDATE_SHIPINFO = "UPDATE " + Tb_Prefix + "GiftShop_Orders SET Express_Company_Code=@Express_Company_Code,Express_Company_Name=@Express_Company_Name,TrackingNo=@TrackingNo WHERE RID=@RID";
        /// <summary>
        /// Same text as SQL_EXISTS_BY_ID; GetEntity maps the row, while ExistsByID only checks
        /// whether one is returned.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "GiftShop_Orders WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "GiftShop_Orders WHERE RID=@RID";
        /// <summary>
        /// Matches on Member_Name, so ExistsByName is true as soon as any order carries that member
        /// name, whatever its RID.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "GiftShop_Orders WHERE Member_Name=@Member_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "GiftShop_Orders";
        /// <summary>
        /// Has no WHERE clause of its own; GetDataListCnt appends one when a filter is given.
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + "GiftShop_Orders";

        /// <summary>
        /// Name of the prefixed paging stored procedure, called by the paged GetDataList with table
        /// name, filter, key column, ordering and page parameters.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #region Insert/Delete/Update 数据方法
        /// <summary>
        /// 通过 Order 实体向存储设备添加一条记录。
        /// </summary>
        /// <param name="entity">订单实体对象Order。</param>
        /// <returns>一个 bool 值，添加成功时返回true，反之返回 false。</returns>
        /// <exception cref="Exception">添加失败抛出此异常。</exception>
        public bool Insert(OrderInfo entity, SqlTransaction trans, out int keyID)
        {
            // An out parameter must be assigned on every path; keyID stays 0 when the scalar is
            // null or not positive.
            keyID = 0;
            try
            {
                parms = GetParameters(entity);
                // Runs on the caller's transaction, so the new row is visible to other work in it
                // and disappears if the caller rolls back.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                // Worked case: an identity of 57 comes back as a numeric value, passes the > 0
                // test, and its text "57" parses to keyID 57; a null result leaves keyID at 0.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0) keyID = int.Parse(insertedID.ToString());

                // Returns true whenever the statement ran without an exception, even when keyID
                // stayed 0, so callers that need the key should check keyID rather than the return
                // value.
                return true;
            }
            catch (Exception e)
            {
                // Only e.Message is carried into the new exception; the original exception is not
                // attached as InnerException.
                throw new Exception(CODE_PATH + "Order.Insert(...):" + e.Message);
            }
        }

        /// <summary>
        /// 通过 rID 从存储设备中删除一条记录。
        /// </summary>
        /// <param name="rID">KeyID。</param>
        /// <returns>一个 bool 值，删除成功时返回true，反之返回 false。</returns>
        /// <exception cref="Exception">删除失败抛出此异常。</exception>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Runs on its own connection, outside any caller transaction; false means no row
                // had that RID, not that an error occurred.
                int rowCnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return (rowCnt > 0);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Order.Delete(...):" + e.Message);
            }
        }
        /// <summary>
        /// 通过 Order 实体更新存储设备中的一条记录。
        /// </summary>
        /// <param name="entity">订单实体对象Order。</param>
        /// <returns>一个 bool 值，修改成功时返回true，反之返回 false。</returns>
        /// <exception cref="Exception">修改失败抛出此异常。</exception>
        public bool Update(OrderInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Matches on entity.RID, so the entity must carry the key of an existing row, for
                // example one loaded with GetEntity; an RID with no row updates nothing and
                // returns false.
                int rowCnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return (rowCnt > 0);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Order.Update(...):" + e.Message);
            }
        }
        /// <summary>
        /// 通过 Order 更新存储设备中某条记录状态。
        /// </summary>
        /// <param name="key">订单KeyID。</param>
        /// <param name="value">订单状态Order_Status。</param>
        /// <returns>一个 bool 值，修改成功时返回true，反之返回 false。</returns>
        /// <exception cref="Exception">修改失败抛出此异常。</exception>
        public bool UpdateStatus(int key, string value,SqlTransaction trans)
        {
            try
            {
                // Builds only the two parameters SQL_UPDATE_STATUS needs; value is sent as VarChar
                // and stored as given, with no check against a list of known statuses.
                parms = new SqlParameter[2];
                parms[0] = SQLHelper.MakeInParam("@Order_Status", SqlDbType.VarChar, value);
                parms[1] = SQLHelper.MakeInParam("@RID", SqlDbType.Int, key);
                // Runs on the caller's transaction, so a status change commits or rolls back
                // together with the rest of the caller's work.
                int rowCnt = SQLHelper.ExecuteNonQuery(trans, CommandType.Text,SQL_UPDATE_STATUS, parms);
                return (rowCnt > 0);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Order.UpdateStatus(...):" + e.Message);
            }
        }
        /// <summary>
        /// 更新存储设备中某条订单记录的物流字段。
        /// </summary>
        /// <param name="key">订单KeyID。</param>
        /// <returns>一个 bool 值，修改成功时返回true，反之返回 false。</returns>
        /// <exception cref="Exception">修改失败抛出此异常。</exception>
        public bool UpdateShipInfo(int key, string expressCompanyCode, string expressCompanyName, string trackingNo, SqlTransaction trans)
        {
            try
            {
                // Four parameters for SQL_UPDATE_SHIPINFO; parameters bind by name, so their order
                // in the array does not matter.
                parms = new SqlParameter[4];
                parms[0] = SQLHelper.MakeInParam("@Express_Company_Code", SqlDbType.VarChar, expressCompanyCode);
                parms[1] = SQLHelper.MakeInParam("@Express_Company_Name", SqlDbType.VarChar, expressCompanyName);
                parms[2] = SQLHelper.MakeInParam("@TrackingNo", SqlDbType.VarChar, trackingNo);
                parms[3] = SQLHelper.MakeInParam("@RID", SqlDbType.Int, key);

                // Also joins the caller's transaction; false means no order row had that RID.
                int rowCnt = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_SHIPINFO, parms);
                return (rowCnt > 0);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Order.UpdateShipInfo(...):" + e.Message);
            }
        }
        #endregion

        #region Exists
        /// <summary>
        /// 判断keyID是否已存储设备里。
        /// </summary>
        /// <param name="rID">订单列rID。</param>
        /// <returns>一个 bool 值，如果存在返回true，反之返回 false。</returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Reading the first row is enough to decide existence; its column values are
                // ignored.
                if (reader.Read())
                {
                    exists = true;
                }

                // The reader is closed before returning on the success path.
                reader.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Order.ExistsByID(...):" + e.Message);
            }
        }
        /// <summary>
        /// 判断Member_Name是否已存储设备里。
        /// </summary>
        /// <param name="member_Name">订单列Member_Name。</param>
        /// <returns>一个 bool 值，如果存在返回true，反之返回 false。</returns>
        public bool ExistsByName(string member_Name)
        {
            bool exists = false;
            try
            {
                // Member_Name is passed as a parameter, not spliced into the SQL text.
                SqlParameter[] parms =new SqlParameter[]{
                SQLHelper.MakeInParam("@Member_Name", SqlDbType.VarChar,member_Name)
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
                throw new Exception(CODE_PATH + "Order.ExistsByName(...):" + e.Message);
            }
        }
        #endregion

        #region GetEntity
        /// <summary>
        /// 获取Order实体对象。
        /// </summary>
        /// <param name="rID">订单列rID。</param>
        /// <returns>一个 Order 实体对象。</returns>
        public OrderInfo GetEntity(int rID)
        {
            // Created before the query, so an RID with no row returns this unfilled OrderInfo
            // rather than null; a null check cannot tell a missing order from a found one.
            OrderInfo entity = new OrderInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Only the first row is mapped; RID is the match key, so at most one row is
                // expected.
                if (dr.Read())
                {
                    // Convert.ToInt32, ToDecimal and ToDateTime throw on a DBNull column, which
                    // GetEntity then wraps, while the ToString calls turn DBNull into an empty
                    // string.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.Order_No = dr["Order_No"].ToString();
                    entity.MemberID = dr["MemberID"].ToString();
                    entity.Member_Name = dr["Member_Name"].ToString();
                    entity.Order_Costs = Convert.ToDecimal(dr["Order_Costs"]);
                    entity.Freight = Convert.ToDecimal(dr["Freight"]);
                    entity.PayType_Code = dr["PayType_Code"].ToString();
                    entity.PayType_Name = dr["PayType_Name"].ToString();
                    entity.Order_TransactionType = dr["Order_TransactionType"].ToString();
                    entity.Delivery_Code = dr["Delivery_Code"].ToString();
                    entity.Delivery_Name = dr["Delivery_Name"].ToString();
                    entity.Customer_Name = dr["Customer_Name"].ToString();
                    entity.Customer_Mobile = dr["Customer_Mobile"].ToString();
                    entity.Customer_Phone = dr["Customer_Phone"].ToString();

                    entity.Customer_Email = dr["Customer_Email"].ToString();
                    entity.Province_Code = dr["Province_Code"].ToString();
                    entity.Province_Name = dr["Province_Name"].ToString();
                    entity.City_Code = dr["City_Code"].ToString();
                    entity.City_Name = dr["City_Name"].ToString();
                    entity.District_Code = dr["District_Code"].ToString();
                    entity.District_Name = dr["District_Name"].ToString();
                    entity.Address = dr["Address"].ToString();
                    entity.Order_Status = dr["Order_Status"].ToString();
                    entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);

                    entity.Express_Company_Code=dr["Express_Company_Code"].ToString ();
                    entity.Express_Company_Name=dr["Express_Company_Name"].ToString ();
                    entity.TrackingNo=dr["TrackingNo"].ToString ();
                }
                // Closed before returning, whether or not a row was found.
                dr.Close();
                return entity;
            }
            catch(Exception e)
            {
                throw new Exception(CODE_PATH + "Order.GetEntity(...):" + e.Message);
            }

        }
        #endregion

        #region GetDataList
        /// <summary>
        /// 获取Order结果集。
        /// </summary>
        /// <param name="orderBy">排序字符串。</param>
        /// <param name="sqlFilter">SQL过虑参数语。</param>
        /// <returns>一个 DataTable 结果集。</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is turned into an empty string so that ToUpper and the checks below
            // can run.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string testSqlFilter = sqlFilter.ToUpper().Trim();
            // The filter must be a bare condition because WHERE 1=1 AND is added below; " where
            // Order_Status='1'" is rejected after trimming and uppercasing. These throws sit
            // outside the try block, so they are not wrapped with CODE_PATH.
            if (testSqlFilter.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (testSqlFilter.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            string SqlLine = SQL_GETLIST;
            // The filter "Order_Status='1'" with orderBy "RID DESC" gives ...GiftShop_Orders WHERE
            // 1=1 AND Order_Status='1' ORDER BY RID DESC. Both strings are spliced in as given, so
            // they must already be valid T-SQL fragments over this table's columns.
            if (!string.IsNullOrEmpty(sqlFilter)) SqlLine += " WHERE 1=1 AND " + sqlFilter;
            if (!string.IsNullOrEmpty(orderBy)) SqlLine += " ORDER BY " + orderBy;

            try
            {
                // The text carries no parameters; everything is already in SqlLine.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SqlLine);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Order.GetDataList(...):" + e.Message);
            }
        }
        #endregion


        #region GetPageDataList
        /// <summary>
        /// 获取Order分页结果集。
        /// </summary>
        /// <param name="currPage">当前页。</param>
        /// <param name="pageSize">每页记录数。</param>
        /// <param name="orderBy">排序字符串。</param>
        /// <param name="sqlFilter">SQL过虑参数语。</param>
        /// <returns>一个 DataTable 结果集。</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // The same null handling and leading-keyword checks as the unpaged overload, also
            // outside the try block.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string testSqlFilter = sqlFilter.ToUpper().Trim();
            if (testSqlFilter.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (testSqlFilter.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            // The filter goes to the procedure as given, without the WHERE prefix the other list
            // methods add. @PageIndex receives currPage unchanged, so whether pages count from 0
            // or 1 is decided by the procedure.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "GiftShop_Orders"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {
                // Uses the ConnectionString member, not DBConfig.ConnectionString, and returns
                // only the first result table.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Order.GetDataList(...):" + e.Message);
            }
        }
        /// <summary>
        /// 获取Order数据列表表总数。
        /// </summary>
        /// <param name="sqlFilter">SQL过虑参数语。</param>
        /// <returns>Order总数。</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the checks sit inside the try block, so a rejected filter comes back
                // wrapped with CODE_PATH, unlike in both GetDataList overloads.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string testSqlFilter = sqlFilter.ToUpper().Trim();
                if (testSqlFilter.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (testSqlFilter.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

                // No 1=1 is used here: "Order_Status='1'" gives SELECT COUNT(*) FROM
                // ...GiftShop_Orders WHERE Order_Status='1', and an empty filter leaves only a
                // trailing space.
                if (!string.IsNullOrEmpty(sqlFilter)) sqlFilter = "WHERE " + sqlFilter;
                string SqlLine = SQL_GETLIST_CNT + " " + sqlFilter;
                // The unboxing cast works because COUNT(*) returns an int; a value of any other
                // type would make the cast throw.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, SqlLine);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Order.GetDataListCnt(...):" + e.Message);
            }
        }
        #endregion


        #region 数组构造器

        /// <summary>
        /// 构建 添加/修改 参数列表(SqlParameter[]) 数组。
        /// </summary>
        /// <param name="entity">Order实体对象。</param>
        /// <returns>一个 SqlParameter 数组。</returns>
        private SqlParameter[] GetParameters(OrderInfo entity)
        {
            // Builds one parameter per column, including @RID. SQL_INSERT leaves @RID
            // unreferenced, and SQL_UPDATE uses it only in its WHERE clause and does not reference
            // the three shipping parameters.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@Order_No",SqlDbType.VarChar,entity.Order_No),
                SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
                SQLHelper.MakeInParam("@Member_Name",SqlDbType.VarChar,entity.Member_Name),
                SQLHelper.MakeInParam("@Order_Costs",SqlDbType.Decimal,entity.Order_Costs),
                SQLHelper.MakeInParam("@Freight",SqlDbType.Decimal,entity.Freight),
                SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar,entity.PayType_Code),
                SQLHelper.MakeInParam("@PayType_Name",SqlDbType.VarChar,entity.PayType_Name),
                SQLHelper.MakeInParam("@Order_TransactionType",SqlDbType.VarChar,entity.Order_TransactionType),
                SQLHelper.MakeInParam("@Delivery_Code",SqlDbType.VarChar,entity.Delivery_Code),
                SQLHelper.MakeInParam("@Delivery_Name",SqlDbType.VarChar,entity.Delivery_Name),
                SQLHelper.MakeInParam("@Customer_Name",SqlDbType.VarChar,entity.Customer_Name),
                SQLHelper.MakeInParam("@Customer_Mobile",SqlDbType.VarChar,entity.Customer_Mobile),
                SQLHelper.MakeInParam("@Customer_Phone",SqlDbType.VarChar,entity.Customer_Phone),
                SQLHelper.MakeInParam("@Customer_Email",SqlDbType.VarChar,entity.Customer_Email),
                SQLHelper.MakeInParam("@Province_Code",SqlDbType.VarChar,entity.Province_Code),
                SQLHelper.MakeInParam("@Province_Name",SqlDbType.VarChar,entity.Province_Name),
                SQLHelper.MakeInParam("@City_Code",SqlDbType.VarChar,entity.City_Code),
                SQLHelper.MakeInParam("@City_Name",SqlDbType.VarChar,entity.City_Name),
                SQLHelper.MakeInParam("@District_Code",SqlDbType.VarChar,entity.District_Code),
                SQLHelper.MakeInParam("@District_Name",SqlDbType.VarChar,entity.District_Name),
                SQLHelper.MakeInParam("@Address",SqlDbType.VarChar,entity.Address),
                SQLHelper.MakeInParam("@Order_Status",SqlDbType.VarChar,entity.Order_Status),
                SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime,entity.Create_Date),
                SQLHelper.MakeInParam("@Express_Company_Code",SqlDbType.VarChar,entity.Express_Company_Code),
                SQLHelper.MakeInParam("@Express_Company_Name",SqlDbType.VarChar,entity.Express_Company_Name),
                SQLHelper.MakeInParam("@TrackingNo",SqlDbType.VarChar,entity.TrackingNo)
            };
            return parms;
        }
        /// <summary>
        /// 构建主键参数列表(SqlParameter[]) 数组。
        /// </summary>
        /// <param name="rID">订单KeyID。</param>
        /// <returns>一个 SqlParameter 数组。</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID parameter shared by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
            };
            return parms;
        }
        #endregion
    }
}
