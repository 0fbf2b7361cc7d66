/*
 * Lists logged customer notifications (date, way, content, renewal intention, operator) with
 * filtering, ajax paging and Excel export. The search button and the two filter dropdowns pack the
 * filter values into a query string and redirect back to the same URL. On that non-postback load,
 * Page_Load rebuilds a SQL WHERE fragment in the base-class SqlCondition from the query string,
 * restores the controls and stores the matching row count in RdCnt. Act later pages through the
 * rows via LoadMainData and returns the rendered repeater HTML in result. The export reads the
 * same SqlCondition and OrderBy but fetches every matching row.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Enums.MemberService;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.MemberService;
using System.Data;
using System.Globalization;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.memberservice
{
    /// <summary>
    /// Filtering state (SqlCondition, OrderBy, IfSearch, RdCnt, PageSize, result) lives in the base
    /// page, so Page_Load, Act and the export all read the same values.
    /// </summary>
    public class serviceexpire_notify_logs : BasePage_EditList_Pager_NoFresh
    {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlNotifyWay;
        protected DropDownList ddlRenewIntention;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// One data-access instance per page object; Page_Load, Act and the export all query
        /// through it.
        /// </summary>
        private ProductServiceNotifyLog notifyLog = new ProductServiceNotifyLog();

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Filters are built only on the first GET. Postbacks either redirect through
            // btnSearch_Click or are handled by Act, so neither of them rebuilds SqlCondition
            // here.
            if (!Page.IsPostBack)
            {
                //绑定续期意向
                LoadRenewIntentionItems();
                //保存当前页码
                SaveCurrentPageIndex(hfCurrPage);
                //加载数据
                IfSearch = false;   //能否执行抓取数据
                // "1>0" is always true, so every later filter can be appended as " AND ..."
                // whether or not an earlier one was added.
                SqlCondition = "1>0";
                OrderBy = "RID DESC";
                // Without issearch the page is on its first visit. It defaults to notifications
                // from seven days before today onward, formatted yyyy-MM-dd with the invariant
                // culture so the SQL literal doesn't depend on server locale.
                if (Request.QueryString["issearch"] == null)    //第一次加载页面，模拟点击一次查询
                {
                    txtBeginDate.Text = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Notify_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else    //其他情况，使用查询功能查询出相应结果
                {
                    //快速搜索
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Keyword search needs both a keyword and a field code. Codes 1–5 map to
                    // MemberID, CardNo, Name, MobileNo and Operator_Name; any other non-empty code
                    // throws.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;

                        string searchFiledName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1")
                            {
                                searchFiledName = "MemberID";
                            }
                            else if (searchField == "2")
                            {
                                searchFiledName = "CardNo";
                            }
                            else if (searchField == "3")
                            {
                                searchFiledName = "Name";
                            }
                            else if (searchField == "4")
                            {
                                searchFiledName = "MobileNo";
                            }
                            else if (searchField == "5")
                            {
                                searchFiledName = "Operator_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        SqlCondition += " " + searchFiledName;

                        //查询方法：精确，模糊？
                        string searchMethod = "1";

                        if (!string.IsNullOrEmpty(searchMethod))
                        {
                            if (searchMethod == "1")
                            {
                                //模糊
                                SqlCondition += " LIKE '%" + QuoteSqlLiteral(keywords) + "%'";
                            }
                            else if (searchMethod == "2")
                            {
                                //精确
                                SqlCondition += " ='" + QuoteSqlLiteral(keywords) + "'";
                            }
                        }
                        else
                        {
                            //默认：模糊
                            SqlCondition += " LIKE '%" + QuoteSqlLiteral(keywords) + "%'";
                        }

                        //显示关键字
                        try
                        {
                            // FindByValue returns null when no item has that value, and the empty
                            // catch swallows the resulting exception. The dropdown is then left
                            // with no selection instead of failing the page.
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }

                    //按日期查询：开始结束范围查询
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is only applied after DataValidator accepts it. It compares
                    // as a string literal, so a date-only value means midnight of that day onward.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Notify_Date>='" + QuoteSqlLiteral(beginDate) + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end bound is exclusive and moved one day later. An end date D
                        // becomes Notify_Date < D+1, so rows with any time of day on D are
                        // included.
                        DateTime dt = DateTime.Parse(endDate);
                        string searchEndDate = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Notify_Date<'" + searchEndDate + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }
                    // daterule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }


                    //续期意向
                    int renewIntention = context.GetIntFromQueryString("renewintention");
                    // -1 is treated as "no intention filter". Any other integer is matched exactly
                    // against Customer_Intention.
                    if (renewIntention != -1)
                    {
                        SqlCondition += " AND Customer_Intention=" + renewIntention.ToString();
                        IfSearch = true;
                        try
                        {
                            ddlRenewIntention.ClearSelection();
                            this.ddlRenewIntention.Items.FindByValue(renewIntention.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    //通知方式
                    string notifyWay = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["notifyway"]);
                    // Notify way is matched with LIKE, so a value that is part of a longer stored
                    // way string also matches.
                    if (!string.IsNullOrEmpty(notifyWay))
                    {
                        SqlCondition += " AND Notify_Way LIKE '%" + QuoteSqlLiteral(notifyWay) + "%'";
                        IfSearch = true;
                        try
                        {
                            ddlNotifyWay.ClearSelection();
                            this.ddlNotifyWay.Items.FindByValue(notifyWay.ToString()).Selected = true;
                        }
                        catch { }
                    }

                }

                //绑定
                RdCnt = notifyLog.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string QuoteSqlLiteral(string value)
        {
            // Doubles each single quote so the value stays inside one SQL string literal, e.g. a'b
            // becomes a''b; null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                //排序
                string orderby = OrderBy;
                // Only the two RID sort strings are rewritten. On a SQL2000 configuration RID is
                // cast to int so it sorts numerically; any other OrderBy value is passed through
                // unchanged.
                if (orderby == "RID ASC")
                {
                    orderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderby == "RID DESC")
                {
                    orderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                //数据列表
                DataTable dt = notifyLog.GetDataList(currPage, PageSize, SqlCondition, orderby);

                //绑定
                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception exp)
            {
                // On failure the message goes into result and false is returned, which makes Act
                // return without rendering the repeater.
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }


        #region ajax页面相应方法

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // CompletePageTo recounts the rows before loading the page, so RdCnt reflects the
            // current data. PageTo reuses the count already stored.
            if (actName == "PageTo" || actName == "CompletePageTo")   //加载列表
            {
                //加载数据
                if (actName == "CompletePageTo") RdCnt = notifyLog.GetDataListCnt(SqlCondition);
                // pageIndex must be an integer string; int.Parse throws otherwise.
                if (!LoadMainData(int.Parse(pageIndex))) return;

                PRINENOR.Utils.Control ctrl = new PRINENOR.Utils.Control();
                // The repeater bound by LoadMainData is rendered to an HTML string and handed back
                // to the ajax caller through result.
                result = ctrl.RenderControl(rpMain);
            }
            else   //多数据操作
            {
                // customArg must contain a '$'. The part before it is the comma-separated id list
                // and the part after it is the operation argument.
                string actArg = customArg.Split('$')[1];  //操作参数
                string ids = customArg.Split('$')[0];  //ID集合（1,2,3,4属性一致）
                if (ids.Length == 0)   //非空验证
                {
                    // An empty id list writes an "ERROR|" prefixed message and ends the response,
                    // so nothing after this runs for that request.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] idarr = ids.Split(',');  //以，切割后的数组
            }

        }

        #endregion

        #region 列表数据绑定中相关联的控件事件

        /// <summary>
        /// 导出Excel
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //排序
            string orderby = OrderBy;

            //列表数据
            DataTable dt = notifyLog.GetDataList(SqlCondition, orderby);

            //源数据表
            DataTable fdt = new DataTable();
            #region 初始化表格列
            fdt.TableName = "服务到期通知记录";
            List<DataColumn> dcs = new List<DataColumn>()   //填写表列
            {
                new System.Data.DataColumn() { ColumnName = "Notify_Date", Caption = "通知时间" },
                new System.Data.DataColumn() { ColumnName = "ProductService_ID", Caption = "服务卡ID" },
                new System.Data.DataColumn() { ColumnName = "MemberID", Caption = "会员ID" },
                new System.Data.DataColumn() { ColumnName = "CardNo", Caption = "会员卡号" },
                new System.Data.DataColumn() { ColumnName = "Name", Caption = "会员姓名" },
                new System.Data.DataColumn() { ColumnName = "MobileNo", Caption = "手机号" },
                new System.Data.DataColumn() { ColumnName = "Item_Name", Caption = "商品名称" },
                new System.Data.DataColumn() { ColumnName = "Item_UID", Caption = "商品唯一识别码" },
                new System.Data.DataColumn() { ColumnName = "Notify_Way", Caption = "通知方式" },
                new System.Data.DataColumn() { ColumnName = "Notify_Content", Caption = "通知内容" },
                new System.Data.DataColumn() { ColumnName = "Customer_Intention", Caption = "续期意向" },
                new System.Data.DataColumn() { ColumnName = "Remark", Caption = "备注" },
                new System.Data.DataColumn() { ColumnName = "Operator_Name", Caption = "通知人" }
            };
            //创建表列
            foreach (DataColumn dc in dcs)
            {
                DataColumn column = new DataColumn();
                column.ColumnName = dc.ColumnName;
                // The template columns never set DataType, so each copied column keeps the
                // DataColumn default of string. Every exported value, dates included, is stored as
                // text.
                column.DataType = dc.DataType;
                column.Caption = dc.Caption;
                fdt.Columns.Add(column);
            }
            #endregion

            #region 装载源数据
            //装载源数据
            foreach (DataRow row in dt.Rows)
            {
                DataRow newRow = fdt.NewRow();
                foreach (DataColumn fdc in fdt.Columns)
                {
                    //把属性赋值
                    newRow[fdc.ColumnName] = row[fdc.ColumnName];
                    if (fdc.ColumnName == "Customer_Intention")      //续期意向
                    {
                        // The stored intention code is replaced by its display text, the same
                        // conversion used to fill the intention dropdown.
                        newRow[fdc.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductServiceConverter.RenewIntentionConverter.Convert_Value_ToText(row[fdc.ColumnName].ToString());
                    }
                }
                fdt.Rows.Add(newRow);
            }

            #endregion

            //创建表格列表
            List<DataTable> dts = new List<DataTable>();
            // The helper takes a list of tables; this export always passes exactly one.
            dts.Add(fdt);

            //目标表
            ExcelHelper.ExportToExcel_AspNet(fdt.TableName, dts, "");
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //查询关键字
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            //查询字段
            string searchField = ddlSearchField.SelectedValue;
            //日期范围
            string daterule = ddlDateRule.SelectedValue;
            //开始日期
            string begindate = txtBeginDate.Text.Trim();
            //结束日期
            string enddate = txtEndDate.Text.Trim();
            //通知方式
            string notifyWay = ddlNotifyWay.SelectedValue;
            //续期意向
            string renewIntention = ddlRenewIntention.SelectedValue;

            //拼接查询条件
            string queryparams = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&begindate=" + begindate
                + "&enddate=" + enddate + "&daterule=" + daterule
                + "&notifyway=" + notifyWay + "&renewintention=" + renewIntention
                + "&issearch=1";
            // Only keywords are URL-encoded; the other values come from dropdowns and the date
            // boxes as typed. A page size from the current URL is carried over. The redirect
            // reloads the page as a GET with issearch=1, so Page_Load builds the filter from these
            // values.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryparams += "&pagesize=" + Request.QueryString["pagesize"];
            }

            //前后台交互模式：直接跳转
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryparams, true);
        }

        protected void ddlRenewIntention_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the intention filter runs the same redirect as the search button, with all
            // current filter values.
            btnSearch_Click(sender, e);
        }

        protected void ddlNotifyWay_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the notify way also reruns the full search redirect.
            btnSearch_Click(sender, e);
        }

        #endregion

        #region 数据绑定
        /// <summary>
        /// Gives the base page the repeater it binds and pages for this list.
        /// </summary>
        protected override Repeater RpMainData { get { return rpMain; } }

        /// <summary>
        /// 加载续期意向
        /// </summary>
        public void LoadRenewIntentionItems()
        {
            // Every value of the renewal intention enum becomes an item whose value is its integer
            // and whose text comes from the converter.
            Array items = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductService.RenewIntention));
            ListItem listItem;
            // The loop variable is int, so the enum values must have an int underlying type.
            foreach (int item in items)
            {
                listItem = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductServiceConverter.RenewIntentionConverter.Convert_Value_ToText(item.ToString()), item.ToString());
                this.ddlRenewIntention.Items.Add(listItem);
            }
            // The caption item at index 0 has an empty value. When it is selected, the search
            // sends an empty renewintention.
            this.ddlRenewIntention.Items.Insert(0, new ListItem("续期意向", ""));
        }
        #endregion
    }
}
