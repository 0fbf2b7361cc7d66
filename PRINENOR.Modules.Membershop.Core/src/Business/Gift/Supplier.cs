/*
 * Applies supplier rules on top of a data-access Supplier object: names must be unique, codes are
 * generated per shop, and a supplier used by any InBill row cannot be deleted. Add checks the
 * name, builds a code with GetNewCode and then inserts. Update repeats the name check only when
 * the name changed, and Delete asks InBill for a row count first. A broken rule comes back as
 * false with a message in errorMsg. A data-layer failure is rethrown as an Exception prefixed with
 * CODE_PATH and the method name. Filter strings built in this class pass their values through
 * EscapeSqlValue.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.DataAccess.Gift;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.Business.Gift
{
    /// <summary>
    /// 往来单位信息处理类
    /// </summary>
    public class Supplier
    {
        /// <summary>
        /// Messages read "Core.Supplier.Supplier.Add(...):" plus the inner message, because each
        /// method adds "Supplier." again after this prefix.
        /// </summary>
        private const string CODE_PATH = "Core.Supplier.";

        private PRINENOR.Modules.Membershop.Core.DataAccess.Gift.Supplier supplierObj;

        /// <summary>
        /// 往来单位信息处理类构造函数
        /// </summary>
        public Supplier()
        {
            supplierObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Gift.Supplier();
        }

        #region 添加记录
        /// <summary>
        /// 插入记录
        /// </summary>
        public bool Add(SupplierInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The name check and the insert are separate calls; on a duplicate name nothing is
                // inserted and false is returned with a message rather than an exception.
                if (ExistsByName(entity.Supplier_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Supplier_Name + "]的供应商！";
                    return false;
                }

                // Any Supplier_Code the caller set is overwritten; the new code is derived from
                // Shop_Code, so Shop_Code must be filled before Add.
                entity.Supplier_Code = GetNewCode(entity.Shop_Code);

                return supplierObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region 更新记录
        /// <summary>
        /// 删除记录
        /// </summary>
        public bool Delete(string supplier_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                InBill inBillObj = new InBill();
                // Any InBill row carrying this code blocks the delete; for code S01_1001 the
                // filter is Supplier_Code='S01_1001', with single quotes doubled first.
                if (inBillObj.GetDataListCnt("Supplier_Code='" + EscapeSqlValue(supplier_Code) + "'") > 0)
                {
                    errorMsg = "该往来单位已经存在业务数据，不能删除！";
                    return false;
                }

                return supplierObj.Delete(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        public bool Update(SupplierInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg= null;
            try
            {
                // The name check runs only when the new name differs from oldName under exact,
                // case-sensitive string comparison, so renaming abc to ABC still triggers the
                // check.
                if (entity.Supplier_Name != oldName && ExistsByName(entity.Supplier_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Supplier_Name + "]的供应商！";
                    return false;
                }
                return supplierObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新业务状态
        /// <para>key 条件 示例：Shop_Code=@Shop_Code</para>
        /// <para>value 更新数据 示例：Status='close'</para>
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key and value reach the data layer unchanged and unescaped, so the caller must
                // supply well-formed SQL fragments such as those shown in the summary.
                return supplierObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion

        #region 根据条件查询数据
        /// <summary>
        /// 判断记录是否存在
        /// </summary>
        /// <returns>存在与否</returns>
        public bool ExistsByID(string supplier_Code)
        {
            try
            {
                return supplierObj.ExistsByID(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断记录是否存在
        /// </summary>
        /// <returns>存在与否</returns>
        public bool ExistsByName(string supplier_Name)
        {
            try
            {
                return supplierObj.ExistsByName(supplier_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键取得实体
        /// <para>supplier_Code 供应商编码</para>
        /// </summary>
        /// <returns>往来单位信息类</returns>
        public SupplierInfo GetEntity(string supplier_Code)
        {
            try
            {
                return supplierObj.GetEntity(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 根据条件查询数据列表
        /// <summary>
        /// 根据条件取得数据列表
        /// <para>sqlFilter 条件 示例：Shop_Code='xy'</para>
        /// <para>orderBy 排序规则 示例：Createtime Desc</para>
        /// </summary>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return supplierObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取分页数据列表
        /// <para>currPage 当前页码</para>
        /// <para>pageSize 每页记录数</para>
        /// <para>sqlFilter 条件 示例：Shop_Code='xy'</para>
        /// <para>orderBy 排序规则 示例：Createtime Desc</para>
        /// </summary>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return supplierObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取数据行数
        /// <para>sqlFilter 条件 示例：Shop_Code='xy'</para>
        /// </summary>
        /// <param name="sqlFilter">SQL条件</param>
        /// <returns>数据集行数</returns>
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

        #region 根据条件查询数据集
        /// <summary>
        /// 根据条件取得实体列表
        /// <para>sqlCondition 条件 示例：Shop_Code='xy'</para>
        /// <para>orderBy 排序规则 示例：Createtime Desc</para>
        /// </summary>
        public List<SupplierInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = supplierObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取分页实体列表
        /// <para>currPage 当前页码</para>
        /// <para>pageSize 每页记录数</para>
        /// <para>sqlFilter 条件 示例：Shop_Code='xy'</para>
        /// <para>orderBy 排序规则 示例：Createtime Desc</para>
        /// </summary>
        public List<SupplierInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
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
        /// 将数据集转换为实体列表
        /// </summary>
        private List<SupplierInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // This method has no try/catch, so a failure here, such as a missing column, surfaces
            // through the catch in GetList.
            List<SupplierInfo> lst = new List<SupplierInfo>();
            SupplierInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new SupplierInfo();
                DataRow dr = dtb.Rows[i];
                
                // Only these four columns are copied, each skipped when DBNull, so a null column
                // leaves that property at its default and all other columns are ignored.
                if (dr["Supplier_Code"] != DBNull.Value)
                {
                    entity.Supplier_Code = dr["Supplier_Code"].ToString();
                }
                if (dr["Supplier_Name"] != DBNull.Value)
                {
                    entity.Supplier_Name = dr["Supplier_Name"].ToString();
                }
                if (dr["Input_Code"] != DBNull.Value)
                {
                    entity.Input_Code = dr["Input_Code"].ToString();
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                lst.Add(entity);
            }
            return lst;
        }
        #endregion

        #region 编码生成
        /// <summary>
        /// 获取新编码
        /// </summary>
        /// <returns></returns>
        public string GetNewCode(string shopCode)
        {
            try
            {
                // The escaped value goes into the SQL fragments, while the raw shopCode is used to
                // build the returned code.
                string safeShopCode = EscapeSqlValue(shopCode);
                // The expression strips the "shopCode_" prefix from each existing code, and the
                // filter limits the search to this shop; the meaning of the final true flag is
                // left to DBUtils.
                int maxCode = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Gift_Suppliers", "replace(Supplier_Code,'" + safeShopCode + "_','')", "Shop_Code='" + safeShopCode + "'", true);
                string sMaxCode = maxCode.ToString();

                // When the returned value is 1, numbering starts at 1001; any other value is used
                // as is.
                if (sMaxCode == "1")
                {
                    sMaxCode = "1001"; //从1001开始
                }

                // For shop S01, a returned 1 gives S01_1001, and a returned 1005 gives S01_1005.
                sMaxCode = shopCode + "_" + sMaxCode;

                return sMaxCode;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetNewCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // A null value becomes an empty string and each single quote is doubled, so A'B
            // becomes A''B.
            return (value ?? string.Empty).Replace("'", "''");
        }
        #endregion
    }
}
