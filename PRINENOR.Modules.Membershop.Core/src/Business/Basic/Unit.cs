/*
 * Manages pricing-unit records by forwarding each call to a data-access Unit object created in the
 * constructor, and adds one check of its own: a unit name must not already be taken. Add and
 * Update return false with a message in errorMsg when the name is taken; otherwise they return
 * what the data layer reports. Every public method catches any exception and throws a new
 * Exception whose message is a fixed method-path prefix followed by the original message. The
 * original exception is not attached as the inner exception. The GetList overloads run the same
 * queries as GetDataList and map the rows to UnitInfo objects.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Modules.Membershop.Core.DataAccess.Basic;

using PRINENOR.FX.Core;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// UnitDictBLL业务逻辑类
    /// </summary>
    public class Unit
    {
        /// <CodePath>Core.UnitDict.</CodePath>

        private const string CODE_PATH = "Core.UnitDict.";

        /// <summary>
        /// One data-access instance per business object, shared by every method below; the
        /// constructor sets it, so no method runs against a null reference.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.Unit UnitDictObj = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Unit()
        {
            UnitDictObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.Unit();
        }

        #region  基本方法

        /// <summary>
        /// 增加一条数据
        /// </summary>
        /// <param name="entity">计价单位</param>
        public bool Add(PRINENOR.BizComponents.SystemBasic.Entities.Models.UnitInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // Uniqueness is checked with a separate lookup before the insert. A duplicate name
                // returns here, and the insert is never attempted.
                if (ExistsByName(entity.Unit_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Unit_Name + "]的计价单位！";
                    return false;
                }

                return UnitDictObj.Insert(entity);
                
            }
            catch (Exception ex)
            {
                // Callers see only this text: the fixed prefix and the data layer's message, with
                // no inner exception.
                throw new Exception("Core.UnitDict.UnitDict.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="rID">行ID</param>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // No checks happen here. Whether a missing rID gives false or an exception is left
                // to the data layer.
                return UnitDictObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(PRINENOR.BizComponents.SystemBasic.Entities.Models.UnitInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // string.Equals is ordinal and case-sensitive, so the lookup is skipped only when
                // the name is exactly unchanged. A change of case alone still runs ExistsByName,
                // and a match then blocks the update. oldName comes from the caller, not from the
                // stored record.
                if (!string.Equals(entity.Unit_Name, oldName) && ExistsByName(entity.Unit_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Unit_Name + "]的计价单位！";
                    return false;
                }

                return UnitDictObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool ExistsByID(int rID)
        {
            try
            {
                return UnitDictObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool ExistsByName(string unit_Name)
        {
            try
            {
                return UnitDictObj.ExistsByName(unit_Name);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取计价单位实体信息
        /// </summary>
        public PRINENOR.BizComponents.SystemBasic.Entities.Models.UnitInfo GetEntity(int rID)
        {
            try
            {
                // Whatever the data layer returns for an unknown rID is passed back as is; there
                // is no null check or mapping here.
                return UnitDictObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取计价单位列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed through unchanged, so they must be in the form
                // the data layer expects.
                return UnitDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取计价单位列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is done entirely by the data layer; currPage and pageSize are not checked
                // here.
                return UnitDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取计价单位总记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return UnitDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取计价单位泛型列表
        /// </summary>
        public List<PRINENOR.BizComponents.SystemBasic.Entities.Models.UnitInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the same query as the two-argument GetDataList, then maps each row through
                // ConvertDataTableToEntityList.
                DataTable dtb = UnitDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取计价单位泛型列表
        /// </summary>
        public List<PRINENOR.BizComponents.SystemBasic.Entities.Models.UnitInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Runs the paged query, so the list holds only the rows of the requested page.
                DataTable dtb = UnitDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.UnitDict.UnitDict.GetList(...):" + ex.Message);
            }
        }

        #region  辅助方法

        /// <summary>
        /// 创建实体列表
        /// </summary>
        /// <param name="dtb">数据表</param>
        /// <returns>List 实体列表</returns>
        private List<PRINENOR.BizComponents.SystemBasic.Entities.Models.UnitInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // A table with no rows yields an empty list, not null. A null table throws at
            // dtb.Rows, and the calling GetList wraps that exception.
            List<PRINENOR.BizComponents.SystemBasic.Entities.Models.UnitInfo> estList = new List<PRINENOR.BizComponents.SystemBasic.Entities.Models.UnitInfo>();

            PRINENOR.BizComponents.SystemBasic.Entities.Models.UnitInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new PRINENOR.BizComponents.SystemBasic.Entities.Models.UnitInfo();

                DataRow row = dtb.Rows[i];

                // Each named column must exist in the table, or the DataRow indexer throws
                // ArgumentException. A DBNull value leaves the property at its default.
                if (row["RID"] != DBNull.Value)
                    entity.RID = Convert.ToInt32(row["RID"]);

                if (row["Unit_Name"] != DBNull.Value)
                    entity.Unit_Name = row["Unit_Name"].ToString();

                if (row["Input_Code"] != DBNull.Value)
                    entity.Input_Code = row["Input_Code"].ToString();

                estList.Add(entity);
            }

            return estList;
        }
        #endregion

        #endregion
    }
}
