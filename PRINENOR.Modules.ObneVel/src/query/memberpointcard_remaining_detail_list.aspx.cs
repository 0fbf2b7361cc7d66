/*
 * Lists, page by page, the remaining uses and amounts of members' point cards, optionally narrowed
 * to one card ID, and exports all matching rows to Excel. On the first request, Page_Load builds
 * the base SqlCondition and OrderBy and counts the matching rows into RdCnt for the pager. Act's
 * PageTo action then loads one page at a time with that condition. The export re-runs the same
 * condition with no page limit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using System.Web.Security;
using PRINENOR.Modules.ObneVel.Core.Business.Query;

namespace PRINENOR.Modules.ObneVel.query
{
    public partial class memberpointcard_remaining_detail_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One Stat instance per page object, shared by the count, the page query and the export.
        /// </summary>
        Stat statObj = new Stat();

        protected decimal TotalCount
        {
            // Convert.ToDecimal turns a missing ViewState entry (null) into 0, so reading before
            // any value is stored yields 0 instead of throwing.
            get { return Convert.ToDecimal(ViewState["TotalCount"]); }
            set { ViewState["TotalCount"] = value; }
        }
        protected decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }

        private void Page_Load(object sender, EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = true;
                // "1>0" is always true. It lets every later clause start with AND, whether or not
                // a filter was given.
                this.SqlCondition = "1>0";
                this.OrderBy = "RID ASC";

                string _TmpPointCardID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["pointcardID"]);
                if (!string.IsNullOrEmpty(_TmpPointCardID))
                {
                    // Single quotes are doubled, so a card ID of a'b becomes the literal 'a''b' in
                    // the condition.
                    SqlCondition += " AND PointCard_ID='" + _TmpPointCardID.Replace("'", "''") + "'";
                }

                // The total is counted once, here. Paging requests reuse RdCnt.
                this.RdCnt = statObj.GetPointCardRemainingDetailDataListCnt(this.SqlCondition);
            }
        }

        //加载主体数据
        private bool LoadMainData(int currPage)
        {
            try
            {
                string _OrderBy = this.OrderBy;
                // Only the exact texts "RID ASC" and "RID DESC" are rewritten, to the int cast on
                // SQL2000. Any other OrderBy is passed through unchanged.
                if (_OrderBy == "RID ASC")
                {
                    _OrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";//升序，SQL Server2000 不能直接对 nvarchar 字段排序                
                }
                else if (_OrderBy == "RID DESC")
                {
                    _OrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";//降序，SQL Server2000 不能直接对 nvarchar 字段排序
                }

                // Fetches one page, PageSize rows long, under the condition saved at first load.
                DataTable _Dt = this.statObj.GetPointCardRemainingDetailDataList(currPage, this.PageSize, this.SqlCondition, _OrderBy);

                this.BindDataAndPager(currPage, _Dt);
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
            // Reached only when no exception occurred, so true means the repeater and pager were
            // bound.
            return true;
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //获取页面相关信息
            if (actName == "PageTo")
            {
                //加载列表
                if (!this.LoadMainData(int.Parse(pageIndex))) return;
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }

            // Other actions expect customArg as "ids$subaction". A missing '$' throws on the [1]
            // index.
            string sub_act = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // An empty ids part ends the response with an ERROR|-prefixed message.
                Response.End();
            }
            string[] aryIDs = ids.Split(',');

        }

        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export uses OrderBy as stored, without the SQL2000 rewrite that LoadMainData
            // applies.
            string _OrderBy = this.OrderBy;

            #region 根据条件获取：导出到Excel的数据

            // Page 1 with int.MaxValue as the page size returns every row that matches the saved
            // condition.
            DataTable _DtSource = this.statObj.GetPointCardRemainingDetailDataList(1, int.MaxValue, this.SqlCondition, _OrderBy);

            #endregion

            #region 构造导出到Excel的DataTable

            DataTable _DtExcel = new DataTable();
            _DtExcel.TableName = "会员计次卡余次明细";//如果导出到Excel时的，创建有标签页的工作薄，就需要将本属性的值作为标签页的名字

            //每列的：数据类型、列名、列标题
            foreach (DataColumn columnTmp in new List<DataColumn>
            {
                new DataColumn(){ ColumnName = "MemberID", Caption = "会员ID"},
                new DataColumn(){ ColumnName = "CardNo", Caption = "会员卡号"},
                new DataColumn(){ ColumnName = "MobileNo", Caption = "会员手机号"},
                new DataColumn(){ ColumnName = "Member_Name", Caption = "会员姓名"},
                new DataColumn(){ ColumnName = "Got_Date", Caption = "购卡日期"},
                new DataColumn(){ ColumnName = "PointCard_Price", Caption = "购卡金额"},

                new DataColumn(){ ColumnName = "PointCard_SrvCount", Caption = "总次数"},
                new DataColumn(){ ColumnName = "PointCard_RemainingCount", Caption = "剩余次数"},
                new DataColumn(){ ColumnName = "PointCard_RemainingAmount", Caption = "剩余金额"},

            })
            {
                DataColumn _Column = new DataColumn();
                _Column.ColumnName = columnTmp.ColumnName;
                _Column.DataType = columnTmp.DataType;
                _Column.Caption = columnTmp.Caption;

                _DtExcel.Columns.Add(_Column);
            }
            //数据行
            foreach (DataRow rowTmp in _DtSource.Rows)
            {
                DataRow _Row = _DtExcel.NewRow();

                foreach (DataColumn columnTmp in _DtExcel.Columns)
                {
                    // Each listed column must exist in the source rows, or the copy throws. The
                    // values land in string columns, the default type of a new DataColumn.
                    _Row[columnTmp.ColumnName] = rowTmp[columnTmp.ColumnName];
                }

                _DtExcel.Rows.Add(_Row);
            }

            #endregion

            #region 导出到Excel

            List<DataTable> _DtList = new List<DataTable>();
            _DtList.Add(_DtExcel);

            ExcelHelper.ExportToExcel_AspNet(_DtExcel.TableName, _DtList, "");

            #endregion

        }
    }
}
