/*
 * Lists one member's points ledger, with an optional date window, paging and an Excel export. On
 * the first GET, Page_Load builds SqlCondition from the member ID and query string and stores the
 * row count. The Member business object answers both the count and the page queries, and takes the
 * member ID beside SqlCondition. Pages arrive through Act("PageTo"), which calls LoadMainData and
 * renders the repeater. Searching redirects back with issearch=1, so the next load rebuilds the
 * condition.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Globalization;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using Config = PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public partial class member_pointbook_list : MyCenter.WebBase.BasePage_EditList_Pager_NoFresh
    {
        string memberID;
        PRINENOR.Modules.ObneVel.Core.Business.Member member = new PRINENOR.Modules.ObneVel.Core.Business.Member();
        
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.memberID = this.MemberID;
            // An empty member ID writes an error text and Response.End stops the request.
            if (string.IsNullOrEmpty(this.memberID))
            {
                this.Response.Write("参数[memberid]的值无效！");
                this.Response.End();
            }

            // Everything below runs only on the first GET; postbacks and paging callbacks reuse
            // SqlCondition.
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Single quotes in the member ID are doubled for the SQL literal, so ab'c becomes
                // ab''c.
                this.SqlCondition = "MemberID='" + (this.memberID ?? string.Empty).Replace("'", "''") + "'";

                //设置日期查询文本框初值-1
                if (Request.QueryString["issearch"] == null)
                {
                    // A plain visit without issearch starts one month back, formatted with the
                    // invariant culture, with no upper bound.
                    txtBeginDate.Text = System.DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else//系统判断     
                {
                    string begindate = Request.QueryString["begindate"];
                    // A missing or rejected bound leaves that side open and clears its text box,
                    // so the form never shows a bound that was not applied.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Operate_Date>='" + begindate + "'";//use for a timespan
                        txtBeginDate.Text = begindate;
                        IfSearch = true;
                    }
                    else
                        txtBeginDate.Text = "";

                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        // The end bound is exclusive and one day later, so a row at 23:59 on end
                        // day D passes Operate_Date < D+1.
                        DateTime endtime = DateTime.Parse(enddate);
                        string newendtimeStr = endtime.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + newendtimeStr + "'";//use for a timespan
                        txtEndDate.Text = enddate;
                        IfSearch = true;
                    }
                    else
                        txtEndDate.Text = "";

                    string daterule = this.context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // An unknown daterule makes FindByValue return null; the exception is
                            // swallowed and no item stays selected. The rule never changes
                            // SqlCondition.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }

                // The count uses the same condition as the page query, so the pager matches the
                // rows.
                RdCnt = member.GetPointBookDataListCnt(this.SqlCondition,this.memberID);//从数据库中取得记录数
            }
        }
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderByClause;
                // On the SQL2000 configuration RID is cast to int so newest-first order is
                // numeric.
                if (Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
                    orderByClause = "cast(RID as int) DESC";
                else
                    orderByClause = "RID DESC";

                //取最新页的数据
                DataTable dt = member.GetPointBookDataList(currPage, this.PageSize,this.memberID, this.SqlCondition//条件
                    , orderByClause);

                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (System.Exception ex)
            {
                // A failure becomes a message in result and false, so Act skips rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// "PageTo" reloads the requested page; int.Parse throws on a non-numeric pageIndex.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                //切换页
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }
            // customArg must be shaped ids$args; without a '$' the [1] index throws.
            string controlArgs = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }
            string[] arrayID = ids.Split(',');

            string singleOpType = string.Empty;
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderByClause;
            if (Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
                orderByClause = "cast(RID as int) DESC";
            else
                orderByClause = "RID DESC";

            // Page 1 with a page size of int.MaxValue returns every matching ledger row at once.
            DataTable sourceDataTable = member.GetPointBookDataList(1, int.MaxValue//最大条数
                ,this.memberID,this.SqlCondition, orderByClause);
            //创建空表结构
            DataTable dt = new DataTable();
            dt.TableName = "积分流水";//设置表名
            List<DataColumn> listCols = new List<DataColumn>();
            listCols.Add(new DataColumn() { ColumnName = "Operate_Date", Caption = "时间" });
            listCols.Add(new DataColumn() { ColumnName = "Pre_Quantity", Caption = "上期积分" });
            listCols.Add(new DataColumn() { ColumnName = "This_Quantity", Caption = "发生积分" });
            listCols.Add(new DataColumn() { ColumnName = "After_Quantity", Caption = "本期积分" });
            listCols.Add(new DataColumn() { ColumnName = "Remark", Caption = "摘要" });

            listCols.Add(new DataColumn() { ColumnName = "Operator_Code", Caption = "操作员" });
            listCols.Add(new DataColumn() { ColumnName = "Shop_Name", Caption = "门店" });

            foreach (DataColumn dc in listCols)
            {
                // The copied columns keep the string default type, and each name must exist in the
                // source table or the row copy throws.
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = dc.ColumnName;
                newCol.DataType = dc.DataType;
                newCol.Caption = dc.Caption;
                dt.Columns.Add(newCol);
            }

            //填充数据
            foreach (DataRow dr in sourceDataTable.Rows)//原始数据
            {
                DataRow newdr = dt.NewRow();
                foreach (DataColumn c in dt.Columns)
                {
                    // Values are copied by name unchanged; source columns not listed are dropped.
                    newdr[c.ColumnName] = dr[c.ColumnName];
                }
                dt.Rows.Add(newdr);
            }

            List<DataTable> tables = new List<DataTable>();
            tables.Add(dt);

            ExcelHelper.ExportToExcel_AspNet(dt.TableName, tables, "");
            //--输出完毕          
        }

        /// <summary>
        /// Redirects with the form values and issearch=1, keeping pagesize, so Page_Load rebuilds
        /// the filter on a fresh GET.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string rule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();
            string qStr = "memberid=" + this.memberID + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + rule + "&issearch=1";
            //分页参数处理start--凡有条件查询，要保留分页参数
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                qStr += "&pagesize=" + Request.QueryString["pagesize"];
            //--end
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qStr, true);
        }
    }
}
