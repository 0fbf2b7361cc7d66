/*
 * Adds or edits one navigation menu item. act=add or act=update sends the posted form to Add or
 * Update, which copy the fields into navMenuItemInfo, require a name and a link, and pass the
 * entity to the NavMenuItem business object; Page_Load then answers with ResponseOk or
 * ResponseError. Without act, the page fills both dropdowns from the ItemType and OpenType lists.
 * When RID is given, it also loads that record into the controls and puts its RID in hfKey, which
 * Update reads back to find the record.
 */
using System;
using System.Collections.Generic;

using PRINENOR.Controls;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Business.Basic;
using PRINENOR.Modules.Shop.Core.Enums.NavMenuItem;
using PRINENOR.Modules.Shop.Core.Enums.NavMenuItem.Converter;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Models.Basic;

namespace PRINENOR.Modules.Shop.Admin.basic
{
	public partial class navmenuitem_edit : BasePage_Edit
	{
		/// <summary>
		/// 0 means add and 1 means edit. It is set from RID on each request that has no act.
		/// </summary>
		public int editMode;
		/// <summary>
		/// Page_Load, Add and Update each replace this entity, so it only ever holds the current
		/// request's record.
		/// </summary>
		public NavMenuItemInfo navMenuItemInfo = new NavMenuItemInfo();
		private NavMenuItem navMenuItem = new NavMenuItem();

		private int RID;
		protected void Page_Load(object sender, EventArgs e)
		{
			string act = Request.QueryString["act"];
			if (!string.IsNullOrEmpty(act))
			{
				bool success = false;
				string errorInfo = null;
				// Unlike the config pages, act is not lowercased. An unknown act leaves success
				// false and errorInfo null.
				switch (act)
				{
					case "add":
						success = Add(out errorInfo);
						break;
					case "update":
						success = Update(out errorInfo);
						break;
					default:
						break;
				}
				if (success)
				{
					ResponseOk();
				}
				else
				{
					if (string.IsNullOrEmpty(act))
					{
						errorInfo = "未知的参数值：act=" + act;
					}
					ResponseError(errorInfo);
				}
			}
			else
			{ // 传统的页面处理逻辑		
				// RID is -1 when absent, which means add; any other value sets editMode to 1 and loads
				// that record for editing.
				RID = context.GetIntFromQueryString("RID");//得到RID 
				if (RID != -1) { editMode = 1; }//editMode赋值为1，作为判断是添加还是修改的依据
				if (!Page.IsPostBack)
				{
					// Both lists must be filled before the SelectedValue assignments below,
					// because a value that matches no item throws and is then swallowed.
					LoadItemTypeItems();
					//
					LoadOpenTypeItems();
					if (editMode == 1)
					{
						navMenuItemInfo = navMenuItem.GetEntity(RID);
						// A missing record stops the page here through Response.End.
						if (navMenuItemInfo == null || navMenuItemInfo.RID == 0)
						{
							Response.Write("该记录不存在或已经删除!");
							Response.End();
						}
						//
						try
						{
							ddlItemType.ClearSelection();
							ddlItemType.SelectedValue = navMenuItemInfo.Item_Type.ToString();
						}
						catch
						{
						}
						//
						txtMenuItemName.Text = StringHelper.HtmlDecode(navMenuItemInfo.Item_Name);
						// The name above is decoded because Add and Update store it through
						// StringHelper.HtmlEncode, so the text box shows it as typed. The link
						// goes through neither call.
						txtMenuItemLink.Text = navMenuItemInfo.Item_Link;
						//
						try
						{
							ddlOpenType.ClearSelection();
							ddlOpenType.SelectedValue = navMenuItemInfo.Open_Type.ToString();
						}
						catch
						{
						}
						// hfKey carries the RID through the form post, and Update reads it back
						// from Request.Form["hfKey"].
						hfKey.Value = navMenuItemInfo.RID.ToString();
					}
				}
			}
		}

