/*
 * Manages inbound-bill category records by passing each call to one data-access object, which
 * every method in this class shares. Add and Update first check that no other record already uses
 * the category name. On a name clash they return false and put the reason in errorMsg instead of
 * writing anything. Each public method catches any exception and throws a new one whose message
 * starts with CODE_PATH and the method name. The list overloads turn the returned DataTable into
 * InClassInfo objects through ConvertDataTableToEntityList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Gift;

namespace PRINENOR.Modules.ObneVel.Core.Business.Gift
{
    /// <summary>
    /// 礼品入库单分类
    /// </summary>
    public class InClass
    {
        /// <summary>
        /// Only the message text goes into the new exception, so the original type and stack trace
        /// are lost. For example, a failure in Add reads "Core.InClass.InClass.Add(...):" followed
        /// by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.InClass.";

        /// <summary>
        /// Created once in the constructor, so methods can use it without checking for null.
        /// </summary>
        private DataAccess.Gift.InClass inClassObj = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public InClass()
        {
            inClassObj = new DataAccess.Gift.InClass();
        }

        /// <summary>
        /// 增加入库分类
        /// </summary>
        /// <param name="errorMsg"></param>
        public bool Add(InClassInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // A clash returns false with errorMsg set, and nothing is inserted. When there is
                // no clash, errorMsg stays null and the result comes from the data layer's Insert.
                if (this.ExistsByName(entity.Class_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }
                return inClassObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // This also wraps exceptions raised inside ExistsByName, whose own message already
                // carries its path. The message then shows two prefixes.
                throw new Exception(CODE_PATH + "InClass.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除入库分类
        /// </summary>
        /// <param name="errorMsg"></param>
        public bool Delete(string class_Code, out string errorMsg, params object[] args)
        {
            // Delete makes no checks of its own, so errorMsg is always null here and false can
            // only come from the data layer.
            errorMsg = null;
            try
            {
                return inClassObj.Delete(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改入库分类
        /// </summary>
        /// <param name="errorMsg"></param>
        public bool Update(InClassInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The name check runs only when the name changes, so a record keeps its own name
                // without counting as a duplicate. String inequality is ordinal and
                // case-sensitive. For example, oldName "Gift" and new name "gift" still trigger
                // the lookup, while an unchanged "Gift" skips it.
                if (entity.Class_Name != oldName && this.ExistsByName(entity.Class_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }
                return inClassObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键，判断入库单分类是否存在
        /// </summary>
        /// <param name="class_Code"></param>
        public bool ExistsByID(string class_Code)
        {
            try
            {
                return inClassObj.ExistsByID(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据名称，判断入库分类是否存在
        /// </summary>
        /// <param name="class_Name"></param>
        public bool ExistsByName(string class_Name)
        {
            try
            {
                // Add and Update call this same method before writing, so any change to how names
                // are matched changes their duplicate rules too.
                return inClassObj.ExistsByName(class_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分类编码，获取入库单分类实体类对象
        /// </summary>
        public InClassInfo GetEntity(string class_Code)
        {
            try
            {
                return inClassObj.GetEntity(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据sqlFilter条件，获取入库分类数据列表，返回DataTable
        /// </summary>
        /// <param name="sqlFilter"></param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and order strings go to the data layer unchanged.
                return inClassObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据当前页、每页条数、筛选条件和排序，获取入库分类数据表，以分页方式显示
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="sqlFilter">筛选条件</param>
        /// <param name="orderBy">排序</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is done entirely by the data layer. This class only passes currPage and
                // pageSize along.
                return inClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据筛选条件，获取入库分类数据总条数
        /// </summary>
        /// <param name="sqlFilter"></param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Passing the same filter as the paged GetDataList gives the total that matches
                // the paged rows.
                return inClassObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据筛选条件及排序，获取入库分类集合
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        public List<InClassInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // This runs the same query as GetDataList(sqlFilter, orderBy) and then maps each
                // row to an object.
                DataTable dtb = inClassObj.GetDataList(sqlCondition, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据当前页、每页条数、筛选条件和排序，获取入库分类集合
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="sqlFilter">筛选条件</param>
        /// <param name="orderBy">排序</param>
        public List<InClassInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = inClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable转换为入库分类集合对象，用于列表；
        /// </summary>
        /// <param name="dtb"></param>
        private List<InClassInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, never null.
            List<InClassInfo> list = new List<InClassInfo>();
            InClassInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new InClassInfo();
                // Reading a column by name throws if the table has no such column. Called from
                // GetList, that exception is wrapped with the GetList prefix.
                DataRow dr = dtb.Rows[i];

                // A DBNull column is skipped, so that property keeps the default of a new
                // InClassInfo. Every column is stored as a string, including the two flag columns.
                if (dr["Class_Code"] != DBNull.Value)
                {
                    entity.Class_Code = dr["Class_Code"].ToString();
                }
                if (dr["Class_Name"] != DBNull.Value)
                {
                    entity.Class_Name = dr["Class_Name"].ToString();
                }
                if (dr["Is_SysDefine"] != DBNull.Value)
                {
                    entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
                }
                if (dr["Is_Show"] != DBNull.Value)
                {
                    entity.Is_Show = dr["Is_Show"].ToString();
                }
                if (dr["Input_Code"] != DBNull.Value)
                {
                    entity.Input_Code = dr["Input_Code"].ToString();
                }

                // A new entity is built for each row, so the list never holds the same object
                // twice.
                list.Add(entity);
            }

            return list;
        }
    }
}
