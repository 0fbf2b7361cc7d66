/*
 * Shows the adjusted stock in/out bills that belong to one master stocktaking bill, whose ID
 * arrives in the query string. Page_Load checks the ID. On the first request it stores a MasterID
 * filter in SqlCondition, which both LoadMainData and the Excel export reuse. Paging actions sent
 * through Act reload the rows with that filter, bind them to rpMain and return the rendered
 * repeater HTML as the result. The export reruns the same query and copies two columns into a new
 * table, replacing the bill type code with its display text.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Data;

using PRINENOR.FX.WebBase;
using PRINENOR.Controls;
using PRINENOR.Utils;

using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.Member.API;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;

namespace PRINENOR.Modules.Membershop.goods
{
    /// <summary>
    /// 功能：库存调整单编辑相关操作的单据
    /// 创建日期：2012-05-24
    /// </summary>
    public class chargeitem_stocktaking_adjustedbills : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// One instance serves the count query, the list query and the export within a single page
        /// request.
        /// </summary>
        private Stocktaking stocktaking=new Stocktaking();
        private int stockBillID;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.WebControls.Repeater rpMain;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region 检测单据ID

            
            //参数检测：单据ID
            stockBillID = context.GetIntFromQueryString("stockBillID");
            // A value of -1 counts as an invalid ID, and Response.End stops the request here so no
            // query runs with it.
            if (stockBillID == -1)
            {
                Response.Write("参数[stockBillID]的值无效！");
                Response.End();
            }

            #endregion

            if (!this.Page.IsPostBack)
            {
                this.IfSearch = false;

                // This is set only on the first request. For example, stockBillID 25 gives the
                // filter MasterID=25, which later queries read from SqlCondition.
                this.SqlCondition = "MasterID=" + stockBillID.ToString();
            }
        }

        #region 加载数据

        /// <summary>
        /// 加载单据主要内容
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                // Sorting by RID keeps the rows in a fixed order from page to page and in the
                // export.
                string sortString = "RID ASC";

                //查询数据
                DataTable rdtb =stocktaking.GetAdjuestedBillDataList(this.SqlCondition, sortString);

                
                //绑定数据
                this.BindData(rdtb);

                return true;
            }
            catch (Exception e)
            {
                // The message is placed in result, and returning false makes Act skip rendering
                // the repeater.
                this.result = "绑定数据时发生异常：" + e.Message;
                return false;
            }
        }


       


        #endregion

        /// <summary>
        /// 响应Web请求（由基类的Page_Load事件触发）：异步(Ajax)
        /// </summary>
        /// <param name="actName">请求动作</param>
        /// <param name="customArg">参数：格式为___PRM_{XXXXXXXXX}_AAAAAAAAA</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //用于实现分页功能的动作
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                #region 获取符合查询的记录总条数

                // Only CompletePageTo refreshes RdCnt with a count query; a plain PageTo skips the
                // count and only reloads the rows.
                if (actName == "CompletePageTo") 
                {
                    this.RdCnt = stocktaking.GetAdjuestedBillDataListCnt(this.SqlCondition);
                } 

                #endregion

                #region 读取明细并输出结果集

                //读取单据明细
                if ( !this.LoadMainData()) return;

                // The repeater, now bound by LoadMainData, is rendered to an HTML string that
                // becomes the Ajax result.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);

                #endregion

                return;
            }


            //参数表
            string[] paraAry = customArg.Split(new char[] { '$' });
            // customArg is split on '$': the part before the first '$' holds comma-separated ids
            // and the next part a customer id, so without a '$' reading paraAry[1] throws.
            string customerId = paraAry[1];
            string uucidsAry = paraAry[0];

            //检测：如果值无效
            if (uucidsAry.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            //分拆成数组
            string[] uucids = uucidsAry.Split(new char[] { ',' });
        }

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }

        #region 导出EXCEL

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //排序方式
            string sortString = "RID ASC";

            //查询符合条件的数据
            DataTable dtb = stocktaking.GetAdjuestedBillDataList(this.SqlCondition, sortString);

            DataTable dtbNew = new DataTable();
            dtbNew.TableName = "库存校正入出库单据集";

            //列定义
            List<DataColumn> cmns = new List<DataColumn>()
            {
                #region 设置需要导出的表格字段

                new DataColumn()
                {
                    // Only these two columns are exported, and each must exist in the query result
                    // or the row copy below throws.
                    ColumnName="Bill_Type",
                    Caption="单据类型",
                },

                new DataColumn()
                {
                    ColumnName="Bill_No",
                    Caption="单号",
                },

                #endregion
            };

            //创建新表格列
            foreach (DataColumn dc in cmns)
            {
                DataColumn dcNew = new DataColumn();
                dcNew.ColumnName = dc.ColumnName;
                // A DataColumn built with no arguments has type string, so both exported columns
                // hold text.
                dcNew.DataType = dc.DataType;
                dcNew.Caption = dc.Caption;

              dtbNew.Columns.Add(dcNew);
            }

            //创建新表格数据
            foreach (DataRow dr in dtb.Rows)
            {
               DataRow drNew = dtbNew.NewRow();
                foreach (DataColumn dc in dtbNew.Columns)
                {
                    drNew[dc.ColumnName] = dr[dc.ColumnName];
                    // Bill_Type is first copied raw and then overwritten with the text that
                    // StockAdjustedBillTypeConverter gives for that code.
                    if (dc.ColumnName == "Bill_Type")
                    {
                        drNew[dc.ColumnName] = StockAdjustedBillTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString(), false);
                    }
                }

              dtbNew.Rows.Add(drNew);
            }

            List<DataTable> dtbs = new List<DataTable>();
           dtbs.Add(dtbNew);
            // The table name also serves as the export name passed to ExcelHelper.
            ExcelHelper.ExportToExcel_AspNet(dtbNew.TableName, dtbs, "");
        }
        #endregion

    }
}
