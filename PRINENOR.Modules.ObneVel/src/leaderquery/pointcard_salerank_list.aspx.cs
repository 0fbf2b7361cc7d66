/*
 * Ranks point-card sales for the current shop over a date range, displayed through ajax or
 * exported to Excel. The first GET stores the range in ViewState, defaulting to the current month.
 * After btnSearch_Click has redirected with begindate, enddate and daterule in the query string,
 * those values are read back instead. LoadMainData and the export both query Stat with the stored
 * range. No order is passed, so rows arrive in whatever order GetPointCardSaleRankDataList
 * returns.
 */
namespace PRINENOR.Modules.ObneVel.leaderquery
{
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using static PRINENOR.FX.Core.SystemInfo;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using	System.Globalization;
using	System.Web;
using	System.Web.UI;
using	System.Web.UI.HtmlControls;
using	System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.Query;

    /// <summary>
    // 套餐销售统计页
    /// </summary>
	public class pointcard_salerank_list : BasePage_EditList_NoFresh
	{
        /// <summary>
        /// HTML表格标签控件助手对象
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        /// <summary>
        /// 脚本管理器控件
        /// </summary>
        protected System.Web.UI.ScriptManager ScriptManager1;
        /// <summary>
        /// 导出Excel按钮控件
        /// </summary>
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
		/// <summary>
		/// 面板控件
		/// </summary>
		protected System.Web.UI.UpdatePanel UpdatePanel1;
        /// <summary>
        /// 日期规则下拉框控件
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        /// <summary>
        /// 开始日期文本框控件
        /// </summary>
        protected PRINENOR.Controls.TextBox txtBeginDate;
        /// <summary>
        /// 截止日期文本框控件
        /// </summary>
        protected PRINENOR.Controls.TextBox txtEndDate;
		/// <summary>
		/// 查询按钮控件
		/// </summary>
		protected System.Web.UI.WebControls.Button btnSearch;
        /// <summary>
        /// 数据表格控件
        /// </summary>
        protected System.Web.UI.WebControls.Repeater myRepeater;

        /// <summary>
        /// 统计查询对象
        /// </summary>
        private Stat statObj = new Stat();

		/// <summary>
		/// Both date properties are ViewState-backed so the range set on the first GET is still
		/// there for ajax calls and the export postback. Reading one before it is stored throws on
		/// the null entry.
		/// </summary>
		protected string BeginDate
		{
			get{
				return	ViewState[	"BeginDate"	].ToString();
			}
			set{
				ViewState[	"BeginDate"	]	=	value;
			}
		}
		protected string EndDate
		{
			get{
				return	ViewState[	"EndDate"	].ToString();
			}
			set{
				ViewState[	"EndDate"	]	=	value;
			}
		}

        /// <summary>
        /// 处理页面载入事件
        /// </summary>
        /// <param name="sender">点击的按钮</param>
        /// <param name="e">事件参数</param>
        private void Page_Load(object sender, System.EventArgs e)
		{
			// Setup happens only on the first GET. Both branches below always store BeginDate and
			// EndDate, which later calls depend on.
			if (!Page.IsPostBack)
			{
				this.IfSearch		=	true;

				// With no issearch value, the range is the first of this month through today. For
				// example, on the 10th it covers the 1st to the 10th.
				if (Request.QueryString["issearch"] == null)	//	初次访问页面
				{
					DateTime	todayDate		=	DateTime.Today;
					DateTime	monthBeginDate	=	new DateTime(todayDate.Year,todayDate.Month,1);
					DateTime	monthEndDate	=	DateTime.Today;
					this.txtBeginDate.Text		=	BeginDate	=	monthBeginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
					this.txtEndDate.Text		=	EndDate		=	monthEndDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
				}
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    // An absent or unparsable begindate leaves the textbox as rendered and stores
                    // the fixed start 1900-01-01.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        this.txtBeginDate.Text = begindate;

                        BeginDate = begindate;
                    }
                    else
                    {
                        BeginDate = "1900-01-01";
                    }

                    string enddate = Request.QueryString["enddate"];
                    // An absent or unparsable enddate stores today's date instead.
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        this.txtEndDate.Text = enddate;

                        EndDate = enddate;
                    }
                    else
                    {
                        EndDate = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    }

