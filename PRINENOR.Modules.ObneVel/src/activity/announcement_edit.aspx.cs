/*
 * Renders the announcement add/edit form and also serves the Ajax save for it. If the query string
 * carries act, Page_Load hands off to Add or Update, replies through ResponseOk or ResponseError,
 * and stops there. Otherwise a RID in the query string turns on edit mode, and the first request
 * fills the controls from the stored record. hfKey carries that RID back so Update can reload the
 * record. Flags, status, row state and type are all stored as the decimal string of their enum
 * value, made with ToString("d"), and every check compares against that form.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs;
using PRINENOR.Modules.ObneVel.Core.Model.CorporateAffairs;
using PRINENOR.Modules.ObneVel.Core.Enums;

using Announcement = PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs.Announcement;
namespace PRINENOR.Modules.ObneVel.activity
{
    public partial class announcement_edit : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {

        /// <summary>
        /// Holds the record being shown or saved. Page_Load replaces it with the loaded record in
        /// edit mode, Add with a new instance, and Update with the stored record.
        /// </summary>
        public AnnouncementInfo announcementInfo = new AnnouncementInfo();
        private Announcement announcement = new Announcement();
        /// <summary>
        /// 0 means a new announcement and 1 means editing an existing RID. It is set before the
        /// controls are filled, because the fill only runs in mode 1.
        /// </summary>
        public int editMode = 0;
        /// <summary>
        /// Read from the query string. The value -1 is treated as "no record", which keeps the page
        /// in add mode.
        /// </summary>
        private int RID;

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Ajax
            // A non-empty act marks an Ajax save request, not a page render. It is lowercased so
            // that "Add", "ADD" and "add" all match.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool result = false;
                string errorInfo = null;

                switch (act)
                {
                    case "add":
                        result = Add(out errorInfo);
                        break;
                    case "update":
                        result = Update(out errorInfo);
                        break;
                    // An unknown act leaves result false, so the message below goes out through
                    // ResponseError.
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (result)
                    ResponseOk();
                else
                {
                    ResponseError(errorInfo);
                }
                // Stops the page here so the form-filling code below never runs for an Ajax
                // request.
                return;
            }
            #endregion

            RID = context.GetIntFromQueryString("RID");

            if (RID != -1)
            {
                editMode = 1;
            }



            // Controls are only filled on the first request. On postback they keep the values the
            // user posted.
            if (IsPostBack == false)
            {
                if (editMode == 1)
                {
                    announcementInfo = announcement.GetEntity(RID);
                    // A record with RID 0 is treated the same as a null one, as missing or
                    // deleted.
                    if (announcementInfo == null || announcementInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        // Ends the response so the form is never filled from an empty record.
                        Response.End();
                    }
                    // Add stores the title HTML-encoded, so it is decoded here to show the text
                    // the user typed.
                    txtTitle.Text = StringHelper.HtmlDecode(announcementInfo.Title);

                    if (announcementInfo.Is_Highlight == PRINENOR.Modules.ObneVel.Core.Enums.Announcement.IsHighlight.Yes.ToString("d"))
                    {
                        ckbHighlight.Checked = true;
                    }
                    else
                    {
                        ckbHighlight.Checked = false;
                    }

                    if (announcementInfo.Is_SetTop == PRINENOR.Modules.ObneVel.Core.Enums.Announcement.IsSetTop.Yes.ToString("d"))
                    {
                        ckbSetTop.Checked = true;
                    }
                    else
                    {
                        ckbSetTop.Checked = false;
                    }


                    //已经发布的，不显示发布状态控件
                    trRelease.Visible = false;

                    // Only a Draft or Released status is copied into the radio list. Any other
                    // stored status leaves the list's default selection.
                    if (announcementInfo.Status == PRINENOR.Modules.ObneVel.Core.Enums.Announcement.Status.Draft.ToString("d") || announcementInfo.Status == PRINENOR.Modules.ObneVel.Core.Enums.Announcement.Status.Released.ToString("d"))
                    {
                        rblStatus.SelectedValue = announcementInfo.Status;//公告状态
                    }

                    // Update reads this hidden field from the posted form to know which record to
                    // reload.
                    hfKey.Value = announcementInfo.RID.ToString();
                    lblFormTitle.Text = "编辑公告";

                }
            }
        }
        #endregion

        #region Add
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo">操作失败原因</param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            #region 有效性验证
            // Adding is refused at the Free and Basic soft levels, before any form data is read.
            // The message comes from GetSoftFunctionLimitNoteMsg using the level's name.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == PRINENOR.BizComponents.CommonEntities.Enums.SoftLevel.Free || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == PRINENOR.BizComponents.CommonEntities.Enums.SoftLevel.Basic)
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }
            #endregion

            // A new instance, so no values from an earlier load carry into the insert.
            announcementInfo = new AnnouncementInfo();

            #region 属性赋值及校验

            try
            {
                #region 自动赋值

                // Values are read from Request.Form by control name, because this runs on an Ajax
                // post, not from control state. The title is HTML-encoded before storage; the
                // content is stored as posted.
                announcementInfo.Title = StringHelper.HtmlEncode(Request.Form["txtTitle"]);//标题             
                announcementInfo.Content = Request.Form["txtContent"];//内容

                // A checked checkbox posts "on" and an unchecked one posts nothing. A missing
                // field therefore means No.
                if (Request.Form["ckbHighlight"] != null && Request.Form["ckbHighlight"].ToLower() == "on")
                {
                    announcementInfo.Is_Highlight = PRINENOR.Modules.ObneVel.Core.Enums.Announcement.IsHighlight.Yes.ToString("d");
                }
                else
                {
                    announcementInfo.Is_Highlight = PRINENOR.Modules.ObneVel.Core.Enums.Announcement.IsHighlight.No.ToString("d");
                }

                if (Request.Form["ckbSetTop"] != null && Request.Form["ckbSetTop"].ToLower() == "on")
                {
                    announcementInfo.Is_SetTop = PRINENOR.Modules.ObneVel.Core.Enums.Announcement.IsSetTop.Yes.ToString("d");
                }
                else
                {
                    announcementInfo.Is_SetTop = PRINENOR.Modules.ObneVel.Core.Enums.Announcement.IsSetTop.No.ToString("d");
                }
                // The status is taken as posted. It decides below whether release data is filled
                // in.
                announcementInfo.Status = Request.Form["rblStatus"];//公告状态

                #endregion

                #region 格式及完整性校验

                // Checks run on the already-encoded title. The "01|" prefix on each message is
                // passed unchanged to ResponseError.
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

                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region 执行添加

            try
            {
                #region 完善及转移属性参数
                //当前时间
                announcementInfo.Create_Date = System.DateTime.Now;
                //操作人
                announcementInfo.Create_Operator_Code = EmployeeID;
                announcementInfo.Create_Operator_Name = EmployeeName;
                // Only a Released status records the releasing employee and the current time. Any
                // other status, for example Draft, gets empty operator fields and
                // DateHelper.NULL_DATE.
                if (announcementInfo.Status == PRINENOR.Modules.ObneVel.Core.Enums.Announcement.Status.Released.ToString("d"))
                {
                    //操作人
                    announcementInfo.Release_Operator_Code = EmployeeID;
                    announcementInfo.Release_Operator_Name = EmployeeName;
                    //发布时间
                    announcementInfo.Release_Date = System.DateTime.Now;
                }
                else
                {
                    //操作人
                    announcementInfo.Release_Operator_Code = "";
                    announcementInfo.Release_Operator_Name = "";
                    //发布时间
                    announcementInfo.Release_Date = DateHelper.NULL_DATE;
                }
                //店铺编码
                announcementInfo.Release_Shop_Code = ShopCode;
                // The record belongs to the current shop. Update later rejects any record whose
                // Release_Shop_Code differs from ShopCode, and the list page filters on it too.
                announcementInfo.Release_Shop_Name = ShopName;
                // The list page only shows rows whose Row_State is the Normal value.
                announcementInfo.Row_State = PRINENOR.Modules.ObneVel.Core.Enums.Announcement.RowState.Normal.ToString("d");
                
                                                              
                // The type is fixed for every announcement added here. The list page only shows
                // Announcement_Type '2', so a record appears there only when this member's decimal
                // form is "2".
                announcementInfo.Announcement_Type = PRINENOR.Modules.ObneVel.Core.Enums.Announcement.AnnoucementType.Huiyuantongzhi.ToString("d");
                
                #endregion

                string sqlError = null;
                // On failure, Add hands back its reason in sqlError, and that text becomes the
                // message sent to the client.
                bool result = announcement.Add(announcementInfo, out sqlError);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = sqlError;
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }

            #endregion

        }
        #endregion

        #region Update
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="errorInfo">操作失败原因</param>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {

            errorInfo = string.Empty;

            string key;

            //主键
            key = Request.Form["hfKey"];//主键
            //更新前公告状态
            string status_Source = "";

            #region 获取源数据

            try
            {
                // The key comes from hfKey. A missing or non-numeric key makes int.Parse throw,
                // which is reported as a load failure.
                announcementInfo = announcement.GetEntity(int.Parse(key));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // Also rejects a record owned by another shop, so only the creating shop can edit it.
            if (announcementInfo == null || announcementInfo.Release_Shop_Code != ShopCode)
            {
                errorInfo = "该记录不存在或已经删除!";
                return false;
            }

            // The status before editing is kept because it decides whether an edit log is written.
            // Update never changes the status itself.
            status_Source = announcementInfo.Status;

            #endregion

            #region 属性赋值及校验

            try
            {
                #region 自动赋值
                // Only title, content and the two flags are overwritten. Status, release data,
                // dates and row state keep their loaded values.
                announcementInfo.Title = StringHelper.HtmlEncode(Request.Form["txtTitle"]);//标题
                announcementInfo.Content = Request.Form["txtContent"];//内容

                if (Request.Form["ckbHighlight"] != null && Request.Form["ckbHighlight"].ToLower() == "on")
                {
                    announcementInfo.Is_Highlight = PRINENOR.Modules.ObneVel.Core.Enums.Announcement.IsHighlight.Yes.ToString("d");
                }
                else
                {
                    announcementInfo.Is_Highlight = PRINENOR.Modules.ObneVel.Core.Enums.Announcement.IsHighlight.No.ToString("d");
                }

                if (Request.Form["ckbSetTop"] != null && Request.Form["ckbSetTop"].ToLower() == "on")
                {
                    announcementInfo.Is_SetTop = PRINENOR.Modules.ObneVel.Core.Enums.Announcement.IsSetTop.Yes.ToString("d");
                }
                else
                {
                    announcementInfo.Is_SetTop = PRINENOR.Modules.ObneVel.Core.Enums.Announcement.IsSetTop.No.ToString("d");
                }

                #endregion

                #region 格式及完整性校验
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
                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region 执行更新

            try
            {
                // Only a record that was already Released gets Last_Edit_Log. The log holds the
                // employee name, the employee ID and the time as yyyy-MM-dd HH:mm, and each such
                // edit replaces the previous log text.
                if (status_Source == PRINENOR.Modules.ObneVel.Core.Enums.Announcement.Status.Released.ToString("d"))
                {
                    announcementInfo.Last_Edit_Log = EmployeeName + "(员工编号：" + EmployeeID + ") 于 " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm") + " 编辑了该公告。";
                }


                string sqlError = null;
                // Saves the whole loaded-and-modified entity. On failure, sqlError becomes the
                // reply text.
                bool result = announcement.Update(announcementInfo, out sqlError);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = sqlError;
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }

            #endregion
        }
        #endregion
    }
}
