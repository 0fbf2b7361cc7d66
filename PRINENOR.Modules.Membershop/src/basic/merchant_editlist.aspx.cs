/*
 * Lists merchants in a paged Repeater with filters for keyword, status and category, exports the
 * filtered list to Excel, and deletes, enables or disables selected merchants. On first load
 * Page_Load turns query-string parameters into the inherited SqlCondition and record count RdCnt.
 * The search controls never filter directly; they redirect with those parameters so the filtering
 * runs again on a fresh load. Act then handles paging and row actions using the stored condition
 * and puts its reply text into result. The export reuses SqlCondition, so it holds exactly the
 * rows the current search selects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.basic
{
    public class merchant_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object serves every query and update made by this page instance.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.Basic.Merchant merchant = new PRINENOR.Modules.Membershop.Core.Business.Basic.Merchant();
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlCategory, ddlMerchantStatus;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        #region 页面初始化，显示搜索窗体
        /// <summary>
        /// All filtering is rebuilt here from the query string on a first load, which is also what
        /// the redirect from btnSearch_Click triggers.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadMerchantStatusItems();
                LoadMerchantCategories();
                SaveCurrentPageIndex(hfCurrPage);

                #region 处理搜索参数
                //是否搜索
                IfSearch = false;
                // "1>0" is always true, so each filter below can simply append " AND ..." without
                // checking whether it is the first condition.
                SqlCondition = "1>0";

                //处理关键字
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    txtKeyWords.Text = keywords;
                    SqlCondition += " AND (Merchant_Name LIKE '%" + keywords + "%' OR Merchant_Code LIKE '%" + keywords + "%')";
                    IfSearch = true;
                }

                //处理商户状态
                string status = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                if (!string.IsNullOrEmpty(status))
                {
                    SqlCondition += " AND Merchant_Status='" + status.ToString() + "'";
                    IfSearch = true;

                    try
                    {
                        ddlMerchantStatus.ClearSelection();
                        ddlMerchantStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                //处理所属分类
                #region
                string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(category))
                {
                    MerchantCategoryInfo info = PRINENOR.BizComponents.SystemBasic.DataInterface.MerchantCategory.GetEntity(category);
                    // IsLastNode is compared with the decimal text of YesNo.Yes; a matching
                    // category is filtered by its own code only.
                    if (info.IsLastNode == ((int)YesNo.Yes).ToString("d"))
                    {
                        SqlCondition += " AND Category_Code='" + category + "'";
                        IfSearch = true;
                    }
                    else
                    {
                        List<string> cate = new List<string>();
                        // Otherwise every category whose Category_Path contains "|code|" is
                        // collected. For example, category "A01" matches any path containing
                        // "|A01|", giving a filter such as Category_Code IN('A0101','A0102').
                        DataTable dtbCate = PRINENOR.BizComponents.SystemBasic.DataInterface.MerchantCategory.GetDataList("Category_Path LIKE '%|" + category + "|%'", "Order_Index ASC");
                        foreach (DataRow row in dtbCate.Rows)
                        {
                            string cateCode = row["Category_Code"].ToString();
                            cate.Add("'" + cateCode + "'");
                        }

                        // When no path matches, no category filter is added and the list is not
                        // narrowed by category at all.
                        if (cate.Count > 0)
                        {
                            SqlCondition += " AND Category_Code IN(" + string.Join(",", cate.ToArray()) + ")";
                            IfSearch = true;
                        }
                    }
                    try
                    {
                        ddlCategory.ClearSelection();
                        ddlCategory.Items.FindByValue(category).Selected = true;
                    }
                    catch
                    {
                    }
                }
                #endregion

                // The record count is computed once, with the finished condition, for the pager.
                RdCnt = merchant.GetDataListCnt(SqlCondition);
                #endregion
            }
        }
        #endregion

        #region 加载主体数据
        /// <summary>
        /// Fetches only page currPage of PageSize rows, ordered by merchant code, and binds them
        /// with the pager. On an exception it stores the message in result and returns false, so
        /// Act skips rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = "Merchant_Code ASC";
                DataTable dtb = merchant.GetDataList(currPage, PageSize, SqlCondition, orderBy);

                this.BindDataAndPager(currPage, dtb);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行操作
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //执行分页操作
            if (actName == "PageTo" || actName == "CompletePageTo")
            {

                if (actName == "CompletePageTo")
                {
                    // Only CompletePageTo recounts the records; PageTo reuses the RdCnt already
                    // stored.
                    RdCnt = merchant.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                    return;

                // The rendered HTML of the Repeater becomes the reply text sent back to the
                // client.
                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);

                return;
            }

            // customArg has the form "ids$keyNo", for example "12,15$x" gives ids "12,15". A
            // string without '$' makes tempArr[1] throw.
            string[] tempArr = customArg.Split(new char[] { '$' });
            string keyNo = tempArr[1];
            string ids = tempArr[0];
            if (ids.Length == 0)
            {
                // Response.End ends the request here, so an empty id list never reaches the
                // actions below.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idArr = ids.Split(new char[] { ',' });

            if (actName == "Del")
            {
                // Delete is called with the whole ids string, so a selection such as "12,15" is
                // refused before any record is touched.
                if (idArr.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string errorInfo = null;
                    if (!merchant.Delete(ids, out errorInfo))
                    {
                        result = "删除失败：" + errorInfo;
                    }
                    else
                    {
                        result = "删除成功！";
                    }
                }
                catch (Exception exp)
                {
                    result = "删除失败：" + exp.Message;
                }
            }
            else if (actName == "Enable")
            {
                #region 启用

                // Each id is updated on its own, and exceptions count as failures, so one bad id
                // does not stop the rest. For example, 3 selected with 1 failing reports 3
                // selected, 2 succeeded and 1 failed. The local bool named result hides the field,
                // which is why the message is written through this.result.
                int successCount = 0;
                int failCount = 0;
                foreach (string id in idArr)
                {
                    try
                    {
                        bool result = merchant.UpdateMerchantStatus(id, ((int)DictDataStatus.Enabled).ToString("d"));
                        if (result == false)
                        {
                            failCount++;
                        }
                        else
                        {
                            successCount++;
                        }

                    }
                    catch (Exception)
                    {
                        failCount++;
                    }
                }

                this.result = "操作完毕！共选中 " + idArr.Length + " 条记录，更新成功 " + successCount + " 条，失败 " + failCount + " 条！";
                #endregion
            }
            else if (actName == "Disable")
            {
                #region 禁用
                // Same counting as Enable, but each status is set to the decimal text of
                // DictDataStatus.Disabled.
                int successCount = 0;
                int failCount = 0;
                foreach (string id in idArr)
                {
                    try
                    {
                        bool result = merchant.UpdateMerchantStatus(id, ((int)DictDataStatus.Disabled).ToString("d"));
                        if (result == false)
                        {
                            failCount++;
                        }
                        else
                        {
                            successCount++;
                        }

                    }
                    catch (Exception)
                    {
                        failCount++;
                    }
                }

                this.result = "操作完毕！共选中 " + idArr.Length + " 条记录，更新成功 " + successCount + " 条，失败 " + failCount + " 条！";
                #endregion
            }
           
        }
        #endregion


        #region 导出到Excel按钮
        /// <summary>
        /// Exports every row matching the current SqlCondition, with no paging, ordered by merchant
        /// code.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = "Merchant_Code ASC";
            DataTable dtb = merchant.GetDataList(SqlCondition, orderBy);

            DataTable dtbResult = new DataTable();
            dtbResult.TableName = "商户信息表";

            // All categories are loaded once, so each exported row can look up its category name
            // in memory instead of running a query per row.
            DataTable dtbCate = PRINENOR.BizComponents.SystemBasic.DataInterface.MerchantCategory.GetDataList("", "Category_Code ASC");

            // This list fixes the column order and the Excel captions. Only name, type and caption
            // are copied, and a new DataColumn defaults to string, so every output column holds
            // text.
            List<DataColumn> outputColumns = new List<DataColumn>()
            {
                new DataColumn(){ ColumnName="Category_Code", Caption="所属分类"},
                new DataColumn(){ ColumnName="Merchant_Code", Caption="商户编号" },
                new DataColumn(){ ColumnName="Merchant_Name", Caption="商户名称" },
                new DataColumn(){ ColumnName="Merchant_Address", Caption="店铺位置" },
                new DataColumn(){ ColumnName="Merchant_Manager", Caption="负责人" },
                new DataColumn(){ ColumnName="Merchant_Phone", Caption="联系电话" },
                new DataColumn(){ ColumnName="Remark", Caption="备注信息" },
                new DataColumn(){ ColumnName="Merchant_Status", Caption="状态" },
            };

            foreach (DataColumn col in outputColumns)
            {
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = col.ColumnName;
                newCol.DataType = col.DataType;
                newCol.Caption = col.Caption;
                dtbResult.Columns.Add(newCol);
            }

            foreach (DataRow row in dtb.Rows)
            {
                DataRow newRow = dtbResult.NewRow();

                foreach (DataColumn col in dtbResult.Columns)
                {
                    // The raw value is copied first, then overwritten for status with its display
                    // text and for category with the category name. An unknown category code
                    // becomes an empty string.
                    newRow[col.ColumnName] = row[col.ColumnName];
                    if (col.ColumnName == "Merchant_Status")
                    {
                        newRow[col.ColumnName] = (PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatusConverter.Convert_Value_ToText(row[col.ColumnName].ToString()));
                    }
                    else if (col.ColumnName == "Category_Code")
                    {
                        string cateCode = row[col.ColumnName].ToString();
                        string cateName = "";
                        DataRow[] rowArr = dtbCate.Select("Category_Code='" + cateCode + "'");
                        if (rowArr != null && rowArr.Length > 0)
                        {
                            cateName = rowArr[0]["Category_Name"].ToString();
                        }
                        newRow[col.ColumnName] = cateName;
                    }
                }

                dtbResult.Rows.Add(newRow);
            }

            List<DataTable> dtbResultList = new List<DataTable>();
            dtbResultList.Add(dtbResult);
            ExcelHelper.ExportToExcel_AspNet(dtbResult.TableName, dtbResultList, "");
        }
        #endregion

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // A box that still shows the keywords_ToolTip text counts as empty.
            string keywords = (this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim());
            string category_Code = this.ddlCategory.SelectedValue;
            string status = this.ddlMerchantStatus.SelectedValue;

            // Only the keywords are URL-encoded; the category code and status are appended as they
            // are.
            string addParams = "category=" + category_Code + "&keywords=" + Server.UrlEncode(keywords) + "&status=" + status;

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                addParams += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting with endResponse true starts a new GET, so Page_Load rebuilds
            // SqlCondition and RdCnt from these parameters.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + addParams, true);
        }

        /// <summary>
        /// Changing the status dropdown runs the same redirect as the search button.
        /// </summary>
        protected void ddlMerchantStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        public void LoadMerchantStatusItems()
        {
            // The leading item has an empty value, so choosing it removes the status filter, since
            // Page_Load ignores an empty status.
            ddlMerchantStatus.Items.Add(new ListItem("商户状态", ""));

            Array arrEnums = Enum.GetValues(typeof(DictDataStatus));
            // Unboxing each value to int requires DictDataStatus to have int as its underlying
            // type. Each item's value is that number's decimal text, the same form the status
            // filter compares with Merchant_Status.
            foreach (int val in arrEnums)
            {
                ListItem item = new ListItem(PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatusConverter.Convert_Value_ToText(val.ToString()), val.ToString());
                ddlMerchantStatus.Items.Add(item);
            }
        }

        public void LoadMerchantCategories()
        {
            PRINENOR.BizComponents.SystemBasic.DataInterface.MerchantCategory.GetDropdownList(ddlCategory, "商户分类", "", true, false);
        }


        /// <summary>
        /// 主体数据邦定Repeater
        /// </summary>
        protected override Repeater RpMainData
        {
            // The base page gets the Repeater to bind through this override.
            get
            {
                return rpMain;
            }
        }
    }
}
