/*
 * Shows a paged list of commission detail records for the current shop, filtered by employee code
 * and an operate-date range from the query string. On first load Page_Load builds SqlCondition and
 * OrderBy, then asks Stat for the record count (RdCnt) and for the consume and commission totals,
 * which it keeps in ViewState. Act with PageTo loads one page through LoadMainData, binds it with
 * the pager and renders the repeater into result. The Excel export reads every matching row under
 * the same condition and turns type codes into text.
 */
namespace PRINENOR.Modules.ObneVel.leaderquery
{
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using	PRINENOR.Modules.ObneVel.Core.Business;
using	PRINENOR.Modules.ObneVel.Core.Enums;
using	PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using	System;
using	System.Collections.Generic;
using	System.Data;
using	System.Web;
using	System.Web.UI;
using	System.Web.UI.HtmlControls;
using	System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.Query;
using PRINENOR.FX.Core.Config;

	/// <summary>
	// 现金收银项目明细记录表管理页
	/// </summary>
	public class employee_commision_detail_list : BasePage_EditList_Pager_NoFresh
	{
        /// <summary>
        /// HTML头部标签控件助手对象
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlHead Head1; 
  	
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
        /// 数据表格控件
        /// </summary>
        protected System.Web.UI.WebControls.Repeater myRepeater;
        /// <summary>
        /// 当前页码隐藏域控件
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        /// <summary>
        /// 统计查询对象
        /// </summary>
        private Stat statObj = new Stat();

		/// <summary>
		/// Consumed amount for the whole filtered set, not just the current page. A missing
		/// ViewState entry reads as 0.
		/// </summary>
		protected decimal TotalConsumeAmount
		{
			get{
				return	Convert.ToDecimal(	ViewState[	"TotalConsumeAmount"	]);
			}
			set{
				ViewState[	"TotalConsumeAmount"	]	=	value;
			}
		}
		/// <summary>
		/// Commission total for the whole filtered set, filled by the same call as
		/// TotalConsumeAmount.
		/// </summary>
		protected decimal TotalCommisionAmount
		{
			get{
				return	Convert.ToDecimal(	ViewState[	"TotalCommisionAmount"	]);
			}
			set{
				ViewState[	"TotalCommisionAmount"	]	=	value;
			}
		}

        /// <summary>
        /// 处理页面载入事件
        /// </summary>
        /// <param name="sender">点击的按钮</param>
        /// <param name="e">事件参数</param>
        private void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				SaveCurrentPageIndex(hfCurrPage);//保存页码

				this.IfSearch	=	true;
				// 1>0 is always true, so each filter below can be appended with AND whether or not
				// an earlier one was added.
				SqlCondition	=	"1>0";
				OrderBy		=	"RID ASC";

				string	shop_code	=	this.ShopCode;
				if(!string.IsNullOrEmpty(shop_code))
				{
					// Without a shop code no shop clause is added, and rows of every shop match.
					SqlCondition	+=	" AND Shop_Code='" + shop_code + "'";
				}
				string	employeecode	=	SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["employeecode"]);
				if(!string.IsNullOrEmpty(employeecode))
				{
					SqlCondition	+=	" AND Waiter_Code='" + employeecode + "'";
				}
				string	beginDate	=	Request.QueryString["begindate"];
				if(!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
				{
					// The begin date is inclusive (>=). A value that fails the date check is
					// ignored, not reported.
					SqlCondition	+=	" AND Operate_Date>='" + beginDate + "'";
				}
				string	endDate	=	Request.QueryString["enddate"];
				if(!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
				{
					DateTime	date			=	DateTime.Parse(endDate);
					// The end date is made exclusive on the following day. An end date D yields
					// Operate_Date < D+1, so all of day D is included.
					string		nextDateStr		=	date.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
					SqlCondition	+=	" AND Operate_Date<'" + nextDateStr + "'";
				}

				// The count and totals are computed once, on first load, from the finished
				// condition.
				RdCnt			=	statObj.GetEmployeeCommisionDetailDataListCnt(SqlCondition);
				
				decimal		totalConsumeAmount	=	0.0M;
				decimal		totalCommisionAmount	=	0.0M;
				// Both totals come back through out parameters from one call.
				statObj.GetEmployeeCommisionTotalAmount(SqlCondition,out totalConsumeAmount,out totalCommisionAmount);
				this.TotalConsumeAmount		=	totalConsumeAmount;
				this.TotalCommisionAmount	=	totalCommisionAmount;
			}
		}

        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <returns>执行成功返回true，否则为false</returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
				string	orderBy	=	this.OrderBy;
				// Only the two exact RID orders are rewritten. Any other OrderBy passes through
				// unchanged.
				if(orderBy	==	"RID ASC")
				{
					// On a SQL Server 2000 database RID is cast to int so the sort is numeric.
					// Other versions sort on RID directly.
					orderBy	=	DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
				}
				else if(orderBy	==	"RID DESC")
				{
					orderBy	=	DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
				}

