/*
 * Lists one member's normal point-consume charges with paging, totals and Excel export. On the
 * first GET, Page_Load builds SqlCondition from the member ID and either a default one-month
 * window or query-string filters, then stores the row count and four totals. Later page requests
 * arrive through Act, which calls LoadMainData with that condition and returns the rendered
 * repeater. The search button does not query directly: it redirects back here with the filters in
 * the query string, so Page_Load rebuilds the condition. Export reuses SqlCondition to fetch every
 * matching row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;

using PRINENOR.Modules.ObneVel.Core.Business.Consume;

using PRINENOR.Modules.ObneVel.MyCenter.WebBase;
using DBConfig = PRINENOR.FX.Core.Config.DBConfig;
using ConsumeCharge = PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public class member_point_consume_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One instance serves the count, the totals, the paged list and the export, so all of them
        /// query with the same SqlCondition.
        /// </summary>
        ChargeMaster chargeBook = new ChargeMaster();

        string memberID;

        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// Totals live in ViewState because they are computed only on the first load and postbacks
        /// read them back; Convert.ToDecimal turns a missing entry (null) into 0.
        /// </summary>
        protected decimal TotalCosts
        {
            get { return Convert.ToDecimal(this.ViewState["TotalCosts"]); }
            set { this.ViewState["TotalCosts"] = value; }
        }
        protected decimal TotalDiscounts
        {
            get { return Convert.ToDecimal(this.ViewState["TotalDiscounts"]); }
            set { this.ViewState["TotalDiscounts"] = value; }
        }
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(this.ViewState["TotalCharges"]); }
            set { this.ViewState["TotalCharges"] = value; }
        }
        protected decimal TotalPayAmount
        {
            get { return Convert.ToDecimal(this.ViewState["TotalPayAmount"]); }
            set { this.ViewState["TotalPayAmount"] = value; }
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            // An empty member ID writes an error and ends the response, so nothing below runs
            // without a member.
            memberID = MemberID;
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(hfCurrPage);

                // IfSearch starts false and each filter that is applied sets it true; the base
                // condition set next matches only this member (single quotes doubled) and only
                // NormalPointConsumeCharge rows, and every later filter is appended with AND.
                this.IfSearch = false;

                //查询项初始化


                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "' AND  Charge_Biz_Type='" + (int)ConsumeCharge.ChargeBizType.NormalPointConsumeCharge + "'";




                // A request without issearch, which btnSearch_Click always adds, defaults to the
                // last month: the begin box is filled with today minus one month and that text
                // becomes the lower bound on Operate_Date.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    //1. 过滤日期参数
                    //开始日期
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is normalised to invariant yyyy-MM-dd HH:mm:ss before it goes
                    // into the SQL, while the raw query text is echoed back into the box.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        string strBeginDate = DateTime.Parse(beginDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date>='" + strBeginDate + "'";

                        txtBeginDate.Text = beginDate;

                        this.IfSearch = true;
                    }

                    //结束日期
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end day is made inclusive by moving the bound to the next midnight:
                        // an end date D becomes Operate_Date < D plus one day, so rows at any time
                        // on D are kept.
                        DateTime tempEndDate = DateTime.Parse(endDate);
                        string strEndDate = tempEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        SqlCondition += " AND Operate_Date<'" + strEndDate + "'";

                        txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        // FindByValue returns null for a value not in the list, and the empty
                        // catch lets an unmatched daterule leave nothing selected instead of
                        // failing the page.
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                        }
                    }


                }


                // Count and totals are taken once with the finished condition; the totals are then
                // kept in ViewState for later requests.
                RdCnt = chargeBook.GetDataListCnt(SqlCondition);
                decimal totalCosts = 0.0M;
                decimal totalDiscounts = 0.0M;
                decimal totalCharges = 0.0M;
                decimal totalPayAmount = 0.0M;
                chargeBook.GetTotalCharges(SqlCondition, out totalCosts, out totalDiscounts, out totalCharges, out totalPayAmount);

                this.TotalCosts = totalCosts;
                this.TotalDiscounts = totalDiscounts;
                this.TotalCharges = totalCharges;
                this.TotalPayAmount = totalPayAmount;

            }
        }

        private bool LoadMainData(int currPage)
        {
            DataTable dt;

            string orderRule;
            try
            {
                // On SQL2000 the key is cast to int so the descending order is numeric; other
                // versions sort the column as it is.
                orderRule = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";
                dt = chargeBook.GetDataList(currPage, PageSize, SqlCondition, orderRule);

                this.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the message is left in result and false is returned, so Act sends the
                // message instead of rendered rows.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

        }
        #region 覆写

        /// <summary>
        /// Called by the base page for asynchronous actions. PageTo reloads the requested page and
        /// puts the repeater's rendered HTML into result; any other action expects customArg in the
        /// form ids$flag and answers an empty id part with an ERROR text and ends the response.
        /// </summary>
        protected override void Act(string actName,string customArg, string pageIndex)
        {
            //分页
            if (actName == "PageTo")
            {
                //1、重新绑定数据
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                //更改数据行
                result = new Utils.Control().RenderControl(myRepeater);
                return;
            }

            //获取修改项的数据主键
            string[] customArgArr = customArg.Split('$');
            string closeFlag = customArgArr[1];

            string idList = customArgArr[0];

            if (idList.Length == 0) { Response.Write("ERROR|参数[ids]的长度为0!"); Response.End(); }

        }
        #endregion

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //1. 构造excel文件结构
            DataTable excelData = new DataTable();//  要导出数据

            //1.1 指名工作表名
            excelData.TableName = "赠品划次记录";


            //1.2 指名列
            List<DataColumn> columns = new List<DataColumn>() { 
                new DataColumn { ColumnName = "Operate_Date", Caption = "划次消费时间" },
                new DataColumn  { ColumnName = "BizNo",   Caption = "消费单号"  },
                new DataColumn{ ColumnName = "Charges",  Caption = "金额"  },
                new DataColumn{ ColumnName = "Operator_Code",  Caption = "消费明细"  },
                new DataColumn{ ColumnName = "Shop_Name",  Caption = "门店"  }
                };


            //1.3 将列加入表中
            foreach (DataColumn col in columns)
            {
                // Each column is rebuilt from its template; the template was created without a
                // type, so DataType is string and values become text when assigned.
                DataColumn c = new DataColumn();
                c.ColumnName = col.ColumnName;
                c.DataType = col.DataType;
                c.Caption = col.Caption;
                //注  此时c.AllowDBNull 的值为true
                excelData.Columns.Add(c);
            }




            //1.4 取得数据表的数据
            string orderRule = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";
            // Page 1 with int.MaxValue rows returns every row matching the list's condition, in
            // the same order as the screen.
            DataTable dt = chargeBook.GetDataList(1, int.MaxValue, SqlCondition, orderRule);

            foreach (DataRow dr in dt.Rows)
            {
                DataRow newRow = excelData.NewRow();

                foreach (DataColumn col in excelData.Columns)
                {
                    // Columns are copied by name, so every export column must exist in the list
                    // query's result.
                    newRow[col.ColumnName] = dr[col.ColumnName];
                    if (col.ColumnName == "Item_Type")
                    {
                        newRow[col.ColumnName] = ChargeItemTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                }
                excelData.Rows.Add(newRow);
            }

            //2. 导出excel文件
            List<DataTable> sheets = new List<DataTable>();
            sheets.Add(excelData);

            ExcelHelper.ExportToExcel_AspNet(excelData.TableName, sheets, "");
        }
        /// <summary>
        /// Turns the form values into query parameters and redirects to this page, where Page_Load
        /// applies them; pagesize is carried over when the current URL has one, and Redirect with
        /// true ends this request.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string searchtype = "1";
            string daterule = ddlDateRule.SelectedValue;

            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            string searchUrlPara = "memberid=" + memberID + "&seachtype=" + searchtype + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + daterule + "&issearch=1";

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                searchUrlPara += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchUrlPara, true);

        }

        /// <summary>
        /// Tells the base pager which repeater to bind and render.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }


    }
}
