/*
 * Reads and writes rows of the member account-book table, whose name is built from
 * DBConfig.Tb_Prefix, and adds charges to a member's balance, all through SQLHelper. Insert and
 * UpdateMemberWalletInfo run on a SqlTransaction the caller supplies, so a ledger row and the
 * matching balance change in Member_BasicInfo can be committed or rolled back together. The other
 * methods each open their own connection, from either DBConfig.ConnectionString or the inherited
 * ConnectionString. The list and count queries take a bare condition text and reject one that
 * starts with WHERE or AND. Database failures in each public method are rethrown as a new
 * Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Core.Config;

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
    /// <summary>
    /// 数据访问类:MemberAccountBook
    /// </summary>
    public class MemberAccountBook : DAOBase
    {
        /// <summary>
        /// Prefixes every wrapped error message, e.g.
        /// "DAL.MemberAccountBook.MemberAccountBook.Insert(...):" followed by the inner message;
        /// only the inner message text is carried into the new exception.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberAccountBook.";

        /// <summary>
        /// Static, so it is read once when the type is initialized, and every SQL string below
        /// embeds the prefix DBConfig held at that moment.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// 增加一条数据
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_Account_Book(MemberID,This_Amount,Pre_Amount,After_Amount,Operate_Date,Operator_Code" +
            ",Operator_Name,Shop_Code,Shop_Name,Remark)" +
            "VALUES(@MemberID,@This_Amount,@Pre_Amount,@After_Amount,@Operate_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Remark)";
        
        /// <summary>
        /// 删除一条数据
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_Account_Book WHERE RID=@RID";
       
        /// <summary>
        /// 更新一条数据
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_Account_Book SET MemberID=@MemberID,This_Amount=@This_Amount,Pre_Amount=@Pre_Amount,After_Amount=@After_Amount,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code" +
            ",Operator_Name=@Operator_Name,Shop_Code=@Shop_Code" +
            ",Shop_Name=@Shop_Name,Remark=@Remark WHERE RID=@RID";
      
        /// <summary>
        /// 查询单条数据
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_Account_Book WHERE RID=@RID";
     
        /// <summary>
        /// 根据ID值判断一条数据是否存在
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_Account_Book WHERE RID=@RID";
       
        /// <summary>
        /// 根据name值判断一条数据是否存在
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_Account_Book WHERE Operator_Name=@Operator_Name";
       
        /// <summary>
        /// 获取列表信息
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_Account_Book";
      
        /// <summary>
        /// 获取列表信息数量
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Account_Book";

        /// <summary>
        /// Name of the paging stored procedure, also prefixed; only the paged GetDataList overload
        /// calls it.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        //会员合并相关
        //会员账户归并 SQL语句
        private string SQL_UPDATE_MEMBERINFO = "UPDATE " + Tb_Prefix + "Member_BasicInfo SET Account_Balance=Account_Balance+@Charge_Amount,Last_Charge_Date=@Last_Charge_Date WHERE MemberID=@MemberID";
        
        /// <summary>
        /// Holds the parameter array most recently built by Insert, Update or
        /// UpdateMemberWalletInfo, each of which overwrites it before running its command.
        /// </summary>
        private SqlParameter[] parms = null;

        #region 增删改查

        /// <summary>
        /// 插入信息
        /// </summary>
        /// <param name="entity">实体类</param>
        public bool Insert(MemberAccountBookInfo entity, SqlTransaction trans)
        {

            // Runs on the caller's transaction, so the caller owns the connection and decides
            // whether to commit or roll back; the row persists only after a commit.
            try
            {
                // The array also carries @RID, which SQL_INSERT never references because the
                // INSERT column list leaves RID out.
                parms = GetParameters(entity);

                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);

                return (rowsAffected > 0) ? true : false;                
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.Insert(...):" + ex.Message);
            }


        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="id">编号</param>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parm = GetKeyParameter(rID);

                // Runs outside any transaction on its own connection; it returns false when no row
                // has that RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parm);

                return (rowsAffected > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.Delete(...):" + ex.Message);
            }


        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Update(MemberAccountBookInfo entity)
        {
            try
            {
                // Every column except RID is overwritten from the entity, matched on entity.RID,
                // so fields the caller left unset replace the stored values.
                parms = GetParameters(entity);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                return (rowsAffected > 0) ? true : false;
              


            }
            catch (Exception ex)
            {
                
                throw new Exception(CODE_PATH + "MemberAccountBook.Update(...):" + ex.Message);
            }


        }

        /// <summary>
        /// 判断记录是否退在(可用于查重)
        /// </summary>
        /// <param name="rID">记录ID</param>
        public bool ExistsByID(int rID)
        {
            bool rlt = false;
            try
            {
                


                SqlParameter[] parm = GetKeyParameter(rID);

                // Existence is decided only by whether the reader yields a first row; the query is
                // the same one SQL_GETENTITY uses.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parm);
                if (dr.Read())
                {
                    rlt = true;
                }
                dr.Close();

                return rlt;
          
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.ExistsByID(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 判断记录是否退在(可用于查重)
        /// </summary>
        /// <param name="operator_Name">操作员名称</param>
        public bool ExistsByName(string operator_Name)
        {
            bool rlt = false;
            try
            {
                

                // Exact match on Operator_Name; the method returns true if any ledger row, of
                // possibly many, was recorded under that name.
                SqlParameter[] parm = new SqlParameter[]
                {
          
                    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar ,operator_Name)
                };

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parm);
                if (dr.Read())
                {
                    rlt = true;
                }
                dr.Close();

                return rlt;


            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.ExistsByName(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 根据rID查询单条实体数据
        /// </summary>
        /// <param name="rID">记录ID</param>
        public MemberAccountBookInfo GetEntity(int rID)
        {
            // Created before the query, so when no row matches, an empty MemberAccountBookInfo is
            // returned rather than null, and callers must check its fields.
            MemberAccountBookInfo entity = new MemberAccountBookInfo();

            try
            {
                SqlParameter[] parm = GetKeyParameter(rID);

                // The using block disposes the reader on both return paths.
                using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parm))
                {

                    if (dr.Read())
                    {
                        entity.RID = Convert.ToInt32(dr["RID"]);
                        // String columns go through ToString, so a NULL becomes an empty string,
                        // while the decimal and date columns use Convert, which throws on a NULL
                        // and surfaces as the wrapped exception.
                        entity.MemberID =  dr["MemberID"].ToString();
                        entity.This_Amount = Convert.ToDecimal(dr["This_Amount"]);
                        entity.Pre_Amount = Convert.ToDecimal(dr["Pre_Amount"]);
                        entity.After_Amount = Convert.ToDecimal(dr["After_Amount"]);
                        entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                        entity.Operator_Code =  dr["Operator_Code"].ToString();
                        entity.Operator_Name =  dr["Operator_Name"].ToString();
                        entity.Shop_Code =  dr["Shop_Code"].ToString();
                        entity.Shop_Name =  dr["Shop_Name"].ToString();
                        entity.Remark =  dr["Remark"].ToString();
                        return entity;
                        
                    }

                }
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetEntity(...):" + ex.Message);
            }



        }

        /// <summary>
        /// 根据sqlFilter条件获取所有数据
        /// </summary>
        /// <param name="sqlFilter">查询用“WHERE”语句  如："WHERE id=1"</param>
        /// <param name="orderBy">排序条件 如"ORDERBY ID DESC"</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which adds no WHERE clause and returns every row.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;

            // The check ignores case and leading spaces, so "  where RID=1" and "And RID=1" are
            // both rejected; these throws sit outside the try and reach the caller without the
            // CODE_PATH prefix.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, sqlFilter "MemberID='M1'" and orderBy "RID DESC" give "SELECT *
                // FROM <prefix>Member_Account_Book WHERE 1=1 AND MemberID='M1' ORDER BY RID DESC";
                // both texts are placed into the SQL as written, not as parameters.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                // Only the first table of the returned dataset is used.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetDataList(...):" + ex.Message);
            }


        }
        /// <summary>
        ///根据sqlFilter条件获取分页数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="sqlFilter">查询用“WHERE”语句  如："WHERE id=1"</param>
        /// <param name="orderBy">排序条件 如"ORDERBY ID DESC"</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Unlike the non-paged overload, the filter and order are handed to the stored
            // procedure as parameter values, together with the table name and RID as the key
            // column, and the procedure does the paging.
            SqlParameter[] parm = new SqlParameter[6]
            {
                  SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Member_Account_Book"),
                  SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                  SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                  SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                  SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                  SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };

            try
            {
                // Uses the inherited ConnectionString, while the non-paged overload uses
                // DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parm).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetDataList(...):" + ex.Message);
            }
        }
   
        /// <summary>
        /// 根据sqlFilter条件获取数据数量
        /// </summary>
        /// <param name="sqlFilter">查询用“WHERE”语句  如："WHERE id=1"</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the validation sits inside the try, so a rejected WHERE or AND filter comes
                // back wrapped with the CODE_PATH prefix, unlike in GetDataList.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;

                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {

                    sqlFilter = "WHERE " + sqlFilter;
                }

                // For example, "MemberID='M1'" gives "SELECT COUNT(*) FROM
                // <prefix>Member_Account_Book WHERE MemberID='M1'", and an empty filter leaves
                // only a trailing space, so all rows are counted.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // The direct cast to int depends on COUNT(*) coming back as an int.
                int rlt = (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);

                return rlt;


            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion


        /// <summary>
        /// 取得参数
        /// </summary>
        /// <param name="entity"></param>
        private SqlParameter[] GetParameters(MemberAccountBookInfo entity)
        {
            // All eleven column parameters, including @RID, are shared by Insert and Update, so
            // each name must match a placeholder in SQL_INSERT or SQL_UPDATE.
            return new SqlParameter[]
                {
	 					
				    SQLHelper.MakeInParam("@RID",SqlDbType.Int ,entity.RID),
				    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar ,entity.MemberID),
				    SQLHelper.MakeInParam("@This_Amount",SqlDbType.Decimal ,entity.This_Amount),
				    SQLHelper.MakeInParam("@Pre_Amount",SqlDbType.Decimal ,entity.Pre_Amount),
				    SQLHelper.MakeInParam("@After_Amount",SqlDbType.Decimal ,entity.After_Amount),
				    SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime ,entity.Operate_Date),
				    SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar ,entity.Operator_Code),
				    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar ,entity.Operator_Name),
				    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar ,entity.Shop_Code),
				    SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar ,entity.Shop_Name),
				    SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar ,entity.Remark)
			    					 
                };
        }

        /// <summary>
        /// 取得Key参数
        /// </summary>
        /// <param name="rID">ID</param>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // A single @RID parameter, used by Delete, ExistsByID and GetEntity.
            return new SqlParameter[]
            {
                SQLHelper.MakeInParam("@RID",SqlDbType.Int ,rID)
            };
        }

        //会员合并相关

        //会员账户归并
        /// <summary>
        /// 更新会员账户余额、最后充值时间
        /// </summary>
        /// <returns></returns>
        public bool UpdateMemberWalletInfo(string memberID,decimal chargeAmount, DateTime lastChargDate,SqlTransaction trans)
        {

            try
            {

                // The amount is added inside the SQL to Account_Balance in Member_BasicInfo, not
                // to the ledger table; for example, a balance of 100 with chargeAmount 30 becomes
                // 130, and a negative amount lowers it.
                parms = new SqlParameter[] { 
                     SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar, memberID
                    ),
                     SQLHelper.MakeInParam("@Last_Charge_Date",SqlDbType.DateTime, lastChargDate
                    ),
                     SQLHelper.MakeInParam("@Charge_Amount",SqlDbType.Decimal, chargeAmount)
                  };

                // Runs on the caller's transaction, so it can commit together with an Insert of
                // the matching ledger row.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_MEMBERINFO, parms);
                
                // Returns false when no member has that MemberID, in which case no balance is
                // changed.
                return rowsAffected > 0 ? true : false;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.UpdateMemberWalletInfo(...):" + ex.Message);
            }

        }


    }
}
