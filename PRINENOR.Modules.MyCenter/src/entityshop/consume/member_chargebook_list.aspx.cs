/*
 * Lists a member's in-shop consumption records ten per page, each with its line items, with a date
 * range filter and an Excel export. Page_Load ends the response when MemberID is empty; on first
 * load it builds SqlCondition, by default limited to the last six months, and the record count.
 * Paging calls through Act load one page of records, then fetch the items for just those records
 * into dtbItemsAll, which rpMain_ItemDataBound splits per record while the repeater binds. The
 * search button carries the filters in a redirect URL, and the export writes every matching record
 * with readable column captions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.MyCenter.WebBase;
using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.API;

using Member = PRINENOR.BizComponents.Member.API.Member;
namespace PRINENOR.Modules.MyCenter.entityshop.consume
{
    public partial class member_chargebook_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// The page size is fixed at ten rows.
        /// </summary>
        protected override int PageSize
        {
            get
            {
                return 10;
            }
        }


        /// <summary>
        /// 获取主数据的列表控件。
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }

        protected override string DataUnitName
        {
            get { return "笔"; }
        }

        protected override string DataEntityName
        {
            get { return "消费"; }
        }

        /// <summary>
        /// Holds the items of the records on the current page. LoadMainData fills it before
        /// binding, and rpMain_ItemDataBound reads it; it is left unset when the page has no
        /// records, and then no item rows are bound.
        /// </summary>
        DataTable dtbItemsAll;

        private string memberID;
        private void Page_Load(object sender, EventArgs e)
        {
            // The member check runs on every request, postbacks included, and Response.End stops
            // the page before anything else runs.
            memberID = MemberID;
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;
                // Only records of type ConsumeInMemberShop for this member are listed.
                this.SqlCondition = "MemberID='" + memberID + "' AND Consume_Type='" + MemberConsumeTransaction.ConsumeType.ConsumeInMemberShop.ToString("d") + "'";
                if (Request.QueryString["issearch"] == null)//进入页面时默认显示最近六个月的数据 
                {
                    // DateTime.Now is cut to its date part by the yyyy-MM-dd format, so the lower
                    // bound starts at midnight six months before today.
                    txtBeginDate.Text = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Consume_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    // begindate is used only when IsDateTime accepts it.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Consume_Date>='" + begindate + "'";
                        this.txtBeginDate.Text = begindate;
                        IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime tempEnd = DateTime.Parse(enddate);
                        // The end date is made inclusive by filtering below the next day, so an
                        // end date of the 31st gives a bound of the 1st of the next month and
                        // keeps every time on the 31st.
                        string endDateNextDay = tempEnd.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Consume_Date<'" + endDateNextDay + "'";
                        this.txtEndDate.Text = enddate;
                        IfSearch = true;
                    }
                    // daterule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                }

                #region 加载数据 

                // The count is taken once, on first load, and later paging calls use it as RdCnt.
                this.RdCnt = Member.GetConsumeDataListCnt(this.SqlCondition,memberID);
                #endregion
            }
        }

        /// <summary>
        /// 装载数据。
        /// 使用通过repeater的数据源进行绑定的方式，实现列表。
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL Server 2000 RID is sorted through a cast to int.
                string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                //主数据
                DataTable dtbMain = Member.GetConsumeDataList(currPage, PageSize, MemberID, this.SqlCondition, orderBy);
                //ID数字列表
                List<string> rids = new List<string>();
                if (dtbMain != null && dtbMain.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtbMain.Rows)
                    {
                        string rid = dr["RID"].ToString();
                        rids.Add(rid);
                    }
                }
                if (rids.Count > 0)
                {
                    // RIDs go into the IN list unquoted, so RIDs 12, 9 and 7 give "MasterID IN
                    // (12,9,7)".
                    string filter = "MasterID IN (" + string.Join(",", rids.ToArray()) + ")";
                    // Page 1 with int.MaxValue as the size fetches all items of these records in
                    // one call.
                    DataTable dtbItems = Member.GetConsumeItemDataList(1, int.MaxValue, MemberID, filter, "RID ASC");
                    dtbItemsAll = dtbItems;
                }

                // Binding has to come after dtbItemsAll is set, because rpMain_ItemDataBound reads
                // it during DataBind.
                this.BindDataAndPager(currPage, dtbMain);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 项目的DATABOUND事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");
                DataRowView drv = (DataRowView)e.Item.DataItem;
                string rid = drv["RID"].ToString();
                // MasterID is compared as a number, matching the unquoted RIDs used above.
                DataRow[] drs = dtbItemsAll.Select("MasterID=" + rid, "RID ASC");
                // CopyToDataTable throws on an empty array, so a record without items leaves
                // rpItems unbound.
                if (drs != null && drs.Length > 0)
                {
                    var dt = drs.CopyToDataTable();
                    rpItems.DataSource = dt;
                    rpItems.DataBind();
                }
            }
        }


        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                case "PageTo":
                    // pageIndex must be an integer string, or int.Parse throws.
                    int currPage = int.Parse(pageIndex);
                    if (!LoadMainData(currPage))
                        return;
                    PRINENOR.Utils.Control ctlTool = new PRINENOR.Utils.Control();
                    result = ctlTool.RenderControl(this.rpMain);
                    break;
                default:
                    // customArg is split as "ids$itemID"; with no '$' the index [1] throws.
                    string[] args = customArg.Split(new char[] { '$' });
                    string itemID = args[1];
                    string ids = args[0];
                    if (ids.Length == 0)
                    {
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    string[] idsArray = ids.Split(',');
                    string rtn = string.Empty;

                    break;
            }
        }
        
        #region 导出Excel
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = "RID DESC";
            DataTable dtbMain = Member.GetConsumeDataList(1, int.MaxValue, MemberID, this.SqlCondition, orderBy);
            DataTable dt = new DataTable();
            dt.TableName = "会员消费记录";
            // These columns only carry name and caption; new DataColumn() leaves DataType as
            // string, so every export column is typed string.
            List<DataColumn> cols = new List<DataColumn>() {
                  new DataColumn(){ ColumnName="Consume_Date", Caption="消费日期"}
                , new DataColumn(){ ColumnName="Settle_Type", Caption="消费方式"}
                , new DataColumn(){ ColumnName="Pay_Amount", Caption="消费金额"}
                , new DataColumn(){ ColumnName="PayType_Desc", Caption="付款方式"}
                , new DataColumn(){ ColumnName="PointCard_Name", Caption="计次卡名称"}
                , new DataColumn(){ ColumnName="PointCard_ConsumeQuantity", Caption="划次数量"}
                , new DataColumn(){ ColumnName="Shop_Name", Caption="消费门店"}
                , new DataColumn(){ ColumnName="BizNo", Caption="交易单号"}
            };
            // Name, type and caption of each template column are copied into a new column that is
            // added to dt.
            foreach (var item in cols)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = item.ColumnName;
                col.DataType = item.DataType;
                col.Caption = item.Caption;
                dt.Columns.Add(col);
            }
            //填充值
            foreach (DataRow dr in dtbMain.Rows)
            {
                DataRow exportRow = dt.NewRow();
                foreach (DataColumn col in dt.Columns)
                {
                    // Each value is read from dtbMain by column name, so dtbMain must have all
                    // eight columns or this throws.
                    exportRow[col.ColumnName] = dr[col.ColumnName];
                    if (col.ColumnName == "Settle_Type")
                    {
                        // Settle_Type is overwritten with the text that ConsumeBizTypeConverter
                        // gives for the stored value.
                        exportRow[col.ColumnName] = ConsumeBizTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                }
                dt.Rows.Add(exportRow);
            }
            List<DataTable> lstDT = new List<DataTable>();
            lstDT.Add(dt);
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, lstDT, "");
        }
        #endregion

        #region 查询

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string daterule = ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();
            // daterule goes into the URL too, so the dropdown selection is restored after the
            // redirect.
            string searchQuery = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                searchQuery += "&pagesize=" + Request.QueryString["pagesize"];
            }

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchQuery, true);
        }
        #endregion
    }
}
