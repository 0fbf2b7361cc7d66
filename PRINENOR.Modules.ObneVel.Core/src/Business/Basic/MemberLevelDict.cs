/*
 * Business layer for the member level dictionary. Each public method delegates to a data access
 * object created in the constructor, and adds checks before writes. Add and Update reject a level
 * whose name is already in use, write the row, and only then call SetDefault when the entity is
 * flagged as default. Delete first counts members that still carry the level code and refuses
 * while any exist. Reads return raw DataTables or entity lists built by
 * ConvertDataTableToEntityList, and every method rethrows failures as a plain Exception whose
 * message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;

namespace PRINENOR.Modules.ObneVel.Core.Business.Basic
{
    /// <summary>
    /// 会员级别字典业务类
    /// </summary>
    public class MemberLevelDict
    {
        #region 变量声明...

        /// <summary>
        /// Prefix for rethrown error messages. Combined with the method tag, a failure in Add reads
        /// 'Core.MemberLevelDict.MemberLevelDict.Add(...):' followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.MemberLevelDict.";

        /// <summary>
        /// Data access object that performs every query and write for this class. It is created
        /// once per business instance and shared by all its methods.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.MemberLevelDict memberLevelDictObj;

        #endregion

        #region 类初始化...

        public MemberLevelDict()
        {
            memberLevelDictObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.MemberLevelDict();
        }

        #endregion

        #region 对象操作...

        #region 添加...

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误提示语</param>
        /// <param name="args">参数列表（如果需要的话）</param>
        /// <returns>是否成功</returns>
        public bool Add(MemberLevelDictInfo entity, out string errorMsg, params Object[] args)
        {
            // errorMsg stays null on success and when an exception is thrown. It is set only when
            // a business rule rejects the request and false is returned.
            errorMsg = null;

            try
            {
                #region 是否名称不存在

                // A duplicate name is reported through errorMsg with a false return rather than an
                // exception, so callers can show the message directly.
                if (ExistsByName(entity.Level_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Level_Name + "]的级别！";
                    return false;
                }

                #endregion

                // A false return from Insert is turned into an exception so the caller sees a
                // single failure path; the catch below adds the method prefix to it.
                if (!memberLevelDictObj.Insert(entity)) { throw new Exception("添加失败！"); }

                // ToString("d") gives the enum's underlying numeric value as a decimal string,
                // which is the form Is_Default holds on the entity. SetDefault runs only after the
                // insert has succeeded, and its boolean result does not change what Add returns.
                if (entity.Is_Default == MemberLevel.IsDefault.Yes.ToString("d"))
                {
                    memberLevelDictObj.SetDefault(entity.Level_Code);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Only ex.Message is carried over, so the new exception has no inner exception and
                // the original exception type is not preserved.
                throw new Exception(CODE_PATH + "MemberLevelDict.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region 删除...

        /// <summary>
        /// 根据Level_Code删除
        /// </summary>
        /// <param name="level_Code">级别代码</param>
        /// <param name="errorMsg">错误提示语</param>
        /// <param name="args">参数列表（如果需要的话）</param>
        /// <returns>是否成功</returns>
        public bool Delete(string level_Code, out string errorMsg, params Object[] args)
        {
            errorMsg = null;

            try
            {
                #region 是否级别正在使用

                // Counts members whose Level_Code equals the given code. Single quotes are doubled
                // before the value goes into the filter, so a code such as O'K becomes 'O''K'. A
                // null code becomes an empty string for this count only, while the null itself is
                // still passed to the delete below.
                int refCnt = new PRINENOR.Modules.ObneVel.Core.Business.Member().GetMemberDataListCnt("Level_Code='" + (level_Code ?? string.Empty).Replace("'", "''") + "'");
                // Even one referencing member blocks the delete; the method returns false with a
                // message instead of throwing.
                if (refCnt > 0)
                {
                    errorMsg = "有会员属于该级别，不能删除！";
                    return false;
                }

                #endregion

                // The data layer's result is returned as is. A false here means the delete did not
                // report success, and errorMsg is left null.
                return memberLevelDictObj.Delete(level_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region 修改...

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="oldName">原姓名（名称）</param>
        /// <param name="errorMsg">错误提示语</param>
        /// <param name="args">参数列表（如果需要的话）</param>
        /// <returns>是否成功</returns>
        public bool Update(MemberLevelDictInfo entity, string oldName, out string errorMsg, params Object[] args)
        {
            errorMsg = null;

            try
            {
                #region 是否名称不存在

                // The uniqueness check runs only when the name changed, because an unchanged name
                // would match its own row. The comparison is ordinal and case-sensitive, so
                // changing only the letter case also triggers the lookup.
                if (entity.Level_Name != oldName)
                {
                    if (ExistsByName(entity.Level_Name))
                    {
                        errorMsg = "系统中已经存在名称为[" + entity.Level_Name + "]的级别！";
                        return false;
                    }
                }

                #endregion

                // As in Add, a false update is raised as an exception instead of being returned.
                if (!memberLevelDictObj.Update(entity)) { throw new Exception("更新失败！"); }

                // The default flag is applied only after the row is saved. When the entity is not
                // flagged as default, no default change is made here.
                if (entity.Is_Default == MemberLevel.IsDefault.Yes.ToString("d"))
                {
                    memberLevelDictObj.SetDefault(entity.Level_Code);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="key">主键</param>
        /// <param name="value">要设置的值</param>
        /// <returns>是否成功</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Key and value go straight to the data layer, with no check of the status value
                // at this level.
                return memberLevelDictObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion

        #region 判断存在...

        /// <summary>
        /// 根据是否存在
        /// </summary>
        /// <param name="level_Code">级别代码</param>
        /// <returns>是否存在</returns>
        public bool ExistsByID(string level_Code)
        {
            try
            {
                return memberLevelDictObj.ExistsByID(level_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据名称判断存在
        /// </summary>
        /// <param name="level_Name">名称</param>
        /// <returns>是否存在</returns>
        public bool ExistsByName(string level_Name)
        {
            try
            {
                // Backs the duplicate-name rule in Add and Update. What counts as a match is
                // decided in the data layer.
                return memberLevelDictObj.ExistsByName(level_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体...

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="level_Code">级别代码</param>
        /// <returns>实体对象</returns>
        public MemberLevelDictInfo GetEntity(string level_Code)
        {
            try
            {
                return memberLevelDictObj.GetEntity(level_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetEntity(...):" + ex.Message);
            }
        }

        #endregion

        #region 获取某一表达式在表中的值...

        /// <summary>
        /// 获取数据表信息列表
        /// </summary>
        /// <param name="sqlFilter">查询语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are SQL text handed to the data layer unchanged.
                return memberLevelDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据表信息列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values are passed through without range checks here.
                return memberLevelDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取列表数据数量
        /// </summary>
        /// <param name="sqlFilter">查询条件语句</param>
        /// <returns>列表数据数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberLevelDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体列表...

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="sqlCondition">条件语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>实体对象列表</returns>
        public List<MemberLevelDictInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Uses the same unpaged query as GetDataList, then turns each row into an entity.
                DataTable tb = memberLevelDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(tb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询条件语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>实体对象列表</returns>
        public List<MemberLevelDictInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable tb = memberLevelDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(tb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds one entity per row, in table order, and gives an empty list for an empty table. A
        /// DBNull column leaves that property at the entity's default. Only Level_Code, Level_Name,
        /// Level_Value and Status are copied, so other properties such as Is_Default are not filled
        /// from the table. Reading a column the table lacks raises an exception.
        /// </summary>
        private List<MemberLevelDictInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<MemberLevelDictInfo> list = new List<MemberLevelDictInfo>();
            MemberLevelDictInfo inf = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                inf = new MemberLevelDictInfo();
                DataRow row = dtb.Rows[i];

                if (row["Level_Code"] != DBNull.Value) { inf.Level_Code = row["Level_Code"].ToString(); }
                if (row["Level_Name"] != DBNull.Value) { inf.Level_Name = row["Level_Name"].ToString(); }
                // Convert.ToByte accepts only 0 to 255. A larger or negative stored value raises
                // an OverflowException, which the calling GetList wraps.
                if (row["Level_Value"] != DBNull.Value) { inf.Level_Value = Convert.ToByte(row["Level_Value"]); }
                if (row["Status"] != DBNull.Value) { inf.Status = row["Status"].ToString(); }

                list.Add(inf);
            }

            return list;
        }
        #endregion

        /// <summary>
        /// Public entry to the same SetDefault that Add and Update use, for moving the default
        /// level without rewriting the row.
        /// </summary>
        public bool SetDefault(string levelCode)
        {
            try
            {
                return memberLevelDictObj.SetDefault(levelCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.SetDefault(...):" + ex.Message);
            }
        }

        #endregion
    }
}
