/*
 * Shows one unpaged table of point-card remaining counts and amounts, and exports the same table
 * to Excel. Page_Load fixes an always-true condition and a default order on the first request.
 * Act's paging actions reload and render the whole table. The export calls the same query with the
 * same condition and order, so the file matches what the page shows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using System.Web.Security;
using PRINENOR.Modules.ObneVel.Core.Business.Query;

namespace PRINENOR.Modules.ObneVel.query
{
    public partial class memberpointcard_remaining_list : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// One Stat instance per page object, used by both the list and the export.
        /// </summary>
        Stat statObj = new Stat();

        /// <summary>
        /// Reading either date property before a value is stored throws, because ToString is called
        /// on a missing ViewState entry.
        /// </summary>
        protected string BeginDate
        {
            get { return this.ViewState["BeginDate"].ToString(); }
            set { this.ViewState["BeginDate"] = value; }
        }
        protected string EndDate
        {
            get { return this.ViewState["EndDate"].ToString(); }
            set { this.ViewState["EndDate"] = value; }
        }

        private void Page_Load(object sender, EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                this.IfSearch = true;
                // No filter is ever added, so the list covers every card. The order is card ID
                // ascending.
                this.SqlCondition = "1>0";
                this.OrderBy = "PointCard_ID ASC";
            }
        }

        //加载主体数据
        private bool LoadMainData()
        {
            try
            {
                // Fetches all rows at once. This page has no pager, so no page index or page size
                // is passed.
                DataTable _Dt = this.statObj.GetPointCardRemainingStatDataList2(this.SqlCondition, this.OrderBy);

                this.BindData(_Dt);
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
            return true;
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //获取页面相关信息
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //加载列表
                if (!this.LoadMainData()) return;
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
            string _OrderBy = this.OrderBy;

            #region 根据条件获取：导出到Excel的数据

            // Uses the same method, condition and order as LoadMainData, so the export rows match
            // the page.
            DataTable _DtSource = this.statObj.GetPointCardRemainingStatDataList2(this.SqlCondition, this.OrderBy);

            #endregion

            #region 构造导出到Excel的DataTable

            DataTable _DtExcel = new DataTable();
            _DtExcel.TableName = "会员计次卡余次统计";//如果导出到Excel时的，创建有标签页的工作薄，就需要将本属性的值作为标签页的名字

            //每列的：数据类型、列名、列标题
            foreach (DataColumn columnTmp in new List<DataColumn>
            {
                new DataColumn(){ ColumnName = "PointCard_ID", Caption = "计次卡ID"},
                new DataColumn(){ ColumnName = "PointCard_Type", Caption = "计次卡类型"},
                new DataColumn(){ ColumnName = "PointCard_Name", Caption = "计次卡名称"},
                new DataColumn(){ ColumnName = "PointCard_RemainingCount", Caption = "剩余次数"},
                new DataColumn(){ ColumnName = "PointCard_RemainingAmount", Caption = "合计金额"},
            })
            {
                // The new column keeps only the name and caption. Its type stays the default
                // string, so copied values are stored as text.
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
                    // Each listed column must exist in the query result, or the copy throws.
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
