/*
 * Business layer for shipping ways (配送方式) over the data-access ShippingWay object in
 * shippingWayObj. Add checks that the name is not taken, passing only the name with no shop code.
 * It then takes a new Way_ID from the table's maximum and copies it into Order_Index before
 * inserting. Update re-checks the name only when it changed. Reads go through the data layer, but
 * GetList maps DataTable rows into ShippingWayInfo itself, column by column. Each method except
 * the constructor and that row mapper wraps failures in a new Exception whose message starts with
 * CODE_PATH, the class name again, and the method name.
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
    /// 配送方式
    /// </summary>
    public class ShippingWay
    {
        #region 属性及构造方法
        /// <summary>
        /// 当前类导致异常的路径
        /// </summary>
        private const string CODE_PATH = "Core.ShippingWay.";

        /// <summary>
        /// 配送方式
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.ShippingWay shippingWayObj;

        /// <summary>
        /// 构造方法
        /// </summary>
        public ShippingWay()
        {
            // Every method below shares this single data-access instance.
            shippingWayObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.ShippingWay();
        }
        #endregion

        #region 增、删、改操作
        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="entity">配送方式对象</param>
        /// <param name="errorMsg">异常消息</param>
        /// <param name="args">
        /// 扩展参数
        /// </param>
        /// <returns>true/false</returns>
        public bool Add(ShippingWayInfo entity, out string errorMsg, params Object[] args)
        {
            // errorMsg is set only when the name check fails; a false result with a null errorMsg
            // comes from Insert.
            errorMsg = null;
            try
            {
                //检测是否已经存在名称
                if (ExistsByName(entity.Way_Name))
                {
                    // ExistsByName receives only the name, with no shop code, unlike the Duty and
                    // Supplier checks.
                    errorMsg = "系统中已经存在名称为[" + entity.Way_Name + "]的配送方式！";
                    return false;
                }
                //配送方式标识ID
                entity.Way_ID = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "ShippingWays", "Way_ID", true);

                //显示序号默认与Way_ID保持一致
                entity.Order_Index = entity.Way_ID;
                // Way_ID comes from DBUtils.GetMaxValue over the whole ShippingWays table with no
                // filter, and Order_Index copies it. For example, a result of 4 sets both fields
                // to 4.
                return shippingWayObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // CODE_PATH already ends with the class name, so messages read
                // "Core.ShippingWay.ShippingWay.Add(...):"; search logs for that form.
                throw new Exception(CODE_PATH + "ShippingWay.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据配送方式标识删除记录
        /// </summary>
        /// <param name="way_ID">配送方式标识</param>
        /// <param name="errorMsg">异常消息</param>
        /// <param name="args">扩展参数</param>
        /// <returns>true/false</returns>
        public bool Delete(int way_ID, out string errorMsg, params Object[] args)
        {
            errorMsg = null;
            try
            {
                // This method never sets errorMsg beyond null, so false can only come from the
                // data layer's Delete.
                return shippingWayObj.Delete(way_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity">配送方式对象</param>
        /// <param name="oldName">原始名称</param>
        /// <param name="errorMsg">异常消息</param>
        /// <param name="args">扩展参数</param>
        /// <returns>true/false</returns>
        public bool Update(ShippingWayInfo entity, string oldName, out string errorMsg, params Object[] args)
        {
            errorMsg = null;
            try
            {
                //检测名称
                if (entity.Way_Name != oldName && ExistsByName(entity.Way_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Way_Name + "]的配送方式！";
                    return false;
                }
                // The name check runs only when the name changed, so saving a way under its
                // current name succeeds. A new name is checked by name alone.
                return shippingWayObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.Update(...):" + ex.Message);
            }
        }

        #endregion

        #region 查询操作
        /// <summary>
        /// 检测某个ID是否存在
        /// </summary>
        /// <param name="way_ID">配送方式标识</param>
        /// <returns>true/false</returns>
        public bool ExistsByID(int way_ID)
        {
            try
            {
                // Looks up by the integer Way_ID that Add generated.
                return shippingWayObj.ExistsByID(way_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测配送方式名称是否存在
        /// </summary>
        /// <param name="way_Name">配送方式名称</param>
        /// <returns>true/false</returns>
        public bool ExistsByName(string way_Name)
        {
            try
            {
                // Add and Update call this before writing; the result depends on the name alone.
                return shippingWayObj.ExistsByName(way_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取配送方式对象
        /// </summary>
        /// <param name="way_ID">配送方式标识</param>
        /// <returns>配送方式对象</returns>
        public ShippingWayInfo GetEntity(int way_ID)
        {
            try
            {
                // Returns whatever the data layer builds for this Way_ID.
                return shippingWayObj.GetEntity(way_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetEntity(...):" + ex.Message);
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
                // Filter and order text go to the data layer unchanged.
                return shippingWayObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetDataList(...):" + ex.Message);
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
                // Paging values are passed without range checks here.
                return shippingWayObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetDataList(...):" + ex.Message);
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
                // Counts with the same filter text as GetDataList, so it pairs with the paged
                // list.
                return shippingWayObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个配送方式列表
        /// </summary>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>配送方式列表</returns>
        public List<ShippingWayInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Rows are turned into entities by ConvertDataTableToEntityList in this class, not
                // by a data-layer mapper.
                DataTable dtb = shippingWayObj.GetDataList(sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个配送方式列表(带分页功能)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>配送方式列表</returns>
        public List<ShippingWayInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Only the rows of the requested page are mapped.
                DataTable dtb = shippingWayObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable对象转化为泛型列表
        /// </summary>
        /// <param name="dtb">DataTable对象</param>
        /// <returns>泛型列表</returns>
        private List<ShippingWayInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // One ShippingWayInfo is built per row, in table order, and an empty table gives an
            // empty list. There is no try block here, so a mapping failure surfaces through the
            // calling GetList's catch.
            List<ShippingWayInfo> list = new List<ShippingWayInfo>();
            ShippingWayInfo entity = null;
            for (int index = 0; index < dtb.Rows.Count; index++)
            {
                entity = new ShippingWayInfo();
                DataRow row = dtb.Rows[index];
                // Each column is read by name, so the table must contain all seven columns; the
                // DataRow indexer throws ArgumentException for a missing one. A DBNull value
                // leaves the property as the new ShippingWayInfo set it.
                if (row["Way_ID"] != DBNull.Value)
                {
                    // Convert.ToInt32 accepts any numeric column type, turning a decimal 3 into 3,
                    // for example. It throws for text that is not a number.
                    entity.Way_ID = Convert.ToInt32(row["Way_ID"]);
                }
                if (row["Way_Name"] != DBNull.Value)
                {
                    entity.Way_Name = row["Way_Name"].ToString();
                }
                if (row["Order_Index"] != DBNull.Value)
                {
                    entity.Order_Index = Convert.ToInt32(row["Order_Index"]);
                }
                if (row["Template_ID"] != DBNull.Value)
                {
                    // Template_ID is an integer column, read the same way as Way_ID.
                    entity.Template_ID = Convert.ToInt32(row["Template_ID"]);
                }
                if (row["ExpressCompany_Code"] != DBNull.Value)
                {
                    entity.ExpressCompany_Code = row["ExpressCompany_Code"].ToString();
                }
                if (row["Way_Remark"] != DBNull.Value)
                {
                    entity.Way_Remark = row["Way_Remark"].ToString();
                }
                if (row["Status"] != DBNull.Value)
                {
                    // Status is copied as text, whatever its stored type.
                    entity.Status = row["Status"].ToString();
                }

                // The entity is added only after all seven columns have been read.
                list.Add(entity);
            }
            return list;
        }

        #endregion
    }
}