                // Asks Stat for page currPage of PageSize rows under the stored condition.
                DataTable dataTable	=	statObj.GetEmployeeCommisionDetailDataList(currPage, this.PageSize, SqlCondition, orderBy);

                BindDataAndPager(currPage, dataTable); //绑定数据和分页器

                return true;
            }
            catch (Exception ex)
            {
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
            // Only PageTo is treated as a render action here.
            if (actName == "PageTo")
            {
                // pageIndex is parsed outside the try in LoadMainData. A non-numeric value
                // therefore throws FormatException here instead of producing an error message.
                if (!LoadMainData(Int32.Parse(pageIndex)))
                {
                    return;
                }

                PRINENOR.Utils.Control	ctl		=	new PRINENOR.Utils.Control();
                result				=	ctl.RenderControl(this.myRepeater);

                return;
            }

			// Other actions need customArg in the form ids$arg. With no $, the index 1 lookup
			// throws.
			string	arg2		=	customArg.Split('$')[1];
			string	ids			=	customArg.Split('$')[0];

            if (ids.Length == 0)
            {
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
			string	orderBy	=	this.OrderBy;

            // Page 1 with int.MaxValue as the page size fetches all matching rows in one call. The
            // stored OrderBy is used as is, without the RID cast that LoadMainData applies.
            DataTable	stat_data	=	this.statObj.GetEmployeeCommisionDetailDataList(1, int.MaxValue, this.SqlCondition, orderBy);
			// 指定导出文件的列
            List<DataColumn> outputColList	=	new List<DataColumn>()
			{
                new DataColumn(){ColumnName="BizNo",Caption="收银单号"},
				new DataColumn(){ColumnName="Item_Type",Caption="项目类型"},
                new DataColumn(){ColumnName="Item_Code",Caption="项目代码"},
				new DataColumn(){ColumnName="Item_Name",Caption="项目名称"},
                new DataColumn(){ColumnName="Unit",Caption="单位"},
                new DataColumn(){ColumnName="Price",Caption="单价"},
				new DataColumn(){ColumnName="Quantity",Caption="数量"},
                new DataColumn(){ColumnName="ItemDiscounts",Caption="优惠金额"},
				new DataColumn(){ColumnName="ItemCharges",Caption="优惠后金额"},
				new DataColumn(){ColumnName="Commision_Type",Caption="提成类型"},
                new DataColumn(){ColumnName="Commision_XS",Caption="提成系数"},
				new DataColumn(){ColumnName="Commision_Amount",Caption="提成金额"},
                new DataColumn(){ColumnName="Customer_Type",Caption="顾客类型"},
                new DataColumn(){ColumnName="Name",Caption="会员姓名"},
                new DataColumn(){ColumnName="CardNo",Caption="会员卡号"},
                new DataColumn(){ColumnName="Operate_Date",Caption="收银日期"},
                new DataColumn(){ColumnName="Remark",Caption="备注"},
                new DataColumn(){ColumnName="Operator_Name",Caption="操作员"},
                new DataColumn(){ColumnName="Shop_Name",Caption="门店"}
			};

			// 初始化要导出Excel的数据
			DataTable exportData	=	new DataTable();
			exportData.TableName	=	"收银项目明细记录";
			foreach(DataColumn outputCol in outputColList)
			{
				// Columns are recreated from the template list. A DataColumn created without a
				// type is string, which lets the converters below store text.
				DataColumn	col	=	new DataColumn();
				col.ColumnName	=	outputCol.ColumnName;
				col.DataType	=	outputCol.DataType;
				col.Caption		=	outputCol.Caption;
                exportData.Columns.Add(col);
			}

            foreach (DataRow tmpRow in stat_data.Rows)
            {
                DataRow	newRow	=	exportData.NewRow();
                foreach (DataColumn col in exportData.Columns)
                {
                    // Each value is copied raw first. Item_Type, Customer_Type and Commision_Type
                    // are then overwritten with the text from their converters.
                    newRow[col.ColumnName]		=	tmpRow[col.ColumnName];
                    if (col.ColumnName == "Item_Type")
                        newRow[col.ColumnName]				=	ChargeItemTypeConverter.Convert_Value_ToText(tmpRow[col.ColumnName].ToString());
                    else if (col.ColumnName == "Customer_Type")
                        newRow[col.ColumnName]				=	ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(tmpRow[col.ColumnName].ToString());
                    else if (col.ColumnName == "Commision_Type")
                        newRow[col.ColumnName]				=	ChargeItemCommisionTypeConverter.Convert_Value_ToText(tmpRow[col.ColumnName].ToString());
                }
                exportData.Rows.Add(newRow);
            }

            List<DataTable> dataTables	=	new List<DataTable>();
            dataTables.Add(exportData);

            // The one-table list is exported under the table's TableName.
            ExcelHelper.ExportToExcel_AspNet(exportData.TableName, dataTables, "");
        }

        /// <summary>
        /// 数据表格控件
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
	}
}
