/*
 * Serves the announcement form page in two ways. When the act query value is present, the request
 * is treated as an add or update call: posted form fields are read, and the reply goes back
 * through ResponseOk or ResponseError. Otherwise the page renders the form, and with an RID in the
 * query string it loads that announcement into the controls. Add validates the input and stamps
 * the creator, release details, shop, row state and type before saving. Update reloads the stored
 * record, requires it to belong to the current shop, and overwrites only the title, content and
 * flag fields.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using Enums = PRINENOR.Modules.Membershop.Core.Enums;
using Models = PRINENOR.Modules.Membershop.Core.Models;
using Business = PRINENOR.Modules.Membershop.Core.Business;

namespace PRINENOR.Modules.Membershop.activity
{
    /// <summary>
    /// 公告/通知编辑页
    /// </summary>
    public partial class announcement_edit : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        /// <summary>
        /// 业务实体
        /// public for easy access in html!
        /// </summary>
        public Models.CorporateAffairs.AnnouncementInfo announcementInfo = new Models.CorporateAffairs.AnnouncementInfo();

        /// <summary>
        /// The code treats -1 as "no RID given", which means the page is adding a new announcement.
        /// </summary>
        private int RID;
        /// <summary>
        /// Business object that both the display path and the Add and Update actions use to load
        /// and save.
        /// </summary>
        private Business.CorporateAffairs.Announcement announcement = new Business.CorporateAffairs.Announcement();

        /// <summary>
        /// 1编辑，其它新增
        /// </summary>
        public int editMode;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            // Any non-empty act routes the request to the action handlers; the form-rendering code
            // below is then skipped.
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool isSucceed = false; string errorInfo = null;
                switch (act)
                {
                    case "add":
                        isSucceed = Add(out errorInfo);
                        break;
                    case "update":
                        isSucceed = Update(out errorInfo);
                        break;
                }
                if (isSucceed)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = string.Concat("未知的参数值：act=", act);
                    }
                    ResponseError(errorInfo);
                }
                // Returns so an action request never runs the form binding below.
                return;
            }

            RID = context.GetIntFromQueryString("RID");
            if (RID != -1)
            {
                // Otherwise editMode keeps its default of 0, which means add.
                editMode = 1;
            }
            // Binding happens only on first load, so values posted back are not overwritten.
            if (!Page.IsPostBack)
            {
                if (editMode == 1)
                {
                    //编辑
                    announcementInfo = announcement.GetEntity(RID);
                    // Both null and RID 0 count as missing; Response.End stops the page before any
                    // controls are bound.
                    if (announcementInfo == null || announcementInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    //数据绑定
                    this.txtTitle.Text = StringHelper.HtmlDecode(announcementInfo.Title);
                    // Flags are stored as the decimal string of the enum value; for example, an
                    // enum value of 1 compares as "1".
                    if (announcementInfo.Is_Highlight == ((int)Enums.Announcement.IsHighlight.Yes).ToString("d"))
                        this.ckbHighlight.Checked = true;
                    else
                        this.ckbHighlight.Checked = false;

                    if (announcementInfo.Is_SetTop == ((int)Enums.Announcement.IsSetTop.Yes).ToString("d"))
                        this.ckbSetTop.Checked = true;
                    else
                        this.ckbSetTop.Checked = false;

                    // The release row is hidden whenever an existing record is edited.
                    this.trRelease.Visible = false;
                    // Only Draft or Released values select an item; any other stored status leaves
                    // the list on its default.
                    if (announcementInfo.Status == ((int)Enums.Announcement.Status.Draft).ToString("d")
                        || announcementInfo.Status == ((int)Enums.Announcement.Status.Released).ToString("d"))
                        this.rblStatus.SelectedValue = announcementInfo.Status;

                    // The hidden field carries the RID back, because Update reads the key from
                    // Request.Form["hfKey"] and not from the query string.
                    this.hfKey.Value = announcementInfo.RID.ToString();
                    this.lblFormTitle.Text = "编辑公告";
                }
            }
        }

            #region Private Method

        /// <summary>
        /// 新增公告-动作方法
        /// </summary>
        /// <param name="errorInfo">出错信息</param>
        /// <returns>新增成功返回真，否则返回假</returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // Starts from a fresh entity so nothing loaded during display leaks into the new
            // record.
            announcementInfo = new Models.CorporateAffairs.AnnouncementInfo();

            #region 数据赋值及校验

            try
            {
                // The title is stored HTML-encoded; the display path decodes it with
                // StringHelper.HtmlDecode.
                announcementInfo.Title = StringHelper.HtmlEncode(Request.Form["txtTitle"]);
                announcementInfo.Content = Request.Form["txtContent"];

                // A checkbox that is not ticked is not posted, so a null value means No; a ticked
                // one without a value attribute posts "on".
                if ((Request.Form["ckbHighlight"] != null)
                    && Request.Form["ckbHighlight"].ToLower() == "on")
                    announcementInfo.Is_Highlight = ((int)Enums.Announcement.IsHighlight.Yes).ToString("d");
                else
                    announcementInfo.Is_Highlight = ((int)Enums.Announcement.IsHighlight.No).ToString("d");

                if ((Request.Form["ckbSetTop"] != null)
                    && Request.Form["ckbSetTop"].ToLower() == "on")
                    announcementInfo.Is_SetTop = ((int)Enums.Announcement.IsSetTop.Yes).ToString("d");
                else
                    announcementInfo.Is_SetTop = ((int)Enums.Announcement.IsSetTop.No).ToString("d");

                // Status is taken from the radio list as posted; it decides the release stamping
                // below.
                announcementInfo.Status = Request.Form["rblStatus"];

                // Validation runs after all fields are assigned, and a failure returns before
                // anything is saved.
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
                errorInfo = string.Concat("数据赋值及校验失败：", ex.Message);
                return false;
            }

            #endregion

            #region 添加

            try
            {
                announcementInfo.Create_Date = DateTime.Now;
                announcementInfo.Create_Operator_Code = EmployeeID;
                announcementInfo.Create_Operator_Name = EmployeeName;
                // A record saved directly as Released gets the current employee and time as its
                // release data; otherwise the release fields are cleared and the date set to
                // DateHelper.NULL_DATE.
                if (announcementInfo.Status == ((int)Enums.Announcement.Status.Released).ToString("d"))
                {
                    //直接发布了，那么需要计录发布时间、发布人
                    announcementInfo.Release_Operator_Code = EmployeeID;
                    announcementInfo.Release_Operator_Name = EmployeeName;
                    announcementInfo.Release_Date = DateTime.Now;
                }
                else
                {
                    announcementInfo.Release_Operator_Code = "";
                    announcementInfo.Release_Operator_Name = "";
                    announcementInfo.Release_Date = DateHelper.NULL_DATE;
                }
                // The creating shop is recorded here; Update later compares it with ShopCode, so
                // only this shop can edit the record.
                announcementInfo.Release_Shop_Code = ShopCode;
                announcementInfo.Release_Shop_Name = ShopName;
                announcementInfo.Row_State = ((int)Enums.Announcement.RowState.Normal).ToString("d");
                // Every announcement added through this page gets this one fixed type.
                announcementInfo.Announcement_Type = ((int)Enums.Announcement.AnnoucementType.Huiyuantongzhi).ToString("d");
                string error = null;
                // The business layer reports failure through the out error, which is passed up
                // unchanged.
                bool isSucceed = announcement.Add(announcementInfo, out error);
                if (isSucceed)
                {
                    return true;
                }
                else
                {
                    errorInfo = error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = string.Concat("执行添加时发生异常：", ex.Message);
                return false;
            }

            #endregion
        }

        /// <summary>
        /// 编辑公告-动作方法
        /// </summary>
        /// <param name="errorInfo">出错信息</param>
        /// <returns>编辑成功返回真，否则返回假</returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // The key comes from the posted hidden field, not from the query string.
            string RID = Request.Form["hfKey"];

            #region 获取源数据

            string lastStatus = "";
            try
            {
                // int.Parse throws on a missing or non-numeric key; the catch turns that into the
                // "获取源数据失败" message.
                announcementInfo = announcement.GetEntity(int.Parse(RID));
            }
            catch (Exception ex)
            {
                errorInfo = string.Concat("获取源数据失败：", ex.Message);
                return false;
            }
            // A record owned by another shop is reported as missing, so it cannot be edited from
            // here.
            if (announcementInfo == null || announcementInfo.Release_Shop_Code != ShopCode)
            {
                errorInfo = "该记录不存在或已经删除!";
                return false;
            }
            // Captured before any form values are applied; Update never reads rblStatus, so the
            // stored status stays unchanged.
            lastStatus = announcementInfo.Status;

            #endregion

            #region 数据赋值及校验

            try
            {
                // Same field mapping and checks as Add, except for status.
                announcementInfo.Title = StringHelper.HtmlEncode(Request.Form["txtTitle"]);
                announcementInfo.Content = Request.Form["txtContent"];

                if ((Request.Form["ckbHighlight"] != null)
                    && Request.Form["ckbHighlight"].ToLower() == "on")
                    announcementInfo.Is_Highlight = ((int)Enums.Announcement.IsHighlight.Yes).ToString("d");
                else
                    announcementInfo.Is_Highlight = ((int)Enums.Announcement.IsHighlight.No).ToString("d");

                if ((Request.Form["ckbSetTop"] != null)
                    && Request.Form["ckbSetTop"].ToLower() == "on")
                    announcementInfo.Is_SetTop = ((int)Enums.Announcement.IsSetTop.Yes).ToString("d");
                else
                    announcementInfo.Is_SetTop = ((int)Enums.Announcement.IsSetTop.No).ToString("d");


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
                errorInfo = string.Concat("数据赋值及校验失败：", ex.Message);
                return false;
            }

            #endregion

            #region 更新

            try
            {
                // The edit log is written only when the record was already Released; it holds the
                // employee name, the employee number and the time in yyyy-MM-dd HH:mm format.
                if (lastStatus == ((int)Enums.Announcement.Status.Released).ToString("d"))
                {
                    announcementInfo.Last_Edit_Log = string.Concat(EmployeeName, "(员工编号：", EmployeeID, ") 于 ", DateTime.Now.ToString("yyyy-MM-dd HH:mm"), " 编辑了该公告。");
                }

                string error = null;
                // Saves the whole reloaded entity, so fields not set from the form keep their
                // stored values.
                bool isSucceed = announcement.Update(announcementInfo, out error);
                if (isSucceed)
                {
                    return true;
                }
                else
                {
                    errorInfo = error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = string.Concat("执行更新时发生异常：", ex.Message);
                return false;
            }

            #endregion
        }

        #endregion
    }
}
