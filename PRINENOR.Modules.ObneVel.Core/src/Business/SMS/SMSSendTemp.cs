/*
 * Business-layer wrapper for records of the SMS send temporary table. Each record holds a record
 * number, member ID, operator code, creation date and session ID. Writes and single-record reads
 * forward to one data-access instance made in the constructor. The GetDataList overloads return
 * that instance's DataTable as is, while the GetList overloads take the same table and map each
 * row into an SMSSendTempInfo through ConvertDataTableToEntityList. Every public method catches
 * any exception and throws a new Exception whose message starts with CODE_PATH and a method label,
 * so failures reach callers as exceptions rather than through errorMsg.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.DataAccess.SMS;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business.SMS
{
    /// <summary>
    /// 短信群发临时表[SMS_SendTemp]
    /// </summary>
    public class SMSSendTemp
    {
        /// <summary>
        /// Prefix of rethrown messages. For example, a mapping failure in GetList surfaces as
        /// "Core.SMSSendTemp.SMSSendTemp.GetList(...):" plus the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.SMSSendTemp.";

        /// <summary>
        /// One data-access object per business instance, shared by every method. It must be fully
        /// qualified because the simple name SMSSendTemp inside this class resolves to the class
        /// itself.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.SMS.SMSSendTemp sMSSendTempObj;

        #region 初始化实例

        /// <summary>
        /// 短信群发临时表[SMS_SendTemp]
        /// </summary>
        public SMSSendTemp()
        {
            sMSSendTempObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.SMS.SMSSendTemp();
        }

        #endregion

        //---------------------------------------------------------------认识的分割线--------------------------------------------------------

        #region 对象实体 添加、修改、删除

        /// <summary>
        /// 添加一个实体对象
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">自定义扩展参数</param>
        /// <returns>执行结果</returns>
        public bool Add(SMSSendTempInfo entity, out string errorMsg, params Object[] args)
        {
            // Cleared so the out parameter is assigned. No branch fills it, so a false result here
            // comes straight from Insert.
            errorMsg = null;

            try
            {
                // The entity goes to the data layer unchanged. No duplicate check runs first,
                // unlike the Add methods of the contact and category classes.
                return sMSSendTempObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一个实体对象
        /// </summary>
        /// <param name="rID">编号</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">自定义扩展参数</param>
        /// <returns>执行结果</returns>
        public bool Delete(int rID, out string errorMsg, params Object[] args)
        {
            // The bool result is whatever the data layer's delete by record number returns.
            errorMsg = null;

            try
            {
                return sMSSendTempObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一个实体对象
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">自定义扩展参数</param>
        /// <returns>执行结果</returns>
        public bool Update(SMSSendTempInfo entity, String oldName, out string errorMsg, params Object[] args)
        {
            // Assigned up front to meet the out-parameter rule. Update's bool result is returned
            // directly.
            errorMsg = null;

            try
            {
                return sMSSendTempObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.Update(...):" + ex.Message);
            }
        }

        #endregion

        //---------------------------------------------------------------认识的分割线--------------------------------------------------------

        #region 实体编号是否存在 根据实体编号获取实体对象

        /// <summary>
        /// 根据ID判断某实体对象是否存在
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>是否存在</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // The check uses only the record number, with no filter on session, member or
                // operator.
                return sMSSendTempObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据编号获取一个实体对象
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>实体对象</returns>
        public SMSSendTempInfo GetEntity(int rID)
        {
            try
            {
                // The data-access result for rID is handed back without change or extra checks.
                return sMSSendTempObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        //---------------------------------------------------------------认识的分割线--------------------------------------------------------

        #region 获取数据集合

        /// <summary>
        /// 根据查询条件获取数据列表
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(String sqlFilter, String orderBy)
        {
            try
            {
                // Gives callers the raw DataTable for direct binding. GetList makes the same
                // data-access call when typed entities are wanted.
                return sMSSendTempObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分页及查询条件获取数据列表
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, String sqlFilter, String orderBy)
        {
            try
            {
                // Paged form of the call above. Page number and page size are forwarded unchecked.
                return sMSSendTempObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件得到记录的条数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns>条数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts with the same filter text the list methods accept, so a caller can pair
                // it with the paged overload.
                return sMSSendTempObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取对象列表
        /// </summary>
        /// <param name="sqlCondition">条件sql</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>对象列表</returns>
        public List<SMSSendTempInfo> GetList(String sqlCondition, String orderBy)
        {
            try
            {
                // This is the same data-access call with the same arguments as GetDataList, so
                // both methods see the same rows: one returns them as a DataTable, the other as
                // entities.
                DataTable dataTable = sMSSendTempObj.GetDataList(sqlCondition, orderBy);
                // The mapping runs inside the try, so a missing column or a failed conversion is
                // also rethrown with the GetList label.
                return ConvertDataTableToEntityList(dataTable);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分页及查询条件获取数据列表
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>对象列表</returns>
        public List<SMSSendTempInfo> GetList(int currPage, int pageSize, String sqlFilter, String orderBy)
        {
            try
            {
                // Paged counterpart of the call above. The page is fetched first, so only that
                // page's rows are mapped.
                DataTable dataTable = sMSSendTempObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dataTable);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable对象转化为实体对象列表
        /// </summary>
        /// <param name="dtb">DataTable对象</param>
        /// <returns>实体对象列表</returns>
        private List<SMSSendTempInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, never null. A null table makes dtb.Rows throw,
            // and since every caller sits in a try, that exception reaches callers wrapped.
            List<SMSSendTempInfo> returnList = new List<SMSSendTempInfo>();
            SMSSendTempInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A fresh entity per row keeps the list items independent. A field whose column
                // holds DBNull keeps the default value of SMSSendTempInfo.
                entity = new SMSSendTempInfo();
                DataRow row = dtb.Rows[i];

                // Each column is tested against DBNull first, because Convert.ToInt32 and
                // Convert.ToDateTime throw on DBNull. For example, a row with RID 7 and a NULL
                // Create_Date yields RID = 7 with Create_Date left at its default.
                if (row["RID"] != DBNull.Value)
                    entity.RID = Convert.ToInt32(row["RID"]);

                if (row["MemberID"] != DBNull.Value)
                    entity.MemberID = row["MemberID"].ToString();

                if (row["Operator_Code"] != DBNull.Value)
                    entity.Operator_Code = row["Operator_Code"].ToString();

                // Convert.ToDateTime reads the stored value; a column whose text does not parse as
                // a date throws here.
                if (row["Create_Date"] != DBNull.Value)
                    entity.Create_Date = Convert.ToDateTime(row["Create_Date"]);

                // Every column named in this loop must exist in the table: the DataRow indexer
                // throws ArgumentException for an unknown column, even when the value would have
                // been DBNull.
                if (row["Session_ID"] != DBNull.Value)
                    entity.Session_ID = row["Session_ID"].ToString();

                returnList.Add(entity);
            }
            return returnList;
        }

        #endregion
    }
}
