/*
 * Manages stock-out categories through a single data-access OutClass object. Add and Update check
 * that Class_Name is unique through ExistsByName before writing. The other methods pass deletes,
 * lookups by class code and list queries straight to data access. Every exception is rethrown as a
 * new Exception whose message starts with CODE_PATH and the method name. GetList turns the
 * returned DataTable rows into OutClassInfo entities.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.DataAccess.Gift;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using System.Data;

namespace PRINENOR.Modules.Membershop.Core.Business.Gift
{
    /// <summary>
    /// 出库类别管理相关业务逻辑类
    /// </summary>
    public class OutClass
    {
        #region 常量
        /// <summary>
        /// 代码路径常量
        /// </summary>
        private const string CODE_PATH = "Core.OutClass.";

        #endregion

        #region 实例属性
        /// <summary>
        /// 数据实体对象
        /// </summary>
        PRINENOR.Modules.Membershop.Core.DataAccess.Gift.OutClass outClassObj;

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public OutClass()
        {
            // The single data-access object is shared by every method of this instance.
            outClassObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Gift.OutClass();
        }

        #endregion

        #region 成员函数

        /// <summary>
        /// 新增数据
        /// </summary>
        /// <param name="entity">出库类别信息实体</param>
        /// <param name="errorMsg">操作失败时返回的错误信息</param>
        /// <param name="args">重载参数</param>
        /// <returns>true:操作成功；false:操作失败</returns>
        public bool Add(OutClassInfo entity, out string errorMsg, params object[] args)
        {
            //初始化
            errorMsg = null;

            // Add always checks the name; only Update can skip the check. A duplicate returns
            // false with errorMsg set and nothing inserted.
            try
            {
                //名称不允许重复
                if (ExistsByName(entity.Class_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }
                // The result is whatever the data-access Insert returns. errorMsg stays null on
                // this path even if Insert returns false.
                return outClassObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="class_Code">出库类别编码</param>
        /// <param name="errorMsg">操作失败时返回的错误信息</param>
        /// <param name="args">重载参数</param>
        /// <returns>true:操作成功；false:操作失败</returns>
        public bool Delete(string class_Code, out string errorMsg, params object[] args)
        {
            //初始化
            errorMsg = null;

            try
            {
                // The category is identified by its class code, and the delete is passed on
                // without any checks here.
                return outClassObj.Delete(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="entity">出库类别信息实体</param>
        /// <param name="oldName">修改前的名称，为null时表示无需进行重名校验，内部程序调用时可进行此类设置</param>
        /// <param name="errorMsg">操作失败时返回的错误信息</param>
        /// <param name="args">重载参数</param>
        /// <returns>true:操作成功；false:操作失败</returns>
        public bool Update(OutClassInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            //初始化
            errorMsg = null;

            try
            {
                // The duplicate check is skipped when oldName is null or the name is unchanged.
                if (oldName != null && entity.Class_Name != oldName && ExistsByName(entity.Class_Name))
                {
                    // This branch is reached only when oldName is non-null, differs from the new
                    // Class_Name, and another record already uses that name.
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }
                // The update runs only after the duplicate-name test passes or is skipped.
                return outClassObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测数据是否已存在
        /// </summary>
        /// <param name="class_Code">记录ID（数据库中的主键）</param>
        /// <returns></returns>
        public bool ExistsByID(string class_Code)
        {
            try
            {
                // The key is the class code string, not a numeric RID.
                return outClassObj.ExistsByID(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 指定名称的数据已存在（指定数据库名称的出库类别）
        /// </summary>
        /// <param name="class_Name">记录名称（数据库中的某个字段，如用户名称）</param>
        /// <returns></returns>
        public bool ExistsByName(string class_Name)
        {
            try
            {
                // Add and Update use this name lookup for their duplicate test.
                return outClassObj.ExistsByName(class_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据实体
        /// </summary>
        /// <param name="class_Code">记录ID（数据库中的主键）</param>
        /// <returns></returns>
        public OutClassInfo GetEntity(string class_Code)
        {
            try
            {
                // The entity is looked up by its class code.
                return outClassObj.GetEntity(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件过滤数据
        /// </summary>
        /// <param name="sqlFilter">SQL条件</param>
        /// <param name="orderBy">SQL排序</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return outClassObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件过滤数据
        /// </summary>
        /// <param name="currPage">当前页码,起始页码为1</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">SQL条件，如“StrWhere”</param>
        /// <param name="orderBy">SQL排序，如“RID DESC”</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Pages start at 1, and pageSize rows are requested for currPage.
                return outClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取返回记录数
        /// </summary>
        /// <param name="sqlFilter">SQL条件，如“StrWhere”</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The record count uses the same filter format as the paged GetDataList.
                return outClassObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取实体列表
        /// </summary>
        /// <param name="sqlCondition">SQL条件</param>
        /// <param name="orderBy">SQL排序（如，“RID DESC”）</param>
        /// <returns></returns>
        public List<OutClassInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                /* 说明：
                 *    该函数多在CS示例或特殊情况中才被使用，BS应用中尽量不要用到该函数；
                 *    BS应用，多采用DataTable对象绑定到前台表格控件(GridView) 
                 */

                DataTable dt = outClassObj.GetDataList(sqlCondition, orderBy);
                // Every matching row is converted to an entity.
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件过滤数据，并返回实体对象列表
        /// </summary>
        /// <param name="currPage">当前页码,起始页码为1</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">SQL条件，如“StrWhere”</param>
        /// <param name="orderBy">SQL排序，如“RID DESC”</param>
        /// <returns></returns>
        public List<OutClassInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dt = outClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Only the requested page of rows is converted.
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据表对象装换为实体对象列表
        /// </summary>
        /// <param name="dtb">数据表对象</param>
        /// <returns></returns>
        private List<OutClassInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Each row becomes a new OutClassInfo, and an empty table gives an empty list. DBNull
            // columns keep the entity's defaults, and Is_SysDefine and Is_Show are read as
            // strings. Every named column must exist in the table.
            List<OutClassInfo> list = new List<OutClassInfo>();
            OutClassInfo info = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                info = new OutClassInfo();
                DataRow dr = dtb.Rows[i];

                #region 数据类型转换

                if (dr["Class_Code"] != System.DBNull.Value)
                {
                    info.Class_Code = dr["Class_Code"].ToString();
                }
                if (dr["Class_Name"] != System.DBNull.Value)
                {
                    info.Class_Name = dr["Class_Name"].ToString();
                }
                if (dr["Is_SysDefine"] != System.DBNull.Value)
                {
                    info.Is_SysDefine = dr["Is_SysDefine"].ToString();
                }
                if (dr["Is_Show"] != System.DBNull.Value)
                {
                    info.Is_Show = dr["Is_Show"].ToString();
                }
                if (dr["Input_Code"] != System.DBNull.Value)
                {
                    info.Input_Code = dr["Input_Code"].ToString();
                }

                #endregion

                list.Add(info);
            }

            return list;
        }
        #endregion
    }
}
