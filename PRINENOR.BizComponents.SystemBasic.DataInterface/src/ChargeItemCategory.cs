/*
 * Reads charge item categories and fills a DropDownList with their tree. The data methods follow
 * one wrapper pattern: forward to DataAccess.ChargeItemCategory and rethrow failures with a
 * CODE_PATH prefix. GetDropdownList loads the rows, optionally only enabled ones, and adds the
 * roots whose Parent_Code is empty. For each root that is not a leaf, GetDropdownItems recursively
 * adds its children directly after it, indented by Category_Level. The list therefore reads
 * depth-first, each parent followed by its whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities.Enums;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;

///<summary>
///计费项目类别
///</summary>
namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    /// <summary>
    /// Holds no state; all members are static.
    /// </summary>
    public class ChargeItemCategory
    {
        /// <summary>
        /// Prefix for every rethrown message; the text is used as written, even though it does not
        /// match the class name.
        /// </summary>
        private const string CODE_PATH = "Core.ChargeItemCategoryDict.";

        public ChargeItemCategory()
        {

        }

        /// <summary>
        /// 获取一个实体对象
        /// </summary>
        /// <param name="category_Code">类别编码</param>
        public static ChargeItemCategoryInfo GetEntity(string category_Code)
        {
            // The category is looked up by its code, not by an internal numeric ID.
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItemCategory objDB
                    = new DataAccess.ChargeItemCategory();
                return objDB.GetEntity(category_Code);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取一个数据集合
        /// </summary>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItemCategory objDB
                    = new DataAccess.ChargeItemCategory();
                return objDB.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按页获取一个数据集合(当返回所有数据项时,总数可能会发生变化)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItemCategory objDB
                    = new DataAccess.ChargeItemCategory();
                // Page number and size are passed through unchanged to the data-access layer.
                return objDB.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取列表的总数
        /// </summary>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItemCategory objDB
                    = new DataAccess.ChargeItemCategory();
                // Counts rows for a filter of the same form GetDataList accepts.
                return objDB.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 返回实体类的集合
        /// </summary>
        /// <param name="sqlCondition">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static List<ChargeItemCategoryInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItemCategory objDB
                    = new DataAccess.ChargeItemCategory();
                // Same query as GetDataList, followed by conversion of each row into an entity.
                DataTable dtb = objDB.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按页返回实体类的集合
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static List<ChargeItemCategoryInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItemCategory objDB
                    = new DataAccess.ChargeItemCategory();
                DataTable dtb = objDB.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // A failure inside the conversion is wrapped twice, so the message carries both
                // prefixes.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取数据列表Top X
        /// </summary>
        /// <param name="topNum">前几行</param>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItemCategory objDB
                    = new DataAccess.ChargeItemCategory();
                // Its error prefix is CODE_PATH plus GetTopXDataList, without the class name the
                // other methods add.
                return objDB.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 把DataTable转为实体类集合
        /// </summary>
        /// <param name="dtb">实体集合源数据对象</param>
        private static List<ChargeItemCategoryInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Builds one entity per row in row order; an empty table yields an empty list.
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ChargeItemCategory objDB
                    = new DataAccess.ChargeItemCategory();

                List<ChargeItemCategoryInfo> lstModel = new List<ChargeItemCategoryInfo>();
                ChargeItemCategoryInfo item = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    item = new ChargeItemCategoryInfo();
                    DataRow row = dtb.Rows[i];
                    // The list keeps the object returned by the data-access converter for this
                    // row.
                    item = objDB.ConvertDataRowToEntity(row);
                    lstModel.Add(item);
                }
                return lstModel;
            }
            catch (Exception e)
            {
                throw new Exception(
                    CODE_PATH + "ConvertDataTableToEntityList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取商品类别下拉列表(具有层级关系)
        /// </summary>
        /// <param name="firstItemText">First Item Text</param>
        /// <param name="firstItemValue">First Item Value</param>
        /// <param name="showFirstItem">Show First Item?</param>
        /// <param name="showOnlyEnabledItems">Show Only Enabled Items</param>
        public static void GetDropdownList(
            DropDownList ddlList,
            string firstItemText,
            string firstItemValue,
            bool showFirstItem,
            bool showOnlyEnabledItems)
        {
            //Status='1'
            string sqlFilter = "";
            // Without the enabled-only switch the filter is empty and categories of every status
            // are listed.
            if (showOnlyEnabledItems)
            {
                // Status is compared with the numeric string of DictDataStatus.Enabled.
                sqlFilter = "Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "'";
            }
            //Get Data Source
            DataTable dtbCategory = GetDataList(sqlFilter, "Order_Index ASC");
            // The loaded table is kept whole, because the child lookups below select from it again
            // by parent code.
            GetDropdownList(ddlList, dtbCategory, firstItemText, firstItemValue, showFirstItem);
        }

        /// <summary>
        /// 获取商品类别下拉列表(具有层级关系)
        /// </summary>
        /// <param name="srcCategoryDataTable">Category DataSource</param>
        /// <param name="firstItemText">First Item Text</param>
        /// <param name="firstItemValue">First Item Value</param>
        /// <param name="showFirstItem">Show First Item?</param>
        public static void GetDropdownList(DropDownList ddlList,
              DataTable srcCategoryDataTable,
              string firstItemText,
              string firstItemValue,
              bool showFirstItem)
        {
            // ClearSelection only deselects; existing items stay and the new items are appended
            // after them.
            if (ddlList.Items != null && ddlList.Items.Count > 0)
            {
                ddlList.ClearSelection();
            }

            if (showFirstItem)
            {
                // Added before any category so the optional first item sits at the top of the
                // list.
                ddlList.Items.Add(new ListItem(firstItemText, firstItemValue));
            }

            // Root categories are the rows whose Parent_Code is the empty string, sorted by
            // Order_Index.
            DataRow[] rows = srcCategoryDataTable.Select("Parent_Code=''", "Order_Index ASC");
            DataTable dtb = null; //DataRows to DataTable
            // With no root rows the list holds at most the first item; returning here also keeps
            // CopyToDataTable from being called on an empty set, which would throw.
            if (rows == null || rows.Length == 0)
            {
                return;
            }
            else
            {
                dtb = rows.CopyToDataTable<DataRow>();
            }

            foreach (DataRow dr in dtb.Rows)
            {
                string category_Code = dr["Category_Code"].ToString();
                string isLastNode = dr["IsLastNode"].ToString();
                string category_Name = dr["Category_Name"].ToString();
                ddlList.Items.Add(new ListItem(category_Name, category_Code));

                //是末端项目，不再循环
                if (isLastNode != "1")
                {
                    GetDropdownItems(ddlList, srcCategoryDataTable, category_Code);
                }
            }
        }

        /// <summary>
        /// 获取子项目列表
        /// </summary>
        /// <param name="srcCategoryDataTable">项目类别数据源</param>
        private static void GetDropdownItems(
            DropDownList ddlList,
            DataTable srcCategoryDataTable, string parentCode)
        {
            // Picks the direct children of one parent, e.g. parentCode A01 gives the filter
            // Parent_Code='A01', in Order_Index order.
            DataRow[] rows = srcCategoryDataTable.Select(
                "Parent_Code='" + parentCode.ToString() + "'",
                "Order_Index ASC");
            DataTable dtb = null; //DataRows to DataTable
            // A parent with no children ends this branch; the empty check also keeps
            // CopyToDataTable from throwing.
            if (rows == null || rows.Length == 0)
            {
                return;
            }
            else
            {
                dtb = rows.CopyToDataTable<DataRow>();
            }

            foreach (DataRow dr in dtb.Rows)
            {
                string category_Code = dr["Category_Code"].ToString();
                string isLastNode = dr["IsLastNode"].ToString();
                int category_Level = System.Convert.ToInt32(dr["Category_Level"]);
                string category_Name = dr["Category_Name"].ToString();
                // Indent is one full-width space plus one per Category_Level, so level 0 gets one
                // space and level 2 gets three.
                category_Name = "　" + category_Name;
                for (int i = 0; i < category_Level; i++)
                {
                    category_Name = "　" + category_Name;
                }
                ddlList.Items.Add(new ListItem(category_Name, category_Code));

                //是末端项目，不再循环
                if (isLastNode != "1")
                {
                    // Recursing before moving to the next sibling places each child's subtree
                    // directly under it, so the list stays depth-first.
                    GetDropdownItems(ddlList, srcCategoryDataTable, category_Code);
                }
            }
        }
    }
}
