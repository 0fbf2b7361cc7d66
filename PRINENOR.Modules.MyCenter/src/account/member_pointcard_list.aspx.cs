/*
 * Lists a member's point cards in the Normal status, ten per page, with Ajax paging, several
 * query-string filters and an Excel export. On the first request Page_Load turns the query string
 * into a SQL filter. It then stores the filter, the total count and the summed charges in
 * ViewState. PageTo callbacks read these back in LoadMainData, which binds the repeater and pager
 * through the base class. The pager names records with 个 and 计次卡, and two helpers give a card's
 * disabled marker and its expiry text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.PointCard;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Utils;


namespace PRINENOR.Modules.MyCenter.account
{
    public partial class member_pointcard_list : BasePage_EditList_Pager_NoFresh
    {
        #region Model & ViewState
        
        /// <summary>
        /// Convert.ToDecimal returns 0 when the ViewState entry is missing, so a read before the
        /// first-request block has stored a value gives 0.
        /// </summary>
        protected decimal TotalCharges
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalCharges"]);
            }
            set
            {
                this.ViewState["TotalCharges"] = value;
            }
        }

        #endregion Model & ViewState

        string memberID;
     

        /// <summary>
        /// One instance per request serves the count, the charge total, the page queries and the
        /// export.
        /// </summary>
        MemberPointCard memberPointCard = new MemberPointCard();
      
        /// <summary>
        /// Fixed at 10 with no setter. The pagesize value that OnInit writes to the base field is
        /// never read here.
        /// </summary>
        protected override int PageSize
        {
            get
            {
                return 10;
            }
        }


        private void Page_Load(object sender, EventArgs e)
        {
            this.memberID =  this.MemberID;
            if (string.IsNullOrEmpty(this.memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            // Everything is built on the first request only. IfSearch starts false, so with no
            // filter an empty list shows the no-record message rather than the no-match one.
            if (!Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;
                // The status is compared as the decimal text of MemberPointCardStatus.Normal.
                this.SqlCondition = "MemberID='" + this.memberID + "' AND Status='" + ((int)MemberPointCardStatus.Normal).ToString("d") + "'";
                #region Filter

                // view_only_available=1 keeps cards with uses left whose validity window contains
                // the current minute. The begin date must be on or before now, and the end date
                // strictly after now.
                string viewOnlyAvailable = Request.QueryString["view_only_available"];
                viewOnlyAvailable = SecurityHelper.FiltrateSqlInjectionCharacters(viewOnlyAvailable);
                if (!string.IsNullOrEmpty(viewOnlyAvailable) && viewOnlyAvailable == "1")
                {
                    string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND PointCard_RemainingCount>0 AND (PointCard_Begin_Date<='" + nowTime + "' AND PointCard_End_Date >'" + nowTime + "')";
                    this.IfSearch = true;
                }

                // The absent value -1 adds no type filter; any other integer is compared as text.
                int pointCardType = context.GetIntFromQueryString("cardtype");
                if (pointCardType != -1)
                {
                    this.SqlCondition += " AND PointCard_Type='" + pointCardType + "'";
                    this.IfSearch = true;
                }

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // Keywords need a search field as well. Field 1 maps to PointCard_Name, and any
                // other field throws, failing the page load.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    this.SqlCondition += " AND";
                    string dataBaseTablePara = string.Empty;
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        switch (searchField)
                        {
                            case "1":
                                dataBaseTablePara = "PointCard_Name";
                                break;
                            default:
                                throw new Exception("未知的searchField:" + dataBaseTablePara);
                        }
                    }
                    this.SqlCondition += " " + dataBaseTablePara;

                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        // Search type 1 is a contains match and 2 an exact match, and with no
                        // search type a contains match is used. For example, keywords=abc with
                        // searchfield=1 and no searchtype adds " AND PointCard_Name LIKE '%abc%'".
                        switch (searchType)
                        {
                            case "1":
                                this.SqlCondition += " LIKE '%" + keywords + "%'";
                                break;
                            case "2":
                                this.SqlCondition += " ='" + keywords + "'";
                                break;
                        }
                    }
                    else
                    {
                        this.SqlCondition += " LIKE '%" + keywords + "%'";
                    }
                    this.IfSearch = true;
                }
                string beginDate = Request.QueryString["begindate"];
                if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                {
                    // Got_Date runs from the begin date inclusive to the day after the end date
                    // exclusive, so cards got at any time on the end day are kept.
                    this.SqlCondition += " AND Got_Date>='" + beginDate + "'";
                    this.IfSearch = true;
                }
                string endDate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                {
                    DateTime originDate = DateTime.Parse(endDate);
                    string nextDate = originDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Got_Date<'" + nextDate + "'";
                    this.IfSearch = true;
                }
               
                string dateRule = context.GetStringFromQueryString("daterule");

                #endregion Filter

                // The count and the charge total are taken once for the whole filter and kept in
                // ViewState; paging does not recompute them.
                this.RdCnt = memberPointCard.GetDataListCnt(this.SqlCondition);
                // GetTotalCharges must assign its out parameter, so this starting value is never
                // stored.
                decimal totalCharges = -0.1m;
                this.memberPointCard.GetTotalCharges(this.SqlCondition, out totalCharges);
                this.TotalCharges = totalCharges;  
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                // OrderBy is never set on this page, so the sort is built here, with RID cast to
                // int on SQL Server 2000 for a numeric order.
                string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = this.memberPointCard.GetDataList(currPage, this.PageSize, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                // The message becomes the callback result, and false makes Act skip rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // A non-numeric pageIndex makes int.Parse throw before LoadMainData's catch
                // applies.
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // The rendered repeater HTML is returned to the client by GetCallbackResult.
                this.result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            // Other actions take customArg as "ids$arg"; index 1 throws when no '$' is present.
            string arg = customArg.Split(new char[] { '$' })[1];
            string ids = customArg.Split(new char[] { '$' })[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIds = ids.Split(',');
            string userIdOfCurrPosition = string.Empty;
            // Splitting a non-empty string yields at least one element, so the first id is taken
            // whenever the response has not ended.
            if (arrIds.Length != 0)
            {
                userIdOfCurrPosition = arrIds[0];
            }
           
        }

        

        #region Export to Excel


        /// <summary>
        /// Exports every card matching the stored filter by asking for page 1 with int.MaxValue
        /// rows. Eight columns are copied as text into a new table.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
            var data = memberPointCard.GetDataList(1, int.MaxValue, this.SqlCondition, orderBy);

            DataTable dtForExport = new DataTable();
            dtForExport.TableName = "充次记录";

            var exportColumns = new List<DataColumn>
                {
                    new DataColumn {ColumnName = "PointCard_Type",  Caption = "计次卡类型"},
                    new DataColumn {ColumnName = "PointCard_Name",  Caption = "计次卡名称"},
                    new DataColumn {ColumnName = "PointCard_SrvCount",  Caption = "可用次数"},
                    new DataColumn {ColumnName = "PointCard_RemainingCount",  Caption = "剩余次数"},
                    new DataColumn {ColumnName = "PointCard_Begin_Date",  Caption = "卡生效日期"},
                    new DataColumn {ColumnName = "PointCard_End_Date",  Caption = "卡过期日期"},
                    new DataColumn {ColumnName = "PointCard_Price",  Caption = "计次卡价格"},
                    new DataColumn {ColumnName = "Got_Date",  Caption = "充次日期"},
                };

            foreach (var columnInfo in exportColumns)
            {
                var newColumn = new DataColumn();
                newColumn.ColumnName = columnInfo.ColumnName;
                newColumn.DataType = columnInfo.DataType;
                newColumn.Caption = columnInfo.Caption;
                dtForExport.Columns.Add(newColumn);
            }

            foreach (DataRow dataRow in data.Rows)
            {
                var dr = dtForExport.NewRow();
                foreach (DataColumn dataColumn in dtForExport.Columns)
                {
                    dr[dataColumn.ColumnName] = dataRow[dataColumn.ColumnName];

                    // The card type is first copied as its raw value and then replaced by the text
                    // from PointCardTypeConverter.
                    if (dataColumn.ColumnName == "PointCard_Type")
                    {
                        dr[dataColumn.ColumnName] = PointCardTypeConverter.Convert_Value_ToText(dataRow[dataColumn.ColumnName].ToString());
                    }
                   
                }
                dtForExport.Rows.Add(dr);
            }

            var dataForExport = new List<DataTable> {dtForExport};
            ExcelHelper.ExportToExcel_AspNet(dtForExport.TableName, dataForExport,
                                             "");
        }

        #endregion Export to Excel

        public void btnSearch_Click(object sender, EventArgs e)
        {
            
        }

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }

        /// <summary>
        /// Unit and entity names handed to the pager in place of the base's 条 and 记录.
        /// </summary>
        protected override string DataUnitName
        {
            get
            {
                return "个";
            }
        }

        protected override string DataEntityName
        {
            get
            {
                return "计次卡";
            }
        }

        /// <summary>
        /// Returns " disabled", with a leading space, for a card with no uses left or an expiry at
        /// or before now; otherwise it returns an empty string. A card with 3 uses left that
        /// expired an hour ago is disabled.
        /// </summary>
        protected string FormatItemUI(DateTime expireDate, int pointCard_RemainingCount)
        {
            if (pointCard_RemainingCount <= 0 || expireDate <= DateTime.Now)
            {
                return " disabled";
            }

            return string.Empty;
        }

        /// <summary>
        /// Free-consume cards show 永不过期 whatever the stored date. The type is matched as the
        /// decimal text of PointCardType.FreeConsume, and other types get the date text unchanged.
        /// </summary>
        protected string FormatExpireDate(string expireDate, string pointCardType)
        {
            if(pointCardType == ((int)PointCardType.FreeConsume).ToString("d"))
            {
                return "永不过期";
            }
            return expireDate;
        }


    }
}
