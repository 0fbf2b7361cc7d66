/*
 * Business wrapper over the data-access MemberRelationship, keyed by member ID. Add, Delete and
 * Update run in the caller's SqlTransaction, while the existence, lookup and list methods run
 * without one. Row-to-entity mapping is left to the data-access object, which both the list
 * methods and the public ConvertDataRowToEntity use, so column handling is not repeated here. Each
 * method rethrows any exception with a message built from CODE_PATH, the method name and the
 * caught message.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Transactions;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Core.DataAccess;

namespace PRINENOR.BizComponents.Member.Core.Business
{
    public class MemberRelationship
    {
        #region internal variable

        /// <summary>
        /// The method part appended to this prefix omits the class name, giving messages like
        /// "Core.MemberRelationship.Add(...):" followed by the caught text.
        /// </summary>
        private const string CODE_PATH = "Core.MemberRelationship.";/*代码文件路径*/
        private PRINENOR.BizComponents.Member.Core.DataAccess.MemberRelationship memberRelationshipObj;
        #endregion /* internal variable */
        #region constructor
        public MemberRelationship()
        {
            memberRelationshipObj = new PRINENOR.BizComponents.Member.Core.DataAccess.MemberRelationship();
        }
        #endregion /* constructor */
        //增加
        public bool Add(MemberRelationshipInfo entity, System.Data.SqlClient.SqlTransaction trans,out string errorMsg, params object[] args)
        {
            // errorMsg is left null on every path; a failed write shows up as a false return or as
            // an exception.
            errorMsg = null;
            try
            {
                // The insert joins the caller's transaction and is not committed here.
                return memberRelationshipObj.Insert(entity, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }
        //删除
        public bool Delete(string memberID, System.Data.SqlClient.SqlTransaction trans, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Deletes by memberID rather than by a record ID, inside the caller's transaction.
                return memberRelationshipObj.Delete(memberID, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }
        //更新
        public bool Update(MemberRelationshipInfo entity, System.Data.SqlClient.SqlTransaction trans, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Update also runs in the caller's transaction and returns the data-access result
                // as is.
                return memberRelationshipObj.Update(entity, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }
        //判断指定的memberID是否存在
        public bool ExistsByID(string memberID)
        {
            try
            {
                return memberRelationshipObj.ExistsByID(memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }
        //获取指定的记录
        public MemberRelationshipInfo GetEntity(string memberID)
        {
            try
            {
                return memberRelationshipObj.GetEntity(memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        //按过滤条件得到DataTable
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and order text reach the data-access layer unchanged.
                return memberRelationshipObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        //按过滤条件及分页得到DataTable
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return memberRelationshipObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        //按过滤条件得到结果集数量
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberRelationshipObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        //根据过滤条件取实体列表
        public List<MemberRelationshipInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dt = memberRelationshipObj.GetDataList(sqlFilter, orderBy);
                // Conversion errors come back already prefixed by ConvertDataTableToEntityList and
                // are prefixed again here.
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }
        //根据过滤条件及分页去实体列表
        public List<MemberRelationshipInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dt = memberRelationshipObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将DataTable转化为实体列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<MemberRelationshipInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Any exception here, including the NullReferenceException a null table would cause,
            // is wrapped with the ConvertDataTableToEntityList prefix; through GetList the message
            // becomes
            // "Core.MemberRelationship.GetList(...):Core.MemberRelationship.ConvertDataTableToEntityList(...):"
            // plus the original text.
            try
            {
                List<MemberRelationshipInfo> list = new List<MemberRelationshipInfo>();
                MemberRelationshipInfo entity = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new MemberRelationshipInfo();

                    DataRow dr = dtb.Rows[i];
                    // Each row is mapped by the data-access converter, and that result is the
                    // object added to the list; an empty table gives an empty list.
                    entity = memberRelationshipObj.ConvertDataRowToEntity(dr);

                    list.Add(entity);
                }
                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将DataRow转化为实体
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public MemberRelationshipInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                // Public entry to the same data-access mapping the list methods use, for callers
                // that already hold a DataRow.
                return memberRelationshipObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }
    }
}
