/*
 * An add and edit form for announcements. A request carrying act is an AJAX save: add builds a new
 * record from the posted form values, and update reloads the record named by the hidden key and
 * overwrites its editable fields. The outcome of either is sent back through ResponseOk or
 * ResponseError. Without act, the page renders the form, switching to edit mode when RID is
 * present and filling the controls from the stored record. Both save paths store the title
 * HTML-encoded, and the form shows it decoded.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs;

using static PRINENOR.Modules.Membershop.Core.Enums.Announcement;
using static PRINENOR.Modules.Membershop.Core.Enums.AnnouncementConverter;
namespace PRINENOR.Modules.Membershop.corporateaffairs
{
    /// <summary>
    /// announcement_edit 的摘要说明
    /// </summary>
    public partial class announcement_edit : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        #region 自定义变量
        /// <summary>
        /// A single data access object shared by GetEntity, Add and Update.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs.Announcement announcement = new PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs.Announcement();
        public AnnouncementInfo announcementInfo = new AnnouncementInfo();
        /// <summary>
        /// 1 means edit mode; it stays 0 for a new announcement.
        /// </summary>
        public int editMode;
        /// <summary>
        /// Set from the query string only on the display path; the AJAX save paths read the key
        /// from the posted hfKey instead.
        /// </summary>
        private int RID;
        #endregion

        #region 页面加载事件
        /// <summary>
        /// 页面加载事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            //一、处理AJAX请求
            if (!string.IsNullOrEmpty(act))
            {
                // act is lower-cased first, so "Add" and "ADD" both select add.
                act = act.ToLower();
                bool isOk = false;
                string errorInfo = null;
                switch (act)
                {
                    //新增记录
                    case "add":
                        isOk = Add(out errorInfo);
                        break;
                    //编辑记录
                    case "update":
                        isOk = Update(out errorInfo);
                        break;
                    default:
                        break;
                }
                // Any act other than add or update leaves isOk false and falls through to
                // ResponseError.
                if (isOk)
                {
                    ResponseOk();
                }
                if (string.IsNullOrEmpty(act))
                {
                    errorInfo = "未知的参数值：act=" + act;
                }
                ResponseError(errorInfo);
            }
            //二、显示页面
            else
            {
                //1、判断是编辑还是新增
                RID = context.GetIntFromQueryString("RID");
                // Any RID other than -1 switches the form to edit mode.
                if (RID != -1)
                {
                    editMode = 1;
                }
                //2、编辑：绑定编辑记录
                if (!Page.IsPostBack)
                {
                    if (editMode == 1)
                    {
                        announcementInfo = announcement.GetEntity(RID);
                        // An entity that comes back with RID 0 is treated the same as a missing
                        // record.
                        if (announcementInfo == null || announcementInfo.RID == 0)
                        {
                            Response.Write("该记录不存在或已经删除!");
                            Response.End();
                        }

                        // The title is stored HTML-encoded, so it is decoded before filling the
                        // text box.
                        this.txtTitle.Text = PRINENOR.Utils.StringHelper.HtmlDecode(announcementInfo.Title);
                        if (announcementInfo.Is_Highlight == ((int)IsHighlight.Yes).ToString("d"))
                        {
                            this.ckbHighlight.Checked = true;
                        }
                        else
                        {
                            this.ckbHighlight.Checked = false;
                        }
                        if (announcementInfo.Is_SetTop == ((int)IsSetTop.Yes).ToString("d"))
                        {
                            this.ckbSetTop.Checked = true;
                        }
                        else
                        {
                            this.ckbSetTop.Checked = false;
                        }
                        // The release row is hidden when editing, and Update never changes the
                        // status.
                        trRelease.Visible = false;
                        // The radio list is preselected only for draft or released; any other
                        // stored status leaves it at its default.
                        if (announcementInfo.Status == ((int)Status.Draft).ToString("d") || announcementInfo.Status == ((int)Status.Released).ToString("d"))
                        {
                            rblStatus.SelectedValue = announcementInfo.Status;
                        }
                        // hfKey carries the record ID into the later update post.
                        hfKey.Value = announcementInfo.RID.ToString();
                        lblFormTitle.Text = "编辑公告";
                    }
                }
            }
        }
        #endregion

        #region 添加记录

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            announcementInfo = new AnnouncementInfo();
            //一、收集数据
            try
            {
                // Fields are read from Request.Form by control name, because the save arrives as
                // an AJAX post rather than a server-control postback.
                announcementInfo.Title = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtTitle"]);
                announcementInfo.Content =Request.Form["txtContent"];
                // A checked checkbox posts "on" by default, and an unchecked one is not posted at
                // all, so a missing field means No.
                if (Request.Form["ckbHighlight"] != null && Request.Form["ckbHighlight"].ToLower() == "on")
                {
                    announcementInfo.Is_Highlight = ((int)IsHighlight.Yes).ToString("d");
                }
                else
                {
                    announcementInfo.Is_Highlight = ((int)IsHighlight.No).ToString("d");
                }
                if (Request.Form["ckbSetTop"] != null && Request.Form["ckbSetTop"].ToLower() == "on")
                {
                    announcementInfo.Is_SetTop = ((int)IsSetTop.Yes).ToString("d");
                }
                else
                {
                    announcementInfo.Is_SetTop = ((int)IsSetTop.No).ToString("d");
                }
                announcementInfo.Status =Request.Form["rblStatus"];

                // Validation messages carry a "01|" prefix, unlike the exception messages produced
                // further down.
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

            //二、执行插入
            try
            {
                announcementInfo.Create_Date = DateTime.Now;
                announcementInfo.Create_Operator_Code = this.EmployeeID;
                announcementInfo.Create_Operator_Name = this.EmployeeName;
                // Only a released announcement records its releaser and release time. A draft gets
                // blank operator fields and DateHelper.NULL_DATE.
                if (announcementInfo.Status == ((int)Status.Released).ToString("d"))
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
                // The record is tied to the current shop, and Update later refuses any record
                // whose release shop differs.
                announcementInfo.Release_Shop_Code = this.ShopCode;
                announcementInfo.Release_Shop_Name = this.ShopName;
                announcementInfo.Row_State = ((int)RowState.Normal).ToString("d");
                // Every record added here gets the Neibutongzhi type.
                announcementInfo.Announcement_Type = ((int)AnnoucementType.Neibutongzhi).ToString("d");
                string errorMsg = null;
                bool isSuccess = announcement.Add(announcementInfo, out errorMsg);
                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 编辑记录
        /// <summary>
        /// 更新记录
        /// </summary>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // int.Parse throws on a missing or non-numeric key; that case is reported as a failure
            // to load the source data.
            string key = Request.Form["hfKey"];
            string beforeStatus = "";
            try
            {
                announcementInfo = announcement.GetEntity(int.Parse(key));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // A record belonging to another shop is reported as not existing, so one shop cannot
            // edit another shop's announcement.
            if (announcementInfo == null || announcementInfo.Release_Shop_Code != this.ShopCode)
            {
                errorInfo = "该记录不存在或已经删除!";
                return false;
            }
            // The status is captured before the edits are applied, and Update never changes it, so
            // this is the stored status.
            beforeStatus = announcementInfo.Status;
            try
            {
                announcementInfo.Title = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtTitle"]);
                announcementInfo.Content = Request.Form["txtContent"];
                if (Request.Form["ckbHighlight"] != null && Request.Form["ckbHighlight"].ToLower() == "on")
                {
                    announcementInfo.Is_Highlight = ((int)IsHighlight.Yes).ToString("d");
                }
                else
                {
                    announcementInfo.Is_Highlight = ((int)IsHighlight.No).ToString("d");
                }
                if (Request.Form["ckbSetTop"] != null && Request.Form["ckbSetTop"].ToLower() == "on")
                {
                    announcementInfo.Is_SetTop = ((int)IsSetTop.Yes).ToString("d");
                }
                else
                {
                    announcementInfo.Is_SetTop = ((int)IsSetTop.No).ToString("d");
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
                // Only editing an already released announcement writes an edit log with the
                // editor's name, employee ID and time.
                if (beforeStatus == ((int)Status.Released).ToString("d"))
                {
                    announcementInfo.Last_Edit_Log = this.EmployeeName + "(员工编号：" + this.EmployeeID + ") 于 " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm") + " 编辑了该公告。";
                }
                string errorMsg = null;
                bool isSuccess = announcement.Update(announcementInfo, out errorMsg);
                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
