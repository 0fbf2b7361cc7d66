/*
 * Shows the individual issued instances of one voucher type, chosen by the vouchercode query
 * value, that belong to the current shop, with server-side paging and an Excel export. On first
 * load the page fills the filter dropdowns, builds SqlCondition from the query values for keyword,
 * distribution, use, expiry and customer type, and stores the matching row count in RdCnt. Act
 * then fetches one page at a time through Voucher.GetVoucherInstanceDataList with that condition
 * and renders the repeater. Every filter control redirects through btnSearch_Click, so filters
 * always travel in the query string and are rebuilt on a fresh load. The page markup calls
 * SetRowStyle to mark expired rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Log;
using PRINENOR.Controls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Voucher;
using static PRINENOR.Modules.ObneVel.Core.Enums.Voucher;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge;

using Voucher = PRINENOR.Modules.ObneVel.Core.Business.Voucher.Voucher;
namespace PRINENOR.Modules.ObneVel.voucher
{
    public class shopvoucher_instances : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// A single Voucher business object that serves the row count, paged rows and export data.
        /// </summary>
        Voucher voucher = new Voucher();
        /// <summary>
        /// Read on every request, including Ajax paging and the export postback, because both need
        /// the voucher code.
        /// </summary>
        private string voucherCode;

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlDistributeFlag;
        protected System.Web.UI.WebControls.DropDownList ddlUsingFlag;
        protected System.Web.UI.WebControls.DropDownList ddlExpiredFlag;
        protected System.Web.UI.WebControls.DropDownList ddlCustomerType;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return myRepeater; }
        }
        private void Page_Load(object sender, EventArgs e)
        {
            voucherCode = context.GetStringFromQueryString("vouchercode");
            voucherCode = SecurityHelper.FiltrateSqlInjectionCharacters(voucherCode);
            // Without a voucher code, the page writes a message and ends the response, and nothing
            // else runs.
            if (string.IsNullOrEmpty(voucherCode))
            {
                Response.Write("参数[vouchercode]的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                this.LoadUsingFlagItems();
                this.LoadCustomerTypeItems();
                
                this.SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                // The base filter fixes the voucher type and the owning shop. For example, code
                // V01 and shop S1 give "Voucher_Code='V01' AND BelongTo_Shop_Code='S1'".
                this.SqlCondition = string.Format("Voucher_Code='{0}' AND BelongTo_Shop_Code='{1}'",
                    voucherCode, this.ShopCode);
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                // A keyword filter needs both keywords and a search field. If either is missing,
                // no keyword condition is added.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    this.SqlCondition += " AND";
                    txtKeyWords.Text = keywords;
                    string searchColumn = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Search field "1" searches the voucher number and "2" the name of the
                        // shop where the voucher was used. Any other value throws.
                        if (searchField == "1") { searchColumn = "VoucherNo"; }
                        else if (searchField == "2") { searchColumn = "Used_Shop_Name"; }
                        else { throw new Exception("未知的searchField:" + searchColumn); }
                    }
                    this.SqlCondition += " " + searchColumn;//关键字范围
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchtype"]);
                    // Search type "1" gives a contains match and "2" an exact match. When the
                    // value is absent, a contains match is used. For example, searchfield=1 and
                    // keywords=A12 append " AND VoucherNo LIKE '%A12%'".
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            this.SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        else if (searchType == "2")
                        {
                            this.SqlCondition += " ='" + keywords + "'";
                        }
                    }
                    else
                    {
                        this.SqlCondition += " LIKE '%" + keywords + "%'";
                    }
                    this.IfSearch = true;
                }
                //是否已领
                string donateFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("donateflag"));
                // Donate flag "0" keeps vouchers with no customer type, meaning not yet handed
                // out. Flag "1" keeps vouchers that have one.
                if (!string.IsNullOrEmpty(donateFlag))
                {
                    if (donateFlag == "0")
                    {
                        this.SqlCondition += " AND (Customer_Type IS NULL OR Customer_Type='')";
                    }
                    else if (donateFlag == "1")
                    {
                        this.SqlCondition += " AND (Customer_Type IS NOT NULL AND Customer_Type<>'')";
                    }
                    this.IfSearch = true;

                    // FindByValue returns null for an unknown value. The exception is swallowed,
                    // so the filter still applies even when the dropdown cannot show it.
                    try 
                    { 
                        ddlDistributeFlag.ClearSelection(); 
                        ddlDistributeFlag.Items.FindByValue(donateFlag.ToString()).Selected = true; 

                    } 
                    catch { } 
                }
                //使用标志
                string _usingflag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("usingflag"));
                if (!string.IsNullOrEmpty(_usingflag))
                {
                    // The dropdown values are the integer values of VoucherUsingFlag, so the
                    // column is compared with that number as text.
                    this.SqlCondition += " AND Using_Flag='" + _usingflag + "'";
                    this.IfSearch = true;

                    try
                    {
                        ddlUsingFlag.ClearSelection();
                        ddlUsingFlag.Items.FindByValue(_usingflag.ToString()).Selected = true;
                    }
                    catch { }
                }
                //是否过期
                string expiredflag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("expiredflag"));
                if (!string.IsNullOrEmpty(expiredflag))
                {
                    // Expiry is compared with the current time to the minute. Flag "0" keeps
                    // vouchers that expire now or later, and flag "1" keeps those that expired
                    // before now.
                    if (expiredflag == "0")
                    { //未过期
                        this.SqlCondition += " AND Voucher_Expire_Date>='" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                    else if (expiredflag == "1")
                    { //已过期
                        this.SqlCondition += " AND Voucher_Expire_Date<'" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    } 
                    this.IfSearch = true;

                    try
                    {
                        ddlExpiredFlag.ClearSelection();
                        ddlExpiredFlag.Items.FindByValue(expiredflag.ToString()).Selected = true;
                    }
                    catch { }
                }
                //顾客类型
                string customertype = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("customertype"));
                if (!string.IsNullOrEmpty(customertype))
                {
                    // The value is an integer of the CustomerType enum, as set up in
                    // LoadCustomerTypeItems.
                    this.SqlCondition += " AND Customer_Type='" + customertype + "'";
                    this.IfSearch = true;

                    try
                    {
                        ddlCustomerType.ClearSelection();
                        ddlCustomerType.Items.FindByValue(customertype.ToString()).Selected = true;
                    }
                    catch { }
                }


                // The pager uses this total. It is counted once here with the final condition, and
                // CompletePageTo counts again.
                this.RdCnt = this.voucher.GetVoucherInstanceDataListCnt(voucherCode, this.SqlCondition);
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = "VoucherNo ASC";
                // Fetches only the rows of currPage, using PageSize rows per page and ordered by
                // voucher number. BindDataAndPager binds those rows and the pager together.
                DataTable instanceData = this.voucher.GetVoucherInstanceDataList(voucherCode, currPage, PageSize, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, instanceData);

                return true;

            }
            catch (Exception ex)
            {
                // On failure the message is left in result and false is returned, so Act skips
                // rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

        }

        /// <summary>
        /// 执行AJAX动作
        /// </summary>
        /// <param name="actName">动作</param>
        /// <param name="customArg">动作参数</param>
        /// <param name="pageIndex">页面索引</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts the rows before loading, so the pager reflects rows that
                // changed since the first load. PageTo reuses the stored count.
                if (actName == "CompletePageTo")
                {
                    //重新统计行记录数
                    this.RdCnt = this.voucher.GetVoucherInstanceDataListCnt(voucherCode, this.SqlCondition);
                }

                bool loaded;
                // pageIndex comes from the client as text. A value that is not a number makes
                // Int32.Parse throw.
                loaded = this.LoadMainData(Int32.Parse(pageIndex));
                if (!loaded)
                {
                    return;
                }
                System.Web.UI.Control ct = this.myRepeater;
                PRINENOR.Utils.Control vCntrl = new PRINENOR.Utils.Control();
                this.result = vCntrl.RenderControl(ct);

                return;
            }
            // Other actions expect customArg as "ids$stage", for example "5,8$2". Without a '$',
            // reading subArr[1] throws.
            string[] subArr = customArg.Split('$');
            string ids = subArr[0];
            string stage = subArr[1];
            if (ids.Length == 0)
            {
                // An empty id list gets an "ERROR|" reply, and Response.End stops the request.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrIds = ids.Split(',');
            string strIds = string.Empty;

        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = "VoucherNo ASC";
            // Fetches the whole filtered set as one page: page 1 with int.MaxValue rows, in the
            // same order as the list.
            DataTable instanceData = this.voucher.GetVoucherInstanceDataList(voucherCode, 1, int.MaxValue, this.SqlCondition, orderBy);

            DataTable dt = new DataTable();
            dt.TableName = "代金券明细";
            // The export keeps only these columns, with the captions as headings. Each name must
            // exist in the fetched data, because every value is copied by column name below.
            List<DataColumn> dcList = new List<DataColumn> { 
                new DataColumn() { ColumnName = "VoucherNo", Caption = "代金券编号" },
                new DataColumn() { ColumnName = "Voucher_TakeEffect_Date", Caption = "有效期-起始时间" } ,
                new DataColumn() { ColumnName = "Voucher_Expire_Date", Caption = "有效期-截止时间" } ,
                new DataColumn() { ColumnName = "Distribute_Operator_Name", Caption = "分配人" } ,
                new DataColumn() { ColumnName = "BelongTo_Shop_Name", Caption = "领取门店" } ,
                new DataColumn() { ColumnName = "Customer_Type", Caption = "顾客类型" }  ,
                new DataColumn() { ColumnName = "MemberID", Caption = "会员ID" }  ,
                new DataColumn() { ColumnName = "Using_Flag", Caption = "使用标志" }  ,
                new DataColumn() { ColumnName = "Used_Date", Caption = "使用时间" }  ,
                new DataColumn() { ColumnName = "Used_Shop_Name", Caption = "使用门店" }                     
            };
            foreach (DataColumn columnX in dcList)
            {
                DataColumn columnXN = new DataColumn();
                columnXN.ColumnName = columnX.ColumnName;
                columnXN.DataType = columnX.DataType;
                columnXN.Caption = columnX.Caption;

                dt.Columns.Add(columnXN);
            }

            foreach (DataRow rowX in instanceData.Rows)
            {
                DataRow rowXN = dt.NewRow();
                foreach (DataColumn columnXN in dt.Columns)
                {
                    rowXN[columnXN.ColumnName] = rowX[columnXN.ColumnName];

                    //有值转换
                    if (columnXN.ColumnName == "Customer_Type")
                    {
                        // Customer type and use flag are stored as codes. The converters replace
                        // them with display text in the exported copy only.
                        rowXN[columnXN.ColumnName] = ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(rowX[columnXN.ColumnName].ToString());
                    }
                    else if (columnXN.ColumnName == "Using_Flag")
                    {
                        rowXN[columnXN.ColumnName] = VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(rowX[columnXN.ColumnName].ToString());
                    }
                }
                dt.Rows.Add(rowXN);
            }

            List<DataTable> list = new List<DataTable>();
            list.Add(dt);

            // Sends the single-table list, named by dt.TableName, to the Excel helper for this
            // response.
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, list, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string donateFlag = ddlDistributeFlag.SelectedValue;
            string usingflag = ddlUsingFlag.SelectedValue;
            string expiredflag = ddlExpiredFlag.SelectedValue;
            string customertype = ddlCustomerType.SelectedValue;
            string keywords;
            keywords = txtKeyWords.Text.Trim();
            // The placeholder tooltip text in the box counts as no keywords.
            if (keywords == keywords_ToolTip) { keywords = ""; }
            string searchField = ddlSearchField.SelectedValue;
            // The search button always asks for a contains match.
            string seachType = "1";
            // Puts every filter into the query string, with the keywords URL-encoded, so the
            // redirected first load rebuilds the same SqlCondition.
            string url = "vouchercode=" + voucherCode
                + "&donateflag=" + donateFlag
                + "&usingflag=" + usingflag
                + "&expiredflag=" + expiredflag
                + "&customertype=" + customertype
                + "&searchfield=" + searchField
                + "&keywords=" + Server.UrlEncode(keywords)
                + "&seachtype=" + seachType;
            // Carries over the page size so it survives a change of filter.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        protected void ddlCustomerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each filter dropdown reuses the search redirect, so a selection applies at once.
            this.btnSearch_Click(sender, e);
        }

        protected void ddlUsingFlag_SelectedIndexChanged(object sender, EventArgs e)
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

        public void LoadCustomerTypeItems()
        {
            // The first item has an empty value, which means no filter. Each later item holds an
            // enum integer as its value and the converter's text as its label.
            ddlCustomerType.Items.Add(new System.Web.UI.WebControls.ListItem("顾客类型", ""));
            Array vlArr = Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.CustomerType));
            // Enum.GetValues returns boxed enum values. Each one unboxes to int because the enum
            // is int-based.
            foreach (int vl in vlArr)
            {
                System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(vl.ToString()), vl.ToString());
                ddlCustomerType.Items.Add(li);
            }
        }
        public  void LoadUsingFlagItems()
        {
            ddlUsingFlag.Items.Add(new System.Web.UI.WebControls.ListItem("使用标志", ""));
            Array vlArr = Enum.GetValues(typeof(VoucherUsingFlag));
            foreach (int vl in vlArr)
            {
                System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(vl.ToString()), vl.ToString());
                ddlUsingFlag.Items.Add(li);
            }
        }

        /// <summary>
        /// Returns a class attribute with a leading space for use inside a row tag. For example, a
        /// voucher that expired yesterday gets " class='trExpired'", and a voucher that is still
        /// valid gets an empty string.
        /// </summary>
        public string SetRowStyle(DateTime voucherExpireDate)
        {
            if (DateTime.Now > voucherExpireDate)
            { return " class='trExpired'"; }
            
            return "";
        }
    }
}
