/**
 *
 * 文件名：MerchantCategory.cs
 * 文件功能描述：商户分类DAL操作类
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    /// <summary>
    /// Static facade over the DataAccess class of the same name. Each query method creates a fresh
    /// data-access instance, forwards its arguments unchanged and returns the result. The dropdown
    /// methods turn the flat category table into an indented tree of items in a Web Forms
    /// DropDownList.
    /// </summary>
    public class MerchantCategory
    {
        /// <summary>
        /// 错误信息提示KEY值路径
        /// </summary>
        private const string CODE_PATH = "Core.MerchantCategory.";

#region 构造函数
        /// <summary>
        /// Holds no state, and every member that does work is static, so these methods are called
        /// without creating an instance.
        /// </summary>
        public MerchantCategory()
        {
        }
#endregion
#region 数据查询
        /// <summary>
        /// 根据商户分类编码获取类别信息
        /// </summary>
        /// <param name="category_Code">商户分类编码</param>
        /// <returns>商户分类对象信息</returns>
        public static MerchantCategoryInfo GetEntity(string category_Code)
        {
            // Any failure below is rethrown as a plain Exception whose text is the method tag
            // followed by the original message. The original exception is not attached, so callers
            // get only its message, not its type or stack trace.
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory merchantCategoryDictObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory();
                // The lookup by category code happens entirely in the data layer. Its result is
                // returned as is, including whatever it gives for a code that matches no row.
                return merchantCategoryDictObj.GetEntity(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.MerchantCategory.MerchantCategoryDict.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据输入SQL条件和排序字段获取相应的信息，用查询分类下的数据时
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Same rethrow pattern as GetEntity: only the message of the original exception
            // reaches the caller.
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory merchantCategoryDictObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory();
                // sqlFilter and orderBy are forwarded untouched. This class adds no checks or
                // quoting, so their syntax must be whatever the data layer accepts.
                return merchantCategoryDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.MerchantCategory.MerchantCategoryDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据输入SQL条件和排序字段获取相应的信息，用查询分类下的数据时
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory merchantCategoryDictObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory();
                // currPage and pageSize go through as given. Page numbering and range checks, if
                // any, belong to the data layer.
                return merchantCategoryDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.MerchantCategory.MerchantCategoryDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据输入SQL条件获取全部数据数量
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory merchantCategoryDictObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory();
                // Takes the same kind of filter string as the list methods, so a caller can count
                // the rows behind a paged query by reusing its sqlFilter.
                return merchantCategoryDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.MerchantCategory.MerchantCategoryDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据输入SQL条件和排序字段获取相应的信息用
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static List<MerchantCategoryInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory merchantCategoryDictObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory();
                // The rows are fetched as a DataTable first, then mapped to entities, so the list
                // keeps the table's row order.
                DataTable dtb = merchantCategoryDictObj.GetDataList(sqlCondition, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.MerchantCategory.MerchantCategoryDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据输入SQL条件和排序字段获取相应的信息用
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static List<MerchantCategoryInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory merchantCategoryDictObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory();
                // Same mapping as the unpaged GetList, but only over the page the data layer
                // returns.
                DataTable dtb = merchantCategoryDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.MerchantCategory.MerchantCategoryDict.GetList(...):" + ex.Message);
            }
        }




        /// <summary>
        /// 根据SQL条件和排序条件获取TOP的数据
        /// </summary>
        /// <param name="topNum"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory merchantCategoryDictObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory();
                // topNum is not checked here; the data layer applies the row limit.
                return merchantCategoryDictObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.MerchantCategory.GetTopXDataList(...):" + ex.Message);
            }
        }
#endregion

#region 数据转换
        /// <summary>
        /// 将DataTable 转化为 MerchantCategoryInfo 对象集合
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private static List<MerchantCategoryInfo> ConvertDataTableToEntityList(DataTable dtb)
        {

            try
            {
                // One data-access instance is reused to convert every row of the table.
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory merchantCategoryDictObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.MerchantCategory();
                List<MerchantCategoryInfo> list = new List<MerchantCategoryInfo>();
                MerchantCategoryInfo info = null;
                // An empty table yields an empty list. A null table fails on dtb.Rows and is
                // rethrown with this method's tag.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    info = new MerchantCategoryInfo();

                    DataRow row = dtb.Rows[i];
                    // The column-to-property mapping lives in the data layer's
                    // ConvertDataRowToEntity, not in this class.
                    info =merchantCategoryDictObj.ConvertDataRowToEntity(row);

                    list.Add(info);
                }
                return list;
            }
            catch (Exception ex)
            {
                throw new Exception("Core.MerchantCategory.ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }
#endregion
#region 生成下拉菜单
        /// <summary>
        /// 初始化下拉菜单项
        /// </summary>
        /// <param name="ddlList"></param>
        public static void GetDropdownList(DropDownList ddlList, string firstItemText, string firstItemValue, bool showFirstItem, bool showOnlyEnabledItems)
        {
            // With an empty filter, no status restriction applies and every category is loaded.
            string filterSql = "";

            if (showOnlyEnabledItems) //是否只获取启用的
            {
                // Compares Status with the quoted integer value of DictDataStatus.Normal; the "d"
                // format writes that value as plain decimal digits.
                filterSql = "Status='" + ((int)DictDataStatus.Normal).ToString("d") + "'";
            }

            // Loads the flat table already sorted by Order_Index; the overload below rebuilds the
            // tree from the Parent_Code links.
            DataTable dtbCategory = GetDataList(filterSql, "Order_Index ASC");
            //按顺序组织数据
            GetDropdownList(ddlList, dtbCategory, firstItemText, firstItemValue, showFirstItem);


        }
        /// <summary>
        /// 排序数据，并将其作为选项放入下拉控件
        /// </summary>
        /// <param name="srcCategoryDataTable"></param>
        public static void GetDropdownList(DropDownList ddlList, DataTable srcCategoryDataTable, string firstItemText, string firstItemValue, bool showFirstItem)
        {
            // ClearSelection only deselects. Items already in the list stay, and everything added
            // below is appended after them, so a caller that rebinds must empty Items first.
            if (ddlList.Items != null && ddlList.Items.Count > 0)
            {
                ddlList.ClearSelection();
            }

            if (showFirstItem) //是否显示首选项
            {
                // Added before any category, so this optional item always sits at the top, even
                // when no categories follow.
                ddlList.Items.Add(new ListItem(firstItemText, firstItemValue));

            }

            // Roots are the rows whose Parent_Code is the empty string, taken in Order_Index
            // order.
            DataRow[] foundRows = srcCategoryDataTable.Select("Parent_Code=''", "Order_Index ASC"); ;
            DataTable thisLayerDt = null;

            // CopyToDataTable throws on an empty sequence, so the method returns here when there
            // are no roots. The optional first item has already been added by this point.
            if (foundRows == null || foundRows.Length == 0)
            {
                return;
            }
            //第一层分类数据

            thisLayerDt = foundRows.CopyToDataTable<DataRow>();//当前层数据表


            // Depth-first walk: each root is added, then its whole subtree is added directly after
            // it, before the next root.
            foreach (DataRow siteRow in thisLayerDt.Rows)
            {
                string CategoryCode = siteRow["Category_Code"].ToString();
                string CategoryIsLastNode = siteRow["IsLastNode"].ToString();
                string CategoryName = siteRow["Category_Name"].ToString();

                // Root names are added as they are, with no arrow or indent, unlike the deeper
                // levels.
                ddlList.Items.Add(new ListItem(CategoryName, CategoryCode));


                // Any IsLastNode text other than "1" triggers a child lookup, including the empty
                // text a null value gives. A node with no children just returns from that lookup.
                if (CategoryIsLastNode != "1")
                {
                    GetDropdownItems(ddlList, srcCategoryDataTable, CategoryCode);

                }
            }
        }

        /// <summary>
        /// 循环取末级目录
        /// </summary>
        /// <param name="ddlList"></param>
        /// <param name="srcCategoryDataTable"></param>
        /// <param name="parentCode"></param>
        private static void GetDropdownItems(DropDownList ddlList, DataTable srcCategoryDataTable, string parentCode)
        {
            // Selects the direct children of parentCode in Order_Index order. Each call scans the
            // whole flat table again.
            DataRow[] thisLayerRows = srcCategoryDataTable.Select("Parent_Code='" + parentCode.ToString() + "'", "Order_Index ASC");
            DataTable thisLayerDt = null;

            // Same early return as for the roots, because CopyToDataTable cannot take an empty
            // array.
            if (thisLayerRows == null || thisLayerRows.Length == 0)
            {
                return;
            }

            thisLayerDt = thisLayerRows.CopyToDataTable<DataRow>();

            foreach (DataRow siteRow in thisLayerDt.Rows)
            {
                string CategoryCode = siteRow["Category_Code"].ToString();
                string CategoryIsLastNode = siteRow["IsLastNode"].ToString();
                // Convert.ToInt32 throws when Category_Level is null or not numeric, so every
                // non-root row needs a numeric level.
                int CategoryLevel = Convert.ToInt32(siteRow["Category_Level"]);
                string CategoryName = siteRow["Category_Name"].ToString();

                // The arrow goes on first, then one full-width space per level is prepended. For
                // example, a level-2 row named "Tea" shows as two full-width spaces followed by
                // "↓Tea". A level of 0 or less adds no indent.
                CategoryName = "↓" + CategoryName;

                for (int j = 0; j < CategoryLevel; j++)
                {
                    CategoryName = "　" + CategoryName;
                }


                ddlList.Items.Add(new ListItem(CategoryName, CategoryCode));
                if (CategoryIsLastNode != "1")
                {
                    // The recursion has no depth limit, so the Parent_Code links must not form a
                    // cycle, or the walk never ends.
                    GetDropdownItems(ddlList, srcCategoryDataTable, CategoryCode);

                }
            }
        }



#endregion
    }
}
