/*
 * Handles a page that changes one member's level. When the query string carries an act value, the
 * request is handled as an Ajax call. For "save", the page reads the posted member ID, old level
 * and new level and checks them. It then passes them, with the current employee, shop and time, to
 * the member business object's level update, and writes "ok|" plus the returned log ID or hands
 * the error text to ResponseError. Without act, the first load fills the level drop-down from the
 * level dictionary.
 */
using System;
using System.Data;
using System.Web;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.BizComponents.Member
{
    public partial class member_change_level : BasePage_Edit
    {
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))//请求Ajax数据
            {
                // Lower-casing makes the match case-insensitive, so "SAVE" and "Save" both reach
                // the save branch.
                act = act.ToLower();
                bool result = false;
                int logId = 0;
                string errorInfo = null;
                switch (act)
                {
                    case "save":
                        { result = Save(out logId, out errorInfo); }
                        break;
                }

                if (result)
                {
                    // The success reply is "ok|" plus the log ID from the update, e.g. "ok|57";
                    // validation failures from Save instead start with "01|".
                    Response.Write("ok|" + logId.ToString());
                    Response.End();
                }
                else
                {
                    // Only an unrecognised act gets this message; a failed save keeps the error
                    // text Save produced.
                    if (act != "save")//未知的请求
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }
            }
            else
            {
                // Binding only on the first load keeps postbacks from rebuilding the list.
                if (!Page.IsPostBack)
                {
                    // Levels are listed in ascending Level_Value order; each item shows Level_Name
                    // and carries Level_Code as its value.
                    DataTable dt = MemberLevelDict.GetDataList("", "Level_Value ASC");
                    ddlMemberLevel.DataSource = dt;
                    ddlMemberLevel.DataTextField = "Level_Name";
                    ddlMemberLevel.DataValueField = "Level_Code";
                    ddlMemberLevel.DataBind();
                }
            }
        }

        private Core.Business.Member businessObj = new Core.Business.Member();
        /// <summary>
        /// Returns true only when all four checks pass and the update reports success; logID stays
        /// 0 on any failure.
        /// </summary>
        private bool Save(out int logID, out string errorInfo)
        {
            logID = 0;
            errorInfo = string.Empty;            

            string memberID = "";
            string memberLevel_New = "";
            string memberLevel_Old = "";

            try
            {
                #region 数据赋值及校验

                memberLevel_New = Request.Form["ddlMemberLevel"];
                memberID = Request.Form["hfMemberID"];
                memberLevel_Old = Request.Form["hfLevelCode"];


                if (string.IsNullOrEmpty(memberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(memberLevel_Old))
                {
                    errorInfo = "01|老会员级别不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(memberLevel_New))
                {
                    errorInfo = "01|新会员级别不能为空!";
                    return false;
                }

                // Equals is an ordinal, case-sensitive comparison, so "VIP" and "vip" count as
                // different levels and pass this check.
                if (memberLevel_New.Equals(memberLevel_Old))
                {
                    errorInfo = "01|新级别与老级别不能相同!";
                    return false;
                }



                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string error = null;

                //执行更新
                bool result = businessObj.UpdateMemberLevel(
                    memberID, memberLevel_Old, memberLevel_New,
                    this.EmployeeID, this.EmployeeName, DateTime.Now,
                    this.ShopCode, this.ShopName, out logID, out error);

                if (result)
                {
                    return true;
                }
                else
                {
                    // The business layer's message is passed through unchanged.
                    errorInfo = error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更改时发生异常：" + ex.Message;
                return false;
            }
        }

    }
}
