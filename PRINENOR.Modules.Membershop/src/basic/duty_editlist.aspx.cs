/*
 * Lists job titles page by page for an editable grid, with an optional keyword filter, and carries
 * out paging, delete, enable and disable requests sent through Act. On the first request Page_Load
 * builds SqlCondition and the record count RdCnt. Act then uses that SqlCondition both to recount
 * and to load rows. Paging actions render one page of the repeater into result. All other actions
 * take customArg as "ids$viewUrl": delete accepts a single id, and enable or disable set the
 * status of each listed id.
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
///职务管理列表页面
/// </summary>
namespace PRINENOR.Modules.Membershop.basic
{
	public partial class duty_editlist : WebBase.BasePage_EditList_Pager_NoFresh
	{
		/// <summary>
		/// 数据访问实例化
		/// </summary>
		Core.Business.Basic.Duty duty = new Core.Business.Basic.Duty();

		#region 页面加载事件
		/// <summary>
		/// Runs only on the first request: it stores the requested page index in hfCurrPage, builds
		/// the filter and counts the matching records, while postbacks skip all of it.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
			//第一次加载页面
			if (!Page.IsPostBack)
			{
				//保存已请求的当前页
				this.SaveCurrentPageIndex(this.hfCurrPage);

				//初始化搜索条件
				this.IfSearch = false;
				// "1>0" is an always-true base so the keyword filter can be appended with " AND
				// ...".
				this.SqlCondition = "1>0";
				//搜索条件
				string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
				// The keyword is filtered first and then has its quotes doubled, so "经理" gives "
				// AND (Duty_Name LIKE '%经理%' OR Input_Code LIKE '%经理%')".
				if (!string.IsNullOrEmpty(keywords))
				{
					// The keyword matches either the name or the input code.
					this.SqlCondition += " AND (Duty_Name LIKE '%" + keywords.Replace("'", "''") + "%' OR Input_Code LIKE '%" + keywords.Replace("'", "''") + "%')";
					// IfSearch is true only when a keyword is still left after filtering.
					this.IfSearch = true;
				}

				//获取记录数
				this.RdCnt = duty.GetDataListCnt(this.SqlCondition);
			}
		}
		#endregion

		#region 加载表格主体数据
		/// <summary>
		/// Fetches only the page currPage of rows, sorted by Duty_Code, and returns false with the
		/// message in result if anything throws.
		/// </summary>
		private bool LoadMainData(int currPage)
		{
			try
			{
				//只加载索引为Xstart~Xend之间的记录,Xstart=pageSize*(pageIndex-1)+1,Xend=pageSize*pageIndex
				//排序规则,每一行的值依次对应下面的每个字段
				string order = "Duty_Code ASC";

				//绑定数据
				DataTable dt = duty.GetDataList(currPage, this.PageSize, this.SqlCondition, order);

				// BindDataAndPager gets the page number and the rows for that page only.
				this.BindDataAndPager(currPage, dt);

				return true;
			}
			catch (Exception e)
			{
				// Act sees the false return and stops without rendering, so the caller receives
				// this message instead of rows.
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
		/// <param name="customArg">操作传递参数</param>
		/// <param name="pageIndex">当前页码</param>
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
					this.RdCnt = duty.GetDataListCnt(this.SqlCondition);
				}

				// pageIndex must parse as an int, so a non-numeric value throws here; a plain
				// PageTo keeps the earlier RdCnt, and only CompletePageTo recounts.
				if (!this.LoadMainData(int.Parse(pageIndex)))
				{
					return;
				}

				// The repeater's HTML is returned as a string through result for the partial
				// update.
				this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);

				return;
			}
			#endregion


			#region 定制操作

			//获取需要处理的数据ID
			string viewUrl = customArg.Split('$')[1];
			// customArg must contain a '$', otherwise the [1] index on the line above throws
			// before any action runs.
			string ids = customArg.Split('$')[0];

			//抽取各项ID
			if (ids.Length == 0)
			{
				// Response.End stops the request, so no delete or status change runs for an empty
				// id list.
				this.Response.Write("ERROR|参数[ids]的长度为0!"); Response.End();
			}

			// For example, "5,8" gives two ids: Del refuses it, while Enable and Disable update
			// both.
			string[] idArr = ids.Split(',');

			//根据操作名称对每一条记录进行更新处理
			if (actName == "Del")
			{
				//删除【职务】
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
						// The raw id string is passed straight through; only a single id reaches
						// this call.
						bool succeeded = duty.Delete(ids, out error);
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
			else if (actName == "Enable")
            {
                //启用【职务】
                int iRight = 0, iError = 0;
                // Each id is updated separately; a false return or an exception counts toward
                // iError and the loop continues.
                foreach (string id in idArr)
                {
                    try
                    {
                        // The status is sent as the numeric text of DictDataStatus.Normal, not the
                        // enum name.
                        bool succeeded = duty.UpdateStatus(id, ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal).ToString("d"));
                        if (!succeeded)
                        {
                            iError++;
                            continue;
                        }
                        else
                        {                            
                            iRight++;
                        }
                    }
                    catch (Exception)
                    {
                        iError++;
                    }
                }
                // The counts always add up to idArr.Length.
                result = "操作完毕！共选中 " + idArr.Length.ToString() + " 条记录，更新成功 " + iRight.ToString() + " 条，失败 " + iError.ToString() + " 条！";
            }
            else if (actName == "Disable")
            {
                //禁用【职务】
                int iRight = 0, iError = 0;
                foreach (string id in idArr)
                {
                    try
                    {
                        // With three ids where one call throws, the message reports 3 selected, 2
                        // succeeded and 1 failed.
                        bool succeeded = duty.UpdateStatus(id, ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Disabled).ToString("d"));
                        if (!succeeded)
                        {
                            iError++;
                            continue;
                        }
                        else
                        {
                            iRight++;
                        }
                    }
                    catch (Exception)
                    {
                        iError++;
                    }
                }
                result = "操作完毕！共选中 " + idArr.Length.ToString() + " 条记录，更新成功 " + iRight.ToString() + " 条，失败 " + iError.ToString() + " 条！";
            }

			#endregion
		}
		#endregion

		#region 内部属性
		/// <summary>
		/// The base list page reads the repeater through this property to bind the rows.
		/// </summary>
		protected override Repeater RpMainData
		{
			get { return this.rpMain; }
		}
		#endregion
	}
}
