/*
 * Reads and writes rows of the prefixed Payment_Interfaces table, keyed on Interface_ID, and maps
 * them to PaymentInterfaceInfo. Each row holds its factory code, a name, three URLs, a status and
 * a description. Single-row methods run fixed parameterized statements built by GetParameters and
 * GetKeyParameter, and UpdateStatus changes only the status column. The list and count methods
 * append a caller-supplied SQL fragment to fixed text, and the paged list calls a stored
 * procedure. Insert, Update and UpdateStatus store their parameter array in the instance field
 * parms, and GetDataList(sqlFilter, orderBy) later sends whatever that field holds, so the order
 * of calls on one instance affects what that method sends.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Payonline.Core.Config;
using PRINENOR.Modules.Payonline.Core.Models;

namespace PRINENOR.Modules.Payonline.Core.DataAccess
{
	/// <summary>
	/// 数据访问类:PaymentInterface
	/// </summary>
    public class PaymentInterface : DAOBase
	{
	    /// <summary>
        /// 代码路径
        /// </summary>
        private const string CODE_PATH = "DAL.PaymentInterface.";
        /// <summary>
        /// SqlParameter集合
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// The prefix is copied from DBConfig once, when the type is first used. The SQL instance
        /// fields read it when each instance is built.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.Payonline.Core.Config.DBConfig.Tb_Prefix;

        #region SQL
        
        /// <summary>
        /// 插入记录
        /// </summary>
        private string SQL_INSERT =
            @"INSERT INTO " + Tb_Prefix + "Payment_Interfaces" + @"(Factory_Code,Interface_ID,Interface_Name,Interface_ConfigPage_URL,Interface_OrderPay_URL
           ,Interface_Refund_URL,Interface_Status,Interface_Desc)
     VALUES
           (@Factory_Code,@Interface_ID,@Interface_Name,@Interface_ConfigPage_URL,@Interface_OrderPay_URL
           ,@Interface_Refund_URL,@Interface_Status,@Interface_Desc)";
        /// <summary>
        /// 删除记录
        /// </summary>
        private string SQL_DELETE =
            @"DELETE FROM " + Tb_Prefix + "Payment_Interfaces" + @" WHERE Interface_ID=@Interface_ID";
        /// <summary>
        /// 更新记录
        /// </summary>
        private string SQL_UPDATE =
            @"UPDATE " + Tb_Prefix + "Payment_Interfaces" + @" SET Factory_Code=@Factory_Code,Interface_ID=@Interface_ID
           ,Interface_Name=@Interface_Name,Interface_ConfigPage_URL=@Interface_ConfigPage_URL
           ,Interface_OrderPay_URL=@Interface_OrderPay_URL,Interface_Refund_URL=@Interface_Refund_URL
           ,Interface_Status=@Interface_Status,Interface_Desc=@Interface_Desc WHERE Interface_ID=@Interface_ID";
        /// <summary>
        /// 更新记录
        /// </summary>
        private string SQL_UPDATE_STATUS =
            @"UPDATE " + Tb_Prefix + "Payment_Interfaces" + @" SET Interface_Status=@Status WHERE Interface_ID=@Interface_ID";
        /// <summary>
        /// 获取单个实体
        /// </summary>
        private string SQL_GETENTITY =
            @"SELECT * FROM " + Tb_Prefix + "Payment_Interfaces" + @" WHERE Interface_ID=@Interface_ID";
        /// <summary>
        /// 判断是否存在相同的【ID】
        /// </summary>
        private string SQL_EXISTS_BY_ID =
            @"SELECT * FROM " + Tb_Prefix + "Payment_Interfaces" + @" WHERE Interface_ID=@Interface_ID";
        /// <summary>
        /// 根据【名称】判断是否存在
        /// </summary>
        private string SQL_EXISTS_BY_NAME =
            @"SELECT * FROM " + Tb_Prefix + "Payment_Interfaces" + @" WHERE Interface_Name=@Interface_Name";
        /// <summary>
        /// 获取实体列表
        /// </summary>
        private string SQL_GETLIST =
            @"SELECT * FROM " + Tb_Prefix + "Payment_Interfaces";

        /// <summary>
        /// 获取实体记录数
        /// </summary>
        private string SQL_GETLIST_CNT =
            @"SELECT COUNT(*) FROM " + Tb_Prefix + "Payment_Interfaces";
        /// <summary>
        /// 列表页过过程
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Insert(PaymentInterfaceInfo entity)
        {
            try
            {
                // The array goes into the instance field, not a local. It stays there after the
                // call and is what the two-argument GetDataList sends next.
                this.parms = this.GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // Returns true when at least one row was inserted.
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                // CODE_PATH already ends in the class name, so messages read
                // "DAL.PaymentInterface.PaymentInterface.Insert(...):" followed by the original
                // message. Only that message is kept, not the original exception.
                throw new Exception(CODE_PATH + "PaymentInterface.Insert(...):" + ex.Message);
            }
        }
        
         /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(string interface_ID)
        {
            try
            {
                // Delete uses a local array and leaves the parms field unchanged.
                SqlParameter[] p = this.GetKeyParameter(interface_ID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, p);
                // Returns false when no row had that Interface_ID.
                return rowsAffected > 0;
            }
            catch(Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.Delete(...):"+ex.Message);
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(PaymentInterfaceInfo entity)
        {
            try
            {
                // The WHERE clause and the SET clause both use @Interface_ID, so the ID is written
                // back unchanged. Every other column is replaced, including with empty values
                // taken from the entity.
                parms = this.GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Sets only Interface_Status, to the given value, on the row whose Interface_ID equals
        /// key. It returns false when no row has that ID.
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // The parameters are bound by name, so their order in the array does not matter.
                // The array replaces the parms field, like Insert and Update do.
                parms = new SqlParameter[]
                    {
                         PRINENOR.Utils.SQLHelper.MakeInParam("@Status", SqlDbType.VarChar,value),//状态   
                         PRINENOR.Utils.SQLHelper.MakeInParam("@Interface_ID", SqlDbType.VarChar,key),
                
                    };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.UpdateStatus(...):" + ex.Message);
            }
        }
      
        /// <summary>
        /// 是否存在相同的ID
        /// </summary>
        public bool ExistsByID(string interface_ID)
        {
            bool result = false;
            try
            {
                SqlParameter[] p = this.GetKeyParameter(interface_ID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, p);
                // Any returned row means the ID exists. The reader is closed before returning on
                // this path.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.ExistsByID(...):"+ex.Message);

            }
        }

        /// <summary>
        /// 是否存在相同的名称
        /// </summary>
        public bool ExistsByName(string interface_Name)
        {
            bool result = false;
            try
            {
                // This array is built locally because GetKeyParameter only binds @Interface_ID.
                SqlParameter[] par = new SqlParameter[]
                                         {
                                             
                                             SQLHelper.MakeInParam("@Interface_Name",SqlDbType.VarChar,interface_Name),
                    };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, par);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.ExistsByName(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 获取一个实体
        /// </summary>
        public PaymentInterfaceInfo GetEntity(string interface_ID)
        {
            // The entity is created before the query, so an unknown ID returns a new
            // PaymentInterfaceInfo with nothing read into it, not null.
            PaymentInterfaceInfo _entity = new PaymentInterfaceInfo();
            try
            {
                SqlParameter[] p = this.GetKeyParameter(interface_ID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, p);
                if (dr.Read())
                {
                    // Each column is read with ToString(), so NULL values become empty strings.
                    _entity.Factory_Code = dr["Factory_Code"].ToString();
                    _entity.Interface_ID = dr["Interface_ID"].ToString();
                    _entity.Interface_Name = dr["Interface_Name"].ToString();
                    _entity.Interface_ConfigPage_URL = dr["Interface_ConfigPage_URL"].ToString();
                    _entity.Interface_OrderPay_URL = dr["Interface_OrderPay_URL"].ToString();
                    _entity.Interface_Refund_URL = dr["Interface_Refund_URL"].ToString();
                    _entity.Interface_Status = dr["Interface_Status"].ToString();
                    _entity.Interface_Desc = dr["Interface_Desc"].ToString();
                }
                dr.Close();
                return _entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.GetEntity(...):" + ex.Message);
            }

        }
        /// <summary>
        /// 获取记录列表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            //过滤条件:sqlFilter
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The filter is checked on an upper-cased, trimmed copy. Leading WHERE or AND in any
            // letter case is rejected, and that exception reaches the caller unwrapped.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string strSQL = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, "Factory_Code='F1'" gives "SELECT * FROM pfx_Payment_Interfaces
                // WHERE 1=1 AND Factory_Code='F1'", with any ORDER BY added after it.
                strSQL += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSQL += " ORDER BY " + orderBy;
            }
            try
            {
                // This sends this.parms: the array left by the most recent Insert, Update or
                // UpdateStatus on this instance, or null if none has run. A filter may name those
                // parameters, but the fixed text does not.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text,strSQL,parms).Tables[0];
            }
            catch(Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.GetDataList(...):"+ex.Message);
            }
        }
        /// <summary>
        /// 获取记录列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示的条数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //过滤条件:sqlFilter
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The same validation runs before the paged call.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The filter is passed to the procedure exactly as given, with no WHERE prefix.
            // Interface_ID is named as the key field, and the page number and page size go through
            // unchanged.
            SqlParameter[] pars = new SqlParameter[]
		           {
			              SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix+"Payment_Interfaces"), //表名：不带"WITH(NOLOCK)"
			              SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter), //过滤条件
			              SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Interface_ID"),//关键字字段名
			              SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy), //排序条件
			              SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int,currPage), //显示第几页的数据
			              SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)//每页显示的记录数
		           };
            try
            {
                // This call uses the ConnectionString inherited from DAOBase, not
                // DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, pars).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.GetDataList(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 获取记录的条数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                //过滤条件:sqlFilter
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                // The validation is inside the try block, so a rejected filter comes back wrapped
                // with the GetDataListCnt message prefix.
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
                    // A bare "WHERE " is added here, with no 1=1. For example, "Factory_Code='F1'"
                    // gives "SELECT COUNT(*) FROM pfx_Payment_Interfaces WHERE Factory_Code='F1'".
                    // An empty filter leaves only a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns a boxed int, and the cast unboxes it. When nothing matches, the
                // result is 0.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, strSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PaymentInterface.GetDataListCnt(...):" + ex.Message);
            }
        }

        #region 参数：根据实体得到参数
        /// <summary>
        /// 根据实体得到参数
        /// </summary>
        private SqlParameter[] GetParameters(PaymentInterfaceInfo entity)
        {
			// These eight names match the placeholders in both SQL_INSERT and SQL_UPDATE, so one
			// builder serves both. If a name is renamed here and not in the SQL, SQL Server
			// rejects the statement with an undeclared-variable error.
			SqlParameter[] parms = new SqlParameter[]
					{
						PRINENOR.Utils.SQLHelper.MakeInParam("@Factory_Code", SqlDbType.VarChar,entity.Factory_Code),//创建机构代码   
			            PRINENOR.Utils.SQLHelper.MakeInParam("@Interface_ID", SqlDbType.VarChar,entity.Interface_ID),//接口标识符   
			            PRINENOR.Utils.SQLHelper.MakeInParam("@Interface_Name", SqlDbType.VarChar,entity.Interface_Name),//接口名称   
			            PRINENOR.Utils.SQLHelper.MakeInParam("@Interface_ConfigPage_URL", SqlDbType.VarChar,entity.Interface_ConfigPage_URL),//支付配置页面URL   
			            PRINENOR.Utils.SQLHelper.MakeInParam("@Interface_OrderPay_URL", SqlDbType.VarChar,entity.Interface_OrderPay_URL),//订单支付URL   
			            PRINENOR.Utils.SQLHelper.MakeInParam("@Interface_Refund_URL", SqlDbType.VarChar,entity.Interface_Refund_URL),//订单退款URL   
			            PRINENOR.Utils.SQLHelper.MakeInParam("@Interface_Status", SqlDbType.VarChar,entity.Interface_Status),//接口状态   
			            PRINENOR.Utils.SQLHelper.MakeInParam("@Interface_Desc", SqlDbType.VarChar,entity.Interface_Desc),//接口描述   
			            
					};
			return parms;
		}
        #endregion

        #region 根据主键得到参数
        /// <summary>
        /// 根据主键得到参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(string interface_ID)
        {
			// This single-parameter array is used by the statements keyed on Interface_ID: delete,
			// get and exists-by-ID.
			SqlParameter[] parms = new SqlParameter[]
					{
						PRINENOR.Utils.SQLHelper.MakeInParam("@Interface_ID",SqlDbType.VarChar,interface_ID),//  接口标识符    		             
					};
			return parms;
		}
        #endregion
    }
}
