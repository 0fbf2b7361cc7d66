/*
 * Business-layer wrapper around the commission-log data-access object. Each public method passes
 * its arguments to one call on a single data-access instance, which the constructor creates, and
 * returns that call's result unchanged. Any exception from the data layer is caught and rethrown
 * as a plain Exception whose message is CODE_PATH, a method label and the original message, so
 * callers always get one exception type with a location prefix. The list methods turn DataTable
 * results into MemberCommissionLogInfo lists by running each row through the data layer's own row
 * converter. Only Add, GetEntityByReceiptNo and the three-argument GetDataList take a
 * SqlTransaction.
 */
namespace PRINENOR.Modules.Membershop.Core.Business
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using PRINENOR.Modules.Membershop.Core.DataAccess;
    using PRINENOR.Modules.Membershop.Core.Models;
    using MemberCommissionLogDA = PRINENOR.Modules.Membershop.Core.DataAccess.MemberCommissionLog;

    /// <summary>
    /// 会员佣金日志
    /// </summary>
    public class MemberCommissionLog
    {
        #region 初始化 memberCommissionLogDA 类
        /// <summary>
        ///区分处理错误类型
        /// </summary>
        private const string CODE_PATH = "Core.MemberCommissionLog.";

        /// <summary>
        /// MemberCommissionLogDA 对象
        /// </summary>
        private MemberCommissionLogDA memberCommissionLogObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberCommissionLog()
        {
            // Each instance owns its own data-access object, created once here and used by every
            // method. Nothing else assigns the field.
            memberCommissionLogObj = new MemberCommissionLogDA();
        }
        #endregion

        #region 其它方法

        /// <summary>
        /// 新建会员佣金日志信息
        /// </summary>
        /// <param name="entity">需插入的实体</param>
        /// <param name="trans">SQL事务</param>
        /// <param name="errorMsg">返回的操作信息</param>
        /// <param name="args">扩展参数</param>
        public bool Add(MemberCommissionLogInfo entity, SqlTransaction trans, out string errorMsg, params object[] args)
        {
            // errorMsg is always set to null. Failures surface as exceptions, and a false result
            // comes straight from Insert.
            errorMsg = null;
            try
            {
                // trans is handed to Insert unchanged. This class never commits or rolls it back,
                // so the caller stays responsible for finishing it.
                return memberCommissionLogObj.Insert(entity, trans);
            }
            catch (Exception ex)
            {
                // The new exception keeps only the text of ex, not its type, so callers cannot
                // catch specific data-layer exception types through this method.
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员佣金日志信息
        /// </summary>
        /// <param name="entity">需修改的信息</param>
        /// <param name="errorMsg">返回的操作信息</param>
        /// <param name="args">扩展参数</param>
        public bool Update(MemberCommissionLogInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Unlike Add, no transaction is passed here, so this update cannot be grouped with
                // other work under a caller's SqlTransaction through this method.
                return memberCommissionLogObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取单个记录
        /// </summary>
        /// <param name="transactionType">交易单据类型</param>
        /// <param name="transactionReceiptNo">交易单据号</param>
        /// <param name="trans">SQL事务</param>
        public MemberCommissionLogInfo GetEntityByReceiptNo(string transactionType, string transactionReceiptNo, SqlTransaction trans)
        {
            try
            {
                // The record is found by the pair transactionType and transactionReceiptNo.
                // Whatever the data layer returns, including null if it returns null, is passed
                // back as is.
                return memberCommissionLogObj.GetEntityByReceiptNo(transactionType, transactionReceiptNo, trans);
            }
            catch (Exception ex)
            {
                // The label here is GetEntity(...), not the method's own name, so failures show up
                // as "Core.MemberCommissionLog.GetEntity(...):" plus the original message.
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据集
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy reach the data layer exactly as given. Nothing is checked
                // or changed in this class.
                return memberCommissionLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据集
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <param name="trans">SQL事务</param>
        public DataTable GetDataList(string sqlFilter, string orderBy, SqlTransaction trans)
        {
            try
            {
                // Same query as the two-argument overload, but run with the caller's transaction
                // passed through.
                return memberCommissionLogObj.GetDataList(sqlFilter, orderBy, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 查询带分页
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">显示记录数</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are not checked here. The data layer alone decides how
                // pages are numbered and what out-of-range values return.
                return memberCommissionLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据量
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Use the same sqlFilter as the paged calls to size a pager. For example, 45
                // matches at pageSize 20 means 3 pages.
                return memberCommissionLogObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据集合
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<MemberCommissionLogInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // If the row mapping fails, the message is wrapped twice, e.g.
                // "Core.MemberCommissionLog.GetList(...):Core.MemberCommissionLog.ConvertDataTableToEntityList(...):"
                // followed by the original text.
                DataTable dtb = memberCommissionLogObj.GetDataList(sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据集合
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">显示记录数</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<MemberCommissionLogInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The paged query result is mapped row by row in the same way, so the list holds
                // at most one page of entities.
                DataTable dtb = memberCommissionLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件取符合条件的前若干条记录
        /// </summary>
        /// <param name="topNum">N大小（Top N）数</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // topNum goes through as given. This class does not check whether it is zero or
                // negative.
                return memberCommissionLogObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 将数据集转换为实体集
        /// </summary>
        /// <param name="dtb">数据集</param>
        private List<MemberCommissionLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                // The list keeps table order, so element i comes from dtb.Rows[i] and the query's
                // orderBy carries over. An empty table gives an empty list.
                List<MemberCommissionLogInfo> elist = new List<MemberCommissionLogInfo>();
                MemberCommissionLogInfo entity = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new MemberCommissionLogInfo();
                    DataRow row = dtb.Rows[i];
                    // This replaces the entity created just above, so the data layer's row
                    // converter alone sets every field.
                    entity = memberCommissionLogObj.ConvertDataRowToEntity(row);
                    elist.Add(entity);
                }
                return elist;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }

        }


        /// <summary>
        /// 一行数据转换为实体对象
        /// </summary>
        /// <param name="row">数据行</param>
        /// <returns></returns>
        public MemberCommissionLogInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                // Public single-row form of the conversion used by the list methods, so a row
                // taken from GetDataList maps the same way as GetList output.
                return memberCommissionLogObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }
        #endregion
    }
}