					// daterule only restores the dropdown selection. It does not change the stored
					// range.
					string dateRuleVal = context.GetStringFromQueryString("daterule");
					if (!string.IsNullOrEmpty(dateRuleVal))
					{
						try
						{
                            ddlDateRule.ClearSelection();
							// An unknown value makes FindByValue return null. The resulting
							// exception is caught and ignored, leaving the selection cleared.
							ddlDateRule.Items.FindByValue(dateRuleVal).Selected = true;
						}
						catch
						{
						}
					}
                }
			}
		}

        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <returns>执行成功返回true，否则为false</returns>
        private bool LoadMainData()
        {
            try
            {
                DateTime beginDate = DateTime.Parse(BeginDate);
                // Adding a day turns the inclusive end day into the following midnight. For
                // example, an end of the 20th is passed as 00:00 on the 21st.
                DateTime endDate = DateTime.Parse(EndDate).AddDays(1);
                // For SoftLevel 1, 2 or 3, both bounds become DateHelper.NULL_DATE, so the entered
                // range is not passed on.
                if (SoftInfo.SoftLevel == "1" || SoftInfo.SoftLevel == "2" || SoftInfo.SoftLevel == "3")
				{
                    beginDate					=	DateHelper.NULL_DATE;
                    endDate					=	DateHelper.NULL_DATE;
				}

				DataTable dataTable	=	statObj.GetPointCardSaleRankDataList(this.ShopCode, beginDate, endDate);

                BindData(dataTable);

                return true;
            }
            catch (Exception ex)
            {
                // Parse or query errors end up as a message in result. Act then stops before
                // rendering.
                result	=	"绑定数据时发生异常：" + ex.Message;
				
				return false;
            }
        }

        /// <summary>
        /// 执行具体动作	----	ajax
        /// </summary>
        /// <param name="actName">动作名称</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Both paging actions reload the full ranking and place the repeater's rendered HTML
            // in result.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData())
                {
                    return;
                }

                PRINENOR.Utils.Control	ctl		=	new PRINENOR.Utils.Control();
                result				=	ctl.RenderControl(this.myRepeater);

                return;
            }

			// Other actions expect ids and a second value joined by '$', with the ids
			// comma-separated.
			string	arg2		=	customArg.Split('$')[1];
			string	ids			=	customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                // An empty id list is answered with ERROR-prefixed text, and the response ends.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

			string[]	sid_arr	=	ids.Split(',');

            return;
        }

        /// <summary>
        /// 点击导出Excel按钮
        /// </summary>
        /// <param name="sender">点击的按钮</param>
        /// <param name="e">事件参数</param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export always uses the parsed stored range. It skips the SoftLevel substitution
            // that LoadMainData applies.
            DateTime beginDate = DateTime.Parse(BeginDate);
            DateTime endDate = DateTime.Parse(EndDate).AddDays(1);

			DataTable stat_data = statObj.GetPointCardSaleRankDataList(this.ShopCode, beginDate, endDate);

			// 指定导出文件的列
            List<DataColumn> outputColList = new List<DataColumn>();
			// Only these three columns are exported, in this order, with these captions.
			outputColList.Add(new DataColumn(){ColumnName="PointCard_ID",Caption="计次卡ID"});
			outputColList.Add(new DataColumn(){ColumnName="PointCard_Name",Caption="计次卡名称"});
			outputColList.Add(new DataColumn(){ColumnName="TotalCharges",Caption="销售金额"});

			// 初始化要导出Excel的数据
			DataTable	exportData	=	new DataTable();
			exportData.TableName	=	"计次卡销售排行";
			foreach(DataColumn outputCol in outputColList)
			{
				DataColumn	col	=	new DataColumn();
				col.ColumnName	=	outputCol.ColumnName;
				// The template columns have the default type, so each export column holds text.
				col.DataType	=	outputCol.DataType;
				col.Caption		=	outputCol.Caption;
                exportData.Columns.Add(col);
			}

            foreach (DataRow tmpRow in stat_data.Rows)
            {
                DataRow	newRow				=	exportData.NewRow();
				
                foreach (DataColumn col in exportData.Columns)
                {
                    // Copying by name requires every listed column to be present in the query
                    // result.
                    newRow[col.ColumnName]		=	tmpRow[col.ColumnName];
                }

                exportData.Rows.Add(newRow);
            }

            List<DataTable> dataTables	=	new List<DataTable>();
            dataTables.Add(exportData);

            ExcelHelper.ExportToExcel_AspNet(exportData.TableName, dataTables, "");
        }

        /// <summary>
        /// 查询统计数据
        /// </summary>
        /// <param name="sender">触发控件</param>
        /// <param name="e">事件参数</param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();

			// issearch=1 tells Page_Load to read the other values from the URL rather than falling
			// back to the month default.
			string qstr	=	"begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";

            // Passing true stops the current request after the redirect. The search itself happens
            // on the next request's first load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qstr, true);
        }

        /// <summary>
        /// 数据表格控件
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // Supplies myRepeater to the base class through its RpMainData property.
            get { return this.myRepeater; }
        }
    }
}
