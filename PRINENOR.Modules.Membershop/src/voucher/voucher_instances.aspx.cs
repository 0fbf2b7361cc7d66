/*
 * Lists the individual vouchers issued under one voucher code, with filtering, paging and Excel
 * export. On the first GET, Page_Load requires a vouchercode query value and fills the using-flag
 * and customer-type dropdowns. It then turns the URL's keyword, search field and flag parameters
 * into the SqlCondition filter string and a total count. Later paging requests arrive through Act,
 * which calls LoadMainData to fetch and bind one page and renders the repeater to markup; the
 * export runs the same filter without a page limit. Searching never filters in place:
 * btnSearch_Click and each dropdown change redirect to this page with the choices in the query
 * string, so Page_Load rebuilds the filter.
 */
#region

using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

#endregion

using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;
using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter;
using static PRINENOR.Modules.Membershop.Core.Enums.Voucher;
using static PRINENOR.Modules.Membershop.Core.Enums.VoucherConverter;
namespace PRINENOR.Modules.Membershop.voucher
{
    public class voucher_instances : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Single business object shared by Page_Load, LoadMainData, Act and the export for both
        /// the count and the row queries.
        /// </summary>
        private readonly Core.Business.Voucher.Voucher voucher = new Core.Business.Voucher.Voucher();
        /// <summary>
        /// Set at the start of every Page_Load, which in the page lifecycle runs before postback
        /// event handlers such as the export and search clicks, so they can rely on it.
        /// </summary>
        private string voucherCode;

        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlAllocateFlag;
        protected DropDownList ddlDistributeFlag;
        protected DropDownList ddlUsingFlag;
        protected DropDownList ddlExpiredFlag;
        protected DropDownList ddlCustomerType;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// Hands the base class the repeater that page data is bound into.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        private void Page_Load(object sender, EventArgs e)
        {
            voucherCode = context.GetStringFromQueryString("vouchercode");
            voucherCode = SecurityHelper.FiltrateSqlInjectionCharacters(voucherCode);
            // An empty or missing code ends the response with an error message, so nothing below
            // runs without a code.
            if (String.IsNullOrEmpty(voucherCode))
            {
                Response.Write("参数[vouchercode]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                LoadUsingFlagItems();
                LoadCustomerTypeItems();
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // Every filter starts from the voucher code, and later clauses are appended with
                // AND; quotes are doubled, so a value O'K reaching this call becomes
                // Voucher_Code='O''K'.
                SqlCondition = "Voucher_Code='" + EscapeSqlLiteral(voucherCode) + "'";

                #region 接收URL参数

                string keyWord = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                // Keyword search needs both a keyword and a field number; if either is missing, it
                // is skipped entirely.
                if (!String.IsNullOrEmpty(keyWord) && !String.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";

                    /*为搜索框重新填入keyWord*/
                    txtKeyWords.Text = keyWord;
                    var word = "";
                    if (!String.IsNullOrEmpty(searchField))
                    {
                        // Field numbers 1 to 3 map to VoucherNo, BelongTo_Shop_Name and
                        // Used_Shop_Name; any other value throws.
                        if (searchField == "1")
                            word = "VoucherNo";
                        else if (searchField == "2")
                            word = "BelongTo_Shop_Name";
                        else if (searchField == "3")
                            word = "Used_Shop_Name";
                        else
                            throw new Exception("未知的searchField:" + word);
                    }
                    SqlCondition = SqlCondition + " " + word;
                    var searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    var keyWordLiteral = EscapeSqlLiteral(keyWord);
                    // searchtype 1 gives a contains match, 2 an exact match, and an absent type
                    // defaults to contains; e.g. field 1, keyword 0012 and no type appends
                    // VoucherNo LIKE '%0012%'.
                    if (!String.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                            SqlCondition = SqlCondition + " LIKE '%" + keyWordLiteral + "%'";
                        else if (searchType == "2")
                            SqlCondition = SqlCondition + " ='" + keyWordLiteral + "'";
                    }
                    else
                        SqlCondition = SqlCondition + " LIKE '%" + keyWordLiteral + "%'";
                    IfSearch = true;
                }

                string disFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("disflag"));
                if (!String.IsNullOrEmpty(disFlag))
                {
                    // disflag 0 keeps vouchers with no owning shop code (null or empty) and 1
                    // those with one; other values add no clause but still mark the page as
                    // searched.
                    if (disFlag == "0")
                        SqlCondition += " AND (BelongTo_Shop_Code IS NULL OR BelongTo_Shop_Code='')";
                    else if (disFlag == "1")
                        SqlCondition += " AND (BelongTo_Shop_Code IS NOT NULL AND BelongTo_Shop_Code<>'')";
                    IfSearch = true;

                    /*为页面下拉框设置默认值*/
                    try
                    {
                        ddlAllocateFlag.ClearSelection();
                        // FindByValue returns null for a value not in the list, so the dereference
                        // throws and the empty catch leaves the dropdown with nothing selected;
                        // each dropdown below is restored the same way.
                        ddlAllocateFlag.Items.FindByValue(disFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                string donateFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("donateflag"));
                if (!String.IsNullOrEmpty(donateFlag))
                {
                    // donateflag filters on whether Customer_Type is set, the same test the export
                    // uses to label rows as distributed or not.
                    if (donateFlag == "0")
                        SqlCondition += " AND (Customer_Type IS NULL OR Customer_Type='')";
                    else if (donateFlag == "1")
                        SqlCondition += " AND (Customer_Type IS NOT NULL AND Customer_Type<>'')";
                    IfSearch = true;

                    /*为页面下拉框设置默认值*/
                    try
                    {
                        ddlDistributeFlag.ClearSelection();
                        ddlDistributeFlag.Items.FindByValue(donateFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                string usingFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("usingflag"));
                if (!String.IsNullOrEmpty(usingFlag))
                {
                    int usingFlagValue;
                    // Only a value that parses as an integer adds a clause; a non-numeric
                    // usingflag adds nothing yet still sets IfSearch, and its raw text is still
                    // used to pick the dropdown item.
                    if (Int32.TryParse(usingFlag, out usingFlagValue))
                        SqlCondition += " AND Using_Flag='" + usingFlagValue.ToString() + "'";
                    IfSearch = true;

                    /*为页面下拉框设置默认值*/
                    try
                    {
                        ddlUsingFlag.ClearSelection();
                        ddlUsingFlag.Items.FindByValue(usingFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                string expiredFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("expiredflag"));
                if (!String.IsNullOrEmpty(expiredFlag))
                {
                    // expiredflag 0 keeps vouchers expiring at or after the current time and 1
                    // those already expired; the time is compared as the string DateHelper
                    // produces.
                    if (expiredFlag == "0")
                        SqlCondition += " AND Voucher_Expire_Date>='" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    else if (expiredFlag == "1")
                        SqlCondition += " AND Voucher_Expire_Date<'" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    IfSearch = true;

                    /*为页面下拉框设置默认值*/
                    try
                    {
                        ddlExpiredFlag.ClearSelection();
                        ddlExpiredFlag.Items.FindByValue(expiredFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                string customerType = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("customertype"));
                if (!String.IsNullOrEmpty(customerType))
                {
                    int customerTypeValue;
                    // Same integer-only rule as usingflag; the dropdown's option values are the
                    // numeric enum values from LoadCustomerTypeItems, so a dropdown choice parses.
                    if (Int32.TryParse(customerType, out customerTypeValue))
                        SqlCondition += " AND Customer_Type='" + customerTypeValue.ToString() + "'";
                    IfSearch = true;

                    /*为页面下拉框设置默认值*/
                    try
                    {
                        ddlCustomerType.ClearSelection();
                        ddlCustomerType.Items.FindByValue(customerType.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                #endregion

                // The total row count is computed here with the finished filter; paging recounts
                // only on CompletePageTo.
                RdCnt = voucher.GetVoucherInstanceDataListCnt(voucherCode, SqlCondition);
            }
        }

        /// <summary>
        /// Fetches one page of the filtered rows, selected by currPage and the base PageSize and
        /// ordered by VoucherNo, and binds it with the pager. On any exception it stores the
        /// message in result and returns false, so Act skips rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = "VoucherNo ASC";
                DataTable dtSource = voucher.GetVoucherInstanceDataList(voucherCode, currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dtSource);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Both paging actions load and render the requested page; CompletePageTo first
            // refreshes RdCnt so the pager uses a fresh count for the same filter.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = voucher.GetVoucherInstanceDataListCnt(voucherCode, SqlCondition);
                }
                // pageIndex must be an integer string, because Int32.Parse throws otherwise.
                if (!LoadMainData(Int32.Parse(pageIndex)))
                    return;
                // The bound repeater's markup becomes the result string instead of being rendered
                // as part of the page.
                result = new Utils.Control().RenderControl(rpMain);

                return;
            }

            // Other actions expect customArg as ids$pageSize: the part before the first '$' is a
            // comma-separated id list and the part after it the page size, so a customArg without
            // '$' throws at the [1] index.
            string pageSize = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                // An empty id list is answered with an ERROR|-prefixed message, and the response
                // ends.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrIds = ids.Split(',');
            string idTemp = string.Empty;
        }

        /// <summary>
        /// 导出明细
        /// </summary>        
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = "VoucherNo ASC";
            // Page 1 with Int32.MaxValue as the page size returns every row matching the current
            // filter, in VoucherNo order.
            DataTable dtSource = voucher.GetVoucherInstanceDataList(voucherCode, 1, Int32.MaxValue, SqlCondition, orderBy);

            /*准备报表数据源*/
            DataTable dt = new DataTable();
            dt.TableName = "代金券明细";

            // Each template column supplies only a name and a caption; its DataType is the
            // DataColumn default, string, so every export column is a string column.
            foreach (DataColumn dc in new[]
		    		{
		    			new DataColumn(){ColumnName="VoucherNo",Caption="代金券编号"},
		    			new DataColumn(){ColumnName="Voucher_TakeEffect_Date",Caption="有效期-起始时间"},
		    			new DataColumn(){ColumnName="Voucher_Expire_Date",Caption="有效期-截止时间"},
		    			new DataColumn(){ColumnName="Batch_No",Caption="发行批号"},
		    			new DataColumn(){ColumnName="FFBZ",Caption="分发标志"},
		    			new DataColumn(){ColumnName="Customer_Type",Caption="顾客类型"},
		    			new DataColumn(){ColumnName="MemberID",Caption="会员ID"},
		    			new DataColumn(){ColumnName="Using_Flag",Caption="使用标志"},
		    			new DataColumn(){ColumnName="Used_Date",Caption="使用时间"},
		    	})
            {
                DataColumn newDc = new DataColumn();
                newDc.ColumnName = dc.ColumnName;
                newDc.DataType = dc.DataType;
                newDc.Caption = dc.Caption;
                dt.Columns.Add(newDc);
            }

            foreach (DataRow drSource in dtSource.Rows)
            {
                DataRow drTarget = dt.NewRow();
                // Each output row is filled by column name: Customer_Type and Using_Flag are
                // translated from stored values to display text, FFBZ is derived, and the rest are
                // copied, so every listed name other than FFBZ must exist in the source table.
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ColumnName == "Customer_Type")
                    {
                        drTarget[dc.ColumnName] = CustomerTypeConverter.Convert_Value_ToText(drSource[dc.ColumnName].ToString());
                    }
                    else if (dc.ColumnName == "Using_Flag")
                    {
                        drTarget[dc.ColumnName] = VoucherUsingFlagConverter.Convert_Value_ToText(drSource[dc.ColumnName].ToString());
                    }
                    else if (dc.ColumnName == "FFBZ")
                    {
                        // FFBZ is not read from the source: an empty Customer_Type gives the first
                        // label and any other value the second, matching donateflag's test.
                        drTarget[dc.ColumnName] = String.IsNullOrEmpty(drSource["Customer_Type"].ToString()) ? "未分发" : "已分发";
                    }
                    else
                    {
                        drTarget[dc.ColumnName] = drSource[dc.ColumnName];
                    }
                }
                dt.Rows.Add(drTarget);
            }

            /*调用模板生成Excel数据文件*/
            var dtList=new System.Collections.Generic.List<DataTable>();
            dtList.Add(dt);
            // Passes the table name, a list holding the single table, and an empty string to
            // ExcelHelper.ExportToExcel_AspNet.
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, dtList, "");
        }

        /// <summary>
        /// 执行查询
        /// </summary>        
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Builds a query string from the current filter controls and redirects to the same
            // page, so the next GET reruns Page_Load's filter parsing; an empty dropdown value
            // means no filter for that flag.
            string disFlag = ddlAllocateFlag.SelectedValue;
            string donateFlag = ddlDistributeFlag.SelectedValue;
            string usingFlag = ddlUsingFlag.SelectedValue;
            string expiredFlag = ddlExpiredFlag.SelectedValue;
            string customerType = ddlCustomerType.SelectedValue;
            // Text equal to the keywords_ToolTip placeholder counts as no keyword, which also
            // turns off keyword search, since Page_Load needs both a keyword and a field.
            string keyWord = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";

            // Only the keyword is URL-encoded; the voucher code and dropdown values are written as
            // they are.
            var query = "vouchercode=" + voucherCode 
                +"&disflag=" + disFlag
                + "&donateflag=" + donateFlag
                + "&usingflag=" + usingFlag
                + "&expiredflag=" + expiredFlag
                + "&customertype=" + customerType
                + "&searchfield=" + searchField
                + "&keywords=" + Server.UrlEncode(keyWord) 
                + "&seachtype=" + searchType;

            // A pagesize in the current URL is carried over to the redirect target.
            if (!String.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                query += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current response once the redirect is issued.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + query, true);
        }


        #region Utility method

        /// <summary>
        /// 选择列表处理-顾客类型
        /// </summary>        
        protected void ddlCustomerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every filter dropdown change reruns the search, so a selection immediately reloads
            // the page with the new query.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 选择列表处理-使用标志
        /// </summary>        
        protected void ddlUsingFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 选择列表处理-分配标志
        /// </summary>        
        protected void ddlAllocateFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 选择列表处理-分发标志
        /// </summary>        
        protected void ddlDistributeFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 选择列表处理-过期标志
        /// </summary>        
        protected void ddlExpiredFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        #endregion

        /// <summary>
        /// Adds a placeholder item with an empty value, which Page_Load treats as no customer-type
        /// filter, then one item per CustomerType member with its numeric value and converter text.
        /// </summary>
        public void LoadCustomerTypeItems()
        {
            /*添加顾客类型筛选项*/
            ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));
            var enms = Enum.GetValues(typeof(CustomerType));
            // The foreach unboxes each enum value to int, so the enum's underlying type must be
            // int.
            foreach (int enm in enms)
            {
                var strVar = new ListItem(CustomerTypeConverter.Convert_Value_ToText(enm.ToString()), enm.ToString());
                ddlCustomerType.Items.Add(strVar);
            }
        }

        /// <summary>
        /// Same pattern for VoucherUsingFlag; the numeric values are what Page_Load parses from
        /// usingflag.
        /// </summary>
        public void LoadUsingFlagItems()
        {
            /*添加使用标志筛选项*/
            ddlUsingFlag.Items.Add(new ListItem("使用标志", ""));
            var enms = Enum.GetValues(typeof(VoucherUsingFlag));
            foreach (int enm in enms)
            {
                var strVar = new ListItem(VoucherUsingFlagConverter.Convert_Value_ToText(enm.ToString()), enm.ToString());
                ddlUsingFlag.Items.Add(strVar);
            }
        }

        /// <summary>
        /// Doubles each single quote, as SQL requires for a quote inside a quoted literal, and
        /// turns null into an empty string; e.g. it's becomes it''s.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns a class attribute fragment for markup: an expiry strictly before now yields
        /// class trExpired, and an expiry at or after now yields an empty string.
        /// </summary>
        public string SetRowStyle(DateTime voucherExpireDate)
        {
            if (DateTime.Now > voucherExpireDate)
                return " class='trExpired'";
            else
                return "";
        }    
    }
}
