/*
 * Serves a paged list of successful online payment records, with filters, a fee total and an Excel
 * export. On the first GET it fills the platform, interface and business-type dropdowns. It then
 * turns query-string parameters into SqlCondition and OrderBy; when no search flag is present it
 * defaults to payments made today. It computes the row count and fee total once. Searching never
 * filters in place: the search button and dropdown change handlers encode the form into a query
 * string and redirect, so every filter goes back through Page_Load, while paging goes through Act,
 * LoadMainData and the repeater.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.Utils;
using System.Globalization;
using PayonlineEnums = PRINENOR.Modules.Payonline.Core.Enums.Payonline;
using PayonlineBiz = PRINENOR.Modules.Payonline.Core.Business.Payonline;

namespace PRINENOR.Modules.Membershop.payment
{
    public partial class payonline_editlist1 : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Kept in ViewState so the fee total computed on the first request survives later
        /// postbacks such as paging; before it is set, Convert.ToDecimal of the missing entry
        /// yields 0.
        /// </summary>
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        //==========================================================================
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Level "1" shows the limit note, and Response.End stops the request with an
            // exception, so nothing below runs and no list is built.
            if (FX.Core.SystemInfo.SoftInfo.SoftLevel == "1")//1:低级版本；2：高级版本
            {
                ShowSoftFunctionLimitNote(FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                Response.End();
            }

            // Filtering and totals happen only on a first GET; a new search arrives as a fresh GET
            // after a redirect. The dropdowns must be filled before the branches below, because
            // those branches select items by value and need the items present.
            if (!Page.IsPostBack)
            {
                //加载支付平台
                LoadPaymentFactoryItems();

                //加载支付接口
                LoadPaymentInterfaceItems();

                //加载业务类型
                LoadBizTypeItems();

                //保存当前的页号
                SaveCurrentPageIndex(hfCurrPage);

                // The base condition always limits rows to the online pay transaction type; every
                // later filter is appended with a leading AND, so this must stay a complete
                // expression.
                IfSearch = false;
                SqlCondition = "BizTransaction_Type='" + ((int)PayonlineEnums.BizTransactionType.Pay_Online).ToString("d") + "'";//默认筛选条件
                OrderBy = "RID DESC";//默认排序规则
                //判断是否是搜索状态
                if (Request.QueryString["issearch"] == null)
                {
                    // Without issearch the page opens on today's payments only: the begin date box
                    // shows today in invariant yyyy-MM-dd form, and the same text becomes the
                    // lower bound.
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Payed_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    // Each filter follows the same pattern: filter the value, append it to
                    // SqlCondition, set IfSearch, then reselect the dropdown. Setting
                    // SelectedValue to a value not in the list throws, and the empty catch keeps
                    // the filter applied while the dropdown stays on its placeholder.
                    String biztype = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["biztype"]);
                    if (String.IsNullOrEmpty(biztype) == false)
                    {
                        SqlCondition += " AND Biz_Type='" + biztype + "'";
                        IfSearch = true;
                        try
                        {
                            ddlBizType.ClearSelection();
                            ddlBizType.SelectedValue = biztype;
                        }
                        catch { }
                    }

                    // The same factoryCode parameter is also read by LoadPaymentInterfaceItems, so
                    // after a redirect the interface dropdown lists only that platform's
                    // interfaces.
                    String factoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["factoryCode"]);
                    if (String.IsNullOrEmpty(factoryCode) == false)
                    {
                        SqlCondition += " AND Factory_Code='" + factoryCode + "'";
                        IfSearch = true;
                        try
                        {
                            ddlPaymentFactories.ClearSelection();
                            ddlPaymentFactories.SelectedValue = factoryCode;
                        }
                        catch { }
                    }

                    String paymentInterface = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["paymentInterface"]);
                    if (String.IsNullOrEmpty(paymentInterface) == false)
                    {
                        SqlCondition += " AND Payment_Interface_ID='" + paymentInterface + "'";
                        IfSearch = true;
                        try
                        {
                            ddlPaymentInterfaces.ClearSelection();
                            ddlPaymentInterfaces.SelectedValue = paymentInterface;
                        }
                        catch { }
                    }

                    //过滤关键字
                    string keywords = Request.QueryString["keywords"];
                    if (!String.IsNullOrEmpty(keywords))
                    {
                        // Because dashes are restored after filtering, any literal '|' typed by
                        // the user also comes back as '-': "a|b" ends as "a-b", while "AB-12" goes
                        // through unchanged.
                        keywords = keywords.Replace("-", "|");//单引号的参数值会在FiltrateSqlInjectionCharacters中被转义，转义后会变为两个单引号, Request.QueryString中不允许有两个单引号，会抛异常！https://baike.baidu.com/item/%E8%BD%AC%E4%B9%89%E5%AD%97%E7%AC%A6
                        keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords); //过滤
                        keywords = keywords.Replace("|", "-");
                    }

                    //查询字段
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword clause is added only when both a keyword and a field are given;
                    // a keyword without a field is neither applied nor shown in the text box.
                    if (!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";

                        txtKeyWords.Text = keywords;

                        //确定filed
                        string filed = "";
                        if (!String.IsNullOrEmpty(searchField))
                        {
                            // Maps the numeric field code to a column name. Any other non-empty
                            // code throws, and nothing here catches it, so the page load fails.
                            if (searchField == "1")//会员姓名
                            {
                                filed = "[Name]";
                            }
                            else if (searchField == "2")//会员卡号
                            {
                                filed = "CardNo";
                            }
                            else if (searchField == "3")//手机号
                            {
                                filed = "MobileNo";
                            }
                            else if (searchField == "4")//交易平台订单号
                            {
                                filed = "Order_No";
                            }
                            else if (searchField == "5")//支付平台交易号
                            {
                                filed = "PaymentPlat_Trade_No";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }

                        SqlCondition += " " + filed;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Only "1" (LIKE) and "2" (equals) are handled. btnSearch_Click always
                        // sends "1", so searches made from the form match as LIKE '%keyword%'.
                        if (!String.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")//模糊查询
                            {
                                SqlCondition += " LIKE '%" + keywords + "%'";
                            }
                            else if (searchType == "2")//精确查询
                            {
                                SqlCondition += " ='" + keywords + "'";
                            }
                        }
                        else//默认：模糊查询
                        {
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            // FindByValue returns null for an unknown value, and the resulting
                            // NullReferenceException is swallowed, so the list keeps its default
                            // selection.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }

                    //过滤开始日期
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is used only when it validates as a date, and it is then
                    // compared as the text exactly as supplied.
                    if (!String.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Payed_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    //过滤结束日期
                    string endDate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date becomes an exclusive bound on the following day so the
                        // whole end day is included. For example, an end date D gives Payed_Date <
                        // D+1 in yyyy-MM-dd form, so a payment late in the evening of D still
                        // matches.
                        var dEndDate = DateTime.Parse(endDate);
                        string nextDayStr = dEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Payed_Date<'" + nextDayStr + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    //时间规则
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown selection; the range in
                    // SqlCondition comes solely from begindate and enddate above.
                    if (!String.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    //排序规则
                    string orderBy = context.GetStringFromQueryString("orderby");
                    orderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderBy); //过滤
                    // The value is accepted only if it equals an existing ddlOrderBy item value,
                    // which limits OrderBy to the listed choices. '|' then becomes a space, so a
                    // value "RID|DESC" gives "RID DESC"; otherwise the default "RID DESC" stays.
                    if (!String.IsNullOrEmpty(orderBy) && ddlOrderBy.Items.FindByValue(orderBy) != null)//不为空时使用数据库排序
                    {
                        OrderBy = orderBy.Replace("|", " ");//not:由于使用"ASC", "DESC"不能作为合法标识符的前后缀，故使用自定义字符前后缀

                        try
                        {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderBy).Selected = true;
                        }
                        catch { }
                    }
                }

                //获取总数量
                RdCnt = PayonlineBiz.GetPaySucOrderDataListCnt(SqlCondition);

                //统计手续费合计
                decimal totalCharges = 0.0m;
                PayonlineBiz.GetPaySucOrderTotalCharges(SqlCondition, out totalCharges);
                // Stored only here, on the first GET, and read back from ViewState afterwards.
                TotalCharges = totalCharges;
            }
        }
        //==========================================================================
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Works on a local copy, so the stored OrderBy is never rewritten. Only the two
                // plain RID orders change, and only on SQL2000, where RID is wrapped in cast(...
                // as int) so it sorts as a number; any other order string passes through.
                string orderBy = OrderBy;
                if (orderBy == "RID ASC")
                {
                    orderBy = DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC")
                {
                    orderBy = DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }


                // Fetches one page of PageSize rows for currPage with the current condition, then
                // binds it together with the pager.
                DataTable dt = PayonlineBiz.GetPaySucOrderDataList(currPage, PageSize, SqlCondition, orderBy);

                //绑定数据表
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes into result and false is returned, so Act skips
                // rendering and the caller receives the error text instead of HTML.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        //==========================================================================
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // PageTo is the paging callback. pageIndex must parse as an int, or int.Parse
                // throws; on success, result holds rpMain rendered to HTML.
                if (LoadMainData(int.Parse(pageIndex)) == true)
                {
                    result = new Utils.Control().RenderControl(rpMain);
                }

                return;
            }

            string strArgs = customArg.Split('$')[0];
            string auditReason = customArg.Split('$')[1];
            // An empty id part writes an "ERROR|" prefixed reply and ends the response.
            if (strArgs.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
        }

        //==========================================================================
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //================================================================================================
            //1级排序
            string orderBy = OrderBy;

            //获取数据表
            DataTable dt = PayonlineBiz.GetPaySucOrderDataList(1, Int32.MaxValue, SqlCondition, orderBy);

            //================================================================================================
            //info:构造数据字典DataTable对象
            DataTable dtDataSource = new DataTable();
            // The source rows above were fetched as page 1 with an Int32.MaxValue page size, so
            // every row matching SqlCondition is exported in the stored OrderBy. The table name is
            // also passed as the first export argument.
            dtDataSource.TableName = "在线支付交易记录";//标识该数据表的name

            //准备列标题
            List<DataColumn> columns = new List<DataColumn>()
            {
                new DataColumn(){ColumnName="Payed_Date", Caption="支付日期"},
                
                new DataColumn(){ColumnName="Seller_ID", Caption="商家收款账号"},
                new DataColumn(){ColumnName="Seller_Account_No", Caption="商家收款账号"},
                new DataColumn(){ColumnName="CardNo", Caption="会员卡号"},
                new DataColumn(){ColumnName="Member_Name", Caption="会员姓名"},
                new DataColumn(){ColumnName="MobileNo", Caption="手机号"},
                new DataColumn(){ColumnName="Payed_Amount", Caption="支付金额"},
                
                new DataColumn(){ColumnName="Buyer_ID", Caption="买家用户ID"},
                new DataColumn(){ColumnName="Buyer_Account_No", Caption="买家用户账号"},
                
                new DataColumn(){ColumnName="Factory_Code", Caption="支付平台"},
                new DataColumn(){ColumnName="Payment_Interface_Name", Caption="支付接口"},

                new DataColumn(){ColumnName="Biz_Type", Caption="业务类型"},
                new DataColumn(){ColumnName="Biz_No", Caption="商户系统业务单号"},
                new DataColumn(){ColumnName="Order_No", Caption="商户系统统一支付订单号"},
                
                new DataColumn(){ColumnName="PaymentPlat_Trade_No", Caption="支付平台交易号"},
                new DataColumn(){ColumnName="Biz_ProcessResult", Caption="商户系统业务处理结果"},
                new DataColumn(){ColumnName="Remark", Caption="备注"},
                new DataColumn(){ColumnName="Operator_Name", Caption="操作员"}
            };

            //构造列
            foreach (DataColumn col in columns)
            {
                // Only the name and caption are copied. A DataColumn created without a type is
                // System.String, so every column of the exported table is a string column.
                DataColumn colnew = new DataColumn();
                colnew.ColumnName = col.ColumnName;
                colnew.DataType = col.DataType;
                colnew.Caption = col.Caption;
                dtDataSource.Columns.Add(colnew);
            }

            //构造行
            foreach (DataRow row in dt.Rows)
            {
                DataRow rownew = dtDataSource.NewRow();
                foreach (DataColumn col in dtDataSource.Columns)
                {
                    // Every listed column name must exist in the query result, because the row
                    // indexer throws ArgumentException for an unknown column name.
                    rownew[col.ColumnName] = row[col.ColumnName];

                    //特殊转换
                    if (col.ColumnName == "Biz_Type")
                    {
                        #region 业务类型
                        // Business type and process result come from the query as codes and are
                        // replaced by their display text; every other column is copied as-is.
                        rownew[col.ColumnName] = PayonlineConverter.OrderBizTypeConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                        #endregion
                    }
                    else if (col.ColumnName == "Biz_ProcessResult")
                    {
                        #region 业务处理结果
                        rownew[col.ColumnName] = PayonlineConverter.BizProcessResultConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                        #endregion
                    }
                }

                dtDataSource.Rows.Add(rownew);
            }

            //================================================================================================
            //多个可T列表
            List<DataTable> listDataTable = new List<DataTable>();
            listDataTable.Add(dtDataSource);
            // The exporter takes a list so that several tables could be written at once; here it
            // holds only this one.
            ExcelHelper.ExportToExcel_AspNet(dtDataSource.TableName, listDataTable, "");
        }
        //==========================================================================
        public void btnSearch_Click(object sender, EventArgs e)
        {
            #region 获取搜索参数

            //支付平台Code
            string factoryCode = this.ddlPaymentFactories.SelectedValue;

            //支付接口ID
            string paymentInterface = this.ddlPaymentInterfaces.SelectedValue;

            //业务类型
            string bizType = this.ddlBizType.SelectedValue;

            //关键字
            string keywords = this.txtKeyWords.Text.Trim();
            // The tooltip placeholder text counts as no keyword, so it is never sent as a search
            // term.
            if (keywords == keywords_ToolTip)
            {
                keywords = "";
            }

            //查询字段
            string searchField = this.ddlSearchField.SelectedValue;

            //选择查询方式
            string searchType = "1";//默认：模糊查询   "2";//精确查询[1:模糊查询；2:精确查询]

            //选择时间规则
            /*
            1	今天
            2	昨天
            3	最近一周
            4	最近30天
            5	最近90天
            6	本月
            7	本年
            */
            string dateRule = this.ddlDateRule.SelectedValue;

            // Dates are passed on as typed; Page_Load later drops any that fail date validation.
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            //选择排序规则
            /*
            注意：此处若用|(竖杠)做间隔符后续会有一些方法的判断会报错，故更换为-(中划线）
            orderBy/排序字段	-  排序方式
            STAUTS	-   DESC,STATUS	-   ASC,MethodPrice	-   DESC,PriceType	-   DESC
             * */
            string orderBy = ddlOrderBy.SelectedValue;

            #endregion

            #region 重定向传参数
            // Only keywords is URL-encoded; the other values come from dropdown values or the date
            // boxes. issearch=1 makes Page_Load take the parameter branch, so a search with every
            // field cleared lists all pay records instead of only today's.
            var queryString = "factoryCode=" + factoryCode
                + "&paymentInterface=" + paymentInterface
                + "&biztype=" + bizType
                + "&keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchField
                + "&searchtype=" + searchType
                + "&begindate=" + beginDate
                + "&enddate=" + endDate
                + "&daterule=" + dateRule
                + "&orderby=" + orderBy
                + "&issearch=1";//搜索状态

            // Carries an existing pagesize parameter forward unchanged when present.
            if (!String.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            }
            #endregion

            #region 执行重定向
            // Redirecting with endResponse true stops this request; the filters take effect in the
            // Page_Load of the following GET.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
            #endregion
        }

        //==========================================================================
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the order reruns the search with all the current form values, so the other
            // filters are kept.
            btnSearch_Click(sender, e);
        }

        //==========================================================================
        protected void ddlPaymentFactories_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The new factory code also reaches LoadPaymentInterfaceItems on the next load, which
            // narrows the interface list.
            btnSearch_Click(sender, e);
        }
        //==========================================================================
        protected void ddlPaymentInterfaces_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        //==========================================================================
        protected void ddlBizType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        //==========================================================================
        public void LoadPaymentInterfaceItems()
        {
            // Lists only enabled interfaces in RID order, limited to the platform named in the
            // query string when one is given.
            PaymentInterface bll_paymentInterface = new PaymentInterface();
            string sqlWhere = "Interface_Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "'";

            //指定支付平台Code
            string factoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["factoryCode"]);
            if (!String.IsNullOrEmpty(factoryCode))
            {
                sqlWhere += " AND Factory_Code='" + factoryCode + "'";
            }

            string orderby = "RID ASC";
            DataTable myDataTable = bll_paymentInterface.GetDataList(sqlWhere, orderby);
            ddlPaymentInterfaces.DataSource = myDataTable;
            ddlPaymentInterfaces.DataTextField = "Interface_Name";
            ddlPaymentInterfaces.DataValueField = "Interface_ID";
            ddlPaymentInterfaces.DataBind();

            // Inserted after DataBind because DataBind replaces the items. The empty value means
            // no interface filter, since Page_Load skips empty parameters.
            ddlPaymentInterfaces.Items.Insert(0, new ListItem("支付接口", ""));
        }
        //==========================================================================
        public void LoadPaymentFactoryItems()
        {
            // Loads all platforms sorted by code, with Factory_Code as the item value, the same
            // column the factoryCode filter compares.
            PaymentFactory bll_PaymentFactory = new PaymentFactory();
            string sqlWhere = "";
            string orderby = "Factory_Code ASC";
            DataTable myDataTable = bll_PaymentFactory.GetDataList(sqlWhere, orderby);
            ddlPaymentFactories.DataSource = myDataTable;
            ddlPaymentFactories.DataTextField = "Factory_Name";
            ddlPaymentFactories.DataValueField = "Factory_Code";
            ddlPaymentFactories.DataBind();

            ddlPaymentFactories.Items.Insert(0, new ListItem("支付平台", ""));
        }
        //==========================================================================
        public void LoadBizTypeItems()
        {
            // The placeholder's empty value means no business-type filter. Items are added by hand
            // without DataBind, so they stay in insertion order with the placeholder first.
            this.ddlBizType.Items.Add(new ListItem("业务类型", ""));

            var arr = Enum.GetValues(typeof(PayonlineEnums.OrderBizType));
            // Each boxed enum value is unboxed to int, which works only while the enum's
            // underlying type is int. The item value is the numeric code that the Biz_Type filter
            // compares, and its text comes from the same converter the export uses.
            foreach (int v in arr)
            {
                var li = new ListItem(PayonlineConverter.OrderBizTypeConverter.Convert_Value_ToText(v.ToString()), v.ToString());
                this.ddlBizType.Items.Add(li);
            }
        }

        //==========================================================================
        protected override Repeater RpMainData
        {
            // Returns rpMain, the repeater that LoadMainData binds and PageTo renders.
            get { return rpMain; }
        }

    }
}
