/*
 * Lists the charge items donated to one member within a date range, pages them through the base
 * class's Act callback, and offers single-item undo and an Excel export. Page_Load reads memberid
 * on every request. On the first request it builds SqlCondition from that id plus either a default
 * one-month start date or the query-string filters, then stores the row count and the donated
 * total. A search does not filter in place: it redirects back here with issearch=1 and the filters
 * in the URL, so the next first load rebuilds SqlCondition. LoadMainData, Act and the export all
 * reuse that SqlCondition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    public partial class member_chargeitem_bedonated_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object behind the count, the total, each page of rows, the export query and
        /// CXBill.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.Goods.Donate donate = new PRINENOR.Modules.ObneVel.Core.Business.Goods.Donate();
        /// <summary>
        /// Raw memberid from the query string. It is set on every request, postbacks included,
        /// because btnSearch_Click puts it back into the redirect URL.
        /// </summary>
        private string memberID;

        /// <summary>
        /// Kept in ViewState because it is computed only on the first load. Convert.ToDecimal turns
        /// a missing entry (null) into 0.
        /// </summary>
        protected decimal TotalDonateAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalDonateAmount"]); }
            set { ViewState["TotalDonateAmount"] = value; }
        }


        private void Page_Load(object sender, System.EventArgs e)
        {
            this.memberID = context.GetStringFromQueryString("memberid");
            // A missing or empty memberid writes an error message and ends the response, so
            // nothing below runs.
            if (string.IsNullOrEmpty(this.memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            // Filters, count and total are built only when the page is not posted back. The
            // redirect from btnSearch_Click arrives as a fresh GET, so it takes this path too.
            if (!this.Page.IsPostBack)
            {
                // SqlCondition then starts as MemberID='...' with each single quote in the id
                // doubled, so an id a'b becomes 'a''b' and stays inside one SQL string literal.
                // Date clauses are appended after it with AND.
                this.SaveCurrentPageIndex(hfCurrPage);

                //是否检索
                this.IfSearch = false;
                //查询条件
                this.SqlCondition = "MemberID='" + this.memberID.Replace("'", "''") + "'";
                //判断是否带有检索信息
                if (Request.QueryString["issearch"] == null)
                {
                    // Without issearch, the start date defaults to one month back, formatted
                    // yyyy-MM-dd with the invariant culture. AddMonths clamps the day, so on the
                    // 31st of a month that follows a 30-day month it gives that earlier month's
                    // 30th.
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    //是否检索
                    this.IfSearch = true;
                }
                else
                {
                    // Search mode applies each filter only if it is present and accepted by
                    // DataValidator.IsDateTime. A rejected value is dropped without an error,
                    // leaves its text box unset and does not set IfSearch.
                    string _begin_date = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(_begin_date) && DataValidator.IsDateTime(_begin_date))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + _begin_date + "'";
                        txtBeginDate.Text = _begin_date;
                        //是否检索
                        this.IfSearch = true;
                    }
                    string _end_date = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(_end_date) && DataValidator.IsDateTime(_end_date))
                    {
                        // The end bound is exclusive at the start of the following day, so rows at
                        // any time on the chosen day are kept. For example, an end date on the
                        // 15th adds Operate_Date<'...-16'. The text box shows the date as typed,
                        // not the shifted one.
                        DateTime end_date = DateTime.Parse(_end_date);
                        string end_date_string = end_date.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date<'" + end_date_string + "'";
                        txtEndDate.Text = _end_date;
                        //是否检索
                        this.IfSearch = true;
                    }
                    // daterule only restores the dropdown's selection; it adds nothing to
                    // SqlCondition.
                    string _date_rule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(_date_rule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, and the resulting
                            // exception is caught, which leaves the dropdown with its selection
                            // cleared.
                            this.ddlDateRule.Items.FindByValue(_date_rule).Selected = true;
                        }
                        catch { }
                    }
                }

                // The count and the total use the same SqlCondition, so they match the rows
                // LoadMainData pages through.
                this.RdCnt = this.donate.GetDonateItemDataListCnt(this.SqlCondition);

                decimal total_amount = 0.0M;
                // The total comes back through an out parameter and is kept in ViewState for later
                // postbacks.
                this.donate.GetTotalDonateAmount(this.SqlCondition, out total_amount);
                this.TotalDonateAmount = total_amount;
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            // Fetches page currPage of PageSize rows under SqlCondition and binds them with the
            // pager. With the SQL2000 setting, RID is cast to int so the order is numeric, with 9
            // before 10. On an exception the message goes into result and false is returned, so
            // Act sends that text instead of the repeater.
            try
            {
                //orderBy
                string _order_by = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                //------------------------
                DataTable _dt = this.donate.GetDonateItemDataList(currPage, this.PageSize, this.SqlCondition, _order_by);
                //绑定数据
                this.BindDataAndPager(currPage, _dt);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Handles the base class's callbacks. PageTo loads the requested page and returns the
        /// repeater's rendered HTML in result. Any other action expects customArg in the form
        /// ids$note.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                //换页
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // Only the repeater's markup becomes the callback result.
                this.result = new Utils.Control().RenderControl(myRepeater);
                return;
            }

            //操作备注说明
            string _exp = customArg.Split('$')[1];
            // customArg must contain a '$'. The note after it is read first, so an argument
            // without one throws before the ids are checked.
            string idsString = customArg.Split('$')[0];
            // An empty id list writes an ERROR| line and ends the response instead of setting
            // result.
            if (idsString.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIds = idsString.Split(',');

            if (actName == "CX")
            {
                #region 撤销

                // CX handles one item at a time. Ids "5,6" split into two entries and are refused
                // with a failure result.
                if (arrIds.Length > 1)
                {
                    this.result = base.CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }

                try
                {
                    string reason = "撤单原因：" + _exp;
                    string bizNoCreated = null;
                    string businessType = null;
                    // int.Parse needs the ids part to be a single integer; anything else throws
                    // and is turned into a failure result by the catch below. The reason is the
                    // note with a prefix. On false, the businessType out value is appended to the
                    // failure text; on success, bizNoCreated is passed along with the success
                    // result.
                    if (!this.donate.CXBill(int.Parse(idsString), this.EmployeeID, this.EmployeeName, this.ShopCode, reason, this.SystemConfig, out bizNoCreated, out businessType))
                    {
                        this.result = base.CreateServerActResult("撤单失败：" + businessType, false);
                        return;
                    }
                    else
                    {
                        this.result = base.CreateServerActResult("撤单成功！", true, bizNoCreated);
                        return;
                    }
                }
                catch (Exception exc)
                {
                    this.result = base.CreateServerActResult("撤单失败：" + exc.Message, false);
                    return;
                }


                #endregion
            }
        }

        /// <summary>
        /// Exports every row matching SqlCondition in the same order as LoadMainData. Page 1 with a
        /// page size of int.MaxValue returns all rows in one page.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //orderBy
            string _order_by = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
            //------------------------
            DataTable dtEx = donate.GetDonateItemDataList(1, int.MaxValue, this.SqlCondition, _order_by);

            DataTable dtExPort = new DataTable();
            dtExPort.TableName = "商品赠送记录";
            // The 16 template columns fix the export's column order and captions. Copies are
            // added, each typed string, because a new DataColumn defaults to string.
            foreach (DataColumn col in new List<DataColumn>() {
            new DataColumn(){ColumnName="BizNo",Caption="赠送单号"},
            new DataColumn(){ColumnName="Donate_Type",Caption="赠送类型"},
            new DataColumn(){ColumnName="Item_Type",Caption="类型"},
            new DataColumn(){ColumnName="Item_Code",Caption="代码"},
            new DataColumn(){ColumnName="Item_Name",Caption="品名"},
            new DataColumn(){ColumnName="Unit",Caption="单位"},
            new DataColumn(){ColumnName="Price",Caption="单价"},
            new DataColumn(){ColumnName="Quantity",Caption="数量"},
            new DataColumn(){ColumnName="Amount",Caption="金额"},
            new DataColumn(){ColumnName="Operate_Date",Caption="赠送日期"},
            new DataColumn(){ColumnName="CardNo",Caption="会员卡号"},
            new DataColumn(){ColumnName="Name",Caption="会员姓名"},
            new DataColumn(){ColumnName="Remark",Caption="备注"},
            new DataColumn(){ColumnName="Donate_BizNo",Caption="业务单号"},
            new DataColumn(){ColumnName="Operator_Name",Caption="操作员"},
            new DataColumn(){ColumnName="Shop_Name",Caption="门店"}
            })
            {
                DataColumn colNew = new DataColumn();
                colNew.ColumnName = col.ColumnName;
                colNew.DataType = col.DataType;
                colNew.Caption = col.Caption;
                dtExPort.Columns.Add(colNew);
            }

            
            foreach (DataRow drEx in dtEx.Rows)
            {
                DataRow dr = dtExPort.NewRow();
                foreach (DataColumn col in dtExPort.Columns)
                {
                    // Values are copied by column name, so the fetched table must contain every
                    // template column or the lookup throws.
                    dr[col.ColumnName] = drEx[col.ColumnName];

                    // Donate_Type and Item_Type go through their converters, so the export shows
                    // text instead of the raw value.
                    if (col.ColumnName == "Donate_Type")
                    {
                        dr[col.ColumnName] = ChargeItemDonateTypeConverter.Convert_Value_ToText(drEx[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Item_Type")
                    {
                        dr[col.ColumnName] = ChargeItemTypeConverter.Convert_Value_ToText(drEx[col.ColumnName].ToString());
                    }

                }
                dtExPort.Rows.Add(dr);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtExPort);

            ExcelHelper.ExportToExcel_AspNet(dtExPort.TableName, dtList, "");
        }

        /// <summary>
        /// Turns the form's filter values into a query string and redirects to this page, so the
        /// filters take effect through Page_Load's issearch branch on the next request. seachtype
        /// is always 1 and is not read by Page_Load.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string type = "1";
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string queryString = "memberid=" + memberID + "&seachtype=" + type + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";

            //记住每页显示限制数，以便下次访问时可以自动加载
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // A pagesize from the current URL is carried over so the page size survives the
                // redirect.
                queryString = queryString + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends this request once the redirect is issued.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }


        /// <summary>
        /// A change of selection re-runs the search redirect with the current filter values.
        /// </summary>
        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }
        /// <summary>
        /// Exposes myRepeater to the base class. Act renders this same repeater after paging.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}
