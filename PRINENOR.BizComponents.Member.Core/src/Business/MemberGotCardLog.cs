/*
 * Stores and reads records of physical cards handed out to members. Every method forwards to one
 * data-access object created in the constructor. Add inserts a record within the caller's
 * transaction, Delete removes a record by RID, and GetEntity loads one record. The list methods
 * pass filter, order and paging text straight through, and the GetList overloads turn the rows
 * into MemberGotCardLogInfo objects through ConvertDataTableToEntityList. Failures come back as
 * exceptions whose messages start with CODE_PATH.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.BizComponents.Member.Core.Business
{
    /// <summary>
    /// 会员领取的实体卡记录表业务处理
    /// </summary>
    public class MemberGotCardLog
    {
        #region 变量定义

        /// <summary>
        /// Put in front of the method name in each rethrown message, so an error from here can be
        /// told apart from one raised in MemberAccountBook.
        /// </summary>
        private const string CODE_PATH = "Core.MemberGotCardLog.";
        /// <summary>
        /// The constructor creates this data-access object, and every method in the class uses it
        /// for its database work.
        /// </summary>
        private DataAccess.MemberGotCardLog memberGotCardLogObj;

        #endregion


        #region 构造函数

        public MemberGotCardLog()
        {
            this.memberGotCardLogObj = new DataAccess.MemberGotCardLog();
        }

        #endregion


        #region 外部方法列表（新增、修改、删除）

        /// <summary>
        /// 添加会员领取的实体卡记录表
        /// </summary>
        /// <param name="entity">会员领取的实体卡记录表对象</param>
        /// <param name="trans">事务对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">扩展参数</param>
        /// <returns>成功或失败</returns>
        public bool Add(MemberGotCardLogInfo entity, SqlTransaction trans
            , out string errorMsg, params object[] args)
        {
            // As an out parameter, errorMsg must be assigned before any exit. It stays null on
            // success, and failures are reported by throwing rather than by filling it.
            errorMsg = null;
            try
            {
                // The result of Insert is returned as is, so a false from the data layer reaches
                // the caller without an exception. MemberAccountBook.Add instead throws in that
                // case.
                return this.memberGotCardLogObj.Insert(entity, trans);
            }
            catch (Exception ex)
            {
                // Only the inner message is carried into the new exception, so the original type
                // and stack trace are not kept.
                throw new Exception(CODE_PATH + "MemberGotCardLog.Add(...):"
                    + ex.Message);
            }
        }


        /// <summary>
        /// 删除会员领取的实体卡记录表
        /// </summary>
        /// <param name="rID">RID</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">扩展参数</param>
        /// <returns>成功或失败</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Set before the call for the same reason as in Add: the out parameter must be
            // assigned on every path.
            errorMsg = null;
            try
            {
                // Delete is called without a transaction argument, so the removal cannot join a
                // caller's transaction the way Add does.
                return this.memberGotCardLogObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.Delete(...):"
                   + ex.Message);
            }
        }

        #endregion


        #region 外部方法列表：依据RID查询会员领取的实体卡记录表

        /// <summary>
        /// 依据RID查询会员领取的实体卡记录表(给出领取的详细数据)
        /// </summary>
        /// <param name="rID">RID</param>
        /// <returns>会员领取的实体卡记录表对象</returns>
        public MemberGotCardLogInfo GetEntity(int rID)
        {
            try
            {
                // Whatever the data layer returns for an unknown RID is passed through unchanged.
                // No not-found check is made here, unlike the member lookup in
                // MemberAccountBook.Add.
                return this.memberGotCardLogObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.GetEntity(...):"
                    + ex.Message);
            }
        }

        #endregion


        #region 外部方法列表：依据条件查询会员领取的实体卡记录表列表

        /// <summary>
        /// 依据条件查询会员领取的实体卡记录表列表
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员领取的实体卡记录表列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and order text go to the data-access object unchanged.
                return this.memberGotCardLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.GetDataList(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 依据条件查询会员领取的实体卡记录表列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员领取的实体卡记录表列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // How page numbers and page size are applied is decided by the data-access object.
                return this.memberGotCardLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.GetDataList(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 依据条件查询会员领取的实体卡记录表列表,限制记录总数
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <returns>会员领取的实体卡记录表记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes the same filter text as GetDataList, so the count can be paired with the
                // paged overload to work out page totals.
                return this.memberGotCardLogObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.GetDataListCnt(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 依据条件查询会员领取的实体卡记录表列表
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员领取的实体卡记录表列表</returns>
        public List<PRINENOR.BizComponents.Member.Entities.Models.MemberGotCardLogInfo> GetList(
            string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = this.memberGotCardLogObj.GetDataList(sqlFilter, orderBy);
                // Runs the same query as the DataTable overload, then maps the rows, so both forms
                // return the same records.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.GetList(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 依据条件查询会员领取的实体卡记录表列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员领取的实体卡记录表列表</returns>
        public List<PRINENOR.BizComponents.Member.Entities.Models.MemberGotCardLogInfo> GetList(
            int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = this.memberGotCardLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Paged form of GetList. Paging is done by the data layer before the rows are
                // mapped.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.GetList(...):"
                    + ex.Message);
            }
        }

     

        /// <summary>
        /// 转换DataTable到实体列表
        /// </summary>
        /// <param name="dtb">内存数据表对象</param>
        /// <returns>实体列表</returns>
        private List<PRINENOR.BizComponents.Member.Entities.Models.MemberGotCardLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, not null. The eleven column names read below
            // must all exist in the result, or the DataRow indexer throws.
            List<PRINENOR.BizComponents.Member.Entities.Models.MemberGotCardLogInfo> list = new List<PRINENOR.BizComponents.Member.Entities.Models.MemberGotCardLogInfo>();
            PRINENOR.BizComponents.Member.Entities.Models.MemberGotCardLogInfo info = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                info = new PRINENOR.BizComponents.Member.Entities.Models.MemberGotCardLogInfo();
                DataRow dtr = dtb.Rows[i];

                // A DBNull column leaves the property at the entity's default value, so a database
                // null cannot be told apart from an unset field.
                if (dtr["RID"] != DBNull.Value)
                {
                    info.RID = Convert.ToInt32(dtr["RID"]);
                }
                if (dtr["MemberID"] != DBNull.Value)
                {
                    info.MemberID = dtr["MemberID"].ToString();
                }
                if (dtr["Name"] != DBNull.Value)
                {
                    info.Name = dtr["Name"].ToString();
                }
                if (dtr["Sex"] != DBNull.Value)
                {
                    // Sex is copied with ToString, so a numeric code stored in the column arrives
                    // as its digits in a string.
                    info.Sex = dtr["Sex"].ToString();
                }
                if (dtr["MobileNo"] != DBNull.Value)
                {
                    info.MobileNo = dtr["MobileNo"].ToString();
                }
                if (dtr["CardNo"] != DBNull.Value)
                {
                    info.CardNo = dtr["CardNo"].ToString();
                }
                if (dtr["Got_Date"] != DBNull.Value)
                {
                    // Convert.ToDateTime throws if the column holds a value it cannot convert, and
                    // the calling GetList rewraps that exception.
                    info.Got_Date = Convert.ToDateTime(dtr["Got_Date"]);
                }
                if (dtr["Operator_Code"] != DBNull.Value)
                {
                    info.Operator_Code = dtr["Operator_Code"].ToString();
                }
                if (dtr["Operator_Name"] != DBNull.Value)
                {
                    info.Operator_Name = dtr["Operator_Name"].ToString();
                }
                if (dtr["Shop_Code"] != DBNull.Value)
                {
                    info.Shop_Code = dtr["Shop_Code"].ToString();
                }
                if (dtr["Shop_Name"] != DBNull.Value)
                {
                    info.Shop_Name = dtr["Shop_Name"].ToString();
                }

                // A new entity is created for each row, so no two list entries share an object.
                list.Add(info);
            }
            return list;
        }
        #endregion
    }
}
