/*
 * Business layer for stock-in classes: it passes calls to the InClass data-access object, adds a
 * class-name uniqueness check to Add and Update, and maps DataTable rows to InClassInfo.
 * Class_Code is the key for Delete, ExistsByID and GetEntity, while Class_Name is the value kept
 * unique. Each public method other than the constructor wraps any exception in a new Exception
 * whose message starts with "Core.InClass.InClass." and the method name, keeping only the inner
 * message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Models.Gift;

namespace PRINENOR.Modules.Membershop.Core.Business.Gift
{
    /// <summary>
    /// 入库分类核心逻辑。
    /// </summary>
    public class InClass
    {
        //代码文件根路径
        private const string CODE_PATH = "Core.InClass.";

        //对象定义
        private PRINENOR.Modules.Membershop.Core.DataAccess.Gift.InClass inClassObj;

        /// <summary>
        /// One data-access object is created per instance and shared by all its methods.
        /// </summary>
        public InClass()
        {
            inClassObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Gift.InClass();
        }

        #region System.Boolean Add()
        /// <summary>
        /// 新增入库分类信息
        /// </summary>
        public bool Add(InClassInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // A duplicate name returns false with a message, and nothing is inserted.
                // Otherwise the insert's own result is returned unchanged. The check calls this
                // class's ExistsByName, so a failure there arrives with a doubled prefix, first
                // from ExistsByName and then from Add.
                if (this.ExistsByName(entity.Class_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }
                return inClassObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region System.Boolean Delete()
        /// <summary>
        /// 删除一条入库分类信息
        /// </summary>
        /// <param name="class_Code">分类编码。</param>
        public bool Delete(string class_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Deletes by code with no checks, and errorMsg is always null.
                return inClassObj.Delete(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region System.Boolean Update()
        /// <summary>
        /// 更新一条入库分类信息
        /// </summary>
        public bool Update(InClassInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // oldName is the name before the edit. When the name is unchanged the lookup is
                // skipped, so saving other fields does not fail on the class's own row. For
                // example, with oldName "A", a new name of "A" skips the check, and a new name of
                // "B" is rejected if "B" already exists.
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
        #endregion

        #region System.Boolean Exists...()
        /// <summary>
        /// 检查是否存在指定编码的入库分类信息。
        /// </summary>
        /// <param name="class_Code">分类编码</param>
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
        /// 检查是否存在指定名称的入库分类信息。
        /// </summary>
        public bool ExistsByName(string class_Name)
        {
            try
            {
                return inClassObj.ExistsByName(class_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region InClassInfo GetEntity()
        /// <summary>
        /// 获取一个入库分类实体对象。
        /// </summary>
        /// <param name="class_Code">分类编码。</param>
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
        #endregion

        #region DataTable GetDataList...()
        /// <summary>
        /// 获取InClass记录的DataTable。
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return inClassObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取InClass记录的DataTable。
        /// </summary>
        /// <param name="currpage">当前页</param>
        /// <param name="pagesize">每页记录数</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return inClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据过滤条件获取相应的InClass记录总数
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件(注意SQL注入)</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return inClassObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region System.Collections.Generic.List<InClass> GetList()
        /// <summary>
        /// 取得入库分类列表。
        /// </summary>
        public List<InClassInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the same query as GetDataList, then maps the rows through
                // ConvertDataTableToEntityList.
                DataTable dtb = inClassObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取得入库分类列表。
        /// </summary>
        /// <param name="currpage">当前页</param>
        /// <param name="pagesize">每页记录数</param>
        public List<InClassInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The paged query is mapped the same way. The page bounds are decided by the
                // data-access GetDataList.
                DataTable dtb = inClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Copies five columns per row, in table order. A DBNull value leaves the property at its
        /// default. A column missing from the table makes the DataRow indexer throw
        /// ArgumentException, which the calling GetList wraps with its prefix.
        /// </summary>
        private List<InClassInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<InClassInfo> list = new List<InClassInfo>();
            InClassInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new InClassInfo();
                DataRow dr = dtb.Rows[i];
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
                list.Add(entity);
            }
            return list;
        }
        #endregion
    }
}
