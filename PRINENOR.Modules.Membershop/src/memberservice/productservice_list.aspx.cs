/*
 * Shows a paged list of service cards and lets staff search them, void one, change renewal
 * intention in bulk, and export the filtered list to Excel. On the first load Page_Load turns the
 * query string into a SQL WHERE fragment in base.SqlCondition and counts the matching rows.
 * LoadMainData, Act and the Excel export all reuse that stored condition and base.OrderBy. The
 * search button does not filter directly: btnSearch_Click encodes the form into a query string and
 * redirects back to this page, where Page_Load rebuilds the condition. Act handles the
 * script-driven actions: paging, voiding and renewal-intention updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.MemberService;
using PRINENOR.Modules.Membershop.Core.Models.MemberService;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Enums.MemberService;
using PRINENOR.Modules.Membershop.Core.Models.Basic;

using static PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductService;
namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class productservice_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Single business-service instance shared by every handler in this page for counting,
        /// listing, voiding and updating cards.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.MemberService.ProductService productService = new PRINENOR.Modules.Membershop.Core.Business.MemberService.ProductService();

        /// <summary>
        /// 页面加载，绑定数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // The filter is built only on the first request; postbacks and Act calls reuse the
            // SqlCondition and OrderBy the base page holds from that request.
            if (!this.Page.IsPostBack)
            {
                LoadRenewIntentionItems();

                // Remembers the current page index in the hidden field so paging can resume at the
                // same page.
                SaveCurrentPageIndex(this.hfCurrPage);
                base.IfSearch = false;
                // Every listing starts from cards in Normal status, given by the enum's numeric
                // value, and is sorted so the soonest expiry comes first.
                base.SqlCondition = "Status='" + Status.Normal.ToString("d") + "'";
                base.OrderBy = "Service_EndDate ASC";

                //如果没有做任何搜索，则显示前后1个月内到期的数据
                if (Request.QueryString["issearch"] == null)
                {
                    // With no search requested, the list defaults to cards whose end date lies
                    // between one month ago and one month ahead, and the two date boxes show that
                    // range.
                    this.txtServiceExpireBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.txtServiceExpireEndDate.Text = DateTime.Now.AddMonths(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The same two formatted dates feed both the text boxes and the SQL, so what
                    // the user sees matches the filter. Both bounds are inclusive here.
                    base.SqlCondition += " AND (Service_EndDate>='" + this.txtServiceExpireBeginDate.Text + "' AND Service_EndDate<='" + this.txtServiceExpireEndDate.Text + "')";
                    base.IfSearch = true;
                }
                else
                {
                    // The keyword filter is added only when both a keyword and a searchfield code
                    // are present; if either is missing, no keyword clause is added.
                    string sNamex = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);//过滤特殊字符
                    string skeySearchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(sNamex) && !string.IsNullOrEmpty(skeySearchField))
                    {
                        // The clause is built in pieces: " AND", then the column name, then either
                        // LIKE or = with the quoted keyword.
                        base.SqlCondition += " AND";
                        this.txtKeyWords.Text = sNamex;

                        string sfieldName = "";
                        if (!string.IsNullOrEmpty(skeySearchField))
                        {
                            // Numeric codes 1 to 8 from the searchfield parameter pick the column.
                            // For example, "2" searches CardNo.
                            if (skeySearchField == "1")
                            {
                                sfieldName = "[Name]";
                            }
                            else if (skeySearchField == "2")
                            {
                                sfieldName = "CardNo";
                            }
                            else if (skeySearchField == "3")
                            {
                                sfieldName = "MobileNo";
                            }
                            else if (skeySearchField == "4")
                            {
                                sfieldName = "MemberID";
                            }
                            else if (skeySearchField == "5")
                            {
                                sfieldName = "Operator_Name";
                            }
                            else if (skeySearchField == "6")
                            {
                                sfieldName = "UID";
                            }
                            else if (skeySearchField == "7")
                            {
                                sfieldName = "Item_Name";
                            }
                            else if (skeySearchField == "8")
                            {
                                sfieldName = "Shop_Name";
                            }
                            else
                            {
                                // Any other code throws, so an unmapped field never produces an
                                // incomplete clause.
                                throw new Exception("未知的searchField:" + skeySearchField);
                            }
                        }

                        base.SqlCondition += " " + sfieldName;
                        // Single quotes are doubled so the keyword stays inside the SQL string
                        // literal; for example O'Neil becomes O''Neil.
                        string sNamexLiteral = sNamex.Replace("'", "''");
                        string sKeySearchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Search type "1" gives a substring match and "2" an exact match. Any
                        // other non-empty value appends no operator after the column name.
                        if (!string.IsNullOrEmpty(sKeySearchType))
                        {
                            if (sKeySearchType == "1")//模糊查询
                            {
                                base.SqlCondition += " LIKE '%" + sNamexLiteral + "%'";
                            }
                            else if (sKeySearchType == "2")//精确查询
                            {
                                base.SqlCondition += " ='" + sNamexLiteral + "'";
                            }
                        }
                        else
                        {
                            // With no searchtype parameter the search defaults to a substring
                            // (LIKE '%…%') match.
                            base.SqlCondition += " LIKE '%" + sNamexLiteral + "%'";
                        }
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            // FindByValue returns null when no item matches, and the resulting
                            // exception is swallowed. An unknown value therefore leaves the
                            // dropdown unselected without failing the page.
                            this.ddlSearchField.Items.FindByValue(skeySearchField).Selected = true;
                        }
                        catch { }
                        base.IfSearch = true;
                    }

                    //特权卡到期时间开始

                    string sServiceExpireBeginDate = Request.QueryString["expirebegindate"];
                    // The begin date is used only if it parses as a date, and it is an inclusive
                    // lower bound.
                    if (!string.IsNullOrEmpty(sServiceExpireBeginDate) && DataValidator.IsDateTime(sServiceExpireBeginDate))
                    {
                        base.SqlCondition += " AND Service_EndDate>='" + sServiceExpireBeginDate.Replace("'", "''") + "'";
                        this.txtServiceExpireBeginDate.Text = sServiceExpireBeginDate;
                        base.IfSearch = true;
                    }

                    //特权卡到期时间结束
                    string sServiceExpireEndDate = Request.QueryString["expireenddate"];
                    if (!string.IsNullOrEmpty(sServiceExpireEndDate) && DataValidator.IsDateTime(sServiceExpireEndDate))
                    {
                        // The end date is pushed forward one day and compared with strict
                        // less-than. An end date D therefore includes every time during day D up
                        // to midnight.
                        string sConvertDate = DateTime.Parse(sServiceExpireEndDate).AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        base.SqlCondition += " AND Service_EndDate<'" + sConvertDate + "'";
                        this.txtServiceExpireEndDate.Text = sServiceExpireEndDate;
                        base.IfSearch = true;
                    }

                    //到期时间规则
                    string sServiceExpireDateRule = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["expiredaterule"]);
                    // The expiry-rule value only restores the dropdown selection and marks the
                    // page as searched; it adds nothing to SqlCondition.
                    if (!string.IsNullOrEmpty(sServiceExpireDateRule))
                    {
                        base.IfSearch = true;

                        try
                        {
                            this.ddlServiceExpireDate.ClearSelection();
                            this.ddlServiceExpireDate.Items.FindByValue(sServiceExpireDateRule).Selected = true;
                        }
                        catch { }
                    }

                    // A value of -1 means the parameter is absent or not an integer, so no
                    // intention filter is applied.
                    int iServiceRenewIntention = context.GetIntFromQueryString("renewintention");
                    if (iServiceRenewIntention != -1)
                    {
                        base.SqlCondition += " AND Renew_Intention=" + iServiceRenewIntention.ToString();
                        base.IfSearch = true;

                        try
                        {
                            this.ddlRenewIntention.ClearSelection();
                            this.ddlRenewIntention.Items.FindByValue(iServiceRenewIntention.ToString()).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    string sNotifyTimesOpr = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("notifytimesopr"));
                    string sNotifyTimes = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("notifytimes"));
                    // The operator must be one of these comparison tokens after decoding. The
                    // count must be an integer, so only a comparison and a number are appended.
                    string[] allowedNotifyTimesOprs = { "=", ">", "<", ">=", "<=", "<>", "!=" };

                    // btnSearch_Click writes "=" as "$" in the URL, so "$" is turned back into "="
                    // before the check. For example ">$" with 2 becomes " AND
                    // Last_Notify_Times>=2".
                    if (!string.IsNullOrEmpty(sNotifyTimesOpr) && !string.IsNullOrEmpty(sNotifyTimes)
                        && allowedNotifyTimesOprs.Contains(sNotifyTimesOpr.Replace("$", "="))
                        && DataValidator.IsInt(sNotifyTimes))
                    {
                        sNotifyTimesOpr = sNotifyTimesOpr.Replace("$", "=");
                        base.SqlCondition += " AND Last_Notify_Times" + sNotifyTimesOpr + sNotifyTimes;
                        base.IfSearch = true;

                        try
                        {
                            this.ddlNotifyTimesOperator.ClearSelection();
                            this.ddlNotifyTimesOperator.Items.FindByValue(sNotifyTimesOpr).Selected = true;
                        }
                        catch
                        {
                        }

                        this.txtNotifyTimes.Text = sNotifyTimes;
                    }
                }
                // Counts rows under the final condition so the base pager can work out the page
                // count.
                base.RdCnt = this.productService.GetDataListCnt(base.SqlCondition);
            }
        }
     
        /// <summary>
        /// 装载主要数据.
        /// </summary>
        /// <param name="currPage">当前页.</param>
        private bool LoadMainData(int currPage)
        {
            // Any failure while loading or binding is reported through result and a false return,
            // not an exception. Act then stops before rendering.
            try
            {
                string sOrderByCondition = base.OrderBy;
                // Fetches only the requested page, using the base page size with the stored
                // condition and order.
                DataTable dt = this.productService.GetDataList(currPage, base.PageSize, base.SqlCondition, sOrderByCondition);

                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #region 处理实现页面与脚本间交互的动作处理以及用户控件与页面间交互处理
        /// <summary>
        /// Dispatches the script actions by name. customArg is expected as "ids$value", for example
        /// "12,15$2" for two cards and the new value 2.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Paging rebinds the repeater for the given page and returns its rendered HTML as the
            // result.
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            // customArg must contain a "$". The part before it is a comma-separated ID list and
            // the part after is the action's argument.
            string sIDs = customArg.Split('$')[0];
            string schange = customArg.Split('$')[1];
            // An empty ID list writes an ERROR| message and ends the response.
            if (sIDs.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] pk_IDs = sIDs.Split(',');
            string errorInfo = string.Empty;

            switch (actName)
            {
                case "CX":
                    // Voiding works on exactly one card; selecting more is rejected before any
                    // change.
                    if (pk_IDs.Length > 1)
                    {
                        this.result = base.CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }

                    //作废

                    try
                    {
                        string sActionReason = SecurityHelper.FiltrateSqlInjectionCharacters(schange);
                        string sBizLogRID = null;//业务日志表的业务日志号
                        
                        // The current employee and shop are passed along, and the text after "$"
                        // is used as the voiding reason.
                        if (!productService.SetInvalid(int.Parse(sIDs), EmployeeID, EmployeeName, ShopCode, ShopName, sActionReason, out errorInfo))
                        {
                            this.result = base.CreateServerActResult("作废失败：" + errorInfo, false);
                        }
                        else
                        {
                            this.result = base.CreateServerActResult("作废成功！", true, sBizLogRID);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.result = base.CreateServerActResult("作废失败：" + ex.Message, false);
                    }
                    break;
                // Each selected ID is updated on its own, so one failure, including an unparsable
                // ID, does not stop the rest.
                case "ChangeRenewIntention"://变更续期意向
                    string sNewIntention = schange;
                    int successCnt = 0;
                    int failCnt = 0;

                    foreach (string id in pk_IDs)
                    {
                        try
                        {
                            if (productService.UpdateRenewIntention(int.Parse(id), sNewIntention))
                            {
                                successCnt++;
                            }
                            else
                            {
                                failCnt++;
                            }
                        }
                        catch (Exception)
                        {
                            failCnt++;
                        }
                    }

                    // Reports the selected, succeeded and failed counts. For 3 IDs with one
                    // failure, it reports 3, 2 and 1.
                    this.result = "操作完毕！共选中 " + pk_IDs.Length.ToString() + " 条记录，更新成功 " + successCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";
                    break;
                default: break;
            }
        }
        #endregion

        #region 导出Excel
        /// <summary>
        /// 导出到Excel.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sOrderByCondition = base.OrderBy;
            // Exports every matching row, not just the current page, under the same condition and
            // order as the list.
            DataTable dtbl = this.productService.GetDataList(base.SqlCondition, sOrderByCondition);//注意：产品可以要求客户至多导出多少页数据，比如不超过2000行.因为数据过大，客户只有得到空白结果

            DataTable dexcelData = new DataTable();
            dexcelData.TableName = "服务卡列表";


            //1.生成excel行头
            List<DataColumn> cols = new List<DataColumn>() { 
                new DataColumn() { ColumnName = "RID", Caption = "服务卡ID" },
                new DataColumn() { ColumnName = "MemberID", Caption = "会员ID" },
                new DataColumn(){ ColumnName = "CardNo",Caption="会员卡号" },
                new DataColumn(){ ColumnName = "Name",Caption="会员姓名" },
                new DataColumn(){ ColumnName = "MobileNo", Caption = "手机号" },
                new DataColumn(){ ColumnName = "Item_Name", Caption = "商品名称" },
                new DataColumn(){ ColumnName="UID",Caption="商品唯一识别码"},
                new DataColumn(){ ColumnName = "Service_EndDate", Caption = "服务到期日期" },
                new DataColumn(){ ColumnName = "Register_Date", Caption = "服务卡创建日期" },
                new DataColumn(){ ColumnName = "Operator_Name", Caption = "创建人" },
                new DataColumn(){ ColumnName = "Shop_Name", Caption = "创建门店" },
                new DataColumn(){ ColumnName = "Renew_Intention", Caption="续期意向" },
                new DataColumn(){ ColumnName = "Last_Notify_Times", Caption = "续期通知次数" },
                new DataColumn(){ ColumnName = "Last_Notify_Date", Caption = "最近一次通时间"}
            };

            // Copies each column's name, type and Chinese caption into the export table. The type
            // is left at the DataColumn default of string.
            foreach (DataColumn col in cols)
            {
                DataColumn dataColumn = new DataColumn();
                dataColumn.ColumnName = col.ColumnName;
                dataColumn.DataType = col.DataType;
                dataColumn.Caption = col.Caption;//将程序中定义好的第一行的中文字符串插入到数据源第1行
                dexcelData.Columns.Add(dataColumn);
            }


            //2.生成excel数据行
            foreach (DataRow row in dtbl.Rows)
            {
                DataRow dataRow = dexcelData.NewRow();
                foreach (DataColumn col in dexcelData.Columns)
                {
                    // Copies values by column name, so the source table must contain each of these
                    // 14 columns or the indexer throws.
                    dataRow[col.ColumnName] = row[col.ColumnName];
                }
                dexcelData.Rows.Add(dataRow);
            }

            List<DataTable> dataTables = new List<DataTable>();
            dataTables.Add(dexcelData);
            // The single table is wrapped in a list because the helper takes a list of sheets. The
            // table name serves as the export name.
            ExcelHelper.ExportToExcel_AspNet(dexcelData.TableName, dataTables, "");//产品可以要求excel文件名中包含会员的用户名或会员账户，以便知道是哪位会员操作的。

        }
        #endregion

        #region 实现页面已经使用了的抽象方法或虚拟方法
        /// <summary>
        /// 检索页面中的所有控件，组合出过滤条件，并以查询参数重新定向到本页面.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The tooltip placeholder text counts as an empty keyword.
            string sNamex = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string skeySearchField = this.ddlSearchField.SelectedValue;
            string skeySearchViewType = "1";
            string sServiceExpireDate = this.ddlServiceExpireDate.SelectedValue;
            string sServiceExpireBeginDate = this.txtServiceExpireBeginDate.Text.Trim();
            string sServiceExpireEndDate = this.txtServiceExpireEndDate.Text.Trim();
            string sServiceRenewIntention = this.ddlRenewIntention.SelectedValue;
            string sNotifyTimesOpr = this.ddlNotifyTimesOperator.SelectedValue;
            string sNotifyTimes = this.txtNotifyTimes.Text.Trim();
            // Only the keyword is URL-encoded. The other values come from dropdowns, date boxes
            // and the count box. issearch=1 tells Page_Load to read these parameters and not apply
            // the default date range.
            string sSearchParameters = "keywords=" + Server.UrlEncode(sNamex) + "&searchfield=" + skeySearchField + "&seachtype=" + skeySearchViewType + "&expiredaterule=" + sServiceExpireDate + "&expirebegindate=" + sServiceExpireBeginDate + "&expireenddate=" + sServiceExpireEndDate + "&renewintention=" + sServiceRenewIntention + "&issearch=1";

            if (sNotifyTimesOpr != "" && sNotifyTimes != ""
                && DataValidator.IsInt(sNotifyTimes)
                )
            {
                // "=" in the operator is written as "$" so operators like ">=" survive in the
                // query string. Page_Load turns them back.
                sSearchParameters += "&notifytimesopr=" + sNotifyTimesOpr.Replace("=", "$") + "&notifytimes=" + sNotifyTimes;
            }

            // Keeps the current page size across the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                sSearchParameters += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirects and ends the current request, so the new filter is built by Page_Load on
            // the next GET.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + sSearchParameters, true);

        }
        #endregion

        protected void ddlRenewIntention_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the intention dropdown runs the full search redirect immediately.
            btnSearch_Click(sender, e);
        }

        #region 业务相关

        /// <summary>
        /// 加载续期意向类别
        /// </summary>
        public void LoadRenewIntentionItems()
        {
            // Adds one item per RenewIntention value, with the numeric value as the item value.
            // The foreach cast needs the enum's underlying type to be int.
            Array aryNum = Enum.GetValues(typeof(RenewIntention));
            ListItem li = null;
            foreach (int ii in aryNum)
            {
                // The same ListItem object is added to both the radio list and the dropdown.
                li = new ListItem(ProductServiceConverter.RenewIntentionConverter.Convert_Value_ToText(ii.ToString()), ii.ToString());
                this.rblRenewIntention.Items.Add(li);
                this.ddlRenewIntention.Items.Add(li);
            }

            // The leading item has an empty value, which btnSearch_Click sends as renewintention
            // with no value; Page_Load then applies no intention filter.
            this.ddlRenewIntention.Items.Insert(0, new ListItem("续期意向", ""));
        }
        
        #endregion

        #region 处理图标列的显示及点击事件 以及 行样式
        /// <summary>
        /// 根据记录的主键值ID设置作废图标显示
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bizNo"></param>
        /// <param name="status"></param>
        protected string ShowCXIcon(string key, string bizNo, string status)
        {
            // Voided cards get no void icon, so they cannot be voided again from the list.
            if (status == Status.Invalid.ToString("d"))//已作废
            {
                return "";
            }
            else
            {
                // The link passes the record key and business number to the client-side scx
                // function, which drives the void action.
                string sIcon = "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"作废\"/></a>";
                return sIcon;
            }

        }

        /// <summary>
        /// 设置TD的颜色
        /// </summary>
        /// <param name="serviceExpireDate"></param>
        protected string SetTdStyle(DateTime serviceExpireDate)
        {
            // A card counts as expired from the exact moment its end date is reached, so the cell
            // gets the expire class.
            if (DateTime.Now >= serviceExpireDate)
            {
                return "class='expire'";
            }
            else
            {
                return "";
            }
        }
        #endregion

        /// <summary>
        /// Gives the base page the repeater it binds list data into.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }
    }
}
