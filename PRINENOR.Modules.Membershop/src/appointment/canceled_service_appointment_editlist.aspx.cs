/*
 * Lists a shop's canceled service appointments with paging, search filters, bulk actions and Excel
 * export. On the first request Page_Load builds SqlCondition from the shop code and the canceled
 * status. It then adds either a default "from today" date filter or the filters carried in the
 * query string that btnSearch_Click's redirect writes, and stores the matching row count in RdCnt.
 * Later AJAX calls reach Act: "PageTo" renders one page through LoadMainData using the stored
 * SqlCondition and OrderBy, while "CX" and "Confirm" call srvAppointment once per id in a comma
 * list. lbnExportToExcel_Click reads the same condition and order without paging, so every view of
 * the data depends on the condition built on first load.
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

using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.appointment
{
    public partial class canceled_service_appointment_editlist : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        #region 私有实例
        /// <summary>
        /// One business object serves every data call on this page: counting, paged and full
        /// listing, Cancel and Confirm.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.Appointment.ServiceAppointment srvAppointment = new PRINENOR.Modules.Membershop.Core.Business.Appointment.ServiceAppointment();
        #endregion

        #region 页面加载
        void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                //预置查询条件
                this.IfSearch = false;
                // The status is the enum's integer written as a string. Every later filter is
                // appended starting with " AND", so this clause must stay first. For a shop code
                // S01 the condition starts as Shop_Code='S01' AND Status='…'.
                this.SqlCondition = "Shop_Code='" + this.ShopCode + "' AND Status='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.Canceled).ToString("d") + "'";

                this.OrderBy = "Appointment_Date ASC";

                // When issearch is absent the page was opened directly rather than through
                // btnSearch_Click. The list then defaults to appointments from today onward, and
                // the begin-date box shows that date so the default filter is visible to the user.
                if (Request.QueryString["issearch"] == null)
                {
                    // The invariant culture keeps the yyyy-MM-dd text the same whatever the
                    // server's culture is. This same text is reused in the SQL condition on the
                    // next line.
                    this.txtAppointmentDateBegin.Text = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Appointment_Date>='" + this.txtAppointmentDateBegin.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    //模糊查询的关键词
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    //模糊查询的字段
                    string searchfield = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter is added only when both a keyword and a field code are
                    // present. A keyword sent without a field is ignored, and so is a field sent
                    // without a keyword.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchfield))
                    {
                        this.SqlCondition += " AND";
                        //绑定添加查询关键词
                        this.txtKeyWords.Text = keywords;
                        string searchFieldName_Cond = "";
                        if (!string.IsNullOrEmpty(searchfield))
                        {
                            // Field codes 1 to 5 map to fixed column names. Any other code throws,
                            // so an unexpected searchfield value ends the page load with an
                            // exception instead of showing an unfiltered list.
                            if (searchfield == "1")
                                searchFieldName_Cond = "[Name]";//预约人
                            else if (searchfield == "2")
                                searchFieldName_Cond = "CardNo";
                            else if (searchfield == "3")
                                searchFieldName_Cond = "MobileNo";
                            else if (searchfield == "4")
                                searchFieldName_Cond = "Item_Name";
                            else if (searchfield == "5")
                                searchFieldName_Cond = "Shop_Name";
                            else
                                throw new Exception("未知的searchField:" + searchfield);
                        }
                        this.SqlCondition += " " + searchFieldName_Cond;

                        //关键词作为SQL字符串常量时需转义单引号
                        string keywordsLiteral = keywords.Replace("'", "''");

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Type 1 gives a contains match, type 2 an exact match, and an empty type
                        // falls back to contains; btnSearch_Click always sends 1. For example,
                        // keyword 138 with field 3 appends " AND MobileNo LIKE '%138%'".
                        if(!string.IsNullOrEmpty(searchType)){
                            if (searchType == "1")
                                this.SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            else if (searchType == "2")
                                this.SqlCondition += " ='" + keywordsLiteral + "'";
                        }
                        else
                            this.SqlCondition += " LIKE '%" + keywordsLiteral + "%'";

                        //绑定“查询字段”下拉列表框的选中项
                        try
                        {
                            // FindByValue returns null for a value that is not in the list. The
                            // Selected assignment then throws, and the empty catch leaves the
                            // dropdown with nothing selected, because ClearSelection already ran.
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchfield).Selected = true;
                        }
                        catch { }

                        this.IfSearch = true;
                    }

                    //起始日期
                    string timeb = Request.QueryString["appointment_date_begin"];
                    // The begin date is used only when DataValidator.IsDateTime accepts it. The
                    // text is then used exactly as given, both in the condition and in the
                    // textbox.
                    if (!string.IsNullOrEmpty(timeb) && DataValidator.IsDateTime(timeb))
                    {
                        this.SqlCondition += " AND Appointment_Date>='" + timeb + "'";
                        this.txtAppointmentDateBegin.Text = timeb;
                        this.IfSearch = true;
                    }
                    //截至日期
                    string timee = Request.QueryString["appointment_date_end"];
                    if (!string.IsNullOrEmpty(timee) && DataValidator.IsDateTime(timee))
                    {
                        DateTime timeEnd = DateTime.Parse(timee);
                        // The end date is made inclusive by comparing strictly below the following
                        // day. An end date D becomes Appointment_Date<'D+1', so appointments at
                        // any time during D still match.
                        string attimeEnd = timeEnd.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        this.SqlCondition += " AND Appointment_Date<'" + attimeEnd + "'";
                        this.txtAppointmentDateEnd.Text = timee;
                        this.IfSearch = true;
                    }

                    //绑定“预约日期规则”下拉列表框的选中项
                    string kkbj = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["appointment_date_rule"]);
                    // The date-rule value only restores the dropdown selection and sets IfSearch.
                    // Nothing is added to SqlCondition for it.
                    if (!string.IsNullOrEmpty(kkbj))
                    {
                        this.IfSearch = true;
                        try
                        {
                            this.ddlAppointmentDateRule.ClearSelection();
                            this.ddlAppointmentDateRule.Items.FindByValue(kkbj).Selected = true;
                        }
                        catch { }
                    }
                }
         
                //载入总数据记录数
                this.RdCnt = this.srvAppointment.GetDataListCnt(this.SqlCondition);

            }
        }


        #endregion

        #region Repeater控件相关方法

        /// <summary>
        /// Fetches one page of PageSize rows for currPage, using the condition and order stored on
        /// first load, and hands it to BindDataAndPager. On any exception the message goes into
        /// result and false is returned, so Act skips rendering and keeps that message as the
        /// reply.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = this.OrderBy;

                DataTable dtbSource = srvAppointment.GetDataList(currPage, PageSize, this.SqlCondition, orderBy);

                //将数据绑定并显示在Repeater控件中
                this.BindDataAndPager(currPage, dtbSource);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Gives the base page access to this page's repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain ; }
        }

        #endregion


        #region AJAX响应方法

        /// <summary>
        /// customArg must contain a '$' separating the ids from the command text. For example
        /// "12,15$late" gives ids "12,15" and command "late". "PageTo" is handled before this
        /// split, so paging requests do not need that format.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // 绑定刷新列表(操作状态N)
            if (actName == "PageTo")
            {
                // int.Parse throws on a non-numeric pageIndex. When loading fails, result already
                // holds the error text set by LoadMainData.
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;
                // The reply is the repeater's rendered HTML, so the client swaps the list contents
                // without a full postback.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            //操作类型
            string commandArg = customArg.Split('$')[1];
            //操作的Id集
            string ids = customArg.Split('$')[0];
            // Response.End stops the request here, so an empty id list never reaches the loops
            // below.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] rdAry = ids.Split(',');

            // For "CX", each id is passed to Cancel together with the current employee, the
            // Operator type as an integer string, the filtered command text and the current time.
            // A false result or any exception, including a non-numeric id, counts as a failure and
            // the loop moves on; errorInfo is not reported.
            if (actName == "CX")
            {
                string commandName = SecurityHelper.FiltrateSqlInjectionCharacters(commandArg);

                int cntOK = 0;
                int cntNO = 0;
                foreach (string rd in rdAry)
                {
                    try
                    {
                        string errorInfo = null;
                        if (!this.srvAppointment.Cancel(int.Parse(rd), base.EmployeeID, base.EmployeeName, ((int)PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Operator ).ToString("d"), commandName, DateTime.Now,out errorInfo))
                        {
                            cntNO++;
                            continue;
                        }
                        cntOK++;
                    }
                    catch (Exception)
                    {
                        cntNO++;
                        continue;
                    }
                }
                // Example: ids "3,4,5" where one Cancel returns false gives 3 selected, 2
                // succeeded, 1 failed.
                result = "操作完毕！共选中 " + rdAry.Length + " 条记录，更新成功 " + cntOK.ToString() + " 条，失败 " + cntNO.ToString() + " 条！";
                return;
            }

            //确认
            if (actName == "Confirm")
            {
                // Works the same way as the branch above, but Confirm takes only the id and the
                // current employee.
                int cntOK = 0, cntNO = 0;
                foreach (string rd in rdAry)
                {
                    try
                    {
                        if (!this.srvAppointment.Confirm(int.Parse(rd), base.EmployeeID, base.EmployeeName))
                        {
                            cntNO++;
                            continue;
                        }
                        cntOK++;
                    }
                    catch (Exception)
                    {
                        cntNO++;
                        continue;
                    }
                }
                result = "操作完毕！共选中 " + rdAry.Length + " 条记录，更新成功 " + cntOK.ToString() + " 条，失败 " + cntNO.ToString() + " 条！";
                return;
            }
        }

        /// <summary>
        /// Exports every matching row, without paging, under the current condition and order. Each
        /// name in the column list must exist in the source table, or the row copy below throws.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = this.OrderBy;
            DataTable dtbSource = this.srvAppointment.GetDataList(this.SqlCondition, orderBy);

            System.Data.DataTable expTable = new DataTable();
            expTable.TableName = "预约取消记录";
            var columns = new List<DataColumn>() {
                new DataColumn(){
                    ColumnName="Appointment_Date",Caption="预约服务日期"
                },
                new DataColumn(){
                    ColumnName="Item_Name",Caption="预约项目"
                },
                new DataColumn(){
                    ColumnName="Customer_Remark",Caption="预约备注"
                },
                new DataColumn(){
                    ColumnName="MemberID",Caption="会员ID"
                },
                new DataColumn(){
                    ColumnName="Member_Name",Caption="会员姓名"
                },
                new DataColumn(){
                    ColumnName="MobileNo",Caption="手机号"
                },
                new DataColumn(){
                    ColumnName="Cx_Operator_Name",Caption="取消人"
                },
                new DataColumn(){
                    ColumnName="Cx_Operator_Type",Caption="取消人类型"
                },
                new DataColumn(){
                    ColumnName="Cx_Date",Caption="取消时间"
                },
                new DataColumn(){
                    ColumnName="Cx_Reason",Caption="取消原因"
                },
            };
            foreach (var asColumn in columns)
            {
                DataColumn column = new DataColumn();
                column.ColumnName = asColumn.ColumnName;
                // A DataColumn created without a type defaults to String, so every exported column
                // holds text.
                column.DataType = asColumn.DataType;
                column.Caption = asColumn.Caption;
                expTable.Columns.Add(column);
            }
            //遍历子行
            foreach (DataRow dr in dtbSource.Rows)
            {
                //创建子行
                DataRow aChildRow = expTable.NewRow();
                //对比父行设置栏位值
                foreach (DataColumn _col in expTable.Columns)
                {
                    // Values are copied by column name. The operator-type code is then overwritten
                    // with its display text from OperatorTypeConverter.
                    aChildRow[_col.ColumnName] = dr[_col.ColumnName];
                    if (_col.ColumnName == "Cx_Operator_Type")
                    {
                        aChildRow[_col.ColumnName] = PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorTypeConverter.Convert_Value_ToText(dr[_col.ColumnName].ToString());
                    }
                }
                //加入子行
                expTable.Rows.Add(aChildRow);
            }
            List<DataTable> ls = new List<DataTable>();
            ls.Add(expTable);
            ExcelHelper.ExportToExcel_AspNet(expTable.TableName, ls, "");

        }

        #endregion

        #region 重写BasePage相关方法

        /// <summary>
        /// Search never filters in place. It packs the inputs into a query string and redirects to
        /// this same page, so Page_Load rebuilds SqlCondition on a fresh GET. A keyword equal to
        /// the tooltip text counts as empty, and only the keyword is URL-encoded.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string keywords = this.txtKeyWords.Text.Trim();
            if (this.txtKeyWords.Text.Trim() == this.keywords_ToolTip)
                keywords = "";
            string searchfield = ddlSearchField.SelectedValue;
            string searchtype = "1";
            string appointment_date_rule = this.ddlAppointmentDateRule.SelectedValue;
            string appointment_date_begin = this.txtAppointmentDateBegin.Text.Trim();
            string appointment_date_end = this.txtAppointmentDateEnd.Text.Trim();
            // issearch=1 makes Page_Load skip the "from today" default. With an empty begin date,
            // no lower date bound is applied.
            string urlPaging = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield + "&searchtype=" + searchtype
            + "&appointment_date_begin=" + appointment_date_begin + "&appointment_date_end=" + appointment_date_end + "&appointment_date_rule=" + appointment_date_rule
            + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                urlPaging = urlPaging + "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current request after the redirect, so nothing else runs on
            // this postback.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlPaging, true);
        }
        #endregion
    }
}
