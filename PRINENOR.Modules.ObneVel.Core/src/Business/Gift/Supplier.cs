/*
 * Business rules for gift suppliers, layered over a data-access object. Adding or renaming a
 * supplier first checks that the name is unused, and a new supplier's code comes from GetNewCode
 * before it is inserted. Deleting is refused while InBill records still reference the code. Rule
 * breaches come back as false with a message in errorMsg, and database failures are rethrown with
 * a CODE_PATH prefix. The list methods map query rows into SupplierInfo entities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Transactions;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.DataAccess;

namespace PRINENOR.Modules.ObneVel.Core.Business.Gift
{
    public class Supplier
    {
        #region 变量以及构造器

        /// <summary>
        /// Prefix for rethrown error messages, for example "Core.Supplier.Supplier.Add(...):"
        /// followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.Supplier.";

        /// <summary>
        /// Shared data-access instance behind every call in this class, created once in the
        /// constructor.
        /// </summary>
        DataAccess.Gift.Supplier supplierObj;

        public Supplier()
        {
            supplierObj = new DataAccess.Gift.Supplier();
        }
        #endregion

        #region CUD操作

        /// <summary>
        /// 增加供应商
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(Model.Gift.SupplierInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg stays null on success and on exceptions. It is set only when a business
            // rule stops the insert, and then the method returns false.
            errorMsg = null;
            try
            {
                //0、判断系统中是否已经存在了名称为Supplier_Name的供应商
                if (ExistsByName(entity.Supplier_Name))
                {
                    // The duplicate-name check runs before a code is generated. A rejected add
                    // therefore never calls GetNewCode and never reaches Insert.
                    errorMsg = "系统中已经存在名称为[" + entity.Supplier_Name + "]的供应商！";
                    return false;
                }

                //1、获得供应商ID
                entity.Supplier_Code = GetNewCode();

                //2、插入供应商
                return supplierObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Failures in the name check, code generation or insert all end up here with the
                // Add tag in the message.
                throw new Exception(CODE_PATH + "Supplier.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除供应商
        /// </summary>
        /// <param name="supplier_Code"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool Delete(string supplier_Code, out string errorMsg, params object[] args)
        {
            // The supplier is deleted only when no inbound bill uses its code. Otherwise the
            // method returns false and gives the reason in errorMsg.
            errorMsg = null;
            try
            {
                //1、判断该往来单位是否已经存在业务数据
                InBill inBill = new InBill();
                // A null code is treated as an empty string, and single quotes are doubled so the
                // value fits inside the quoted SQL literal. For example, A'B becomes the filter
                // Supplier_Code='A''B'. The InBill count uses this filter.
                if (inBill.GetDataListCnt("Supplier_Code='" + (supplier_Code ?? string.Empty).Replace("'", "''") + "'") > 0)
                {
                    // Any count above zero blocks the delete, even a single matching bill.
                    errorMsg = "该往来单位已经存在业务数据，不能删除！";
                    return false;
                }

                //2、删除供应商
                return supplierObj.Delete(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新供应商信息
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="oldName">供应商原来的名称</param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool Update(Model.Gift.SupplierInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            // As with Add, errorMsg is filled only when the name rule rejects the update.
            errorMsg = null;
            try
            {
                //如果改动了Supplier_Name，那么需要重新判断是否与其它的名称有重复，因为此名称具有唯一性
                if (entity.Supplier_Name != oldName && ExistsByName(entity.Supplier_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Supplier_Name + "]的供应商！";
                    return false;
                }

                // The data-access Update decides which row to change from the entity itself. This
                // method does not compare the entity's code with anything.
                return supplierObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新供应商状态
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // The key and value pass through unchanged. This class gives no rule for which
                // values are allowed.
                return supplierObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion

        #region 存在性判断
        /// <summary>
        /// 某供应商是否已存在
        /// </summary>
        /// <param name="supplier_Code"></param>
        /// <returns></returns>
        public bool ExistsByID(string supplier_Code)
        {
            try
            {
                // Looks up by code. In contrast, ExistsByName backs the uniqueness rule used by
                // Add and Update.
                return supplierObj.ExistsByID(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断系统中是否存在某名称的供应商
        /// </summary>
        /// <param name="supplier_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string supplier_Name)
        {
            try
            {
                // Add and Update both rely on this call. Any exception from it becomes a
                // Supplier.ExistsByName message, which the caller then wraps again with its own
                // tag.
                return supplierObj.ExistsByName(supplier_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 查询操作

        /// <summary>
        /// 根据ID获取供应商（客户）信息实体
        /// </summary>
        /// <param name="supplier_Code"></param>
        /// <returns></returns>
        public Model.Gift.SupplierInfo GetEntity(string supplier_Code)
        {
            try
            {
                // This is a direct pass-through. What happens for an unknown code is decided by
                // the data-access layer.
                return supplierObj.GetEntity(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetEntity(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取供应商数据列表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public System.Data.DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and order strings are passed through without escaping or checking.
                return supplierObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分页、筛选和排序信息获取供商列表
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
                // Paged query. Pair it with GetDataListCnt using the same filter to get the total
                // row count.
                return supplierObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录条数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return supplierObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取供应商列表
        /// <summary>
        /// 获取供应商列表
        /// </summary>
        /// <returns></returns>
        public List<Model.Gift.SupplierInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // This reuses the unpaged GetDataList query, so the rows and their order match
                // that method.
                DataTable dtb = supplierObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分页、筛选和排序信息获取供商列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Model.Gift.SupplierInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = supplierObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 把数据列表转换成实体对象列表（与数据库的字段名保持一致）
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<Model.Gift.SupplierInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Only three columns are mapped, so other SupplierInfo properties keep their defaults.
            // An empty table yields an empty list.
            List<Model.Gift.SupplierInfo> items = new List<Model.Gift.SupplierInfo>();
            Model.Gift.SupplierInfo item = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                item = new Model.Gift.SupplierInfo();

                #region 合并赋值
                DataRow row = dtb.Rows[i];
                // The table must contain Supplier_Code, Supplier_Name and Input_Code. DBNull
                // values are skipped, and a missing column throws, which GetList then wraps.
                if (row["Supplier_Code"] != DBNull.Value)
                {
                    item.Supplier_Code = row["Supplier_Code"].ToString();
                }
                if (row["Supplier_Name"] != DBNull.Value)
                {
                    item.Supplier_Name = row["Supplier_Name"].ToString();
                }
                if (row["Input_Code"] != DBNull.Value)
                {
                    item.Input_Code = row["Input_Code"].ToString();
                }
                #endregion

                items.Add(item);
            }

            return items;
        }
        #endregion

        /// <summary>
        /// 获取供应商的最大代码
        /// </summary>
        /// <returns></returns>
        public string GetNewCode()
        {
            try
            {
                // Asks DBUtils for a value from the Supplier_Code column of the prefixed
                // Gift_Supplier_Dict table. The table name is built from DBConfig.Tb_Prefix.
                int maxID = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Gift_Supplier_Dict", "Supplier_Code",true);

                string id = maxID.ToString();
                // A helper result of 1 is replaced with "1001", while any other result is used as
                // is. For example, 1 becomes "1001" and 1005 becomes "1005".
                if (id == "1")
                {
                    id = "1001";
                }
                return id;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetNewCode(...):" + ex.Message);
            }
        }
    }
}
