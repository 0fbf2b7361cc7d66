/*
 * Admin page that lists products, filtered by keyword, category and status, for attaching to or
 * removing from a product tag. A request with an act value is an AJAX call: "add" links posted
 * product IDs to the tag, and "get" returns all matching product IDs as a comma list; both end the
 * response. Otherwise the page reads tagID and, on first load, builds SqlCondition and the record
 * count. Paging and Remove requests arrive through the Act override, which reports back through
 * result.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Enums;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
	public partial class producttag_takeproducts : BasePage_EditList_Pager_NoFresh
	{
		#region 字段====================================================================

		/// <summary>
		/// Read from the query string on non-AJAX requests; -1 is treated as invalid.
		/// </summary>
		private int tagID;

		#endregion


		#region 属性====================================================================

		public ProductTagInfo tagInfo = new ProductTagInfo();

		ProductTag tag = new ProductTag();
		Product product = new Product();

		#endregion


		#region 页面事件================================================================

		/// <summary>
		/// 页面加载
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Page_Load(object sender, EventArgs e)
		{
			// The AJAX branch runs before the tagID check; Add reads its tag ID from the form
			// instead.
			string action = Request.QueryString["act"];
			if (!string.IsNullOrEmpty(action))
			{
				action = action.ToLower();

				bool OperationOk = false;

				string errorInfo = null;

				//区分不同操作
				switch (action)
				{
					case "add":
						OperationOk = Add(out errorInfo);
						break;
					case "get":
						string data = null;
						// On success the ID list is written and the response ends; on failure
						// control falls through to ResponseError.
						OperationOk = GetAll(out data, out errorInfo);
						if (OperationOk)
						{
							Response.Write(data);
							Response.End();
							return;
						}
						break;
					default: break;
				}

				//返回处理结果
				if (OperationOk)
					ResponseOk();
				else
				{
					// An unknown act leaves errorInfo null, so the reply names the value, for
					// example "act=foo".
					if (string.IsNullOrEmpty(errorInfo))
						errorInfo = "未知的参数值：act=" + action;
					ResponseError(errorInfo);
				}

				return;
			}

			tagID = context.GetIntFromQueryString("tagID");

			if (tagID == -1)
			{
				Response.Write("参数[tagID]的值无效！");
				Response.End();
			}

			if (!base.Page.IsPostBack)
			{
				tagInfo = tag.GetEntity(tagID);
				// A missing tag may come back null or with Tag_ID 0; both end the response.
				if (tagInfo == null || tagInfo.Tag_ID == 0)
				{
					Response.Write("tagID为" + tagID.ToString() + "的标签不存在！");
					Response.End();
				}
				this.hfTagID.Value = tagID.ToString();

				LoadCategories();
				LoadStatusItems();

				//保存分页页码
				base.SaveCurrentPageIndex(this.hfCurrPage);

				base.IfSearch = false;

				// An always-true start lets each filter be appended with AND.
				string strWhere = "1>0";
				base.SqlCondition = strWhere;
				
				//搜索关键词
				string searchKeywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
				if (!String.IsNullOrEmpty(searchKeywords))
				{
					//搜索
					base.SqlCondition += " AND (Product_Name LIKE '%" + searchKeywords + "%' OR Product_Code LIKE '%" + searchKeywords + "%')";
					txtKeyWords.Text = searchKeywords;
					base.IfSearch = true;
				}

				//搜索分类ID
				string categoryID = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("categoryID"));
				int categoryIDValue;
				// Only numeric category IDs become a filter.
				if (!string.IsNullOrEmpty(categoryID) && int.TryParse(categoryID, out categoryIDValue))
				{
					base.SqlCondition += " AND ProductCategory_ID=" + categoryIDValue.ToString();
					base.IfSearch = true;
					try
					{
						ddlCategories.ClearSelection();
						// FindByValue returns null for an unknown value; the empty catch then
						// leaves the list with no selection.
						ddlCategories.Items.FindByValue(categoryID.ToString()).Selected = true;
					}
					catch { }
				}

				//搜索状态
				string status = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
				if (!string.IsNullOrEmpty(status))
				{
					// The status is compared as a quoted string. An empty value adds no filter,
					// which is what the "商品状态" item selects.
					base.SqlCondition += " AND Status='" + status.ToString() + "'";
					base.IfSearch = true;
					try
					{
						ddlStatus.ClearSelection();
						ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
					}
					catch { }
				}

				//获取数据总数
				RdCnt = product.GetDataListCnt(SqlCondition);
			}
		}

		/// <summary>
		/// Loads one page of products matching SqlCondition, newest ID first, and binds it with the
		/// pager. On failure it puts the message in result and returns false.
		/// </summary>
		private bool LoadMainData(int currPage)
		{
			try
			{
				//对列表进行排序
				string orderClause = "Product_ID DESC";
				// SQL Server 2000 sorts with Product_ID cast to int.
				if (DBConfig.DBVersion == DBVersion.SQL2000)
				{
					orderClause = "cast(Product_ID as int) DESC";
				}

				System.Data.DataTable dt = product.GetDataList(currPage, PageSize, this.SqlCondition, orderClause);

				//绑定数据和分页控件
				BindDataAndPager(currPage, dt);

				return true;
			}
			catch (Exception ex)
			{
				result = "绑定数据时发生异常：" + ex.Message;
				return false;
			}
		}

		#endregion	


		#region 实现基类方法==============================================
		/// <summary>
		/// 方法功能：执行页面操作
		/// 参　　数：actName－操作动作名称；customArg－自定义参数；pageIndex－页码
		/// 返 回 值：void
		/// </summary>
		/// <param name="actName"></param>
		/// <param name="customArg"></param>
		/// <param name="pageIndex"></param>
		protected override void Act(string actName, string customArg, string pageIndex)
		{
			// CompletePageTo recounts first because the filter changed. In both cases the rendered
			// rpMain HTML becomes result.
			if (actName == "PageTo" || actName == "CompletePageTo")
			{
				if (actName == "CompletePageTo")
				{
					//在整体改变查询条件后跳转到的页码，需要先更新记录数
					RdCnt = product.GetDataListCnt(SqlCondition);
				}

				if (!LoadMainData(int.Parse(pageIndex)))
				{
					return;
				}

				result = new PRINENOR.Utils.Control().RenderControl(rpMain);
				return;
			}


			// customArg has the form "ids$arg": "12,15$x" gives idArr "12,15".
			string actArg = customArg.Split('$')[1];
			string idArr = customArg.Split('$')[0];
			if (idArr.Length == 0)
			{
				Response.Write("ERROR|参数[ids]的长度为0!");
				Response.End();
			}

			string[] ids = idArr.Split(',');

			string dstID = string.Empty;
			

			#region 删除============================
			// Each ID is removed separately, and a false return or an exception counts as a
			// failure, so one bad ID does not stop the rest. For example, 3 selected with 2
			// removed reports 1 failure.
			if (actName == "Remove")
			{
				int alertCnt = 0;
				int alertErrorCnt = 0;

				string userID = EmployeeID;
				string employeeName = EmployeeName;
				DateTime dtNow = DateTime.Now;

				ProductTag bll = new ProductTag();
				foreach (string id in ids)
				{
					try
					{
						if (!bll.RemoveProduct(tagID, int.Parse(id)))
						{ alertErrorCnt++; }
						else
						{ alertCnt++; }
					}
					catch (Exception)
					{
						alertErrorCnt++;
					}
				}

				result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + alertCnt.ToString()
					+ " 条，失败 " + alertErrorCnt.ToString() + " 条！";

				return;
			}
			#endregion
		}
		#endregion


		#region 搜索========================================================================

		/// <summary>
		/// Encodes the current filters into the query string and redirects, so Page_Load's
		/// first-load branch applies them. A keyword equal to the keywords_ToolTip placeholder
		/// counts as empty.
		/// </summary>
		public void btnSearch_Click(object sender, EventArgs e)
		{
			string categoryID = ddlCategories.SelectedValue;
			string status = ddlStatus.SelectedValue;
			string keywords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

			string sUrlRedirect = "tagID=" + tagID.ToString()
				+ "&categoryID=" + categoryID + "&status=" + status
				+ "&keywords=" + Server.UrlEncode(keywords) + "&issearch=1";

			//继续追加需要保持的GET值如pagesize等
			if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
			{
				// Keeps the chosen page size across the redirect.
				sUrlRedirect += "&pagesize=" + Request.QueryString["pagesize"];
			}

			// Passing true ends the current request after the redirect.
			Response.Redirect(Request.CurrentExecutionFilePath + "?" + sUrlRedirect, true);
		}
		#endregion


		#region 事件处理====================================

		/// <summary>
		/// Changing the category reruns the search immediately.
		/// </summary>
		protected void ddlCategories_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnSearch_Click(sender, e);
		}

		protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnSearch_Click(sender, e);
		}
		#endregion


		#region 辅助方法=====================================================================

		public void LoadCategories()
		{
			ProductCategory proCategory = new ProductCategory();
			proCategory.GetDropdownList(ddlCategories, "商品分类", "");
		}

		public void LoadStatusItems()
		{
			this.ddlStatus.Items.Add(new System.Web.UI.WebControls.ListItem("商品状态", ""));

			List<string> statusList = PRINENOR.Modules.Shop.Core.Enums.Product.Status.GetList();
			foreach (string status in statusList)
			{
				ListItem item = new ListItem(PRINENOR.Modules.Shop.Core.Enums.Product.Converter.StatusConverter
					.Convert_Value_ToText(status, false), status);

				ddlStatus.Items.Add(item);
			}
		}
		#endregion


		#region BasePage_Edit实现==============================
		/// <summary>
		/// The base class binds and renders through rpMain.
		/// </summary>
		protected override Repeater RpMainData
		{
			get { return this.rpMain; }
		}
		#endregion	
	

		protected void ResponseOk()
		{
			this.Response.Write("ok");
			Response.End();
		}

		protected void ResponseError(string errorInfo)
		{
			this.Response.Write(errorInfo);
			Response.End();
		}

		/// <summary>
		/// 功能描述：添加标签商品列表
		/// 参　　数：
		/// 返 回 值：void
		/// </summary>
		/// <param name="errorInfo"></param>
		/// <returns></returns>
		private bool Add(out string errorInfo)
		{
			// keyString is a comma list of product IDs posted by the client.
			errorInfo = string.Empty;

			string keyString = "";
			//进行服务器端数据类型的校验
			try
			{
				//需要添加的商品ID
				keyString = Request.Form["keyString"];
				if (string.IsNullOrEmpty(keyString))
				{
					errorInfo = "01|请选择要添加的项目!";
					return false;
				}
			}
			catch (Exception ex) { errorInfo = ("数据赋值及校验失败：" + ex.Message); return false; }

			//进行数据处理
			try
			{
				int tag_id = int.Parse(Request.Form["tagID"]);
				int addCnt = 0;
				int failCnt = 0;

				string errorMsg = null;

				// Each ID is added separately. An exception counts as a failure and its message
				// replaces errorInfo, so only the last message survives; a false return counts as
				// neither added nor failed.
				foreach (string id in keyString.Split(','))
				{
					try
					{
						if (tag.AddProduct(tag_id, int.Parse(id), ref errorMsg))
						{
							addCnt++;
						}
					}
					catch (Exception ex)
					{
						failCnt++;
						errorMsg = ex.Message;
						errorInfo = ex.Message;
					}
				}
				if (failCnt > 0)
				{
					// For example, 2 added and 1 failed gives "添加完毕！成功 2 条，失败 1 条！" followed by
					// the last error message.
					errorInfo = "添加完毕！成功 " + addCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！" + errorInfo;
					return false;
				}
				return true;
			}
			catch (Exception ex) { errorInfo = ("执行添加时发生异常：" + ex.Message); return false; }
		}


		/// <summary>
		/// 获取全部商品ID
		/// </summary>
		/// <param name="data"></param>
		/// <param name="errorInfo"></param>
		/// <returns></returns>
		private bool GetAll(out string data, out string errorInfo)
		{
			errorInfo = string.Empty;
			data = string.Empty;

			try
			{
				//对列表进行排序
				string orderClause = "Product_ID DESC";

				// All products matching SqlCondition are read, not just one page.
				System.Data.DataTable dt = product.GetDataList(this.SqlCondition, orderClause);

				// Rows 12 and 9 build ",12,9", and the leading comma is stripped to "12,9". An
				// empty table gives an empty string.
				foreach (System.Data.DataRow dr in dt.Rows)
				{
					string id = dr["Product_ID"].ToString();
					data += "," + id;
				}
				if (data.StartsWith(","))
				{
					data = data.Remove(0, 1);
				}

				return true;
			}
			catch (Exception ex)
			{
				errorInfo = "01|" + ex.Message;
				return false;
			}
		}
	}
}
