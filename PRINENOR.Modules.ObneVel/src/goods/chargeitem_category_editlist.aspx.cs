/*
 * Lists charge item categories in a repeater and handles the list's paging, delete, enable and
 * disable actions through the Act override. Paging actions reload rows sorted by code and return
 * the repeater's rendered HTML in result; CompletePageTo also refreshes the total row count first.
 * Other actions read comma-separated keys from the part of customArg before '$' and write a status
 * text to result. Rows marked system-defined get no edit or delete link.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.goods
{
    public partial class chargeitem_category_editlist : BasePage_EditList_NoFresh
    {
        private ChargeItemCategoryDict categoryObj = new ChargeItemCategoryDict();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // On first load the filter is the always-true condition 1>0, so every row is
                // listed, and searching is off.
                base.SqlCondition = "1>0";
                base.IfSearch = false;
            }
        }

        private bool LoadMainData()
        {
            try
            {
                string strOrderBy = "Category_Code ASC";
                // Uses the same SqlCondition as the count in Act, so the total and the shown rows
                // come from one filter.
                DataTable dt = this.categoryObj.GetDataList(base.SqlCondition, strOrderBy);
                this.BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure result holds this text and Act returns without rendering, so the
                // caller receives the error text instead of list HTML.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // Only CompletePageTo recounts; plain PageTo keeps the earlier RdCnt.
                    base.RdCnt = this.categoryObj.GetDataListCnt(base.SqlCondition);   //记录总数
                }

                if (!LoadMainData())
                {
                    return;
                }

                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }

            // customArg has the form ids$arg; for example "A01,A02$x" gives strIds "A01,A02" and
            // ids {"A01","A02"}.
            string strArg = customArg.Split('$')[1];
            string strIds = customArg.Split('$')[0];
            if (strIds.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // An empty id part writes an ERROR line and ends the request, so the switch never
                // runs.
                Response.End();
            }
            string[] ids = strIds.Split(',');

            switch (actName)
            {
                case "Del":
                    // Delete accepts a single key only, so strIds is passed whole as that key.
                    if (ids.Length > 1)
                    {
                        result = "每次只能选中一项进行删除！";
                        return;
                    }
                    try
                    {
                        string errorInfo = null;
                        if (!this.categoryObj.Delete(strIds, out errorInfo))
                        {
                            result = "删除失败：" + errorInfo;
                        }
                        else
                        {
                            result = "删除成功！";
                        }
                    }
                    catch (Exception ex)
                    {
                        result = "删除失败：" + ex.Message;
                    }
                    break;
                case "Enable":  //启用
                    int succCnt_Enable = 0;
                    int errCnt_Enable = 0;
                    // Each key is updated on its own; a false return or an exception counts as a
                    // failure and the loop goes on. With three keys where one throws, the message
                    // reports 3 selected, 2 succeeded, 1 failed.
                    foreach (string s in ids)
                    {
                        try
                        {
                            if (!this.categoryObj.UpdateStatus(s, ((int)ChargeItemCategoryStatus.Enabled).ToString("d")))
                            {
                                errCnt_Enable++;
                            }
                            else
                            {
                                succCnt_Enable++;
                            }
                        }
                        catch (Exception)
                        {
                            errCnt_Enable++;
                        }

                    }
                    result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + succCnt_Enable.ToString() + " 条，失败 " + errCnt_Enable.ToString() + " 条！";
                    break;
                case "Disable"://停用
                    int succCnt_UnEnable = 0;
                    int errCnt_UnEnable = 0;
                    // Same per-key counting as Enable, but with the Disabled status value.
                    foreach (string s in ids)
                    {
                        try
                        {
                            if (!this.categoryObj.UpdateStatus(s, ((int)ChargeItemCategoryStatus.Disabled).ToString("d")))
                            {
                                errCnt_UnEnable++;
                            }
                            else
                            {
                                succCnt_UnEnable++;
                            }
                        }
                        catch (Exception)
                        {
                            errCnt_UnEnable++;
                        }
                    }
                    result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + succCnt_UnEnable.ToString() + " 条，失败 " + errCnt_UnEnable.ToString() + " 条！";
                    break;
            }
        }

        public string ShowEditIcon(string key, string isSysDefine)
        {
            // System-defined rows get an empty string, so no edit link appears for them.
            if (isSysDefine == ((int)DictDataIsSysDefine.Yes).ToString("d"))  //系统默认
            {
                return "";
            }

            // The key is escaped for the JavaScript string and the HTML attribute before it is
            // inserted into the call.
            return "<a href=\"#\" onclick=\"javascript:smodify('" + System.Web.HttpUtility.HtmlAttributeEncode(System.Web.HttpUtility.JavaScriptStringEncode(key)) + "');\"><img src=\"/admin/icons/edit.png\" alt=\"修改\"/></a>";
        }

        public string ShowDeleteIcon(string key, string isSysDefine)
        {
            if (isSysDefine == ((int)DictDataIsSysDefine.Yes).ToString("d"))  //系统默认
            {
                return "";
            }

            // Same two-step encoding as the edit link, here wrapping a call to sdel with the row
            // key.
            return "<a href=\"#\" onclick=\"javascript:sdel('" + System.Web.HttpUtility.HtmlAttributeEncode(System.Web.HttpUtility.JavaScriptStringEncode(key)) + "');\"><img src=\"/admin/icons/delete.png\" alt=\"修改\"/></a>";
        }

        /// <summary>
        /// 用于绑定数据的Repeater列表控件
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                // Exposes myRepeater, the same control rendered into result by the paging branch
                // of Act.
                return myRepeater;
            }
        }

    }
}
