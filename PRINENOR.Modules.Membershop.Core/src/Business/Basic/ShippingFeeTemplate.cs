/*
 * Handles shipping-fee templates by checking names for uniqueness, assigning new IDs and display
 * order, and passing reads and writes to one data-access object created in the constructor. Every
 * public method other than the constructor wraps its call in try/catch and rethrows a plain
 * Exception whose message is the class prefix, the method name and the inner message. A name
 * conflict in Add or Update comes back as false with errorMsg set, not as an exception. List reads
 * fetch a DataTable and map each row to an entity column by column in this class.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using PRINENOR.BizComponents;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 运费模板逻辑处理类
    /// </summary>
    public class ShippingFeeTemplate
    {
        #region 变量及属性

        /// <summary>
        /// Prefix for every rethrown message, giving
        /// "Core.ShippingFeeTemplate.&lt;Method&gt;(...):".
        /// </summary>
        private const string CODE_PATH = "Core.ShippingFeeTemplate.";

        /// <summary>
        /// Created once in the constructor and shared by every method of this instance, so each
        /// business object holds its own data-access object.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.ShippingFeeTemplate shippingFeeTemplateObj;

        #endregion
        #region 构造函数

        public ShippingFeeTemplate()
		{
			shippingFeeTemplateObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.ShippingFeeTemplate();
		}
		#endregion

        #region 基础方法

        /// <summary>
		/// 插入ShippingFeeTemplate数据
        /// </summary>
        public bool Add(ShippingFeeTemplateInfo entity, out string errorMsg, params object[] args)
		{
            // Set before the try block so errorMsg is definitely assigned on every path out,
            // including the duplicate-name return.
            errorMsg = null;
            try
            {
                // Template names must be unique; a duplicate is reported through errorMsg and
                // returns false.
                if (ExistsByName(entity.Template_Name))
                {
                    // The name is put between brackets in the message, so a template named Express
                    // gives a message containing [Express].
                    errorMsg = "系统中已经存在名称为[" + entity.Template_Name + "]的运费模板！";
                    return false;
                }
                // The new ID is taken from the current maximum in the prefixed table; two
                // concurrent adds may read the same value.
                entity.Template_ID = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "ShippingFeeTemplates", "Template_ID", true);
                // Order_Index starts equal to the new ID, so templates sort in the order they were
                // created.
                entity.Order_Index = entity.Template_ID;

                // The insert result is returned as is. A false here leaves errorMsg null, which
                // lets a caller tell an insert failure apart from a duplicate name.
                return shippingFeeTemplateObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // The method label repeats the class name, so the rethrown message starts with
                // Core.ShippingFeeTemplate.ShippingFeeTemplate.Add(...): followed by the inner
                // message. The other methods in this class follow the same pattern.
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.Add(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 根据编码删除ShippingFeeTemplate表数据
		/// </summary>
        public bool Delete(int template_ID, out string errorMsg, params object[] args)
        {
            // errorMsg is always null when this method returns, and args is not read. Only the
            // return value or a thrown exception reports the outcome.
            errorMsg = null;
            try
            {
                // Deletes by ID with no existence or name check; the result is whatever data
                // access reports.
                return shippingFeeTemplateObj.Delete(template_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.Delete(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 更新ShippingFeeTemplate数据
		/// </summary>
        public bool Update(ShippingFeeTemplateInfo entity, string oldName,out string errorMsg, params object[] args)
		{
            errorMsg = null;
            try
            {
                //名称做了修改
                if (entity.Template_Name != oldName && ExistsByName(entity.Template_Name))
                {
                    // Reached only when the new name differs from oldName and is already taken.
                    // The != test is an ordinal, case-sensitive comparison, so a change of letter
                    // case alone also runs the lookup. An unchanged name skips it, so a template
                    // can be saved under its own name.
                    errorMsg = "系统中已经存在名称为[" + entity.Template_Name + "]的运费模板！";
                    return false;
                }

                // The entity is passed on without checking that its Template_ID exists; the data
                // layer's result decides the return value.
                return shippingFeeTemplateObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定编码判定ShippingFeeTemplate表中是否已经存在
        /// </summary>
        public bool ExistsByID(int template_ID)
        {
            try
            {
                return shippingFeeTemplateObj.ExistsByID(template_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定名称判定运费模板表中是否已经存在
        /// </summary>
        public bool ExistsByName(string template_Name)
        {
            try
            {
                return shippingFeeTemplateObj.ExistsByName(template_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定编码获取ShippingFeeTemplate数据实体
        /// </summary>
        public ShippingFeeTemplateInfo GetEntity(int template_ID)
		{
            try
            {
                return shippingFeeTemplateObj.GetEntity(template_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetEntity(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 根据指定条件获取ShippingFeeTemplate表数据集
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
		{
            try
            {
                return shippingFeeTemplateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取ShippingFeeTemplate表数据集
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize go to the data layer unchanged; this method applies no
                // bounds to them.
                return shippingFeeTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The count uses the same filter text as the paged lists. A caller can therefore
                // pair the two, for example 23 rows with pageSize 10 give 3 pages.
                return shippingFeeTemplateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取ShippingFeeTemplate表数据集实体列表
        /// </summary>
        public List<ShippingFeeTemplateInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = shippingFeeTemplateObj.GetDataList(sqlFilter, orderBy);
                // A null table would make the converter throw on dtb.Rows, and the catch below
                // rewraps that failure with the GetList label.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取ShippingFeeTemplate表数据集实体列表
        /// </summary>
        public List<ShippingFeeTemplateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = shippingFeeTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集转换为实体列表
        /// </summary>
        private List<ShippingFeeTemplateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // A new list is built on every call and is returned even when the table has no rows,
            // so the result is never null.
            List<ShippingFeeTemplateInfo> lst = new List<ShippingFeeTemplateInfo>();
            ShippingFeeTemplateInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A fresh entity is made for each row. Because DBNull columns are skipped, reusing
                // one object would carry values over from the previous row.
                entity = new ShippingFeeTemplateInfo();
                DataRow row = dtb.Rows[i];

                // A column holding DBNull leaves that property at its default; a column missing
                // from the table throws.
                if (row["Template_ID"] != DBNull.Value) { entity.Template_ID = Convert.ToInt32(row["Template_ID"]); }
                // The name is taken through ToString, so any non-null column value becomes its
                // string form.
                if (row["Template_Name"] != DBNull.Value) { entity.Template_Name = row["Template_Name"].ToString(); }
                // Weight and AddWeight are read as ints, Price and AddPrice as decimals.
                if (row["Weight"] != DBNull.Value) { entity.Weight = Convert.ToInt32(row["Weight"]); }
                if (row["Price"] != DBNull.Value) { entity.Price = Convert.ToDecimal(row["Price"]); }
                if (row["AddWeight"] != DBNull.Value) { entity.AddWeight = Convert.ToInt32(row["AddWeight"]); }
                if (row["AddPrice"] != DBNull.Value) { entity.AddPrice = Convert.ToDecimal(row["AddPrice"]); }
                // Columns are read by name, not position, so the order of columns in the table
                // does not matter.
                if (row["Order_Index"] != DBNull.Value) { entity.Order_Index = Convert.ToInt32(row["Order_Index"]); }

                lst.Add(entity);
            }
            // Entities keep the row order of the table, which follows the orderBy text given to
            // GetDataList.
            return lst;
        }

        #endregion
    }
}
