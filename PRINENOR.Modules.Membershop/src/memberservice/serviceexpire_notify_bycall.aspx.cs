/*
 * Lists service cards for expiry follow-up calls, page by page, with the soonest expiry first. By
 * default it shows cards in Normal status whose renewal intention is NotSure. Page_Load turns the
 * query string into a SQL WHERE fragment in SqlCondition and counts matches into RdCnt, and
 * btnSearch_Click only redirects with the form values so Page_Load rebuilds the filter. Act serves
 * paging callbacks, voids a single card, or sets the renewal intention of several cards, and the
 * Excel export reuses SqlCondition and OrderBy. SetTdStyle and ShowCXIcon build per-row markup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.MemberService;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.MemberService;
using ProductService = PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductService;
namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class serviceexpire_notify_bycall : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// 加载初始化数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Filter parsing happens only on a fresh request, such as the search redirect, and
            // postbacks skip it.
            if (!Page.IsPostBack)
            {
                //加载续期意向列表数据
                LoadRenewIntentionItems();
                //①.保存当前点到控件中，如果不保存，分页时
                //因无法确定当前点而出错
                this.SaveCurrentPageIndex(hfCurrPage);
                //②.如果是第一页加载，则执行绑定数据源操作
                //设置查询条件和结果集排序方式
                this.IfSearch = false;
                // The always-true seed lets each filter below be appended as " AND ...".
                this.SqlCondition = "1>0";
                // Earliest expiry comes first, so the cards closest to expiring lead the call
                // list.
                this.OrderBy = "Service_EndDate ASC";
                // Without issearch, the default view shows Normal cards whose renewal intention is
                // NotSure, both compared as quoted numeric enum values.
                if (Request.QueryString["issearch"] == null)
                {
                    //设置查询条件和结果集排序方式
                    SqlCondition = "Status='" + ProductService.Status.Normal.ToString("d") + "' AND Renew_Intention='" + ProductService.RenewIntention.NotSure.ToString("d") + "'";
                    this.IfSearch = true;
                    try
                    {
                        // An unknown value throws on SelectedValue, and the empty catch leaves the
                        // dropdown unselected.
                        ddlRenewIntention.ClearSelection();
                        ddlRenewIntention.SelectedValue = ProductService.RenewIntention.NotSure.ToString("d");
                    }
                    catch { }
                }
                else
                {
                    //按关键字及搜索类型查找匹配
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter needs both the keyword and the field code; either alone is
                    // ignored.
                    if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        // For example, searchfield=3 and keywords=138 complete the fragment as "
                        // AND MobileNo LIKE '%138%'".
                        SqlCondition += " AND";
                        txtKeyWords.Text = keyWords;
                        string pricisefiled = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Codes 1 to 7 must match the ddlSearchField item values. The
                            // numbering differs from the renewal log page, where 3 means
                            // Operator_Name.
                            if (searchField == "1")
                            {
                                pricisefiled = "[Name]";
                            }
                            else if (searchField == "2")
                            {
                                pricisefiled = "CardNo";
                            }
                            else if (searchField == "3")
                            {
                                pricisefiled = "MobileNo";
                            }
                            else if (searchField == "4")
                            {
                                pricisefiled = "Operator_Name";
                            }
                            else if (searchField == "5")
                            {
                                pricisefiled = "UID";
                            }
                            else if (searchField == "6")
                            {
                                pricisefiled = "Item_Name";
                            }
                            else if (searchField == "7")
                            {
                                pricisefiled = "Shop_Name";
                            }
                            else
                            {
                                // An unmapped code ends the page load with an exception.
                                throw new Exception("未知的searchField:" + pricisefiled);
                            }
                        }
                        SqlCondition += " " + pricisefiled;

                        //添加按类型查找匹配
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Single quotes are doubled so the keyword stays inside the quoted SQL
                        // literal.
                        string keyWordsLiteral = keyWords.Replace("'", "''");
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            // Type 1 is a substring match and type 2 an exact match.
                            if (searchType == "1")
                            {
                                SqlCondition += " LIKE " + "'%" + keyWordsLiteral + "%'";
                            }
                            else if (searchType == "2")
                            {
                                SqlCondition += " " + "='" + keyWordsLiteral + "'";
                            }
                        }
                        else
                        {
                            // Without a searchtype, the match falls back to the substring form.
                            SqlCondition += " LIKE " + "'%" + keyWordsLiteral + "%'";
                        }
                        try
                        {
                            ddlSearchField.ClearSelection();
                            // FindByValue returns null for an unknown code, and the resulting
                            // exception is swallowed.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        this.IfSearch = true;
                    }
                    //按开始日期查找匹配
                    string begindate = Request.QueryString["expirebegindate"];
                    // A validated start date becomes an inclusive bound on Service_EndDate,
                    // written in the invariant format.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Service_EndDate>='" + DateTime.Parse(begindate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";
                        txtServiceExpireBeginDate.Text = begindate;
                        this.IfSearch = true;
                    }
                    //按结束日期查找匹配
                    string enddate = Request.QueryString["expireenddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime dt = DateTime.Parse(enddate);
                        //由于是datetime类型，所以这里需要加一天。
                        string endDateStr = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        // The end bound is exclusive at midnight of the following day, so an end
                        // date D keeps every time on D.
                        SqlCondition += " AND Service_EndDate<'" + endDateStr + "'";
                        txtServiceExpireEndDate.Text = enddate;
                        this.IfSearch = true;
                    }

                    //添加服务到期日期匹配类型
                    string serviceexpiredate_daterule = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["expiredaterule"]);
                    // The expiry date rule only restores the dropdown and marks the page as
                    // searched; it adds nothing to SqlCondition.
                    if (!string.IsNullOrEmpty(serviceexpiredate_daterule))
                    {
                        this.IfSearch = true;
                        try
                        {
                            ddlServiceExpireDate.ClearSelection();
                            ddlServiceExpireDate.Items.FindByValue(serviceexpiredate_daterule).Selected = true;
                        }
                        catch { }
                    }
                    //添加续期意向匹配项
                    int renewintention = context.GetIntFromQueryString("renewintention");
                    // -1 means no intention filter. Otherwise the number is appended unquoted.
                    if (renewintention != -1)
                    {
                        SqlCondition += " AND Renew_Intention=" + renewintention;
                        this.IfSearch = true;
                        try
                        {
                            ddlRenewIntention.ClearSelection();
                            ddlRenewIntention.Items.FindByValue(renewintention.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    //按续期通知次数匹配（预警条件）
                    string notifytimesOpr = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("notifytimesopr"));
                    string notifytimes = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("notifytimes"));
                    // The operator arrives with '$' in place of '=' (see btnSearch_Click). It is
                    // used only when, once '=' is restored, it equals an item value of
                    // ddlNotifyTimesOperator and the count is an integer, so only listed operators
                    // reach the SQL.
                    if (!string.IsNullOrEmpty(notifytimesOpr) && !string.IsNullOrEmpty(notifytimes)
                        && DataValidator.IsInt(notifytimes) && ddlNotifyTimesOperator.Items.FindByValue(notifytimesOpr.Replace("$", "=")) != null)
                    {
                        notifytimesOpr = notifytimesOpr.Replace("$", "=");
                        // For example, notifytimesopr ">$" with notifytimes 2 appends " AND
                        // Last_Notify_Times>=2", provided ">=" is a listed operator.
                        SqlCondition += " AND Last_Notify_Times" + notifytimesOpr + notifytimes;
                        this.IfSearch = true;
                        try
                        {
                            ddlNotifyTimesOperator.ClearSelection();
                            ddlNotifyTimesOperator.Items.FindByValue(notifytimesOpr).Selected = true;
                        }
                        catch { }
                        // Refills the count box so the form mirrors the applied condition.
                        txtNotifyTimes.Text = notifytimes;
                    }
                }
                //获取总记录数
                RdCnt = productService.GetDataListCnt(SqlCondition);
            }
        }


        /// <summary>
        /// 加载及绑定数据
        /// </summary>
        /// <param name="currPage">要加载的页码</param>
        private bool LoadMainData(int currPage)
        {
            // Loads page currPage under the stored filter and order and binds the repeater and
            // pager. Any error is put into result and returns false.
            try
            {
                //结果集排序方式
                string orderBy = this.OrderBy;
                //获取分页后的数据源
                DataTable dt = productService.GetDataList(currPage, this.PageSize, this.SqlCondition, orderBy);
                //绑定数据源及pager
                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception exp)
            {
                this.result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }


        /// <summary>
        /// Handles client callbacks. PageTo re-renders the repeater for the requested page without
        /// recounting. Other actions expect customArg as "ids$arg": CX voids one card with arg as
        /// the reason, and ChangeRenewIntention applies arg as the new intention to every listed
        /// id.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                //页码切换（使用Callback技术）
                if (!LoadMainData(int.Parse(pageIndex))) return;
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }
            //切割客户端自定义参数
            string reason = customArg.Split('$')[1];
            //切割客户端提交的ID串
            string ids = customArg.Split('$')[0];
            // An empty id list writes an ERROR line and ends the response before any action runs.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            // The comma-separated ids are split here, and for CX their count must be exactly one.
            string[] idstrs = ids.Split(',');

            //判断执行那种操作
            if (actName == "CX")
            {
                //根据需求，仅支持对单个服务卡进行作废，所以当服务卡选中项超过1项时拒绝作废
                if (idstrs.Length > 1)
                {
                    // Voiding is limited to one card per request.
                    this.result = CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }
                try
                {
                    string cxreason = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(reason);
                    string cxlogid = null;
                    string msg = null;
                    // SetInvalid reports failure through its return value, with msg as the reason.
                    // The operator and shop details go with the call.
                    if (!productService.SetInvalid(int.Parse(ids), EmployeeID, EmployeeName, ShopCode, ShopName, cxreason, out msg))
                    {
                        this.result = CreateServerActResult("作废失败：" + msg, false);
                    }
                    else
                    {
                        this.result = CreateServerActResult("作废成功！", true, cxlogid);
                    }
                }
                catch (Exception exp)
                {
                    // Exceptions, such as a non-numeric id, become a void failure.
                    this.result = CreateServerActResult("作废失败：" + exp.Message, false);
                }
            }
            else if (actName == "ChangeRenewIntention")
            {
                //调整（也可理解为使用）续期意向
                string renewintention = reason;
                // Each id is updated on its own, so one failure does not stop the rest. An id that
                // fails to parse or whose update throws counts as a failure.
                int success = 0;
                int fail = 0;
                foreach (var item in idstrs)
                {
                    try
                    {
                        if (productService.UpdateRenewIntention(int.Parse(item), renewintention))
                            success++;
                        else
                            fail++;
                    }
                    catch (Exception)
                    {
                        fail++;
                    }
                }
                // For example, ids "3,5,9" where 5 is rejected give 3 selected, 2 updated and 1
                // failed. This result is a plain message, not the CreateServerActResult form used
                // for CX.
                this.result = "操作完毕！共选中 " + idstrs.Length + " 条记录，更新成功 " + success + " 条，失败 " + fail + " 条！";
            }
        }

        /// <summary>
        /// 批量导出EXCEL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //结果集排序方式
            string orderBy = this.OrderBy;
            //获取筛选出满足条件的记录
            DataTable allData_dt = productService.GetDataList(this.SqlCondition, orderBy);
            //新建表用于存储导出到Excel的数据
            DataTable saveas_dt = new DataTable();
            // The table name is also the first argument passed to the exporter.
            saveas_dt.TableName = "服务卡列表";
            //先复制满足条件的记录的数据结构，并对一些字段换上中文Caption名
            List<DataColumn> dcList = new List<DataColumn>()
            {
                new DataColumn() {ColumnName = "RID", Caption="服务卡ID"},
                 new DataColumn() {ColumnName = "MemberID", Caption="会员ID"},
                  new DataColumn() {ColumnName = "CardNo", Caption="会员卡号"},
                   new DataColumn() {ColumnName = "Name", Caption ="会员姓名"},
                   new DataColumn() {ColumnName = "MobileNo", Caption="手机号"},
                   new DataColumn() {ColumnName = "Item_Name", Caption="商品名称"},
                   new DataColumn() {ColumnName = "UID", Caption="商品唯一识别码"},
                    new DataColumn() {ColumnName = "Service_EndDate", Caption="服务到期日期"},
                    new DataColumn() {ColumnName = "Register_Date", Caption="服务卡创建日期"},
                    new DataColumn() {ColumnName = "Operator_Name", Caption="创建人"},
                    new DataColumn() {ColumnName = "Shop_Name", Caption="创建门店"},
                    new DataColumn() {ColumnName = "Renew_Intention", Caption = "续期意向"},
                    new DataColumn() {ColumnName = "Last_Notify_Times", Caption = "续期通知次数"},
                    new DataColumn() {ColumnName = "Last_Notify_Date", Caption = "最近一次通时间"}
            };
            // Each definition is copied into a fresh column, which defaults to the string type.
            foreach (var item in dcList)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = item.ColumnName;
                col.DataType = item.DataType;
                col.Caption = item.Caption;
                saveas_dt.Columns.Add(col);
            }

            //遍历要导出的数据源
            foreach (DataRow row in allData_dt.Rows)
            {
                DataRow dr = saveas_dt.NewRow();
                foreach (DataColumn dc in saveas_dt.Columns)
                {
                    // Every listed column name must exist in the query result, or the indexer
                    // throws.
                    dr[dc.ColumnName] = row[dc.ColumnName];
                }
                saveas_dt.Rows.Add(dr);
            }
            List<DataTable> Data_dt = new List<DataTable>();
            //将处理好的源数据加入到表列表中
            Data_dt.Add(saveas_dt);
            // Exports the one table built above, filtered and ordered as the list is.
            ExcelHelper.ExportToExcel_AspNet(saveas_dt.TableName, Data_dt, "");
        }


        #region 查询事件处理
        /// <summary>
        /// 按输入的查询条件跳转进行查找匹配操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the tooltip hint counts as no keyword.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            // The search type is fixed at 1, the substring match.
            string searchtype = "1";

            string serviceExpireDaterule = ddlServiceExpireDate.SelectedValue;
            string expirebegindate = txtServiceExpireBeginDate.Text.Trim();
            string expireenddate = txtServiceExpireEndDate.Text.Trim();
            string renewIntention = ddlRenewIntention.SelectedValue;
            string notifyTimesOpr = ddlNotifyTimesOperator.SelectedValue;
            string notifyTimes = txtNotifyTimes.Text.Trim();
            // Every form value goes into the query string with issearch=1, so Page_Load rebuilds
            // the whole filter from the URL.
            string filter = "keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchtype
                + "&expiredaterule=" + serviceExpireDaterule + "&expirebegindate=" + expirebegindate + "&expireenddate=" + expireenddate
                + "&renewintention=" + renewIntention + "&issearch=1";
            // The notify-count condition is added only when an operator is chosen and the count is
            // an integer.
            if (notifyTimesOpr != "" && notifyTimes != "" && DataValidator.IsInt(notifyTimes))
            {
                //由于符号"="串在URL里具有特殊含义，所以携带查询参数时需要替换 
                filter += "&notifytimesopr=" + notifyTimesOpr.Replace("=", "$") + "&notifytimes=" + notifyTimes;
            }
            // A pagesize value already in the URL is carried into the redirect target.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                filter += "&pagesize=" + Request.QueryString["pagesize"];
            // With endResponse set to true, this request stops at the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + filter, true);
        }
        #endregion

        #region 搜索相关
        /// <summary>
        /// 续期意向选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlRenewIntention_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the intention reruns the search at once through the same redirect.
            btnSearch_Click(sender, e);
        }


        /// <summary>
        /// 加载续期意向列表
        /// </summary>
        public void LoadRenewIntentionItems()
        {
            // Each intention value fills both the radio list and the dropdown, with the same
            // ListItem object added to both.
            Array items = Enum.GetValues(typeof(ProductService.RenewIntention));
            ListItem li;
            foreach (int item in items)
            {
                li = new ListItem(ProductServiceConverter.RenewIntentionConverter.Convert_Value_ToText(item.ToString()), item.ToString());
                rblRenewIntention.Items.Add(li);
                ddlRenewIntention.Items.Add(li);
            }
            // The placeholder is inserted after the loop, so it sits first in the dropdown only;
            // the radio list has no empty choice.
            ddlRenewIntention.Items.Insert(0, new ListItem("续期意向", ""));
        }
        #endregion

        #region UI helper
        protected string ShowCXIcon(string key, string bizNo, string status)
        {
            // Cards in the Invalid status get no void link.
            if (status == ProductService.Status.Invalid.ToString("d"))
                return "";//有此状态的当前卡被作废后不允许再撤销，防止重复
            // Passes both the record key and bizNo to the client function scx.
            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"作废\"/></a>";
        }

        /// <summary>
        /// 设置是否服务过期。
        /// 已过期时返回expire样式类，未过期返回空
        /// </summary>
        /// <param name="serviceExpireDate"></param>
        /// <returns></returns>
        protected string SetTdStyle(DateTime serviceExpireDate)
        {
            // Expiry is inclusive: an end date of today at 00:00 already counts as expired at any
            // later moment today.
            if (DateTime.Now >= serviceExpireDate)
                return "class='expire'";
            else return "";
        }

        #endregion

        #region PropPageInterface Member
        //各继承页面
        protected override Repeater RpMainData
        {
            // Gives the base page the repeater it binds and pages.
            get { return rpMain; }
        }
        #endregion

        /// <summary>
        /// One business object per page instance serves counting, paging, voiding, intention
        /// updates and export.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.MemberService.ProductService productService = new PRINENOR.Modules.Membershop.Core.Business.MemberService.ProductService();
    }
}
