/*
 * Lists the current shop's voucher donation records, with paging, Excel export and cancellation of
 * one record at a time. On the first GET, Page_Load builds the SqlCondition string from the query
 * string, restores the filter controls from the same values and stores the total match count in
 * RdCnt. Filtering never happens on a postback: btnSearch_Click and the donate-type dropdown
 * redirect to this page with every filter in the query string. Paging and cancellation arrive
 * through the Act override. Act reuses SqlCondition to load one page through LoadMainData and
 * returns either the rendered repeater HTML or an action result. The export handler reads every
 * matching row with the same condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.FX.WebBase;

using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.Controls.Pager;

using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class voucher_donate_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// 赠送代金券业务逻辑类
        /// </summary>
        PRINENOR.Modules.ObneVel.Core.Business.Sale.VoucherDonate donate = new PRINENOR.Modules.ObneVel.Core.Business.Sale.VoucherDonate();


        /// <summary>
        /// 初始化页面
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //判断是否第一次调用网页, 参数 true为第一次加载网页
            if (!this.Page.IsPostBack)
            {
                //赠送类型
                LoadDonateTypeItems();

                //"保存"当前页码, 供传递到客户端对话框使用
                SaveCurrentPageIndex(hfCurrPage);

                //确定是否有查询条件
                this.IfSearch = false;

                //begin--------------------------------------确定查询条件-----------------------------------------
                this.SqlCondition = "Shop_Code='" + this.ShopCode + "'";
                //如果是第一次加载(地址问号后没有issearch参数), 进行数据的绑定
                if (this.Request.QueryString["issearch"] == null)//第一次加载
                {
                    //默认情况下, 加载今天的代金券
                    DateTime curDate = DateTime.Now;
                    // Without an issearch parameter, the page defaults to records from today
                    // onward. Today's invariant yyyy-MM-dd string is shown in the begin-date box
                    // and also used as the lower bound, so a day D matches every Operate_Date from
                    // the start of D.
                    this.txtBeginDate.Text = curDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>='" + this.txtBeginDate.Text + "'";
                    //提交查询
                    this.IfSearch = true;
                }
                //如果有URL查询参数, 进行处理
                else
                {
                    //赠送类型
                    int donatetype = context.GetIntFromQueryString("donatetype");
                    // A result of -1 from GetIntFromQueryString is treated as no type filter. Any
                    // other integer is appended as a quoted value, so donatetype=2 adds AND
                    // Donate_Type='2'.
                    if (donatetype != -1)
                    {
                        this.SqlCondition += " AND Donate_Type='" + donatetype.ToString() + "'";
                        //改变"下拉框"选择项
                        try
                        {
                            // ClearSelection runs first because a DropDownList with more than one
                            // selected item throws when rendered. FindByValue returns null for an
                            // unknown value, and the empty catch swallows the resulting exception,
                            // so a stale URL leaves nothing selected and the dropdown shows its
                            // first item.
                            ddlDonateType.ClearSelection();
                            ddlDonateType.Items.FindByValue(donatetype.ToString()).Selected = true;
                        }
                        catch { }
                        //提交查询
                        this.IfSearch = true;
                    }

                    //关键字
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                    //搜索字段
                    string searchFieldValue = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                    //如果关键字和搜索字段都不为空, 则进行字符串查询
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchFieldValue))
                    {
                        // Keyword filtering needs both keywords and searchfield. The AND is
                        // appended before the column is known, so the column, operator and quoted
                        // keyword added below must complete the clause.
                        this.SqlCondition += " AND";
                        //显示到客户端
                        this.txtKeyWords.Text = keywords;

                        //理论值(SQLPart)
                        string searchField = "";
                        //搜索字段的情况判断
                        if (!string.IsNullOrEmpty(searchFieldValue))
                        {
                            //赠送单号
                            if (searchFieldValue == "1") { searchField = "VoucherNo"; }
                            //代金券名称
                            else if (searchFieldValue == "2") { searchField = "Voucher_Name"; }
                            //会员姓名
                            else if (searchFieldValue == "3") { searchField = "[Name]"; }
                            //会员卡号
                            else if (searchFieldValue == "4") { searchField = "CardNo"; }
                            //操作员
                            else if (searchFieldValue == "5") { searchField = "Operator_Name"; }
                            //业务单号
                            else if (searchFieldValue == "6") { searchField = "BizNo"; }
                            else { throw new Exception("未知的searchField:" + searchField); }
                        }
                        //设置条件语句
                        this.SqlCondition += " " + searchField;

                        //查询匹配方式(1:大致匹配 2:精确匹配)
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchtype"]);
                        // searchtype 2 gives an exact comparison. A searchtype of 1, or no
                        // searchtype at all, gives a substring LIKE.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            //如果大致匹配
                            if (searchType == "1")
                            {
                                // Example: searchfield=4 with keywords 8801 adds AND CardNo LIKE
                                // '%8801%'.
                                this.SqlCondition += " LIKE '%" + keywords + "%'";
                            }
                            else if (searchType == "2")
                            {
                                this.SqlCondition += " ='" + keywords + "'";
                            }
                        }
                        else
                        {
                            // A missing searchtype falls back to the same substring form as mode
                            // 1.
                            this.SqlCondition += " LIKE '%" + keywords + "%'";
                        }

                        //改变"下拉框"选择项
                        try
                        {
                            // This restores the search-field dropdown with the same
                            // clear-then-select pattern used for the donate type.
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchFieldValue).Selected = true;
                        }
                        catch { }

                        //提交查询
                        this.IfSearch = true;
                    }

                    //---------------------------------------处理操作的时间范围------------------------------------
                    //起始时间
                    string begindate = this.Request.QueryString["begindate"];
                    // Unlike the first load, no default lower bound applies here, so a search
                    // without begindate covers all dates. The begin date is appended exactly as
                    // given, and only when DataValidator accepts it.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + begindate + "'";
                        this.txtBeginDate.Text = begindate;
                        this.IfSearch = true;
                    }
                    //截止时间
                    string enddate = this.Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        // The end date is made exclusive: day D is parsed, moved to D+1 and
                        // compared with <. Records anywhere on day D still match, while those from
                        // D+1 onward do not.
                        DateTime d = DateTime.Parse(enddate);
                        string realEndDate = d.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        this.SqlCondition += " AND Operate_Date<'" + realEndDate + "'";
                        // The box shows the user's original end date, not the shifted one, so the
                        // next search sends the same value and it is shifted only once.
                        this.txtEndDate.Text = enddate;
                        this.IfSearch = true;
                    }
                    //时间范围类型(1:操作时间 2:过期时间)
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }
                //end----------------------------------------确定查询条件-----------------------------------------
                this.RdCnt = this.donate.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// 主要信息绑定加载方法
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <returns>true:成功  false:失败</returns>
        private bool LoadMainData(int currPage)
        {
            // Any exception from the data layer or from binding becomes an error message in result
            // and a false return, so Act stops without rendering the repeater.
            try
            {
                //排序
                string sort = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                //获取指定页码数据集
                DataTable dt = this.donate.GetDataList(currPage, this.PageSize, this.SqlCondition, sort);
                //绑定数据到数据源并处理分布功能
                BindDataAndPager(currPage, dt);

                // A true return tells Act that myRepeater now holds the requested page and can be
                // rendered.
                return true;
            }
            catch (Exception exp)
            {
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }
        /// <summary>
        /// 客户端请求已转到服务端处理
        /// </summary>
        /// <param name="actName">传给服务端的动作标识字符串</param>
        /// <param name="customArg">由客户端传递到服务器进行处理时要自定义的参数</param>
        /// <param name="pageIndex">客户端请求已转到服务端处理</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //执行分页处理 
            if (actName == "PageTo")
            {
                // pageIndex must be an integer string; otherwise int.Parse throws out of Act. The
                // page is bound with the stored SqlCondition, and the repeater's HTML becomes the
                // callback result.
                if (!this.LoadMainData(int.Parse(pageIndex))) return;
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }
            //撤单原因
            string reason = customArg.Split('$')[1];

            // Any other action expects customArg in the form ids$reason, so 37$wrong card gives ID
            // 37 and reason "wrong card". A customArg with no $ has already failed with
            // IndexOutOfRangeException on the reason split above.
            string voucherDonateInstanceID = customArg.Split('$')[0];
            if (voucherDonateInstanceID.Length == 0)
            {
                // Response.End aborts the request, so the ERROR| text is the whole response and
                // nothing below runs.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            // IDs arrive comma-separated. The cancel action accepts exactly one, so 12,15 splits
            // into two entries and is refused below.
            string[] arr = voucherDonateInstanceID.Split(',');

            //执行【CX-撤单处理】
            if (actName == "CX")
            {
                //业务规则：只能指定其中一条记录进行撤单
                if (arr.Length > 1)
                {
                    result = CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }
                // Parse failures and CXBill exceptions both land in this catch. A non-numeric ID
                // such as abc therefore reports 撤单失败 with the parse message instead of escaping
                // Act.
                try
                {
                    //Remark部分
                    string cxRemack = "撤单原因：" + reason;

                    //操作成附加返回参数-撤单编号
                    string outArg_CDNo = null;
                    //操作失败时，操作失败原因
                    string errInfo;

                    // CXBill receives the single parsed ID together with the operator, shop,
                    // remark and system configuration. Its bool result picks the message; on
                    // success, the cancellation number from outArg_CDNo is attached to the result,
                    // and errInfo is read only on failure.
                    if (donate.CXBill(int.Parse(voucherDonateInstanceID), this.EmployeeID, this.EmployeeName, this.ShopCode, cxRemack, this.SystemConfig, out outArg_CDNo, out errInfo))
                    {
                        result = CreateServerActResult("撤单成功！", true, outArg_CDNo);
                    }
                    else
                    {
                        result = CreateServerActResult("撤单失败：" + errInfo, false);
                    }
                }
                catch (Exception ex)
                {
                    result = CreateServerActResult("撤单失败：" + ex.Message, false);
                }
            }
        }

        #region 辅助方法

        /// <summary>
        /// 导出EXCEL
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export uses the same sort as paging, so rows appear in the order shown on
            // screen.
            string sort = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            // Asking for page 1 with int.MaxValue as the page size returns every row matching
            // SqlCondition in one table.
            DataTable dt = donate.GetDataList(1, int.MaxValue, this.SqlCondition, sort);

            DataTable dt_Excel = new DataTable();
            // The table name becomes the first argument to the export call at the end.
            dt_Excel.TableName = "代金券赠送记录";

            // These templates supply only name and caption pairs; their order here becomes the
            // column order of the export.
            List<DataColumn> lisExportColumns = new List<DataColumn>() { 
                new DataColumn{ ColumnName = "BizNo", Caption = "赠送单号"},
                new DataColumn{ ColumnName = "Donate_Type", Caption = "赠送类型"},
                new DataColumn{ ColumnName = "VoucherNo", Caption = "代金券编号"},
                new DataColumn{ ColumnName = "Voucher_Name", Caption= "代金券名称"},
                new DataColumn{ ColumnName = "Face_Value", Caption = "代金券面值"},
                new DataColumn{ ColumnName = "Operate_Date", Caption = "赠送日期"},
                new DataColumn{ ColumnName = "CardNo", Caption = "会员卡号"},
                new DataColumn{ ColumnName = "Name", Caption = "会员姓名"},
                new DataColumn{ ColumnName = "Remark", Caption = "备注"},
                new DataColumn{ ColumnName = "Donate_BizNo", Caption = "业务单号"},
                new DataColumn{ ColumnName = "Operator_Name", Caption = "操作员"},
                new DataColumn{ ColumnName = "Shop_Name", Caption= "门店"}
            };

            foreach (var item in lisExportColumns)
            {
                DataColumn dataColumn = new DataColumn();
                dataColumn.ColumnName = item.ColumnName;
                // The templates never set DataType, so each column keeps DataColumn's default of
                // string, and values copied into it are stored as text.
                dataColumn.DataType = item.DataType;
                dataColumn.Caption = item.Caption;
                dt_Excel.Columns.Add(dataColumn);
            }

            //将取到的行数据插入"虚拟表"来代替原数据行数据
            foreach (DataRow dr in dt.Rows)
            {
                DataRow newRow = dt_Excel.NewRow();
                foreach (DataColumn dc in dt_Excel.Columns)
                {
                    // Donate_Type is the only translated column: its stored code goes through
                    // VoucherDonateTypeConverter, so the sheet shows the type text.
                    if (dc.ColumnName == "Donate_Type")
                    {
                        newRow[dc.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.VoucherDonateTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                    else
                    {
                        // Every other column is copied by name, so the query result must contain
                        // each listed column or the indexer throws.
                        newRow[dc.ColumnName] = dr[dc.ColumnName];
                    }
                }
                dt_Excel.Rows.Add(newRow);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dt_Excel);
            // The single-table list and the table name are handed to ExcelHelper, which writes the
            // response.
            ExcelHelper.ExportToExcel_AspNet(dt_Excel.TableName, dtList, "");
        }

        /// <summary>
        /// 查询处理
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //赠送类型
            string donateType = this.ddlDonateType.SelectedValue;
            //关键词过滤
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            //搜索字段
            string searchField = this.ddlSearchField.SelectedValue;
            //搜索方式(默认大致匹配)
            string searchType = "1";
            //时间范围类型
            string dateRule = this.ddlDateRule.SelectedValue;
            //时间起始范围
            string beginDate = this.txtBeginDate.Text.Trim();
            //时间截止范围
            string endDate = this.txtEndDate.Text.Trim();

            //调用查询
            string parmUrl = "donatetype=" + donateType + "&keywords=" + this.Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType
                + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            //如果请求参数中含有pagesize类型, 则将此参数传送到客户端
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
                parmUrl += "&pagesize=" + this.Request.QueryString["pagesize"];
            // Passing true to Redirect ends this postback and reloads the page as a GET. There,
            // Page_Load rebuilds SqlCondition from these parameters, and issearch=1 makes it skip
            // the today default.
            Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + parmUrl, true);
        }
        #region 界面中的下拉列表数据动态加载
        /// <summary>
        /// 赠送类型
        /// </summary>
        public void LoadDonateTypeItems()
        {
            // The empty-value first item stands for all types, and it is what gets sent when no
            // specific type is chosen.
            this.ddlDonateType.Items.Add(new ListItem("赠送类型", ""));
            // Each enum member becomes an item whose value is its integer and whose text comes
            // from the converter. The foreach over int unboxes every member, which requires the
            // enum's underlying type to be int.
            Array valueArray = Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.VoucherDonateType));
            ListItem li;
            foreach (int value in valueArray)
            {
                li = new ListItem(PRINENOR.Modules.ObneVel.Core.Enums.VoucherDonateTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                this.ddlDonateType.Items.Add(li);
            }
        }
        #endregion

        /// <summary>
        /// 改变赠送类型调用查询
        /// </summary>
        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the type runs the full search, so the current keywords and dates are
            // resubmitted along with it.
            this.btnSearch_Click(sender, e);
        }

        #endregion

        #region 重载父类属性方法

        /// <summary>
        /// 重载父类的属性
        /// </summary>
        protected override Repeater RpMainData { get { return this.myRepeater; } }

        #endregion
    }
}
