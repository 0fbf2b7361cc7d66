/*
 * Summarises remaining point-card uses and amounts for the current shop as one unpaged list. The
 * list is shown through ajax or exported to Excel. The first GET stores a filter on the shop code
 * and an order of PointCard_ID ascending. Act and the export both pass exactly those stored values
 * to Stat and then bind or project the full result.
 */
#region using directives


using System;
using System.Collections.Generic;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Query;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

#endregion

namespace PRINENOR.Modules.ObneVel.leaderquery
{
    /// <summary>
    /// memberpointcard_remaining_list 控件回发处理类
    /// </summary>
    public partial class memberpointcard_remaining_list : BasePage_EditList_NoFresh
    {
        Stat statObj = new Stat();

        /// <summary>
        /// Reading either date property before a value has been stored throws, because the
        /// ViewState entry is null.
        /// </summary>
        protected string BeginDate
        {
            get { return ViewState["BeginDate"].ToString(); }
            set { ViewState["BeginDate"] = value; }
        }

        protected string EndDate
        {
            get { return ViewState["EndDate"].ToString(); }
            set { ViewState["EndDate"] = value; }
        }

        /// <summary>
        /// 主数据列表控件
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return myRepeater; }
        }

        /// <summary>
        /// 页面加载处理
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                IfSearch = true;

                // The filter and order are stored once, on the first load. Every later ajax call
                // and the export reuse them.
                SqlCondition = "Member_Shop_Code='" + ShopCode + "'";
                OrderBy = "PointCard_ID ASC";
            }
        }

        /// <summary>
        /// 装载主数据记录
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                // The whole result is bound at once, with no page size applied.
                var dtuGoods = statObj.GetPointCardRemainingStatDataList(SqlCondition, OrderBy);
                BindData(dtuGoods);

                return true;
            }
            catch (Exception ex)
            {
                // The error message takes the place of the rendered HTML in result.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

        }

        /// <summary>
        /// 执行指定的动作
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Both paging actions reload and render the complete list.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //装载并绑定数据
                if (!LoadMainData()) return;

                //生成HTML
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // Other actions split customArg at '$' into comma-separated ids and one further
                // value.
                string ids = customArg.Split('$')[0];
                string attachData = customArg.Split('$')[1];

                if (ids.Length == 0)
                {
                    // An empty id list answers with ERROR-prefixed text and ends the response.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] idArray;

                idArray = ids.Split(',');
            }
        }

        /// <summary>
        /// 导出到EXCEL文件
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sqlOrderby = OrderBy;

            // This uses the same method, filter and order as the on-screen list, so the file holds
            // the same rows.
            System.Data.DataTable dtbData =
                statObj.GetPointCardRemainingStatDataList(SqlCondition, sqlOrderby);

            //投影列
            System.Data.DataTable newData = new System.Data.DataTable();
            newData.TableName = "会员计次卡余次统计";
            var newColumns = new List<System.Data.DataColumn>
                                    {
                                        new System.Data.DataColumn { ColumnName = "PointCard_ID", Caption = "计次卡ID" },
                                        new System.Data.DataColumn { ColumnName = "PointCard_Type", Caption = "计次卡类型" },
                                        new System.Data.DataColumn { ColumnName = "PointCard_Name", Caption = "计次卡名称" },
                                        new System.Data.DataColumn { ColumnName = "PointCard_RemainingCount", Caption = "剩余次数" },
                                        new System.Data.DataColumn { ColumnName = "PointCard_RemainingAmount", Caption = "合计金额" }
                                    };

            foreach (System.Data.DataColumn dtc in newColumns)
            {
                System.Data.DataColumn newCol = new System.Data.DataColumn();
                newCol.ColumnName = dtc.ColumnName;
                // The template columns have the default type, so every exported value is stored as
                // text.
                newCol.DataType = dtc.DataType;
                newCol.Caption = dtc.Caption;
                newData.Columns.Add(newCol);
            }

            //投影数据记录
            foreach (System.Data.DataRow dtr in dtbData.Rows)
            {
                System.Data.DataRow newRow = newData.NewRow();
                foreach (System.Data.DataColumn dtc in newData.Columns)
                {
                    // The query result must contain each listed column name, or this lookup
                    // throws.
                    newRow[dtc.ColumnName] = dtr[dtc.ColumnName];
                }
                newData.Rows.Add(newRow);
            }

            //构建表的数组
            var arrayData = new List<System.Data.DataTable> { newData };

            //动态导出EXCEL
            ExcelHelper.ExportToExcel_AspNet(newData.TableName, arrayData, "");
        }
    }
}
