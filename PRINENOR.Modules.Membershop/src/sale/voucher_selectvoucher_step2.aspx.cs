/*
 * Lists the instances of one voucher code that belong to the current shop and have not expired,
 * with optional filters for keyword, donation state, using flag and customer type. On the first
 * request Page_Load checks the vouchercode query value, fills the filter drop-downs, turns the
 * query-string filters into the SqlCondition text and counts the matching rows into RdCnt. The
 * paging callbacks in Act and the Excel export then read voucherCode and SqlCondition to fetch
 * rows. The search button and the drop-downs never query directly; they redirect to this page with
 * the filters in the query string, so every filter change goes back through Page_Load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;

using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter;
using static PRINENOR.Modules.Membershop.Core.Enums.VoucherConverter;
namespace PRINENOR.Modules.Membershop.sale
{
    /// <summary>
    /// 可用代金券列表页面
    /// </summary>
    public partial class voucher_selectvoucher_step2 : BasePage_EditList_Pager_NoFresh
    {
        #region 私有变量

        /// <summary>
        /// Business object shared by Page_Load, LoadMainData, Act and the export for the count and
        /// list queries on voucher instances.
        /// </summary>
        private Membershop.Core.Business.Voucher.Voucher voucher = new Membershop.Core.Business.Voucher.Voucher();

        /// <summary>
        /// 当前记录对象
        /// </summary>
        public VoucherDictInfo voucherInfo;

        /// <summary>
        /// Read again on every request, postbacks included, because Act and the export pass it to
        /// the voucher queries.
        /// </summary>
        private string voucherCode = string.Empty;

        /// <summary>
        /// 数据列表Repeater
        /// </summary>
        protected override Repeater RpMainData
        {
            // Points the paging members of the base page at this page's rpMain repeater.
            get { return rpMain; }
        }

        #endregion 属性

        #region 页面事件

        #region Page_Load

        private void Page_Load(object sender, EventArgs e)
        {
            // The code is taken from the query string and filtered before any check, so a value
            // that is empty after filtering also counts as missing.
            voucherCode = context.GetStringFromQueryString("vouchercode");
            voucherCode = SecurityHelper.FiltrateSqlInjectionCharacters(voucherCode);

            // Response.End stops the page here, so nothing below runs without a voucher code.
            if (string.IsNullOrEmpty(voucherCode))
            {
                Response.Write("参数[vouchercode]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                // The definition is loaded only to prove that the code exists; its fields are not
                // used further in this method.
                voucherInfo = new Membershop.Core.Business.Voucher.Voucher().GetVoucherEntity(voucherCode);

                // A missing record and a record with an empty Voucher_Code are treated the same
                // way, and both end the response.
                if (voucherInfo == null || string.IsNullOrEmpty(voucherInfo.Voucher_Code))
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                // The drop-downs must be filled before the query-string values below are selected
                // in them, otherwise FindByValue finds nothing.
                LoadUsingFlagItems();
                LoadCustomerTypeItems();

                //保存当前页码到控件
                SaveCurrentPageIndex(hfCurrPage);
                // Starts false and becomes true as soon as any filter from the query string is
                // applied.
                IfSearch = false;

                //查询条件
                SqlCondition = "Voucher_Code='" + voucherCode + "' AND BelongTo_Shop_Code='" + ShopCode + "' AND Customer_Type='' AND Voucher_Expire_Date>='" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";

                //检索
                string search_keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                // A keyword filter is added only when both keywords and searchfield are present;
                // if only one of them is given, it is ignored.
                string search_searchfield = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                if (!string.IsNullOrEmpty((search_keywords)) && (!string.IsNullOrEmpty((search_searchfield))))
                {
                    // The clause is built in three pieces: " AND", the column name, then the
                    // operator with the keyword. For example keywords=A1, searchfield=1 and
                    // searchtype=2 append " AND VoucherNo ='A1'".
                    SqlCondition = SqlCondition + " AND";
                    txtKeyWords.Text = search_keywords;
                    var fieldName = "";
                    if (!string.IsNullOrEmpty(search_searchfield))
                    {
                        // searchfield 1 searches the voucher number and 2 searches the name of the
                        // shop where the voucher was used.
                        if (search_searchfield == "1")
                        {
                            fieldName = "VoucherNo";
                        }
                        else if (search_searchfield == "2")
                        {
                            fieldName = "Used_Shop_Name";
                        }
                        else
                        {
                            // Any other searchfield value throws, so the request fails instead of
                            // listing rows.
                            throw new Exception("未知的searchField:" + fieldName);
                        }
                    }
                    SqlCondition = SqlCondition + " " + fieldName;

                    // searchtype 1 gives a contains match with LIKE and 2 gives an exact match.
                    string search_searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    if (!string.IsNullOrEmpty(search_searchType))
                    {
                        if (search_searchType == "1")
                        {
                            SqlCondition = SqlCondition + " LIKE '%" + search_keywords + "%'";

                        }
                        else if (search_searchType == "2")
                        {
                            SqlCondition = SqlCondition + " ='" + search_keywords + "'";
                        }
                    }
                    else
                    {
                        // With no searchtype, the keyword falls back to the contains match.
                        SqlCondition = SqlCondition + " LIKE '%" + search_keywords + "%'";
                    }

                    IfSearch = true;
                }

                //查询是否已经赠送
                var donateFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("donateflag"));
                // donateflag 0 keeps vouchers with no customer type and 1 keeps those with one;
                // any other non-empty value adds no clause but still marks the request as a
                // search.
                if (!string.IsNullOrEmpty(donateFlag))
                {
                    if (donateFlag == "0")
                    {
                        SqlCondition += " AND (Customer_Type IS NULL OR Customer_Type='')";
                    }
                    else if (donateFlag == "1")
                    {
                        SqlCondition += " AND (Customer_Type IS NOT NULL AND Customer_Type<>'')";
                    }
                    IfSearch = true;
                    // FindByValue returns null for a value that is not in the list; the resulting
                    // exception is swallowed, which leaves the list with nothing selected.
                    try
                    {
                        ddlDonateFlag.ClearSelection();
                        ddlDonateFlag.Items.FindByValue(donateFlag.ToString()).Selected = true;
                    }
                    catch { }
                }
                //查询使用标志
                var usingFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("usingflag"));
                if (!string.IsNullOrEmpty(usingFlag))
                {
                    // The using flag is compared as text against the stored Using_Flag value.
                    SqlCondition += " AND Using_Flag='" + usingFlag + "'";
                    IfSearch = true;
                    try
                    {
                        ddlUsingFlag.ClearSelection();
                        ddlUsingFlag.Items.FindByValue(usingFlag.ToString()).Selected = true;
                    }
                    catch { }
                }
                //查询顾客类型
                var customerType = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("customertype"));
                if (!string.IsNullOrEmpty(customerType))
                {
                    // Adds an exact match on the customer type value, the same value
                    // ddlCustomerType then shows as selected.
                    SqlCondition += " AND Customer_Type='" + customerType + "'";
                    IfSearch = true;
                    try
                    {
                        ddlCustomerType.ClearSelection();
                        ddlCustomerType.Items.FindByValue(customerType.ToString()).Selected = true;
                    }
                    catch { }
                }

                // The total is counted once with the finished condition, so the pager knows how
                // many rows exist before any page is loaded.
                RdCnt = voucher.GetVoucherInstanceDataListCnt(voucherCode, SqlCondition);
            }
        }

        #endregion Page_Load

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Rows are always ordered by voucher number, so page boundaries stay the same
                // between callbacks.
                string orderBy = "VoucherNo ASC";
                // Fetches only the rows of page currPage, PageSize rows each, under the current
                // SqlCondition.
                DataTable dt = voucher.GetVoucherInstanceDataList(voucherCode, currPage, PageSize, SqlCondition, orderBy);

                BindDataAndPager(currPage, dt, PRINENOR.Controls.Pager.Stlye.SIMPLE);

                return true; }
            catch (Exception ex)
            {
                // On failure the message goes into result and false is returned, so Act stops and
                // sends this message instead of rendered rows.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #region 自定义Act

        /// <summary>
        /// Handles the page's callback actions; result holds the text sent back.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //检索页码
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                #region 检索
                // CompletePageTo recounts RdCnt before loading, so the pager reflects rows added
                // or removed since the first load; PageTo reuses the earlier count.
                if (actName == "CompletePageTo")
                {
                    RdCnt = voucher.GetVoucherInstanceDataListCnt(voucherCode, SqlCondition);
                }

                // pageIndex must be an integer string, because int.Parse throws otherwise.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                // On success, result holds only the rendered markup of rpMain, not the whole page.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);

                #endregion
            }
            else
            {
                // customArg has the form ids$mark, and without a '$' the index [1] throws. For
                // example "12,15$x" gives ids "12,15" and mark "x".
                var mark = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];

                // An empty id part is answered with a message prefixed "ERROR|", and the response
                // ends.
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();

                    return;
                }
            }
        }

        #endregion

        #endregion 页面事件

        #region 导出
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = "VoucherNo ASC";
            // Page 1 with int.MaxValue as the page size returns every matching row, so the export
            // ignores paging but keeps all filters.
            DataTable dt = voucher.GetVoucherInstanceDataList(voucherCode, 1, int.MaxValue, SqlCondition, orderBy);
            DataTable dtTemp = new DataTable();
            dtTemp.TableName = "代金券明细";
            // Sets the exported columns and their order; every ColumnName must exist in the query
            // result, because values are copied by name.
            var cols = new List<DataColumn>
            {
                new DataColumn(){ColumnName="VoucherNo",Caption="代金券编号"},
                new DataColumn(){ColumnName="Voucher_TakeEffect_Date",Caption="有效期-起始时间"},
                new DataColumn(){ColumnName="Voucher_Expire_Date",Caption="有效期-截止时间"},
                new DataColumn(){ColumnName="Distribute_Operator_Name",Caption="分发人"},
                new DataColumn(){ColumnName="BelongTo_Shop_Name",Caption="领取门店"},
                new DataColumn(){ColumnName="Customer_Type",Caption="顾客类型"},
                new DataColumn(){ColumnName="Used_MemberID",Caption="会员ID"},
                new DataColumn(){ColumnName="Used_CardNo",Caption="会员卡号"},
                new DataColumn(){ColumnName="Using_Flag",Caption="使用标志"},
                new DataColumn(){ColumnName="Used_Date",Caption="使用时间"},
                new DataColumn(){ColumnName="Used_Shop_Name",Caption="使用门店"}
            };
            foreach (var item in cols)
            {
                DataColumn dtCol = new DataColumn();
                dtCol.ColumnName = item.ColumnName;
                // The list entries never set DataType, so each new column keeps the DataColumn
                // default of string and every exported value is stored as text.
                dtCol.DataType = item.DataType;
                dtCol.Caption = item.Caption;
                dtTemp.Columns.Add(dtCol);
            }

            foreach (DataRow drOri in dt.Rows)
            {
                DataRow dr = dtTemp.NewRow();
                foreach (DataColumn col in dtTemp.Columns)
                {
                    // Every value is first copied as it is; the two coded columns are then
                    // overwritten with their display text.
                    dr[col.ColumnName] = drOri[col.ColumnName];
                    if (col.ColumnName == "Customer_Type")
                    {
                        dr[col.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(drOri[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Using_Flag")
                    {
                        dr[col.ColumnName] = VoucherUsingFlagConverter.Convert_Value_ToText(drOri[col.ColumnName].ToString());
                    }
                }
                dtTemp.Rows.Add(dr);
            }

            List<DataTable> sourceTables = new List<DataTable>();
            sourceTables.Add(dtTemp);

            // The table name doubles as the export name, and the single table is passed in a list.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dtTemp.TableName, sourceTables, "");
        }
        #endregion

        #region 检索

        #region 搜索事件
        public void btnSearch_Click(Object sender, EventArgs e)
        {
            var donateFlag = ddlDonateFlag.SelectedValue;
            var usingFlag = ddlUsingFlag.SelectedValue;
            var customerType = ddlCustomerType.SelectedValue;
            // Text equal to keywords_ToolTip is the placeholder, so it is treated as no keyword.
            string keywords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            // The search button always asks for the contains match.
            var searchType = "1";

            // Only the keyword is URL-encoded; the other values come from drop-down items or
            // voucherCode. Empty drop-down values still produce parameters such as "donateflag=",
            // which Page_Load ignores because it checks for empty strings.
            string condition = "vouchercode=" + voucherCode + "&donateflag=" + donateFlag + "&usingflag=" + usingFlag + "&customertype=" + customerType + "&searchfield=" + searchField + "&keywords=" + Server.UrlEncode(keywords) + "&seachtype=" + searchType;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // pagesize is carried over so that the chosen page size survives the redirect.
                condition += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirect with true ends the current response; the new GET request rebuilds
            // SqlCondition in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + condition, true);
        }
        #endregion 搜索事件

        #region IndexChanged

        /// <summary>
        /// 当下拉框索引发生变化时，触发搜索的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlCustomerType_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // Each change of a drop-down runs the search again, so the new filter applies at once.
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 当下拉框索引发生变化时，触发搜索的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlUsingFlag_SelectedIndexChanged(Object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 当下拉框索引发生变化时，触发搜索的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlDonateFlag_SelectedIndexChanged(Object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        #endregion

        /// <summary> 
        /// 加载顾客类型数据字典数据 
        /// </summary>
        public void LoadCustomerTypeItems()
        {
            // The leading item has an empty value, which Page_Load reads as no customer-type
            // filter.
            ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));

            Array arrCustomerType = Enum.GetValues(typeof(ConsumeCharge.CustomerType));

            foreach (int arr in arrCustomerType)
            {
                // Each enum member is unboxed to its int value; that number becomes the item
                // value, and the converter supplies the text shown.
                ListItem li = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(arr.ToString()), arr.ToString());

                ddlCustomerType.Items.Add(li);
            }
        }

        /// <summary> 
        /// 加载使用标志数据字典数据 
        /// </summary>
        public void LoadUsingFlagItems()
        {
            // Same pattern as the customer types: an empty first item means no filter, then one
            // item for each VoucherUsingFlag value.
            ddlUsingFlag.Items.Add(new ListItem("使用标志", ""));

            Array arrCustomerType = Enum.GetValues(typeof(Membershop.Core.Enums.Voucher.VoucherUsingFlag));

            foreach (int arr in arrCustomerType)
            {
                ListItem li = new ListItem(VoucherUsingFlagConverter.Convert_Value_ToText(arr.ToString()), arr.ToString());

                ddlUsingFlag.Items.Add(li);
            }
        }

        #endregion 检索
    }
}
