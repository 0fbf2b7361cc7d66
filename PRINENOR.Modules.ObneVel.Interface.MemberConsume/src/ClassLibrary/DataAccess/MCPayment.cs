/*
 * Stores and reads the payment lines of a consumption notice in the table named DBConfig.Tb_Prefix
 * plus "MC_Payments". Insert maps an MCPaymentInfo through GetParameters and writes it inside the
 * caller's transaction. DeleteByBizNo clears all payments for a business number. The list queries
 * and the count take a bare filter condition and add the WHERE themselves; the paged list hands
 * its filter to a stored procedure. Database errors are rethrown with CODE_PATH and the method
 * name in front of the original message.
 */
using System;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Config;
using System.Data.SqlClient;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.DataAccess
{
    /// <summary>
    /// 接口消费通知单付款资料表
    /// </summary>
    public class MCPayment : DAOBase
    {
        #region 字段
        /// <summary>
        /// Shared instance state: Insert stores its parameter array here, and the non-paged
        /// GetDataList passes the field with its query.
        /// </summary>
        SqlParameter[] parms = null;
        /// <summary>
        /// A failed delete, for example, reports "DAL.MCPayment.MCPayment.DeleteByBizNo(...):"
        /// followed by the original message.
        /// </summary>
        const string CODE_PATH = "DAL.MCPayment.";
        /// <summary>
        /// Static and read from DBConfig once, before the instance SQL strings are concatenated.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// 插入记录
        /// </summary>
        string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "MC_Payments(BizNo,PayType_Code,PayType_Name,PayAmount,Certificate_No)"
                    + "VALUES(@BizNo,@PayType_Code,@PayType_Name,@PayAmount,@Certificate_No)";

        /// <summary>
        /// 根据业务单号删除记录SQL语句
        /// </summary>
        string SQL_DELETE_BY_BIZNO = "DELETE FROM " + Tb_Prefix + "MC_Payments WHERE BizNo=@BizNo";

        /// <summary> 
        /// 获取数据列表SQL语句
        /// </summary>
        string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "MC_Payments";

        /// <summary> 
        /// 获取数据列表数量SQL语句 
        /// </summary>
        string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "MC_Payments";

        /// <summary>
        /// 获取数据列表存储过程 
        /// </summary>
        string PRO_GETLIST = "va_Pager201301";

        #endregion

        #region 增删改操作

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        public bool Insert(MCPaymentInfo entity, SqlTransaction trans)
        {
            // The insert runs on trans, so whether the payment row persists depends on the caller
            // committing that transaction.
            try
            {
                //获取插入参数
                parms = GetParameters(entity);

                // Only BizNo, the pay type code and name, PayAmount and Certificate_No are
                // written. RID is not part of the insert.
                int iCount = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);

                // True when at least one row was inserted.
                return iCount > 0;
            }
            catch (System.Exception ex)
            {
                // The caught exception is not kept as InnerException, only its message.
                throw new Exception(CODE_PATH + "MCPayment.Insert" + "(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据业务单号删除记录
        /// </summary>
        /// <param name="bizNo">业务单号</param>
        public bool DeleteByBizNo(string bizNo)
        {
            try
            {
                // Local array that shadows the parms field.
                SqlParameter[] parms ={ SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,bizNo)};

                // Runs on DBConfig.ConnectionString, outside any transaction, and removes every
                // payment row with this BizNo.
                int iCount = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE_BY_BIZNO, parms);

                // False when no payment row matched.
                return iCount > 0;
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "MCPayment.DeleteByBizNo" + "(...):" + ex.Message);
            }
        }

        #endregion

        #region 查询操作

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">sql过滤器</param>
        /// <param name="orderBy">排序语句。当参数[orderBy]为空值时，则以默认方式排序</param>
        /// <returns>数据表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            // The test uses a trimmed, upper-case copy, so " and x=1" is refused as well.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string commandText = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))//过滤条件不为空
            {
                // For filter "PayType_Code='01'", the command becomes SELECT * FROM T_MC_Payments
                // WHERE 1=1 AND PayType_Code='01', with ORDER BY added only when orderBy is
                // non-empty.
                commandText += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))//排序不为空
            {
                commandText += " ORDER BY " + orderBy;
            }

            // Validation exceptions above come before this try and reach callers without the
            // CODE_PATH prefix.
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, commandText, parms);

                return ds.Tables[0];
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "MCPayment.GetDataList" + "(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">sql过滤器</param>
        /// <param name="orderBy">排序语句。当参数[orderBy]为空值时，则以默认方式排序</param>
        /// <returns>数据表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // After the same WHERE/AND check, the filter goes to the stored procedure unchanged,
            // together with the table name and key column RID.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            //构建参数
            SqlParameter[] parms = {
                                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"MC_Payments"),
                                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                                };

            try
            {
                // Paging by PageIndex and PageSize happens inside PRO_GETLIST. The connection is
                // the ConnectionString member inherited from DAOBase.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "MCPayment.GetDataList" + "(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表数量
        /// </summary>
        /// <param name="sqlFilter">sql过滤器</param>
        /// <returns>数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Validation is inside the try here, so a refused filter comes back with the
            // GetDataListCnt prefix.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }

                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))//过滤条件不为空
                {
                    // Only "WHERE " is prepended: "BizNo='A1'" gives SELECT COUNT(*) FROM
                    // T_MC_Payments WHERE BizNo='A1'. An empty filter counts every payment.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string commandText = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) is returned as an int, matching the unboxing cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, commandText);
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "MCPayment.GetDataListCnt" + "(...):" + ex.Message);
            }
        }

        #endregion

        #region 获取DbParameter集合

        /// <summary>
        /// 获取全部参数
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>带主键的全部参数</returns>
        SqlParameter[] GetParameters(MCPaymentInfo entity)
        {
            //实体对象转换为SQL参数。SQL参数用于非存储过程
            SqlParameter[] parms = {
                                   SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                                   SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,entity.BizNo),
                                   SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar,entity.PayType_Code),
                                   SQLHelper.MakeInParam("@PayType_Name",SqlDbType.VarChar,entity.PayType_Name),
                                   SQLHelper.MakeInParam("@PayAmount",SqlDbType.Decimal,entity.PayAmount),
                                   SQLHelper.MakeInParam("@Certificate_No",SqlDbType.VarChar,entity.Certificate_No)
                            };

            // PayAmount is sent as Decimal and the rest as VarChar, apart from @RID, which is Int.
            return parms;
        }

        /// <summary>
        /// 获取主键字段参数
        /// </summary>
        /// <param name="rID">RID</param>
        SqlParameter[] GetKeyParameter(int rID)
        {
            // Builds a one-element array for matching a payment by its RID.
            SqlParameter[] parms = { SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID) };

            return parms;
        }
        #endregion
    }

}
