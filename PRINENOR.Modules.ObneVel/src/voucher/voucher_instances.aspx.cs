/*
 * Lists the individual vouchers of one voucher type page by page, with filters for allocation,
 * distribution, use, expiry and customer type plus a keyword search, and exports the filtered list
 * to Excel. Page_Load reads these filters only from the query string. btnSearch_Click and the
 * dropdown change handlers collect the control values and redirect to the same page, and the
 * first, non-postback load turns the parameters into the SQL condition fragment SqlCondition and
 * the record count RdCnt. Later paging requests reach Act, which reuses SqlCondition to fetch one
 * page and returns the rendered repeater HTML. The voucher field is the one business object used
 * for counts, pages and export.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.Modules.ObneVel.Core.Enums.Voucher;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Voucher;

namespace PRINENOR.Modules.ObneVel.voucher
{
    public partial class voucher_instances : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Exposes myRepeater as the repeater the paging base class works with; Act renders this
        /// same control after loading a page.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.myRepeater;
            }
        }

        /// <summary>
        /// Set from the query string on every request, including paging callbacks, because
        /// LoadMainData, Act and the export all read it.
        /// </summary>
        private string voucherCode = null;
        private Core.Business.Voucher.Voucher voucher = new Core.Business.Voucher.Voucher();

        #region 页面事件

        private void Page_Load(object sender, EventArgs e)
        {
            //获取代金券号
            this.voucherCode = context.GetStringFromQueryString("vouchercode");
            //【过滤SQL敏感字符】
            this.voucherCode = SecurityHelper.FiltrateSqlInjectionCharacters(this.voucherCode);
            if (string.IsNullOrEmpty(this.voucherCode))
            {
                Response.Write("参数[vouchercode]的值无效！");
                Response.End();
                return;
            }

            //2、页面加载
            if (!this.Page.IsPostBack)
            {
                LoadUsingFlagItems();
                LoadCustomerTypeItems();
                //记录当前页码(用于刷新页面时)
                SaveCurrentPageIndex(hfCurrPage);

                //若是查询
                IfSearch = false;
                // Every condition starts by restricting rows to this voucher code; each later
                // clause is appended with a leading AND.
                this.SqlCondition = "Voucher_Code='" + EscapeSqlLiteral(this.voucherCode) + "'";
                #region 关键词
                string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // A keyword search needs both keywords and a search field; if either is missing,
                // the whole keyword clause is skipped.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    this.SqlCondition += " AND";
                    this.txtKeyWords.Text = keywords;
                    //searchField
                    string conlumnName = string.Empty;
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Search fields 1, 2 and 3 select the voucher number, the receiving shop
                        // name and the using shop name; any other value throws.
                        if (searchField == "1")
                        {
                            conlumnName = "VoucherNo";
                        }
                        else if (searchField == "2")
                        {
                            conlumnName = "BelongTo_Shop_Name";
                        }
                        else if (searchField == "3")
                        {
                            conlumnName = "Used_Shop_Name";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + conlumnName);
                        }
                    }
                    this.SqlCondition += " " + conlumnName;
                    //searchType
                    string searchType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    if (! string.IsNullOrEmpty(searchType))
                    {
                        #region 查询类型
                        // Type 1 and an empty type give a LIKE '%…%' match, and type 2 gives an
                        // exact match. For example, with code X, field 1, keywords 88 and type 1,
                        // the condition becomes Voucher_Code='X' AND VoucherNo LIKE '%88%'.
                        if (searchType == "1")//查询类型为模糊
                        {
                            this.SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                        }
                        else if (searchType == "2")//查询类型为精确
                        {
                            this.SqlCondition += " ='" + EscapeSqlLiteral(keywords) + "'";
                        }
                        #endregion
                    }
                    else////若未传入分配类型，则默认为模糊查询
                    {
                        this.SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                    }
                    // IfSearch is set whenever any filter parameter is present.
                    this.IfSearch = true;
                }
                #endregion

                #region 分配标志
                string disFlag = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("disflag"));
                if (!string.IsNullOrEmpty(disFlag))
                {
                    // 0 keeps vouchers with no receiving shop code (null or empty) and 1 keeps
                    // those that have one; any other non-empty value adds no clause but still sets
                    // IfSearch.
                    if (disFlag == "0")
                    {
                        this.SqlCondition += " AND (BelongTo_Shop_Code IS NULL OR BelongTo_Shop_Code='')";
                    }
                    else if (disFlag == "1")
                    {
                        this.SqlCondition += " AND (BelongTo_Shop_Code IS NOT NULL AND BelongTo_Shop_Code<>'')";
                    }
                    this.IfSearch = true;
                    //绑定选项
                    try
                    {
                        ddlAllocateFlag.ClearSelection();
                        // FindByValue returns null for a value not in the list, so the resulting
                        // exception is swallowed and the dropdown stays cleared.
                        ddlAllocateFlag.Items.FindByValue(disFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }
                #endregion
                #region 分发标志
                string donateFlag = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("donateflag"));
                if (!string.IsNullOrEmpty(donateFlag))
                {
                    // Distribution is judged by Customer_Type: 0 keeps rows without a customer
                    // type and 1 keeps rows that have one.
                    if (donateFlag == "0")
                    {
                        this.SqlCondition += " AND (Customer_Type IS NULL OR Customer_Type='')";
                    }
                    else if (donateFlag == "1")
                    {
                        this.SqlCondition += " AND (Customer_Type IS NOT NULL AND Customer_Type<>'')";
                    }
                    this.IfSearch = true;
                    //绑定选项
                    try
                    {
                        ddlDistributeFlag.ClearSelection();
                        ddlDistributeFlag.Items.FindByValue(donateFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }
                #endregion
                #region 使用标志
                string usingFlag = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("usingflag"));
                if (!string.IsNullOrEmpty(usingFlag))
                {
                    // The using flag is compared directly with Using_Flag, with no mapping of 0 or
                    // 1 as the other flags have.
                    this.SqlCondition += " AND Using_Flag='" + EscapeSqlLiteral(usingFlag) + "'";
                    this.IfSearch = true;
                    //绑定选项
                    try
                    {
                        ddlUsingFlag.ClearSelection();
                        ddlUsingFlag.Items.FindByValue(usingFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }
                #endregion
                #region 失效标志
                string expiredFlag = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("expiredflag"));
                if (!string.IsNullOrEmpty(expiredFlag))
                {
                    // Expiry is compared against the current time as text produced by DateHelper:
                    // 0 keeps vouchers whose Voucher_Expire_Date is at or after now, and 1 keeps
                    // those before now.
                    if (expiredFlag == "0")
                    {
                        this.SqlCondition += " AND Voucher_Expire_Date>='" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                    else if (expiredFlag == "1")
                    {
                        this.SqlCondition += " AND Voucher_Expire_Date<'" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                    this.IfSearch = true;
                    //绑定选项
                    try
                    {
                        ddlExpiredFlag.ClearSelection();
                        ddlExpiredFlag.Items.FindByValue(expiredFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }
                #endregion
                #region 顾客类型
                string custType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("customertype"));
                if (!string.IsNullOrEmpty(custType))
                {
                    // The customer type is matched exactly, so combined with donateflag=0 (empty
                    // Customer_Type) this clause can match no row.
                    this.SqlCondition += " AND Customer_Type='" + EscapeSqlLiteral(custType) + "'";
                    this.IfSearch = true;
                    //绑定选项
                    try
                    {
                        ddlCustomerType.ClearSelection();
                        ddlCustomerType.Items.FindByValue(custType.ToString()).Selected = true;
                    }
                    catch
                    { }
                }
                #endregion

                // The count uses the same voucher code and condition that LoadMainData passes for
                // each page.
                this.RdCnt = voucher.GetVoucherInstanceDataListCnt(this.voucherCode, this.SqlCondition);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays one SQL string literal; for example, O'Neil
        /// becomes O''Neil. Null is returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 装载主数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            // Rows are always ordered by voucher number. On failure the message goes into result,
            // and the false return tells Act to stop before rendering.
            try
            {
                string orderBy = "VoucherNo ASC";
                DataTable dt = voucher.GetVoucherInstanceDataList(this.voucherCode, currPage, PageSize, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception exc)
            {
                this.result = "绑定数据时发生异常：" + exc.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // CompletePageTo recounts the records before loading, while PageTo reuses RdCnt.
            // pageIndex must be an integer string, or int.Parse throws.
            if (actName == "PageTo" || actName == "CompletePageTo")//翻页
            {
                //装载数据
                if (actName == "CompletePageTo")//翻页时，装载记录数
                {
                    this.RdCnt = voucher.GetVoucherInstanceDataListCnt(this.voucherCode, this.SqlCondition);
                }
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // The reply to a page request is the repeater's rendered HTML.
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // Other actions carry '$'-separated arguments with the ids first; an empty ids
                // part ends the response with an ERROR| message.
                string[] customArgs = customArg.Split(new char[] { '$' });
                //ids
                string ids = customArgs[0];
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }

        #endregion

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = "VoucherNo ASC";
            // Asking for page 1 with int.MaxValue as the page size fetches every row that matches
            // the current condition in one table.
            DataTable dt = voucher.GetVoucherInstanceDataList(this.voucherCode, 1, int.MaxValue, this.SqlCondition, orderBy);

            DataTable dt_Export = new DataTable();
            dt_Export.TableName = "代金券明细";

            #region 添加列

            // These descriptors only supply names and captions; the export table takes its
            // columns, and their order, from this list.
            List<DataColumn> lstColumnsDesired = new List<DataColumn>(){
                new DataColumn(){ColumnName="VoucherNo",Caption="代金券编号"},
                new DataColumn(){ColumnName="Voucher_TakeEffect_Date",Caption="有效期-起始时间"},
                new DataColumn(){ColumnName="Voucher_Expire_Date",Caption="有效期-截止时间"},
                new DataColumn(){ColumnName="Distribute_Operator_Name",Caption="分配人"},
                new DataColumn(){ColumnName="BelongTo_Shop_Name",Caption="领取门店"},
                new DataColumn(){ColumnName="Customer_Type",Caption="顾客类型"},
                new DataColumn(){ColumnName="MemberID",Caption="会员ID"},
                new DataColumn(){ColumnName="Using_Flag",Caption="使用标志"},
                new DataColumn(){ColumnName="Used_Date",Caption="使用时间"},
                new DataColumn(){ColumnName="Used_Shop_Name",Caption="使用门店"}
            };
            foreach (DataColumn dcDesired in lstColumnsDesired)
            {
                DataColumn dcTemp = new DataColumn();
                dcTemp.ColumnName = dcDesired.ColumnName;
                dcTemp.DataType = dcDesired.DataType;
                dcTemp.Caption = dcDesired.Caption;
                dt_Export.Columns.Add(dcTemp);
            }
            #endregion

            #region 添加数据行到dt_Export
            // Every listed column must exist in the source table, or the row indexer throws while
            // copying.
            foreach (DataRow drFrom in dt.Rows)
            {
                DataRow dr = dt_Export.NewRow();
                foreach (DataColumn dcTo in dt_Export.Columns)
                {
                    dr[dcTo.ColumnName] = drFrom[dcTo.ColumnName];
                    if (dcTo.ColumnName == "Customer_Type")
                    {
                        // Stored codes for customer type and using flag are replaced by display
                        // text from the same converters that fill the dropdowns.
                        dr[dcTo.ColumnName] = ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(drFrom[dcTo.ColumnName].ToString());
                    }
                    else if (dcTo.ColumnName == "Using_Flag")
                    {
                        dr[dcTo.ColumnName] = VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(drFrom[dcTo.ColumnName].ToString());
                    }
                }
                dt_Export.Rows.Add(dr);
            }
            #endregion

            //导出到Excel
            List<DataTable> dts = new List<DataTable>();
            dts.Add(dt_Export);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dt_Export.TableName, dts, "");
        }

        #region 搜索

        /// <summary>
        /// 搜索
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            #region 参数接收

            //1.1必填
            string disFlag = ddlAllocateFlag.SelectedValue;
            string donateFlag = ddlDistributeFlag.SelectedValue;
            string usingFlag = ddlUsingFlag.SelectedValue;
            string expiredFlag = ddlExpiredFlag.SelectedValue;
            string custType = ddlCustomerType.SelectedValue;
            // Text equal to the tooltip counts as no keywords, so an untouched box sends an empty
            // keyword and the keyword clause is skipped on reload.
            string keywords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";

            #endregion

            #region 组合Url
            // Only the keywords are URL-encoded; the dropdown values and the voucher code are
            // placed in the URL as they are.
            string url = "vouchercode=" + this.voucherCode + "&disflag=" + disFlag + "&donateflag=" + donateFlag + "&usingflag=" + usingFlag + "&expiredflag=" + expiredFlag + "&customertype=" + custType + "&searchfield=" + searchField + "&keywords=" + Server.UrlEncode(keywords) + "&seachtype=" + searchType;
            // A pagesize already in the current URL is carried over, so the page size survives the
            // search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }

            #endregion

            // The redirect turns the postback into a fresh GET, so Page_Load's non-postback branch
            // rebuilds SqlCondition from these parameters; passing true ends the current response.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        /// <summary>
        /// Each filter dropdown runs the same search as the button, so a change takes effect at
        /// once.
        /// </summary>
        protected void ddlCustomerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlUsingFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlAllocateFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlDistributeFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlExpiredFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        #endregion

        #region 事件和屏蔽

        public void LoadCustomerTypeItems()
        {
            // The leading item has an empty value, which Page_Load treats as no filter.
            ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));
            Array values = System.Enum.GetValues(typeof(Core.Enums.ConsumeCharge.CustomerType));
            // Enum members are unboxed to int, so each item's value is the member's number and its
            // text comes from the converter.
            foreach (int value in values)
            {
                var item = new ListItem(ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                ddlCustomerType.Items.Add(item);
            }
        }

        public void LoadUsingFlagItems()
        {
            ddlUsingFlag.Items.Add(new ListItem("使用标志", ""));
            Array values = System.Enum.GetValues(typeof(Core.Enums.Voucher.VoucherUsingFlag));
            foreach (int value in values)
            {
                var item = new ListItem(VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                ddlUsingFlag.Items.Add(item);
            }
        }

        public string SetRowStyle(DateTime voucherExpireDate)
        {
            // Returns the attribute with a leading space, ready to insert into a row tag. A
            // voucher counts as expired only once the current time is strictly past its expiry
            // date.
            if (DateTime.Now > voucherExpireDate)
            {
                return " class='trExpired'";
            }
            return "";
        }

        #endregion
    }
}
