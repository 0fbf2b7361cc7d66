/*
 * Serves both the announcement edit form and the save requests sent from it. When the "act" query
 * parameter is present, Add or Update reads the posted fields, validates them, fills an
 * AnnouncementInfo and writes it through the Announcement business object. The page then replies
 * with ResponseOk or ResponseError and stops. Without "act", a RID in the query string puts the
 * page into edit mode, and the first load fills the controls from the stored record; with no RID
 * the form is left blank for adding. Update finds the record again through hfKey, which the edit
 * load fills.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using static PRINENOR.FX.Core.SystemInfo;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.corporateaffairs
{
    public partial class announcement_edit : WebBase.BasePage_Edit
    {
        /// <summary>
        /// Page_Load fills this in edit mode, and Add or Update replace it with the record being
        /// saved.
        /// </summary>
        public Core.Model.CorporateAffairs.AnnouncementInfo announcementInfo = new Core.Model.CorporateAffairs.AnnouncementInfo();
        Core.Business.CorporateAffairs.Announcement announcement = new Core.Business.CorporateAffairs.Announcement();
        /// <summary>
        /// Set to 1 when a RID other than -1 came in the query string; otherwise it stays 0.
        /// </summary>
        public int editMode;
        private int RID;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Lower-casing act lets "Add" and "ADD" reach the same case.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool ret = false;
                string msg = null;
                switch (act)
                {
                    case "add":
                        ret = Add(out msg);
                        break;
                    case "update":
                        ret = Update(out msg);
                        break;
                }
                if (ret)//操作成功
                    base.ResponseOk();
                else
                {//操作失败
                    // For an unknown act the switch leaves msg null, so this message names the bad
                    // value. A known act that failed keeps the message from Add or Update.
                    if (act != "add" && act != "update")
                        msg = "未知的参数值：act=" + act;
                    base.ResponseError(msg);
                }
                // Returning here skips the form-loading code below, so a save request never
                // touches the controls.
                return;
            }

            // -1 is treated as "no RID". Any other value, 0 included, selects edit mode.
            RID = context.GetIntFromQueryString("RID");
            if (RID != -1)
                this.editMode = 1;

            if (!Page.IsPostBack)
            {
                if (editMode == 1)
                {
                    announcementInfo = announcement.GetEntity(RID);
                    // A null record, or one with RID 0, counts as not found. Response.End stops
                    // the request so the controls are never filled from it.
                    if (announcementInfo == null || announcementInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    // Titles are stored HTML-encoded by Add and Update, so they are decoded here
                    // for editing.
                    txtTitle.Text = StringHelper.HtmlDecode(announcementInfo.Title);
                    // The flag is stored as text holding the enum's number, so the check compares
                    // strings. Any other stored value leaves the box unchecked.
                    if (announcementInfo.Is_Highlight == ((int)Core.Enums.Announcement.IsHighlight.Yes).ToString("d"))
                    {
                        ckbHighlight.Checked = true;
                    }
                    else
                    {
                        ckbHighlight.Checked = false;
                    }
                    if (announcementInfo.Is_SetTop == ((int)Core.Enums.Announcement.IsSetTop.Yes).ToString("d"))
                    {
                        ckbSetTop.Checked = true;
                    }
                    else
                    {
                        ckbSetTop.Checked = false;
                    }
                    //发布后的内容由修改状态保留原状态，只有原状态是草稿和发布状态才能去修改
                    trRelease.Visible = false;
                    // The status list is preselected only for Draft or Released. Any other stored
                    // status leaves the list's default selection in place.
                    if (announcementInfo.Status == ((int)Core.Enums.Announcement.Status.Draft).ToString("d")
                        || announcementInfo.Status == ((int)Core.Enums.Announcement.Status.Released).ToString("d"))
                    {
                        rblStatus.SelectedValue = announcementInfo.Status;
                    }
                    // The record id goes into hfKey so the later Update request can read it back
                    // from the posted form.
                    hfKey.Value = announcementInfo.RID.ToString();
                    this.lblFormTitle.Text = "编辑公告";
                }
            }//END Page.IsPostBack
        }

        /// <summary>
        /// 执行添加
        /// </summary>
        /// <param name="errorInfo">返回错误信息</param>
        /// <returns>成功返回True，否则为False</returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // Soft levels "1" and "2" are refused before any form data is read, using the limit
            // message from the base page.
            if (SoftInfo.SoftLevel == "1" || SoftInfo.SoftLevel == "2")//标准版和收费版不能编写公告
            {
                errorInfo = base.GetSoftFunctionLimitNoteMsg(SoftInfo.SoftLevelName);
                return false;
            }
            announcementInfo = new Core.Model.CorporateAffairs.AnnouncementInfo();
            try
            {
                // The title is HTML-encoded before storage, while the content is stored exactly as
                // posted.
                announcementInfo.Title = StringHelper.HtmlEncode(Request.Form["txtTitle"]);
                announcementInfo.Content = Request.Form["txtContent"];
                // Browsers don't post an unchecked checkbox at all, so a missing field or any
                // value other than "on" counts as not set.
                if (Request.Form["ckbHighlight"] != null && Request.Form["ckbHighlight"].ToLower() == "on")
                {
                    announcementInfo.Is_Highlight = ((int)Core.Enums.Announcement.IsHighlight.Yes).ToString("d");
                }
                else
                {
                    announcementInfo.Is_Highlight = ((int)Core.Enums.Announcement.IsHighlight.No).ToString("d");
                }
                if (Request.Form["ckbSetTop"] != null && Request.Form["ckbSetTop"].ToLower() == "on")
                {
                    announcementInfo.Is_SetTop = ((int)Core.Enums.Announcement.IsSetTop.Yes).ToString("d");
                }
                else
                {
                    announcementInfo.Is_SetTop = ((int)Core.Enums.Announcement.IsSetTop.No).ToString("d");
                }

                // Status is taken straight from the posted radio-list value.
                announcementInfo.Status = Request.Form["rblStatus"];

                // These checks run after encoding, so they test the stored form of the title.
                if (string.IsNullOrEmpty(announcementInfo.Title))
                {
                    errorInfo = "01|[公告标题]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(announcementInfo.Content))
                {
                    errorInfo = "01|[公告内容]该项不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            try
            {
                announcementInfo.Create_Date = DateTime.Now;
                announcementInfo.Create_Operator_Code = this.EmployeeID;
                announcementInfo.Create_Operator_Name = this.EmployeeName;
                // Only a Released status records the release operator and time. Any other status
                // clears them and uses DateHelper.NULL_DATE as the empty date.
                if (announcementInfo.Status == ((int)Core.Enums.Announcement.Status.Released).ToString("d"))
                {
                    announcementInfo.Release_Operator_Code = this.EmployeeID;
                    announcementInfo.Release_Operator_Name = this.EmployeeName;
                    announcementInfo.Release_Date = DateTime.Now;
                }
                else
                {
                    announcementInfo.Release_Operator_Code = "";
                    announcementInfo.Release_Operator_Name = "";
                    announcementInfo.Release_Date = DateHelper.NULL_DATE;
                }
                // The record belongs to the current shop. Update refuses records whose
                // Release_Shop_Code differs, and the list page filters on the same column.
                announcementInfo.Release_Shop_Code = this.ShopCode;
                announcementInfo.Release_Shop_Name = this.ShopName;

                // Row_State Normal is also what the list page filters on, so a new record appears
                // there.
                announcementInfo.Row_State = ((int)Core.Enums.Announcement.RowState.Normal).ToString("d");//页面未提供选取添加时的Row_State，故设为启用状态

                // Every announcement added here gets type Neibutongzhi, which is the same type the
                // list page selects.
                announcementInfo.Announcement_Type = ((int)Core.Enums.Announcement.AnnoucementType.Neibutongzhi).ToString("d");//只能添加总部的公告

                string msg = null;
                // A false return passes Add's message through unchanged as the error.
                bool ret = announcement.Add(announcementInfo, out msg);
                if (ret)
                {
                    return true;
                }
                else
                {
                    errorInfo = msg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行更新
        /// </summary>
        /// <param name="errorInfo">返回错误信息</param>
        /// <returns>成功返回True，否则为False</returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // hfKey comes from the posted form. A missing or non-numeric value makes int.Parse
            // throw, and that is reported as a failure to load the source record.
            string rid = Request.Form["hfKey"];
            string oldStatus = "";

            try
            {
                announcementInfo = announcement.GetEntity(int.Parse(rid));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // Refuses both missing records and records released by another shop, with the same
            // "not found" message.
            if (announcementInfo == null || announcementInfo.Release_Shop_Code != this.ShopCode)
            {
                errorInfo = "该记录不存在或已经删除!";
                return false;
            }
            // The stored status is captured before the form is applied. The posted rblStatus is
            // never read on update, so the status saved is the stored one.
            oldStatus = announcementInfo.Status;
            try
            {
                // The same encoding and checkbox rules as Add apply here.
                announcementInfo.Title = StringHelper.HtmlEncode(Request.Form["txtTitle"]);
                announcementInfo.Content = Request.Form["txtContent"];
                if (Request.Form["ckbHighlight"] != null && Request.Form["ckbHighlight"].ToLower() == "on")
                {
                    announcementInfo.Is_Highlight = ((int)Core.Enums.Announcement.IsHighlight.Yes).ToString("d");
                }
                else
                {
                    announcementInfo.Is_Highlight = ((int)Core.Enums.Announcement.IsHighlight.No).ToString("d");
                }
                if (Request.Form["ckbSetTop"] != null && Request.Form["ckbSetTop"].ToLower() == "on")
                {
                    announcementInfo.Is_SetTop = ((int)Core.Enums.Announcement.IsSetTop.Yes).ToString("d");
                }
                else
                {
                    announcementInfo.Is_SetTop = ((int)Core.Enums.Announcement.IsSetTop.No).ToString("d");
                }

                if (string.IsNullOrEmpty(announcementInfo.Title))
                {
                    errorInfo = "01|[公告标题]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(announcementInfo.Content))
                {
                    errorInfo = "01|[公告内容]该项不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // Only edits to an announcement that was already Released write Last_Edit_Log,
                // recording the editor's name, id and the current time as yyyy-MM-dd HH:mm.
                if (oldStatus == ((int)Core.Enums.Announcement.Status.Released).ToString("d"))
                {
                    announcementInfo.Last_Edit_Log = EmployeeName + "(员工编号：" + EmployeeID + ") 于 " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm") + " 编辑了该公告。";
                }
                string msg = null;
                bool ret = announcement.Update(announcementInfo, out msg);
                if (ret)
                {
                    return true;
                }
                else
                {
                    errorInfo = msg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
