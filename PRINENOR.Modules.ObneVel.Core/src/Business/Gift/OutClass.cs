/*
 * Business layer for outbound gift categories. Each public method forwards to a single data-access
 * OutClass object, which the constructor creates and all calls on the instance share. Add and
 * Update first check that the category name is not already taken. The list methods take the
 * DataTable from the data layer and map its rows into OutClassInfo objects through one private
 * converter. Every method catches any exception and throws a new Exception whose message is a
 * location prefix plus the original message. A broken rule such as a duplicate name is not thrown:
 * the method returns false and sets errorMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;
namespace PRINENOR.Modules.ObneVel.Core.Business.Gift
{
    /// <summary>
    /// 【业务处理】出库分类
    /// </summary>
    public class OutClass
    {
        /// <summary>
        /// Prefix for wrapped error messages. Each catch adds the class and method name, so a
        /// failed add reads "Core.OutClass.OutClass.Add(...):" followed by the caught message.
        /// </summary>
        const string CODE_PATH = "Core.OutClass.";

        /// <summary>
        /// Data-access object that every method of this instance goes through. It is assigned once
        /// in the constructor and never replaced.
        /// </summary>
        DataAccess.Gift.OutClass outClassObj = null;

        public OutClass()
        {
            outClassObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Gift.OutClass();
        }

        /// <summary>
        /// 新增一个项目
        /// </summary>
        /// <param name="entity">要新增的项目对象</param>
        /// <returns>操作成功返回True,否则返回False</returns>
        public bool Add(Model.Gift.OutClassInfo entity, out string errorMsg, params object[] args)
        {
            // Set first because an out parameter must be assigned on every return path. A null
            // value tells the caller that no rule was broken, whether the insert then returns true
            // or false.
            errorMsg = null;
            try
            {
                // The name check and the insert are separate calls with no transaction shown
                // around them.
                if (ExistsByName(entity.Class_Name))
                {
                    // A taken name stops the add before any insert is attempted. The reason goes
                    // back to the caller in errorMsg instead of being thrown.
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }
                else
                {
                    // Reached only when the name is free. The result is whatever the data layer's
                    // Insert reports.
                    return outClassObj.Insert(entity);
                }
            }
            catch (Exception ex)
            {
                // Wraps anything thrown by the name check or the insert, including the
                // NullReferenceException raised by reading Class_Name from a null entity.
                throw new Exception(CODE_PATH + "OutClass.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【删除】使用分类代码
        /// </summary>
        /// <param name="class_Code">分类代码</param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool Delete(string class_Code, out string errorMsg, params object[] args)
        {
            // Delete runs no rule checks, so errorMsg always stays null and false can only come
            // from the data layer's own result.
            errorMsg = null;
            try
            {
                return outClassObj.Delete(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一个项目
        /// </summary>
        /// <param name="entity">要更新的项目对象</param>
        /// <returns>操作成功返回True,否则返回False</returns>
        public bool Update(Model.Gift.OutClassInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The duplicate check runs only when the name changed, so an update that keeps its
                // name is not rejected for matching its own stored name. The != comparison is
                // ordinal and case-sensitive, so renaming "Cups" to "cups" still triggers the
                // check.
                if (entity.Class_Name != oldName)
                {
                    if (ExistsByName(entity.Class_Name))
                    {
                        errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                        return false;
                    }
                }
                // Both the unchanged-name path and the free-new-name path end here and return the
                // data layer's result.
                return outClassObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 使用分类代码判断是否存在
        /// </summary>
        /// <param name="class_Code">分类代码</param>
        /// <returns></returns>
        public bool ExistsByID(string class_Code)
        {
            try
            {
                // Looks up by category code, unlike ExistsByName, which Add and Update use for
                // their checks.
                return outClassObj.ExistsByID(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【新增、编辑时判断】使用项目名称判断，名称存在返回True，不存在返回False
        /// </summary>
        /// <param name="class_Name">项目名称</param>
        /// <returns></returns>
        public bool ExistsByName(string class_Name)
        {
            try
            {
                // Called by Add and Update for the duplicate-name check.
                return outClassObj.ExistsByName(class_Name);
            }
            catch (Exception ex)
            {
                // When this is reached from Add, Add's catch wraps the exception a second time, so
                // the message reads
                // "Core.OutClass.OutClass.Add(...):Core.OutClass.OutClass.ExistsByName(...):"
                // followed by the original text.
                throw new Exception(CODE_PATH + "OutClass.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【浏览】使用分类代码获取相关数据
        /// </summary>
        /// <param name="class_Code">分类代码</param>
        /// <returns></returns>
        public Model.Gift.OutClassInfo GetEntity(string class_Code)
        {
            try
            {
                return outClassObj.GetEntity(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【浏览】使用sqlCondition，orderBy获取DataTable
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and sort strings are passed to the data layer unchanged.
                return outClassObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【浏览】使用currPage, pageSize, sqlFilter, orderBy获取DataTable
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The page number and page size are passed on as given, with no range check at
                // this layer.
                return outClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【浏览】使用sqlFilter条件的字符串获取总记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes the same filter string as the paged GetDataList, so a caller can count the
                // total rows and then page through the same result set.
                return outClassObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【浏览】使用sqlCondition，orderBy获取返回对象列表
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Model.Gift.OutClassInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Reuses the unpaged query and converts its rows. The conversion runs inside this
                // try, so a mapping error surfaces as a GetList error.
                DataTable tbl = outClassObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(tbl);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【浏览】使用currPage, pageSize, sqlFilter, orderBy获取返回对象列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Model.Gift.OutClassInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same as the unpaged GetList but converts only the requested page of rows.
                DataTable tbl = outClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(tbl);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转换DataTable到EntityList
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<Model.Gift.OutClassInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Builds one new entity per row, in row order. An empty table yields an empty list,
            // not null. Each named column must exist in the table, because the DataRow indexer
            // throws for an unknown column name.
            List<Model.Gift.OutClassInfo> list = new List<PRINENOR.Modules.ObneVel.Core.Model.Gift.OutClassInfo>();
            Model.Gift.OutClassInfo tempEntity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                tempEntity = new PRINENOR.Modules.ObneVel.Core.Model.Gift.OutClassInfo();

                DataRow dr = dtb.Rows[i];
                // A DBNull column is skipped, which leaves the property at the default that
                // OutClassInfo gives it. The same rule applies to each column below.
                if (dr["Class_Code"] != System.DBNull.Value)
                {
                    tempEntity.Class_Code = dr["Class_Code"].ToString();
                }
                if (dr["Class_Name"] != System.DBNull.Value)
                {
                    tempEntity.Class_Name = dr["Class_Name"].ToString();
                }
                if (dr["Is_SysDefine"] != System.DBNull.Value)
                {
                    // Is_SysDefine and Is_Show keep the text form of the column value, whatever
                    // its database type.
                    tempEntity.Is_SysDefine = dr["Is_SysDefine"].ToString();
                }
                if (dr["Is_Show"] != System.DBNull.Value)
                {
                    tempEntity.Is_Show = dr["Is_Show"].ToString();
                }
                if (dr["Input_Code"] != System.DBNull.Value)
                {
                    tempEntity.Input_Code = dr["Input_Code"].ToString();
                }

                list.Add(tempEntity);
            }
            return list;
        }
    }
}
