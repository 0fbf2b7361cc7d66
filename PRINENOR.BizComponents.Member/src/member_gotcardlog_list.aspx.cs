/*
 * Lists the membership card issuance log with paging, keyword and date filtering, and Excel
 * export. On first load, Page_Load turns the query string into a SQL WHERE fragment in
 * SqlCondition and stores the matching row count in RdCnt. When no search was posted, that
 * fragment holds a lower date bound of one month ago. Later paging requests arrive through Act,
 * which loads one page with LoadMainData and renders the repeater into result. The search button
 * does not filter in place: it redirects to this page with the criteria in the query string, so
 * Page_Load rebuilds every filter. Export reuses SqlCondition and OrderBy to write out all
 * matching rows.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;

using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Enums;

namespace PRINENOR.BizComponents.Member
{
    public partial class member_gotcardlog_list :
        BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One log object serves the count, paged and full-list queries below, and all of them are
        /// driven by the same SqlCondition.
        /// </summary>
        MemberGotCardLog log = new MemberGotCardLog();

        #region 对象数据类型 成员变量
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //---保存页面传入的“当前页编号”，以便返回本页时指定到当前页
                SaveCurrentPageIndex(hfCurrPage);

                //---初始化搜索选项的值                
                IfSearch = false;
                // '1>0' is an always-true seed, so every later filter can be appended the same way
                // with ' AND ...'.
                SqlCondition = "1>0";
                OrderBy = "RID DESC";

                // issearch is only set by btnSearch_Click's redirect, so its absence means a plain
                // first visit.
                if (Request.QueryString["issearch"] == null)//如果是首次时刻显示（默认显示一个月内的日志）
                {


                    // The date is formatted as yyyy-MM-dd with the invariant culture, both for the
                    // text box and for the quoted condition, so rows from one month before now
                    // onward are shown.
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Got_Date>='" + txtBeginDate.Text + "'";                  
                    IfSearch = true;

                }
                else //点击按钮搜索
                {
                    //搜索条件
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchfield = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter needs both a keyword and a field; if either is missing no
                    // keyword clause is added, but the date filters below still apply.
                    if (!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(searchfield))
                    {
                        // Single quotes are doubled so the keyword stays inside the quoted SQL
                        // literal; for example, A'B becomes A''B.
                        string sqlKeywords = keywords.Replace("'", "''");
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        string dbField = "";
                        if (!String.IsNullOrEmpty(searchfield))
                        {
                            // Only field codes 1, 2 and 3 map to columns; any other code throws,
                            // and Page_Load does not catch that exception.
                            switch (searchfield)
                            {
                                case "1": dbField = "MemberID"; break;                             //会员ID
                                case "2": dbField = "Operator_Name"; break;                       //操作员姓名
                                case "3": dbField = "CardNo"; break;                                 //发放的卡号
                                default:
                                    throw new Exception("未知的searchField:" + searchfield);
                            }
                        }
                        SqlCondition += " " + dbField;

                        // rule is fixed at '1', so the keyword is always matched with LIKE: field
                        // 3 and keyword A'B give ' AND CardNo LIKE '%A''B%''.
                        string rule = "1";
                        if (!String.IsNullOrEmpty(rule))
                        {
                            switch (rule)
                            {
                                case "1": SqlCondition += " LIKE '%" + sqlKeywords + "%'"; break;    //模糊匹配
                                case "2": SqlCondition += " ='" + sqlKeywords + "'"; break;            //精确匹配                            
                            }
                        }
                        else
                            SqlCondition += " LIKE '%" + sqlKeywords + "%'";

                        try
                        {
                            ddlSearchField.ClearSelection();
                            // FindByValue returns null for a value not in the list; the resulting
                            // exception is swallowed, which leaves nothing selected.
                            ddlSearchField.Items.FindByValue(searchfield).Selected = true;
                        }
                        catch
                        { }

                        IfSearch = true;
                    }

                    string begindate = Request.QueryString["begindate"];
                    if (!String.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        DateTime beginDateValue = DateTime.Parse(begindate);
                        // The parsed date is rewritten in invariant yyyy-MM-dd HH:mm:ss form, so
                        // the SQL text does not depend on how the request wrote it; the text box
                        // shows the original string.
                        string beginDateStr = beginDateValue.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

                        SqlCondition += " AND Got_Date>='" + beginDateStr + "'";
                        txtBeginDate.Text = begindate;
                        IfSearch = true;

                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime nextDate = DateTime.Parse(enddate);
                        // The bound is the day after enddate, compared with '<', so rows at any
                        // time during the end day are kept; any time part of enddate is dropped by
                        // the yyyy-MM-dd format.
                        string nextDateStr = nextDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        SqlCondition += " AND Got_Date<'" + nextDateStr + "'";
                        txtEndDate.Text = enddate;
                        IfSearch = true;

                    }

                    // daterule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    string daterule = this.context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        { }
                    }

                }

                //---用查询得到记录总数量
                RdCnt = log.GetDataListCnt(SqlCondition);
            }

           
        }

        #region 绑定主体数据（中部）
        /// <summary>
        /// 绑定整理后的数据至绑定列表
        /// </summary>
        /// <param name="currPage">待绑定的页码</param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderby = OrderBy;
                // For a SQL2000 database the two RID sorts become cast(RID as int), so rows are
                // ordered numerically; other OrderBy values and other versions pass through
                // unchanged.
                if (OrderBy == "RID ASC") orderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                else if (OrderBy == "RID DESC") orderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = log.GetDataList(currPage, PageSize, SqlCondition, orderby);
                BindDataAndPager(currPage, dt);
                return true;

            }
            catch (Exception ex)
            {
                // Failure is reported by setting result and returning false, which makes Act
                // return without rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行界面相关操作的重载
        /// <summary>
        /// 执行列表页的界面操作
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg">形式为："1,2,3$5"的字符串、或者"1,2,3"的字符串</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //主数据正常查询绑定
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts rows before loading the page so the pager reflects
                // changes since the first count; PageTo reuses the stored RdCnt.
                if (actName == "CompletePageTo")
                {
                    //更改记录总数量
                    RdCnt = log.GetDataListCnt(SqlCondition);
                }
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;

                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;

            }


            // Other actions expect customArg as 'orders$ids', where orders comes before '$' and
            // ids after it; an empty orders part writes an ERROR reply and ends the response.
            string[] args = customArg.Split(new char[] { '$' });
            string ids = args[1];
            string orders = args[0];

            if (orders.Length == 0)                                          //如果传入的编号的长度为0：---如果更改的栏目数量为0
            {
                Response.Write("ERROR|参数[ids]的长度为0!");                  //响应错误
                Response.End();
                return;
            }
        }

        #region 导出Excel文件
        /// <summary>
        /// 导出Excel文件
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderby = OrderBy;
            // The export takes the whole filtered set, not one page, and uses OrderBy as stored,
            // without the SQL2000 cast.
            DataTable dtTemp = log.GetDataList(SqlCondition, orderby);

            DataTable dtSource = new DataTable();
            dtSource.TableName = "会员发卡日志";

            
            // These template columns fix which log fields are exported and in what order, and
            // their captions serve as headers.
            List<DataColumn> listDc = new List<DataColumn>(){                                     
                                   new DataColumn(){ColumnName="Got_Date",Caption="时间", }
                                  ,new DataColumn(){ColumnName="MemberID",Caption="会员ID", }   
                                  
                                  ,new DataColumn(){ColumnName="Name",Caption="会员姓名", }                                
                                  ,new DataColumn(){ColumnName="CardNo",Caption="发放卡号", }   
                                  ,new DataColumn(){ColumnName="Operator_Name",Caption="操作员", }   
                                   ,new DataColumn(){ColumnName="Shop_Name",Caption="门店", }   
                                  };


            //创建并添加DataColumn
            foreach (DataColumn dc in listDc)
            {
                // Fresh columns are built from the templates; the templates set no DataType, so
                // every column keeps DataColumn's default string type.
                DataColumn dcNew = new DataColumn();
                dcNew.ColumnName = dc.ColumnName;
                dcNew.DataType = dc.DataType;
                dcNew.Caption = dc.Caption;
                dtSource.Columns.Add(dcNew);
            }


            //添加数据行并绘表
            foreach (DataRow dropRow in dtTemp.Rows)
            {
                DataRow dr = dtSource.NewRow();

                //先给数据赋值
                foreach (DataColumn dc in dtSource.Columns)
                {
                    // Each value is copied by column name, so every template ColumnName must exist
                    // in the query result or the indexer throws.
                    dr[dc.ColumnName] = dropRow[dc.ColumnName];
                    if (dc.ColumnName == "Info_Type")
                        dr[dc.ColumnName] = MemberKeyInfoTypeConverter.Convert_Value_ToText(dropRow[dc.ColumnName].ToString());
                    else if (dc.ColumnName == "Operator_Type")
                        dr[dc.ColumnName] = PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorTypeConverter.Convert_Value_ToText(dropRow[dc.ColumnName].ToString());

                }//foreach
                dtSource.Rows.Add(dr);
            }//foreach

            List<DataTable> lstDt = new List<DataTable>();
            lstDt.Add(dtSource);


            ExcelHelper.ExportToExcel_AspNet(dtSource.TableName, lstDt, "");
        }
        #endregion

        #endregion
        #region 搜索相关

        #region 搜索记录
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // A keyword equal to the tooltip placeholder text counts as empty, so an untouched box
            // adds no filter.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchfield = ddlSearchField.SelectedValue;
            string daterule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();
            // Only keywords is URL-encoded; the other values go into the query string as they are,
            // and issearch=1 marks the request as a search for Page_Load.
            string Param = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // An existing pagesize is carried over so the chosen page size survives the
                // search.
                Param += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Redirecting with endResponse true stops this request; the filtered list is built on
            // the GET that follows.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + Param, true);
        }
        #endregion

        #endregion

        #endregion

        #region 特性成员 编辑页


        /// <summary>
        /// 绑定主数据的列表控件（主体控件）
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
        #endregion

       
    }
}
