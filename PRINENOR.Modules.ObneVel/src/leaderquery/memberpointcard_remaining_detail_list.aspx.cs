/*
 * Lists remaining point-card uses and amounts, either page by page through ajax or all at once as
 * an Excel file. The first GET builds a SQL filter from the current shop and an optional
 * pointcardID query value. It also fixes the order to RID ascending and counts the matching rows
 * once. Act loads the requested page with that filter and returns its rendered HTML. The export
 * reuses the same filter and order but fetches every row in a single page.
 */
#region using directives


using System;
using System.Collections.Generic;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Query;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

#endregion

namespace PRINENOR.Modules.ObneVel.leaderquery
{
    /// <summary>
    /// memberpointcard_remaining_detail_list 控件回发处理类
    /// </summary>
    public partial class memberpointcard_remaining_detail_list : BasePage_EditList_Pager_NoFresh
    {
        Stat statObj = new Stat();

        /// <summary>
        /// Convert.ToDecimal returns 0 for a missing ViewState entry, so these totals read as 0
        /// until a value is stored.
        /// </summary>
        protected decimal TotalCount
        {
            get { return Convert.ToDecimal(ViewState["TotalCount"]); }
            set { ViewState["TotalCount"] = value; }
        }

        protected decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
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
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = true;

                // The always-true start lets each optional filter be appended with a leading AND.
                // For example, with both values present the condition becomes 1>0 AND
                // Member_Shop_Code='…' AND PointCard_ID='…'.
                SqlCondition = "1>0";
                OrderBy = "RID ASC";

                string p_ShopCode = ShopCode;
                if (!string.IsNullOrEmpty(p_ShopCode))
                {
                    SqlCondition += " AND Member_Shop_Code='" + p_ShopCode + "'";
                }

                string p_pointcardID =
                    SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["pointcardID"]);
                if (!string.IsNullOrEmpty(p_pointcardID))
                {
                    // Any single quotes left in the id are doubled, so the value stays inside one
                    // SQL string literal.
                    SqlCondition += " AND PointCard_ID='" + p_pointcardID.Replace("'", "''") + "'";
                }

                //记录条数
                RdCnt = statObj.GetPointCardRemainingDetailDataListCnt(SqlCondition);
            }
        }


        /// <summary>
        /// 装载主数据记录
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                //发布服务器后认为decimal排序有问题，为解决这个问题，附加排序条件
                //cast(RID as int)
                string order = OrderBy;
                // Only the two exact RID orders are rewritten. On SQL2000, for example, 'RID DESC'
                // becomes 'cast(RID as int) DESC'. Any other order text, and every other database
                // version, keeps the order unchanged.
                if (order == "RID ASC")
                {
                    order = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (order == "RID DESC")
                {
                    order = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                }

                // currPage comes from the ajax pageIndex, and PageSize limits how many rows that
                // page returns.
                System.Data.DataTable dtbData =
                    statObj.GetPointCardRemainingDetailDataList(currPage, PageSize, SqlCondition, order);
                BindDataAndPager(currPage, dtbData);

                return true;
            }
            catch (Exception ex)
            {
                // On failure, result carries the message and Act returns before rendering
                // anything.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// 执行指定的动作
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Only PageTo is treated as paging here. The requested page number is parsed from
            // pageIndex.
            if (actName == "PageTo")
            {
                //装载并绑定数据
                if (!LoadMainData(int.Parse(pageIndex))) return;

                //生成HTML
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // Other actions expect customArg to hold comma-separated ids and one further
                // value, separated by '$'.
                string ids = customArg.Split('$')[0];
                string attachData = customArg.Split('$')[1];

                if (ids.Length == 0)
                {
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

            // Asking for page 1 with Int32.MaxValue as the page size returns every matching row in
            // one call. The SQL2000 cast rewrite from LoadMainData is not applied to this order.
            System.Data.DataTable dtbData =
                statObj.GetPointCardRemainingDetailDataList(1, Int32.MaxValue, SqlCondition, sqlOrderby);

            //投影列
            System.Data.DataTable newData = new System.Data.DataTable();
            newData.TableName = "会员计次卡余次明细";
            // These nine columns and captions define the sheet. Any other column in the query
            // result is dropped.
            var newColumns = new List<System.Data.DataColumn>
                                    {
                                        new System.Data.DataColumn { ColumnName = "MemberID", Caption = "会员ID" },
                                        new System.Data.DataColumn { ColumnName = "CardNo", Caption = "会员卡号" },
                                        new System.Data.DataColumn { ColumnName = "MobileNo", Caption = "会员手机号" },
                                        new System.Data.DataColumn { ColumnName = "Member_Name", Caption = "会员姓名" },
                                        new System.Data.DataColumn { ColumnName = "Got_Date", Caption = "购卡日期" },
                                        new System.Data.DataColumn { ColumnName = "PointCard_Price", Caption = "购卡金额" },
                                        new System.Data.DataColumn { ColumnName = "PointCard_SrvCount", Caption = "总次数" },
                                        new System.Data.DataColumn { ColumnName = "PointCard_RemainingCount", Caption = "剩余次数" },
                                        new System.Data.DataColumn { ColumnName = "PointCard_RemainingAmount", Caption = "剩余金额" }
                                    };

            foreach (System.Data.DataColumn dtc in newColumns)
            {
                System.Data.DataColumn newCol = new System.Data.DataColumn();
                newCol.ColumnName = dtc.ColumnName;
                // The template columns carry the default type, so each export column is a string
                // column and values are stored as text.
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
                    // Each listed column must exist in the query result, or the lookup by name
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
