/*
 * Shows shipping ways one page at a time, with an optional keyword search kept in the query
 * string. On first load, Page_Load stores the requested page in hfCurrPage, builds SqlCondition
 * from the keywords and counts the matching records. The base page then calls Act, which loads and
 * renders one page for PageTo or CompletePageTo and deletes a single record for Del. The search
 * button only redirects, so each search starts as a fresh first load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.WebBase;
using Dalrora.UPMS.API;
using SecurityHelper = PRINENOR.Utils.SecurityHelper;
/// <summary>
///物流管理列表页面
/// </summary>
namespace PRINENOR.Modules.Membershop.basic
{
	public partial class shippingway_editlist : WebBase.BasePage_EditList_Pager_NoFresh
	{
		/// <summary>
		/// 数据访问实例化
		/// </summary>
		Core.Business.Basic.ShippingWay shippingWay = new Core.Business.Basic.ShippingWay();

		#region 页面加载事件
		private void Page_Load(object sender, EventArgs e)
		{
			//第一次加载页面
			if (!Page.IsPostBack)
			{
				//保存已请求的当前页
				this.SaveCurrentPageIndex(this.hfCurrPage);

				//初始化搜索条件
				this.IfSearch = false;
				// An always-true start lets filters be appended with AND; for example, the keyword
				// EMS gives 1>0 AND Way_Name LIKE '%EMS%'.
				this.SqlCondition = "1>0";
				//搜索条件

				string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
				if (!string.IsNullOrEmpty(keywords))
				{
					this.SqlCondition = this.SqlCondition + " AND Way_Name LIKE '%" + keywords.Replace("'", "''") + "%'";
					this.txtKeyWords.Text = keywords;
					this.IfSearch = true;
				}
				//获取记录数
				this.RdCnt = shippingWay.GetDataListCnt(this.SqlCondition);
			}
		}
		#endregion

		#region 加载表格主体数据
		/// <summary>
		/// Loads only page currPage of PageSize rows. When the database version is SQL2000, Way_ID
		/// is sorted through cast(Way_ID as int). On an exception the message goes to result and
		/// false is returned.
		/// </summary>
		private bool LoadMainData(int currPage)
		{
			try
			{
				//只加载索引为Xstart~Xend之间的记录,Xstart=pageSize*(pageIndex-1)+1,Xend=pageSize*pageIndex
				//排序规则,每一行的值依次对应下面的每个字段
				string order = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Way_ID as int) ASC" : "Way_ID ASC";

				//绑定数据
				DataTable dt = shippingWay.GetDataList(currPage, this.PageSize, this.SqlCondition, order);

				this.BindDataAndPager(currPage, dt);

				return true;
			}
			catch (Exception e)
			{
				this.result = "绑定数据时发生异常：" + e.Message;
				return false;
			}
		}

		#endregion


		#region 函数

		/// <summary>
		/// 根据界面上提交的操作名称和操作列的值，执行具体操作行为
		/// </summary>
		/// <param name="actName">操作名称</param>
		/// <param name="pageIndex">当前页码</param>
		/// <param name="customArg">操作传递参数</param>
		protected override void Act(string actName, string customArg, string pageIndex)
		{
			#region 基本操作

			//子表编辑列表专用代码
			if (actName == "PageTo" || actName == "CompletePageTo")
			{
				//完整的重新加载操作
				if (actName == "CompletePageTo")
				{
					//重载记录数
					this.RdCnt = shippingWay.GetDataListCnt(this.SqlCondition);
				}

				// pageIndex must be numeric, because int.Parse throws otherwise.
				if (!this.LoadMainData(int.Parse(pageIndex)))
				{
					return;
				}

				this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);

				return;
			}
			#endregion


			#region 定制操作

			//获取需要处理的数据ID
			string viewUrl = customArg.Split('$')[1];
			// customArg has the form id$viewUrl, for example 5$view.aspx.
			string id = customArg.Split('$')[0];

			//抽取各项ID
			if (id.Length == 0)
			{
				this.Response.Write("ERROR|参数[ids]的长度为0!"); Response.End();
			}

			string[] idArr = id.Split(',');

			//根据操作名称对每一条记录进行更新处理
			if (actName == "Del")
			{
				//删除【配送方式】
				if (idArr.Length > 1)
				{
					//批量请求未授权处理
					result = "每次只能选中一项进行删除！"; return;
				}
				else
				{
					try
					{
						string error = null;
						// Reached only with a single id. A non-numeric id makes int.Parse throw,
						// and the catch reports it as a failed delete.
						bool succeeded = shippingWay.Delete(int.Parse(id), out error);
						if (succeeded == false)
						{
							result = "删除失败：" + error;
						}
						else
						{
							result = "删除成功！";
						}
					}
					catch (Exception e)
					{
						result = "删除失败：" + e.Message;
					}
				}
			}

            #endregion
		}
		#endregion

		#region 搜索
		public void btnSearch_Click(object sender, EventArgs e)
		{
			// Text equal to the tooltip placeholder counts as no keyword.
			string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
			string url = "keywords=" + Server.UrlEncode(keywords) + "&issearch=1";
			if (!string.IsNullOrEmpty(Request.QueryString["pagesize"])) { url += "&pagesize=" + Request.QueryString["pagesize"]; }
			// Redirecting with issearch=1, plus any pagesize already given, makes Page_Load
			// rebuild the condition from the query string. Passing true ends the current response.
			this.Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
		}
		#endregion

		#region 内部属性
		protected override Repeater RpMainData
		{
			get
            {
                return this.rpMain;
            }
		}
		#endregion
	}
}
