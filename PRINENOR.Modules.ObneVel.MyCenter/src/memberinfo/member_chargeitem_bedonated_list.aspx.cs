/*
 * Lists the donation item rows for a member, pages them, totals their amount and exports them to
 * Excel. On the first load, Page_Load turns the member ID plus either a default one-month window
 * or the query-string dates into SqlCondition, then computes the row count and total amount under
 * it. PageTo requests reach Act, which loads that page through LoadMainData and renders the
 * repeater into result. The search button and the drop-down handler redirect back with the filter
 * in the query string, so each change re-enters the first-load branch. The export reads every
 * matching row and replaces type codes with text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using System.Globalization;
using System.Collections.Generic;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    /// <summary>
    /// 会员行为 - 受赠项目列表
    /// </summary>
    public partial class member_chargeitem_bedonated_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object serves the count, the total, the pages and the export.
        /// </summary>
        Donate donate = new Donate();
        string memberID;

        /// <summary>
        /// 赠送项目总金额
        /// </summary>
        protected decimal TotalDonateAmount
        {
            get
            {
                // ViewState keeps the total across postbacks. Before anything is stored the entry
                // is null, and Convert.ToDecimal(null) gives 0.
                return Convert.ToDecimal(this.ViewState["TotalDonateAmount"]);
            }
            set
            {
                this.ViewState["TotalDonateAmount"] = value;
            }
        }

        #region 页面加载事件
        /// <summary>
        /// 页面加载事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
             memberID = this.MemberID;
            // An empty member ID writes a message and ends the request, so no query is built
            // without it.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();            
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;//不允许查询
                
                // Quotes in the ID are doubled so it stays inside the SQL literal; date clauses
                // are appended after it with AND.
                this.SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";

                // Without issearch the page was not reached by the search redirect, so only a
                // lower bound one month back is applied and IfSearch turns true.
                if (Request.QueryString["issearch"] == null)
                {
                    //如果不是查询进入，则显示查询出最近一个月的
                    this.txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    //开始日期
                    string begindate = Request.QueryString["begindate"];
                    // A missing or invalid start date adds no lower bound and leaves the text box
                    // as it is.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + begindate + "'";
                        this.txtBeginDate.Text = begindate;
                        this.IfSearch = true;
                    }

                    //结束日期
                    string enddate = Request.QueryString["enddate"];
                    // The end date becomes an exclusive bound on the next day, so an end date on
                    // the 15th yields Operate_Date < the 16th and keeps every time on the 15th.
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime dt = DateTime.Parse(enddate);
                        string next_day = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date<'" + next_day + "'";
                        this.txtEndDate.Text = enddate;
                        this.IfSearch = true;
                    }
                    

                    //日期范围条件
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the drop-down and adds nothing to SqlCondition.
                    // FindByValue returns null for an unknown value, so the assignment throws and
                    // the catch swallows it after ClearSelection has run.
                    if(!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                            /*当查询失败时，使DateRule保持默认值 “不限制” */
                        }
                    }
                }

                // Count and total both use the finished SqlCondition and are computed only on the
                // first load. Later postbacks depend on RdCnt and the ViewState total keeping
                // those values.
                RdCnt = donate.GetDonateItemDataListCnt(SqlCondition);

                decimal amount = 0.0M;
                // GetTotalDonateAmount must assign its out argument, so the 0.0M start value is
                // always replaced by what it returns.
                donate.GetTotalDonateAmount(SqlCondition, out amount);
                
                TotalDonateAmount = amount;
            }
        }
        #endregion

        #region 加载主表单数据
        /// <summary>
        /// 加载主表单数据
        /// </summary>
        bool LoadMainData(int currPage)
        {

            try
            {
                // On SQL2000, RID is cast to int before the descending sort, while other versions
                // sort RID as stored. The export uses the same rule.
                string orderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";

                // Fetches page currPage of PageSize rows under the condition built in Page_Load.
                DataTable dt = donate.GetDonateItemDataList(currPage, this.PageSize, SqlCondition, orderby);

                /*绑定数据*/
                base.BindDataAndPager(currPage, dt);
                return true;

            }
            catch (Exception ex)
            {
                // Any failure is reported as text in result and false is returned, so Act stops
                // without rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 处理各个子类型
        /// <summary>
        /// 处理列表项的事件（列表的翻页处理）
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 翻页请求
            // PageTo reloads the requested page, and the repeater's rendered HTML becomes result.
            if (actName == "PageTo")
            {
                #region 读取指定页的数据

                // int.Parse throws on a non-numeric pageIndex before LoadMainData runs.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                result = new Utils.Control().RenderControl(myRepeater);
                return;
                #endregion
            }
            #endregion

            #region 从customArg中得到ids及控制参数
            /*
            从customArg中得到ids及控制参数
            customArg的格式：操作参数$接到的rids值
            其中中操作参数的格式为：参数1=值参数2=值
            */
            string allArgs = customArg;
            string[] argParts = allArgs.Split('$');

            // A customArg without a '$' makes argParts[1] throw IndexOutOfRangeException.
            string controlArgs = argParts[1];
            string[] customArgParts = customArg.Split('$');
            string idsStr = customArgParts[0];

            // An empty first part writes an ERROR| message and ends the response.
            if (idsStr.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] ids = idsStr.Split(',');

            String having_submited_argsArray = string.Empty;

            #endregion

        }
        #endregion

        #region 数据导出到EXCEL
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //查询导出的数据
            string orderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
            // Page 1 with a page size of int.MaxValue asks for every row matching SqlCondition in
            // one call.
            DataTable rdt = donate.GetDonateItemDataList(1, int.MaxValue, 
                                                        SqlCondition, orderby);


            //从数据库中查询出需要导出的数据
            DataTable dt = new DataTable();
            dt.TableName = "受赠项目记录";

            #region 设置将生成的DataTable的列信息

            // Templates for the export columns: each ColumnName must exist in the fetched table,
            // and each Caption holds the header text.
            List<System.Data.DataColumn> dcs = new List<System.Data.DataColumn>();
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Operate_Date", Caption = "受赠日期" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "BizNo", Caption = "赠送单号" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Donate_Type", Caption = "赠送类型" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Item_Type", Caption = "类型" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Item_Code", Caption = "代码" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Item_Name", Caption = "品名" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Unit", Caption = "单位" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Price", Caption = "单价" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Quantity", Caption = "数量" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Amount", Caption = "金额" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Operator_Name", Caption = "操作员" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Shop_Name", Caption = "门店" });

            // Each template is copied into a fresh column. DataType is never set on the templates,
            // so every export column keeps the default string type.
            foreach(System.Data.DataColumn dc in dcs)
            {
                System.Data.DataColumn c = new System.Data.DataColumn();
                c.ColumnName = dc.ColumnName;
                c.DataType = dc.DataType;
                c.Caption = dc.Caption;
                dt.Columns.Add(c);
            }

            #endregion

            #region 将受赠项目数据拷贝到需要导出的数据表中
            // Copies by column name, so only the twelve listed columns are exported, in template
            // order. A name missing from the fetched table makes the DataRow indexer throw.
            foreach (DataRow memberRow in rdt.Rows)
            {
                DataRow newRow = dt.NewRow();
                foreach (System.Data.DataColumn c in dt.Columns)
                {
                    
                    //将源数据表中c.ColumnName列的数据拷贝到目标数据表中的c.ColumnName列
                    newRow[c.ColumnName] = memberRow[c.ColumnName];

                    //将代表类型的1、2值替换为对应文本
                    if (c.ColumnName == "Donate_Type")
                    {
                        // The raw value copied just above is overwritten for these two columns
                        // only, each by its own converter, while every other column keeps the
                        // copied value.
                        newRow[c.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemDonateTypeConverter.Convert_Value_ToText(memberRow[c.ColumnName].ToString());
                    }
                    //将代表类型的1、2值替换为对应文本
                    else if (c.ColumnName == "Item_Type")
                    {
                        newRow[c.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemTypeConverter.Convert_Value_ToText(memberRow[c.ColumnName].ToString());
                    }

                }
                dt.Rows.Add(newRow);

            }
            #endregion

            List<DataTable> dataTables = new List<DataTable>();
            dataTables.Add(dt);
            // The single table goes to the Excel helper, with its TableName as the first argument.
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, dataTables, "");
        }
        #endregion


        public void btnSearch_Click(object sender, EventArgs e)
        {
            // A fixed search type of 1 is added to the query string; Page_Load in this class does
            // not read it.
            string seachType = "1";

            string daterule = this.ddlDateRule.SelectedValue;

            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();

            //拼接查询参数
            string search_condition = "memberid=" + memberID + "&seachtype=" + seachType+"&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";

            //处理pagesize参数
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // A page size already in the URL is carried over so the redirect keeps it.
                search_condition = search_condition + "&pagesize=" + Request.QueryString["pagesize"];
            }
            //跳转
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + search_condition, true);
            
        }

        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A selection change runs the same search redirect, so the page reloads with the
            // current date fields and the selected date rule.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Points the base page's paging at this page's repeater.
        /// </summary>
        protected override Repeater RpMainData { get { return myRepeater; } }
    }
}
