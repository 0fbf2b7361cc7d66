/*
 * Business-layer wrapper over the data-access MemberLevelChangeLog for member level change log
 * records. Each public method forwards to one data-access object created in the constructor. On
 * any exception it throws a new Exception whose message is CODE_PATH, the class and method name,
 * and the caught message. Update adds a name check before writing, and the two GetList overloads
 * turn the data-access DataTable into entities through ConvertDataTableToEntityList. Add is the
 * only method that takes a caller's SqlTransaction; the others run without one.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Core.DataAccess;

namespace PRINENOR.BizComponents.Member.Core.Business
{
    public class MemberLevelChangeLog
    {
        #region internal variable

        /// <summary>
        /// Prefix for rethrown exception messages; with the method part appended, an Add failure
        /// reads "Core.MemberLevelChangeLog.MemberLevelChangeLog.Add(...):" followed by the caught
        /// message.
        /// </summary>
        private const string CODE_PATH = "Core.MemberLevelChangeLog.";/*代码文件路径*/
        /// <summary>
        /// One data-access instance is shared by every method of this object; it is assigned in the
        /// constructor, so no method sees it null.
        /// </summary>
        private PRINENOR.BizComponents.Member.Core.DataAccess.MemberLevelChangeLog memberLevelChangeLogObj;
        #endregion /* internal variable */
        #region constructor
        public MemberLevelChangeLog()
        {
            memberLevelChangeLogObj = new PRINENOR.BizComponents.Member.Core.DataAccess.MemberLevelChangeLog();
        }
        #endregion /* constructor */
        //增加
        public bool Add(MemberLevelChangeLogInfo entity,System.Data.SqlClient.SqlTransaction trans, out int logID, out string errorMsg, params object[] args)
        {
            // errorMsg is left null on every path; a failure shows up as the Insert result or as
            // an exception.
            errorMsg = null;
            try
            {
                // The insert runs inside the caller's transaction, and this method does not
                // commit, so commit or rollback stays with the caller; Insert fills logID.
                return memberLevelChangeLogObj.Insert(entity, trans,out logID);
            }
            catch (Exception ex)
            {
                // Only the caught message text is carried into the new exception; the original is
                // not attached as an inner exception, so its type and stack trace do not reach the
                // caller.
                throw new Exception(CODE_PATH + "MemberLevelChangeLog.Add(...):" + ex.Message);
            }
        }
        //删除
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Delete and Update take no transaction, so they run on their own, apart from any
                // transaction a caller of Add may hold.
                return memberLevelChangeLogObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelChangeLog.Delete(...):" + ex.Message);
            }
        }
        //更新
        public bool Update(MemberLevelChangeLogInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The existence check runs only when Old_Level_Name differs from oldName, so
                // saving under an unchanged name never matches its own row; with oldName "A" and
                // Old_Level_Name "B" the update is refused if ExistsByName("B") is true, while
                // with both "A" ExistsByName is not called.
                if (entity.Old_Level_Name != oldName && ExistsByName(entity.Old_Level_Name))
                {
                    // A clash is reported through errorMsg with a false return instead of an
                    // exception.
                    errorMsg = "系统中已经存在名称为[" + entity.Old_Level_Name + "]的会员级别变更日志！";
                    return false;
                }
                return memberLevelChangeLogObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelChangeLog.Update(...):" + ex.Message);
            }
        }
        //判断指定的rID是否存在
        public bool ExistsByID(int rID)
        {
            try
            {
                return memberLevelChangeLogObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelChangeLog.ExistsByID(...):" + ex.Message);
            }
        }
        //判断指定的名称old_Level_Name是否存在
        public bool ExistsByName(string old_Level_Name)
        {
            try
            {
                return memberLevelChangeLogObj.ExistsByName(old_Level_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelChangeLog.ExistsByName(...):" + ex.Message);
            }
        }


        //获取指定的记录
        public MemberLevelChangeLogInfo GetEntity(int rID)
        {
            try
            {
                return memberLevelChangeLogObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelChangeLog.GetEntity(...):" + ex.Message);
            }
        }

        //按过滤条件得到DataTable
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are handed to the data-access layer unchanged; no quoting
                // or checking happens here.
                return memberLevelChangeLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelChangeLog.GetDataList(...):" + ex.Message);
            }
        }

        //按过滤条件及分页得到DataTable
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return memberLevelChangeLogObj.GetDataList(currPage,pageSize,sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelChangeLog.GetDataList(...):" + ex.Message);
            }
        }

        //按过滤条件得到结果集数量
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberLevelChangeLogObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelChangeLog.GetDataListCnt(...):" + ex.Message);
            }
        }

        //根据过滤条件取实体列表
        public List<MemberLevelChangeLogInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Same query as GetDataList(sqlFilter, orderBy), with each row then mapped to an
                // entity; an exception from either step is wrapped with the GetList prefix.
                DataTable dt = memberLevelChangeLogObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelChangeLog.GetList(...):" + ex.Message);
            }
        }
        //根据过滤条件及分页去实体列表
        public List<MemberLevelChangeLogInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged variant: currPage and pageSize go unchanged to the data-access query, and
                // only that page is mapped.
                DataTable dt = memberLevelChangeLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelChangeLog.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将DataTable转化为实体列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<MemberLevelChangeLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Builds one entity per row in table order; an empty table yields an empty list, not
            // null.
            List<MemberLevelChangeLogInfo> list = new List<MemberLevelChangeLogInfo>();
            MemberLevelChangeLogInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new MemberLevelChangeLogInfo();

                DataRow dr = dtb.Rows[i];
                // A column is copied only when it is not DBNull, so a null column leaves the
                // property at whatever the entity's constructor set; every column named here must
                // exist in the table, because DataRow's string indexer throws for an unknown name.
                if (dr["RID"] != DBNull.Value)
                {
                    // Numeric and date columns go through Convert, so a value that cannot be
                    // converted throws here and reaches a GetList caller wrapped.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["MemberID"] != DBNull.Value)
                {
                    entity.MemberID = dr["MemberID"].ToString();
                }
                if (dr["Member_Name"] != DBNull.Value)
                {
                    entity.Member_Name = dr["Member_Name"].ToString();
                }
                if (dr["Old_Level_Name"] != DBNull.Value)
                {
                    entity.Old_Level_Name = dr["Old_Level_Name"].ToString();
                }
                if (dr["New_Level_Name"] != DBNull.Value)
                {
                    entity.New_Level_Name = dr["New_Level_Name"].ToString();
                }
                if (dr["Operator_Type"] != DBNull.Value)
                {
                    entity.Operator_Type = dr["Operator_Type"].ToString();
                }
                if (dr["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }
                if (dr["Opr_Desc"] != DBNull.Value)
                {
                    entity.Opr_Desc = dr["Opr_Desc"].ToString();
                }
                if (dr["Opr_IP"] != DBNull.Value)
                {
                    entity.Opr_IP = dr["Opr_IP"].ToString();
                }
                if (dr["Change_Date"] != DBNull.Value)
                {
                    entity.Change_Date = Convert.ToDateTime(dr["Change_Date"]);
                }
                list.Add(entity);
            }
            return list;
        }
    }
}
