/*
 * Shows one member's vouchers ten per page, filtered by query-string options, and exports all
 * matching vouchers to Excel. On the first, non-postback request Page_Load builds SqlCondition
 * from the member id and the query-string filters, and stores the matching count in RdCnt. Paging
 * callbacks reach Act, which reads one page through LoadMainData with that same SqlCondition and
 * renders the repeater into result. The Excel export reads every row that matches SqlCondition,
 * with no paging. SetRowStyle and FormatItemUI turn a voucher's dates and using flag into
 * attribute text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using static PRINENOR.Modules.Membershop.Core.Enums.Voucher;
using static PRINENOR.Modules.Membershop.Core.Enums.VoucherConverter;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MyCenter.account
{
    public partial class member_voucher_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Copied from the base MemberID on each load; every query is limited to this member.
        /// </summary>
        string memberID;
        

        /// <summary>
        /// One business object serves the count, the paged read and the full export read.
        /// </summary>
        MemberVoucher voucher = new MemberVoucher();

      
        /// <summary>
        /// Fixed at 10 rows for each page fetched in LoadMainData.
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
            this.memberID = this.MemberID;
            // A missing member id writes the error text, and Response.End stops the request before
            // any query runs.
            if (string.IsNullOrEmpty(this.memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            // Filters are built only on the first request. Later callbacks reuse SqlCondition as
            // it was set here.
            if (!Page.IsPostBack)
            {
                LoadUsingFlagItems();
                this.SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;
                // Every condition starts with the member clause, so each filter below can simply
                // append " AND ...".
                this.SqlCondition = "MemberID='" + this.memberID + "'";
                #region Filter
                
                string viewOnlyAvailable = Request.QueryString["view_only_available"];
                viewOnlyAvailable = SecurityHelper.FiltrateSqlInjectionCharacters(viewOnlyAvailable);
                // Only the exact value "1" keeps vouchers that are unused and where now falls in
                // the range [take-effect, expire). Now is formatted to the minute with the
                // invariant culture.
                if (!string.IsNullOrEmpty(viewOnlyAvailable) && viewOnlyAvailable == "1")
                {
                    string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Using_Flag='" + ((int)VoucherUsingFlag.NoUse).ToString("d") + "'" + " AND (Voucher_TakeEffect_Date<='" + nowTime + "' AND Voucher_Expire_Date>'" + nowTime + "')";
                    this.IfSearch = true;
                }
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // A keyword search needs both keywords and searchfield. searchfield 1, 2 and 3
                // select VoucherNo, Voucher_Name and Used_Shop_Name, and any other value throws.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    // " AND" is appended first and the column name next, so the operator and value
                    // are added after the column has been chosen.
                    this.SqlCondition += " AND";
                    string dataBaseTablePara = string.Empty;
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        switch (searchField)
                        {
                            case "1":
                                dataBaseTablePara = "VoucherNo";
                                break;
                            case "2":
                                dataBaseTablePara = "Voucher_Name";
                                break;
                            case "3":
                                dataBaseTablePara = "Used_Shop_Name";
                                break;
                            default:
                                throw new Exception("未知的searchField:" + dataBaseTablePara);
                        }
                    }
                    this.SqlCondition += " " + dataBaseTablePara;

                    // searchtype "2" makes an exact match. "1" or a missing value makes a contains
                    // match; for example, keywords "A1" becomes LIKE '%A1%'.
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    if (!string.IsNullOrEmpty(searchType))
                    {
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
                // The usingflag value is compared as text with the Using_Flag column.
                string usingFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("usingflag"));
                if (!string.IsNullOrEmpty(usingFlag))
                {
                    this.SqlCondition += " AND Using_Flag='" + usingFlag + "'";
                    this.IfSearch = true;
                }
                // expiredflag "0" keeps vouchers whose expiry is now or later, and "1" keeps those
                // that expired before now. Any other non-empty value adds no clause but still sets
                // IfSearch.
                string observedFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("expiredflag"));
                if (!string.IsNullOrEmpty(observedFlag))
                {
                    if (observedFlag == "0")
                    {
                        this.SqlCondition += " AND Voucher_Expire_Date>='" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                    else if (observedFlag == "1")
                    {
                        this.SqlCondition += " AND Voucher_Expire_Date<'" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                    this.IfSearch = true;
                }
                #endregion Filter
                // The count uses the full condition, so the pager total matches the filtered list.
                this.RdCnt = voucher.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// Reads one page ordered by VoucherNo descending and binds it to the repeater and pager.
        /// On an exception it puts the message into result and returns false, so Act skips
        /// rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = "VoucherNo DESC";
                DataTable dt = this.voucher.GetDataList(currPage, this.PageSize, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// "CompletePageTo" recounts before loading so that the pager total reflects rows changed
        /// since the first load. "PageTo" keeps the stored count. Both then render rpMain to HTML
        /// in result.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = this.voucher.GetDataListCnt(this.SqlCondition);
                }

                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            // customArg is split on '$': part 0 is a comma-separated id list and part 1 is an
            // argument.
            string arg = customArg.Split(new char[] { '$' })[1];
            string ids = customArg.Split(new char[] { '$' })[0];
            // An empty id list writes an "ERROR|" reply and ends the response.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIds = ids.Split(',');
            string userIdOfCurrPosition = string.Empty;
            if (arrIds.Length != 0)
            {
                userIdOfCurrPosition = arrIds[0];
            }

        }


       

        #region Export to Excel


        /// <summary>
        /// Exports every voucher that matches the current SqlCondition, in the same VoucherNo
        /// descending order, as a sheet named after the table.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = "VoucherNo DESC";
            var data = voucher.GetDataList(this.SqlCondition, orderBy);

            DataTable dtForExport = new DataTable();
            dtForExport.TableName = "代金券";

            // These columns act only as templates for the name and the header caption of each
            // exported column, in export order.
            var exportColumns = new List<DataColumn>
                {
                    new DataColumn {ColumnName = "Using_Flag",  Caption = "使用标志"},
                    new DataColumn {ColumnName = "VoucherNo", Caption = "代金券编号"},
                    new DataColumn {ColumnName = "Voucher_Name",  Caption = "代金券名称"},
                    new DataColumn {ColumnName = "Face_Value",  Caption = "代金券面值"},
                    new DataColumn {ColumnName = "Limit_MinConsumeAmount_PerBill",  Caption = "限最低消费金额"},
                    new DataColumn {ColumnName = "Voucher_TakeEffect_Date",  Caption = "有效期-起始日期"},
                    new DataColumn {ColumnName = "Voucher_Expire_Date",  Caption = "有效期-过期日期"},
                    new DataColumn {ColumnName = "Distribute_Date",  Caption = "受赠日期"},
                    new DataColumn {ColumnName = "BelongTo_Shop_Name",  Caption = "受赠门店"},
                    new DataColumn {ColumnName = "Used_Date",  Caption = "使用时间"},
                    new DataColumn {ColumnName = "Used_Shop_Name",  Caption = "使用门店"}
                };

            // New columns are created because a DataColumn can belong to only one table. The
            // templates keep the default string DataType, so every exported value is stored as
            // text.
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
                    // Each source row must have every listed column; a missing name throws
                    // ArgumentException.
                    dr[dataColumn.ColumnName] = dataRow[dataColumn.ColumnName];


                    // The stored using flag code is replaced with its display text from the
                    // converter.
                    if (dataColumn.ColumnName == "Using_Flag")
                    {
                        dr[dataColumn.ColumnName] = VoucherUsingFlagConverter.Convert_Value_ToText(dataRow[dataColumn.ColumnName].ToString());
                    }

             
                }
                dtForExport.Rows.Add(dr);
            }

            var dataForExport = new List<DataTable> { dtForExport };
            ExcelHelper.ExportToExcel_AspNet(dtForExport.TableName, dataForExport,
                                             "");
        }

        #endregion Export to Excel


        public void btnSearch_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Both dropdowns reuse the search handler.
        /// </summary>
        protected void ddlUsingFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlExpiredFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        public void LoadUsingFlagItems()
        {
        }

        /// <summary>
        /// Returns a class attribute for rows whose expiry date is before the current local time,
        /// and an empty string otherwise.
        /// </summary>
        public string SetRowStyle(DateTime voucherExpireDate)
        {
            if(DateTime.Now > voucherExpireDate)
            {
                return " class='trExpired'";
            }
            
            return string.Empty;
        }

        /// <summary>
        /// Returns " disabled" when the voucher is not yet in effect, has expired, or has a flag
        /// equal to the numeric text of Used.
        /// </summary>
        protected string FormatItemUI(DateTime takeEffectDate, DateTime expireDate, string usingFlag)
        {
            if (takeEffectDate > DateTime.Now || expireDate < DateTime.Now || usingFlag == ((int)VoucherUsingFlag.Used).ToString("d"))
            {
                return " disabled";
            }

            return string.Empty;
        }

        /// <summary>
        /// Gives the base pager the repeater it binds to and renders.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }

        /// <summary>
        /// This unit and the entity name below are supplied to the base page.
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
                return "代金券";
            }
        }
    }
}
