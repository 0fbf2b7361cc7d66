/*
 * Business layer for duties (职务) that sits over the data-access Duty object held in dutyObj. It
 * applies rules of its own before handing each write or query to that object: names must be unique
 * within a shop, a duty can't be deleted while employees hold it, and new duty codes are built
 * from the shop code plus a two-character suffix. Rule failures don't throw. Add, Delete and
 * Update return false and set errorMsg instead. Each method after the constructor catches any
 * exception and throws a new one whose message starts with CODE_PATH and the method name, followed
 * by the original message. List methods read a DataTable and map each row through the data layer's
 * ConvertDataRowToEntity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Modules.Membershop.Core.DataAccess.Basic;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 职务
    /// </summary>
    public class Duty
    {
        #region 属性及构造方法
        /// <summary>
        /// 当前类导致异常的路径
        /// </summary>
        private const string CODE_PATH = "Core.Duty.";

        /// <summary>
        /// 职务
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.Duty dutyObj;

        /// <summary>
        /// 构造方法
        /// </summary>
        public Duty()
        {
            // Each business object creates its own data-access instance, and every method below
            // goes through this one.
            dutyObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.Duty();
        }
        #endregion

        #region 增、删、改操作

        /// <summary>
        /// 插入一条记录
        /// </summary>
        /// <param name="entity">职务对象</param>
        /// <param name="dutyCode">生成的Code</param>
        /// <param name="errorMsg">异常消息</param>
        /// <param name="args">扩展参数</param>
        /// <returns>true/false</returns>
        public bool Add(DutyInfo entity, out string dutyCode, out string errorMsg, params Object[] args)
        {
            // Both out values start as null. A false return from the name check therefore leaves
            // dutyCode null with only errorMsg set, and a false result from Insert leaves errorMsg
            // null.
            dutyCode = null;
            errorMsg = null;
            try
            {
                // The name check is scoped by Shop_Code, which is passed along with the name. On a
                // clash no code is generated and nothing is inserted.
                if (ExistsByName(entity.Duty_Name, entity.Shop_Code))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Duty_Name + "]的职务！";
                    return false;
                }

                // The number comes from DBUtils.GetMaxValue over Duty_Code, limited to rows of
                // this shop. A null Shop_Code is filtered as an empty string, and single quotes in
                // it are doubled so the SQL literal stays closed.
                int maxValue = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Duties", "Duty_Code", "Shop_Code='" + (entity.Shop_Code ?? string.Empty).Replace("'", "''") + "'", true);
                dutyCode = maxValue.ToString();
                // A result of 1 is taken as the shop's first duty and padded to two digits. For
                // example, with Shop_Code "S01" the code becomes "S0101".
                if (dutyCode == "1")
                {
                    dutyCode = entity.Shop_Code + dutyCode.PadLeft(2, '0');
                }
                else
                {
                    // Otherwise only the last two characters of the number are kept and appended
                    // to the shop code. For example, a result of 10102 keeps "02", which gives
                    // "S0102" for shop "S01".
                    dutyCode = entity.Shop_Code + dutyCode.Remove(0, dutyCode.Length - 2);
                }
                // The code is written into the entity before Insert, so the stored row and the
                // dutyCode out value match.
                entity.Duty_Code = dutyCode;
                return dutyObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Only the message text of the caught exception goes into the new one, after the
                // prefix "Core.Duty.Add(...):".
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据标识删除记录
        /// </summary>
        /// <param name="duty_Code">职务标识</param>
        /// <param name="errorMsg">异常信息</param>
        /// <param name="args">扩展参数</param>
        /// <returns>true/false</returns>
        public bool Delete(string duty_Code, out string errorMsg, params Object[] args)
        {
            errorMsg = null;
            try
            {
                // Deletion is refused while any employee row has this Duty_Code. The count comes
                // from the Employee business object, with a null code treated as empty and single
                // quotes doubled.
                int cnt = new Employee().GetDataListCnt("Duty_Code='" + (duty_Code ?? string.Empty).Replace("'", "''") + "'");
                if (cnt > 0)
                {
                    errorMsg = "有属于该职务的员工，暂时不能删除该职务！";
                    return false;
                }
                // Reached only when the employee count is zero. The data layer's Delete result is
                // returned unchanged.
                return dutyObj.Delete(duty_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity">职务对象实体</param>
        /// <param name="oldName">原始名称</param>
        /// <param name="errorMsg">异常信息</param>
        /// <param name="args">参数</param>
        /// <returns>true/false</returns>
        public bool Update(DutyInfo entity, string oldName, out string errorMsg, params Object[] args)
        {
            errorMsg = null;
            try
            {
                //检测名称
                if (entity.Duty_Name != oldName && ExistsByName(entity.Duty_Name, entity.Shop_Code))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Duty_Name + "]的职务！";
                    return false;
                }
                // The duplicate check runs only when the name changed, so saving a duty under its
                // current name is never rejected as a clash with itself. A new name is checked
                // within the entity's shop.
                return dutyObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        #endregion

        #region 状态操作
        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="key">标识</param>
        /// <param name="value">新值</param>
        /// <returns>true/false</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // The key and new status value go straight to the data layer, which decides what
                // values are accepted.
                return dutyObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion

        #region 查询操作

        /// <summary>
        /// 检测名称是否存在
        /// </summary>
        /// <param name="duty_Name">职务名称</param>
        /// <param name="shopCode">店铺标识</param>
        /// <returns>true/false</returns>
        public bool ExistsByName(string duty_Name, string shopCode)
        {
            try
            {
                // Add and Update call this before writing, always with the entity's shop code.
                return dutyObj.ExistsByName(duty_Name, shopCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据职务标识查询
        /// </summary>
        /// <param name="duty_Code">职务标识</param>
        /// <returns>职务对象</returns>
        public DutyInfo GetEntity(string duty_Code)
        {
            try
            {
                return dutyObj.GetEntity(duty_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个DataTable值
        /// </summary>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable对象</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed on unchanged. Elsewhere this class builds such
                // fragments by quoting values and doubling their single quotes.
                return dutyObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个DataTable值(带分页功能)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable对象</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize go straight to the data layer; this method applies no
                // range checks of its own.
                return dutyObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回记录数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns>记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The count uses the same filter text as GetDataList, which lets callers pair it
                // with the paged list.
                return dutyObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个泛型列表
        /// </summary>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>泛型列表</returns>
        public List<DutyInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // GetList reads the same DataTable as GetDataList, so filtering and ordering
                // behave identically; only the result type differs.
                DataTable dtb = dutyObj.GetDataList(sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个泛型列表(带分页功能)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>泛型列表</returns>
        public List<DutyInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The paged variant maps only the rows of the requested page.
                DataTable dtb = dutyObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  取前几条数据
        /// </summary>
        /// <param name="topNum">前几条数据数</param>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable对象</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // topNum, the filter and the order are passed on unchanged, and the row limit is
                // applied by the data layer.
                return dutyObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable对象转化为实体列表
        /// </summary>
        /// <param name="dtb">DataTable对象</param>
        /// <returns>泛型列表</returns>
        private List<DutyInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                // One DutyInfo is produced per row, in table order, by the data layer's row
                // mapper. An empty table gives an empty list.
                List<DutyInfo> list = new List<DutyInfo>();
                DutyInfo entity = null;
                for (int index = 0; index < dtb.Rows.Count; index++)
                {
                    entity = new DutyInfo();
                    DataRow row = dtb.Rows[index];
                    entity = dutyObj.ConvertDataRowToEntity(row);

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
        /// 将数据行转化为实体
        /// </summary>
        /// <param name="row">数据行</param>
        /// <returns>实体对象</returns>
        public DutyInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                // Public, so a caller holding a row from GetDataList gets the same mapping that
                // GetList uses.
                return dutyObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }

        #endregion
    }
}