		private bool Add(out string errorInfo)
		{
			errorInfo = string.Empty;
			navMenuItemInfo = new NavMenuItemInfo();
			try
			{
				navMenuItemInfo.Item_Type = Request.Form["ddlItemType"];
				navMenuItemInfo.Item_Name = StringHelper.HtmlEncode(Request.Form["txtMenuItemName"]);
				navMenuItemInfo.Item_Link = Request.Form["txtMenuItemLink"];

				navMenuItemInfo.Open_Type = Request.Form["ddlOpenType"];


				//
				if (string.IsNullOrEmpty(navMenuItemInfo.Item_Name)) { errorInfo = "01|[菜单名称]该项不能为空!"; return false; }
				if (string.IsNullOrEmpty(navMenuItemInfo.Item_Link)) { errorInfo = "01|[链接网址]该项不能为空!"; return false; }
			}
			catch (Exception e)
			{
				errorInfo = "数据赋值及校验失败：" + e.Message;
				return false;
			}
			//
			try
			{
				// New items always start with Status 1. Update keeps the stored status because it
				// edits the loaded entity.
				navMenuItemInfo.Status = "1";
				string strReason = null;
				// The business layer's reason comes back through strReason and becomes errorInfo
				// unchanged.
				bool pass = navMenuItem.Add(navMenuItemInfo, ref strReason);
				if (!pass)
				{
					errorInfo = strReason;
					return false;
				}
				//
				return true;
			}
			catch (Exception e)
			{
				errorInfo = "执行添加时发生异常：" + e.Message;
				return false;
			}
		}
		private bool Update(out string errorInfo)
		{
			errorInfo = string.Empty;
			string TargetKey = Request.Form["hfKey"];
			//
			try
			{
				// A missing or non-numeric hfKey makes int.Parse throw, and that is reported as a
				// source-data failure. If GetEntity returns null, the property sets below throw
				// instead, and the next catch reports it.
				navMenuItemInfo = navMenuItem.GetEntity(int.Parse(TargetKey));
			}
			catch (Exception e)
			{
				errorInfo = "获取源数据失败：" + e.Message;
				return false;
			}
			//
			try
			{
				// Item type and open type are stored as posted, with no check against the dropdown
				// lists.
				navMenuItemInfo.Item_Type = Request.Form["ddlItemType"];
				navMenuItemInfo.Item_Name = StringHelper.HtmlEncode(Request.Form["txtMenuItemName"]);
				navMenuItemInfo.Item_Link = Request.Form["txtMenuItemLink"];
				navMenuItemInfo.Open_Type = Request.Form["ddlOpenType"];
				//
				if (string.IsNullOrEmpty(navMenuItemInfo.Item_Name)) { errorInfo = "01|[菜单名称]该项不能为空!"; return false; }
				if (string.IsNullOrEmpty(navMenuItemInfo.Item_Link)) { errorInfo = "01|[链接网址]该项不能为空!"; return false; }
			}
			catch (Exception e)
			{
				errorInfo = "数据赋值及校验失败：" + e.Message;
				return false;
			}
			//
			try
			{
				string strReason = null;
				bool pass = navMenuItem.Update(navMenuItemInfo, ref strReason);
				if (!pass)
				{
					errorInfo = strReason;
					return false;
				}
				return true;
			}
			catch (Exception e)
			{
				errorInfo = "执行更新时发生异常：" + e.Message;
				return false;
			}
		}


		public void LoadItemTypeItems()
		{
			// Each option's value is the raw list entry and its text comes from the converter, so
			// SelectedValue in Page_Load matches on the raw Item_Type string.
			List<string> lstProvince = ItemType.GetList();
			foreach (string item in lstProvince)
			{
				var litem = new System.Web.UI.WebControls.ListItem(ItemTypeConverter.Convert_Value_ToText(item), item);
				this.ddlItemType.Items.Add(litem);
			}
		}
		public void LoadOpenTypeItems()
		{
			List<string> lstProvince = OpenType.GetList();
			foreach (string item in lstProvince)
			{
				var litem = new System.Web.UI.WebControls.ListItem(OpenTypeConverter.Convert_Value_ToText(item), item);
				this.ddlOpenType.Items.Add(litem);
			}
		}
	}
}
