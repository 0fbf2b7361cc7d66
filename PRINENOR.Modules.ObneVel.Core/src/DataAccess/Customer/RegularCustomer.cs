/*
 * Stores and queries regular customers in the prefixed RegularCustomers table, each keyed by RID
 * and also looked up by mobile number within one shop. Writes bind six values from a
 * RegularCustomerInfo through GetParameters and run on a fresh DBConfig connection. Reads map the
 * first returned row through FillEntity into a new entity that stays unfilled when nothing
 * matches. List, paging and count methods take a raw filter that must not begin with WHERE or AND.
 * Errors are rethrown as plain Exceptions prefixed with CODE_PATH and the method label.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Customer;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Customer
{
    /// <summary>
    /// Inherits ConnectionString from DAOBase, used by the paging and count queries; the other
    /// methods read DBConfig.ConnectionString directly.
    /// </summary>
    public class RegularCustomer : DAOBase
    {

        #region 构造方法及成员

        /// <summary>
        /// Error prefix: a failed delete, for example, reports
        /// "DAL.RegularCustomer.RegularCustomer.Delete(...):" followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.RegularCustomer.";

        /// <summary>
        /// Static, so it is assigned before the instance SQL strings below are built from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region SQL语句模板

        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "RegularCustomers(Shop_Code,Shop_Name,MobileNo,Customer_Name,Address)VALUES(@Shop_Code,@Shop_Name,@MobileNo,@Customer_Name,@Address)";

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "RegularCustomers WHERE RID=@RID";

        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "RegularCustomers SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,MobileNo=@MobileNo,Customer_Name=@Customer_Name,Address=@Address WHERE RID=@RID";

        /// <summary>
        /// Matches on shop code plus mobile number rather than RID and changes only name and
        /// address; every row with that pair is updated.
        /// </summary>
        private string SQL_UPDATE_BY_MBILENO = "UPDATE " + Tb_Prefix + "RegularCustomers SET Customer_Name=@Customer_Name,Address=@Address WHERE Shop_Code=@Shop_Code AND MobileNo=@MobileNo";

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "RegularCustomers WHERE RID=@RID";

        private string SQL_GETENTITY_BY_MOBILE = "SELECT * FROM " + Tb_Prefix + "RegularCustomers WHERE Shop_Code=@Shop_Code AND MobileNo=@MobileNo";

        /// <summary>
        /// Same text as SQL_GETENTITY_BY_MOBILE; ExistsByMobile uses it only to test whether a row
        /// comes back.
        /// </summary>
        private string SQL_EXISTS_BY_MOBILE = "SELECT * FROM " + Tb_Prefix + "RegularCustomers WHERE Shop_Code=@Shop_Code AND MobileNo=@MobileNo";

        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "RegularCustomers";


        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "RegularCustomers";

        /// <summary>
        /// The same prefixed paging procedure the debt list uses; the table to page is passed in as
        /// a parameter.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion

        #endregion


        /// <summary>
        /// Holds the array last built by Insert, Update or UpdateByMobileNo; methods that declare a
        /// local parms hide this field inside them.
        /// </summary>
        private SqlParameter[] parms;



        #region 公共方法


		#region 添加、删除、更新

        /// <summary>
        /// Inserts on its own connection outside any transaction; true when a row was written.
        /// </summary>
        public bool Insert(RegularCustomerInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes by key only; false when no row has that RID.
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Every column is overwritten from the entity, with entity.RID picking the row.
        /// </summary>
        public bool Update(RegularCustomerInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.Update(...):" + ex.Message);
            }
        }





        /// <summary>
        /// 根据会员手机号修改
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool UpdateByMobileNo(RegularCustomerInfo entity)
        {
            try
            {
                // Builds the full six-value set, though the statement reads only Customer_Name,
                // Address, Shop_Code and MobileNo; RID and Shop_Name are ignored.
                parms = GetParameters(entity);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_BY_MBILENO, parms);

                // True when at least one row with that shop and mobile pair changed; false when
                // none exists.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.UpdateByMobileNo(...):" + ex.Message);
            }
        }


        #endregion

		#region 查询


        /// <summary>
        /// 检查指定手机号的定点会员是否存在
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="mobileNo"></param>
        /// <returns></returns>
        public bool ExistsByMobile(string shopCode, string mobileNo)
        {
            bool exists = false;

            try
            {
                // The mobile number is tested within one shop: the same number stored under
                // another shop code does not count.
                SqlParameter[] parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
                    SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,mobileNo)
                };

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_MOBILE, parms);

                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();

                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.ExistsByMobile(...):" + ex.Message);
            }
        }

        public RegularCustomerInfo GetEntity(int rID)
        {
            // Created before the query, so a miss returns an unfilled entity rather than null.
            RegularCustomerInfo entity = new RegularCustomerInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetEntity(...):" + ex.Message);
            }
        }

        public RegularCustomerInfo GetEntityByMobile(string shopCode, string mobileNo)
        {
            RegularCustomerInfo entity = new RegularCustomerInfo();
            try
            {
                // If several rows share the shop and mobile pair, only the first returned is
                // mapped.
                SqlParameter[] parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
                    SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,mobileNo)
                };

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_MOBILE, parms);

                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetEntity(...):" + ex.Message);
            }
        }

        private void FillEntity(RegularCustomerInfo entity, SqlDataReader dr)
        {
            // RID must be non-NULL for Convert.ToInt32; the text columns go through ToString,
            // which turns NULL into an empty string.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Customer_Name = dr["Customer_Name"].ToString();
            entity.Address = dr["Address"].ToString();
            
        }

        /// <summary>
        /// 通用列表查询方法，根据条件检索定点会员列表集；
        /// 查询结果通过不分页的SQL Select实现；
        /// 基于传入的过滤条件及排序表达式获取满足条件的数据结果集；[参数sqlFilter请不要包含"WHERE"关键字，参考：sqlFilter="Item_Code = '444'"]
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {

            // Null becomes empty, which the later IsNullOrEmpty test treats as no filter.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            // Compared trimmed and upper-cased, so " where ..." is rejected too. These throws
            // precede the try block and reach callers without the prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string strGetData = SQL_GETLIST;

            // Worked case: filter "Shop_Code='S01'" and orderBy "Customer_Name" yield "SELECT *
            // FROM <prefix>RegularCustomers WHERE 1=1 AND Shop_Code='S01' ORDER BY Customer_Name".
            if (!String.IsNullOrEmpty(sqlFilter))
                strGetData += " WHERE 1=1 AND " + sqlFilter;
            if (!String.IsNullOrEmpty(orderBy))
                strGetData += " ORDER BY " + orderBy;

            try
            {

                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strGetData, parms);

                // First result table only; no match gives an empty table.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetDataList(...):" + ex.Message);
            }


        }


        /// <summary>
        /// 通用列表查询方法，根据条件检索定点会员列表集；
        /// 查询结果通过分页的存储过程实现；
        /// 基于传入的过滤条件及排序表达式获取满足条件的数据结果集；[参数sqlFilter请不要包含"WHERE"关键字，参考：sqlFilter="Item_Code = '444'"]
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {

            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter goes to the procedure without WHERE; the prefixed table name and key
            // column RID tell it what to page and by which key.
            SqlParameter[] parms = new SqlParameter[] {
                                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"RegularCustomers"),   
                                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),   
                                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),   
                                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),   
                                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),   
                                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)   
                                                        
            };

            try
            {

                // Uses the inherited ConnectionString rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetDataList(...):" + ex.Message);
            }


        }


        /// <summary>
        /// 通用列表查询方法，根据条件检索定点会员列表需包含的总记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {


            try
            {

                // Validation sits inside try here, so a rejected filter comes back wrapped with
                // the CODE_PATH prefix.
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);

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
                    // With filter "Shop_Code='S01'" the count text becomes "SELECT COUNT(*) FROM
                    // <prefix>RegularCustomers WHERE Shop_Code='S01'"; an empty filter counts
                    // every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string sqlCnt = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) yields an int, so the scalar result unboxes directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlCnt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RegularCustomer.GetDataListCnt(...):" + ex.Message);
            }


        }
        #endregion

        #endregion


        #region 私有方法


        /// <summary>
        /// Names must match the placeholders in SQL_INSERT, SQL_UPDATE and SQL_UPDATE_BY_MBILENO;
        /// one array serves all three, each statement using only the names it contains.
        /// </summary>
        private SqlParameter[] GetParameters(RegularCustomerInfo entity)
        {
            SqlParameter[] parms = {
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),    
				SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),    
				SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),    
				SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),    
				SQLHelper.MakeInParam("@Customer_Name",SqlDbType.VarChar,entity.Customer_Name),    
				SQLHelper.MakeInParam("@Address",SqlDbType.VarChar,entity.Address)    	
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

        #endregion

    }
}
