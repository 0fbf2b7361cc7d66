/*
 * Reads and writes rows of the prefixed Charge_Payments table as ChargePaymentInfo objects through
 * PRINENOR.Utils.SQLHelper. Single-row statements are parameterized and get their parameters from
 * GetParameters or GetKeyParameter. The list and count queries splice in filter and ORDER BY text
 * written by the caller. Insert runs inside a transaction that the caller owns; Delete, Update,
 * the Exists checks, GetEntity and the unpaged list run on DBConfig.ConnectionString, while the
 * paged list and the count use the ConnectionString inherited from DAOBase. Every failure is
 * rethrown as a plain Exception whose message begins with the method path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.DataAccess;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Consume
{
    public class ChargePayment: DAOBase
    {
        private const string CODE_PATH = "DAL.ChargePayment.";        
        /// <summary>
        /// Static copy of DBConfig.Tb_Prefix, taken once when the class is first used. It hides
        /// DAOBase's Tb_Prefix property inside this class, and the SQL strings below are built from
        /// it when each instance is created.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix;
        /// <summary>
        /// Overwritten by Insert and Update with the array for the current entity; every other
        /// method builds a local array instead.
        /// </summary>
        private SqlParameter[] parms;
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Charge_Payments WHERE RID=@RID"; 
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only tests whether a first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Charge_Payments WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Charge_Payments WHERE PayType_Name=@PayType_Name"; 
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Charge_Payments WHERE RID=@RID"; 
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Charge_Payments"; 
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Charge_Payments"; 
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Charge_Payments(MasterID,PayType_Code,PayType_Name,PayAmount,Certificate_No)VALUES(@MasterID,@PayType_Code,@PayType_Name,@PayAmount,@Certificate_No)"; 
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Charge_Payments SET MasterID=@MasterID,PayType_Code=@PayType_Code,PayType_Name=@PayType_Name,PayAmount=@PayAmount,Certificate_No=@Certificate_No WHERE RID=@RID";
        /// <summary>
        /// Name of the paging stored procedure called by the paged GetDataList, built from the same
        /// prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="entity">实体</param>
        public bool Insert(PRINENOR.Modules.Membershop.Core.Models.Consume.ChargePaymentInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                // Runs on the caller's transaction, and nothing is committed here, so the caller
                // must commit or roll back after its other statements.
                int iRet = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return iRet > 0;
            }
            catch (Exception e)
            {
                // Only the inner message is kept, so the original exception type and stack trace
                // do not reach the caller.
                throw new Exception("DAL.ChargePayment.ChargePayment.Insert(...):" + e.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="rID">rID</param>
        /// <returns>是否删除成功</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parm = GetKeyParameter(rID);
                // Runs on its own, outside any transaction, and returns false when no row had this
                // RID.
                int iRet = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parm);
                return iRet > 0;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargePayment.ChargePayment.Delete(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">实体</param>
        public bool Update(PRINENOR.Modules.Membershop.Core.Models.Consume.ChargePaymentInfo entity)
        {
            try
            {
                // entity.RID picks the row to change; an RID that matches no row updates nothing
                // and yields false.
                parms = GetParameters(entity);
                int iRet = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return iRet > 0;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargePayment.ChargePayment.Update(...):" + e.Message);
            }
        }

        /// <summary>
        /// 此记录是否已经存在(外键等表)
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parm = GetKeyParameter(rID);
                SqlDataReader dr = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parm);
                // One Read is enough because any returned row proves a match, so two rows with the
                // same value still give true.
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargePayment.ChargePayment.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// 此记录是否已经存在
        /// </summary>
        /// <param name="payType_Name">payType_Name</param>
        /// <returns></returns>
        public bool ExistsByName(string payType_Name)
        {
            bool exists = false;
            try
            {
                // Matches the whole PayType_Name value under the database's comparison rules.
                SqlParameter[] parm = new SqlParameter[] 
                {
                    PRINENOR.Utils.SQLHelper.MakeInParam("@PayType_Name", SqlDbType.VarChar, payType_Name)
                };
                SqlDataReader dr = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parm);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargePayment.ChargePayment.ExistsByName(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据rID得到实体类
        /// </summary>
        /// <param name="rID">rID</param>
        /// <returns>获取得到的实体类</returns>
        public PRINENOR.Modules.Membershop.Core.Models.Consume.ChargePaymentInfo GetEntity(int rID)
        {
            // Created before the query, so a missing RID returns this unfilled object rather than
            // null; callers that must tell the two cases apart can check ExistsByID or the RID.
            PRINENOR.Modules.Membershop.Core.Models.Consume.ChargePaymentInfo item = new PRINENOR.Modules.Membershop.Core.Models.Consume.ChargePaymentInfo();
            try
            {
                SqlParameter[] parm = GetKeyParameter(rID);
                SqlDataReader dr = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parm);
                if (dr.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw InvalidCastException on a DBNull
                    // column, which surfaces as the wrapped exception; ToString turns a DBNull
                    // text column into an empty string.
                    item.RID = Convert.ToInt32(dr["RID"]);
                    item.MasterID = Convert.ToInt32(dr["MasterID"]);
                    item.PayType_Code = dr["PayType_Code"].ToString();
                    item.PayType_Name = dr["PayType_Name"].ToString();
                    item.PayAmount = Convert.ToDecimal(dr["PayAmount"]);
                    item.Certificate_No = dr["Certificate_No"].ToString();

                }
                dr.Close();
                return item;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargePayment.ChargePayment.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按条件获取记录列表
        /// </summary>
        /// <param name="sqlFilter">查询条件字符串，不带"where"关键词</param>
        /// <param name="orderBy">排序</param>
        /// <returns>记录列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Upper-casing and trimming let the checks ignore case and leading spaces; for
            // example, "  where MasterID=5" becomes "WHERE MASTERID=5" and is rejected.
            string sqlFilerUp = sqlFilter.ToUpper().Trim();
            if (sqlFilerUp.StartsWith("WHERE"))
            {
                // These checks run before the try block, so their messages reach the caller
                // without the method-path prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilerUp.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The 1=1 gives AND a condition to follow. For example, filter "MasterID=5" with
                // orderBy "RID DESC" yields SELECT * FROM Tb_Prefix+Charge_Payments WHERE 1=1  AND
                // MasterID=5 ORDER BY RID DESC; both texts are inserted as written.
                strSql = strSql + " WHERE 1=1 " + " AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql = strSql + " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargePayment.ChargePayment.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按条件获取记录列表(分页)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="sqlFilter">查询条件字符串，不带"where"关键词</param>
        /// <param name="orderBy">排序</param>
        /// <returns>记录列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilerUp = sqlFilter.ToUpper().Trim();
            if (sqlFilerUp.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilerUp.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            #region 使用存储过程分页

            // The procedure receives the filter without WHERE, RID as the key column, and currPage
            // and pageSize unchanged.
            SqlParameter[] parametersPager = new SqlParameter[]{ 
                PRINENOR.Utils.SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, Tb_Prefix + "Charge_Payments"), //表名 
                PRINENOR.Utils.SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter),//查询条件 
                PRINENOR.Utils.SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,"RID"), //主键
                PRINENOR.Utils.SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar,orderBy),//排序
                PRINENOR.Utils.SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int,currPage),//当前页码
                PRINENOR.Utils.SQLHelper.MakeInParam("@PageSize", SqlDbType.Int,pageSize)//分页大小
            };

            try
            {
                // Uses the instance ConnectionString and returns the first result set.
                DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(base.ConnectionString, System.Data.CommandType.StoredProcedure, PRO_GETLIST, parametersPager);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargePayment.ChargePayment.GetDataList(...):" + e.Message);
            }

            #endregion
        }

        /// <summary>
        /// 获取某一查询条件的总记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {

                // Here the checks sit inside the try block, so a rejected filter comes back
                // wrapped with the GetDataListCnt prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilerUp = sqlFilter.ToUpper().Trim();
                if (sqlFilerUp.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilerUp.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // No 1=1 here, so the filter follows WHERE directly; for example, "MasterID=5"
                    // gives SELECT COUNT(*) FROM Tb_Prefix+Charge_Payments WHERE MasterID=5, and
                    // an empty filter counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                String strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) arrives as a boxed int, which the cast unboxes directly.
                return (int)PRINENOR.Utils.SQLHelper.ExecuteScalar(ConnectionString, System.Data.CommandType.Text, strSql);
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargePayment.ChargePayment.GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 得到预编译参数
        /// </summary>
        /// <param name="entity">实体类</param>
        private SqlParameter[] GetParameters(PRINENOR.Modules.Membershop.Core.Models.Consume.ChargePaymentInfo entity)
        {
            // A single array feeds both SQL_INSERT and SQL_UPDATE, so a column added to either
            // statement needs a matching entry here.
            return new SqlParameter[] 
            {
                PRINENOR.Utils.SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
                PRINENOR.Utils.SQLHelper.MakeInParam("@MasterID", SqlDbType.Int, entity.MasterID),
                PRINENOR.Utils.SQLHelper.MakeInParam("@PayType_Code", SqlDbType.VarChar, entity.PayType_Code),
                PRINENOR.Utils.SQLHelper.MakeInParam("@PayType_Name", SqlDbType.VarChar, entity.PayType_Name),
                PRINENOR.Utils.SQLHelper.MakeInParam("@PayAmount", SqlDbType.Decimal, entity.PayAmount),
                PRINENOR.Utils.SQLHelper.MakeInParam("@Certificate_No", SqlDbType.VarChar, entity.Certificate_No)
            };
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Shared by Delete, ExistsByID and GetEntity, whose statements all filter on @RID.
            return new SqlParameter[] 
            {
                PRINENOR.Utils.SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
            };
        }
    }
}
