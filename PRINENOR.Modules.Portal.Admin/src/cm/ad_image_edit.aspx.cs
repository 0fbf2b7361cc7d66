/*
 * Serves the admin form that adds or edits an image ad inside an ad zone. When an "act" query
 * value is present, the request is a command: add or update from posted form fields, or clear the
 * main or background image of an ad and redirect back. Otherwise the page needs a valid zoneID,
 * switches to edit mode when adID is given, fills the open-type dropdown and default dates, and in
 * edit mode loads the stored ad into the fields. The hidden fields hfZoneID and hfKey carry the
 * zone and ad ids from the rendered form into the later add and update posts. Add and Update parse
 * and validate the fields the same way, and they differ only in where the entity comes from and in
 * the values set when it is created.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;
using System.Collections.Generic;
using PRINENOR.Modules.Portal.Core.Enums.Ad;
using System.Globalization;
using PRINENOR.Modules.Portal.Core.Enums.Ad.Converter;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public class ad_image_edit : BasePage_Edit
    {
        /// <summary>
        /// Replaced by the edit-mode load, by Add and by Update; it holds the ad currently being
        /// shown or saved.
        /// </summary>
        public AdInfo adInfo = new AdInfo();
        private Ad ad = new Ad();
        /// <summary>
        /// Filled from the zone lookup on first render and again in Add.
        /// </summary>
        public AdZoneInfo zoneInfo = new AdZoneInfo();
        private AdZone adZone = new AdZone();
        /// <summary>
        /// 0 means add and 1 means edit; it is decided from adID in Page_Load.
        /// </summary>
        public int editMode = 0;    // 标记是添加还是修改
        /// <summary>
        /// Both ids come from the query string; the code treats -1 as absent or invalid.
        /// </summary>
        int zoneID = 0;
        int adID = 0;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected PRINENOR.Controls.TextBox txtAdName;
        protected PRINENOR.Controls.TextBox txtAdImage;
        protected PRINENOR.Controls.TextBox txtAdBgImage;
        protected PRINENOR.Controls.TextBox txtAdBgColor;
        protected PRINENOR.Controls.TextBox txtAdLink;
        protected System.Web.UI.WebControls.DropDownList ddlOpenType;
        protected PRINENOR.Controls.TextBox txtAdWidth;
        protected PRINENOR.Controls.TextBox txtAdHeight;
        protected PRINENOR.Controls.TextBox txtAdBeginTime;
        protected PRINENOR.Controls.TextBox txtAdEndTime;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected System.Web.UI.WebControls.HiddenField hfZoneID;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))//act不为空
            {
                bool result = false;
                string msg = null;

                // Unlike the category list page, act is not lower-cased here, so the cases match
                // only exact spelling.
                switch (act)
                {
                    case "add":
                        result = Add(out msg);
                        break;
                    case "update":
                        result = Update(out msg);
                        break;
                    // The two delete branches set neither result nor msg. Their methods write to
                    // the response, end it or redirect on their own.
                    case "deleteImage"://删除正常显示图片
                        DeleteImage();
                        break;
                    case "deleteBgImage"://删除背景图片
                        DeleteBgImage();
                        break;
                    default:
                        msg = "未知的参数值：act=" + act;
                        break;
                }

                

                if (result)
                {
                    ResponseOk();
                    return;
                }

                ResponseError(msg);
                return;
            }

            // Plain rendering requires zoneID, and a value of -1 ends the request with an error
            // message.
            zoneID = context.GetIntFromQueryString("zoneID");
            if (zoneID == -1)
            {
                Response.Write("参数[zoneID]的值无效！");
                Response.End();
            }

            adID = context.GetIntFromQueryString("adID");
            // Any adID other than -1 switches the page into edit mode (editMode = 1).
            if (adID != -1)
            {
                editMode = 1;
            }

            if (!this.Page.IsPostBack)
            {
                LoadOpenTypeItems();

                zoneInfo = adZone.GetEntity(zoneID);
                // A zone with Zone_ID 0 is treated as not found, the same as null.
                if (zoneInfo == null || zoneInfo.Zone_ID == 0)
                {
                    Response.Write("参数ZoneID为" + zoneID.ToString() + "的广告不存在！");
                    Response.End();
                }

                // Defaults for a new ad are today through 9999-12-31. Edit mode overwrites them
                // below.
                txtAdBeginTime.Text = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                txtAdEndTime.Text = "9999-12-31";

                // Add reads the zone from this posted field, not from the query string.
                hfZoneID.Value = zoneID.ToString();

                if (editMode == 1)
                {
                    adInfo = ad.GetEntity(adID);
                    // Existence is judged by a non-zero Zone_ID on the loaded ad.
                    if (adInfo == null || adInfo.Zone_ID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // Add and Update store the name HTML-encoded, so it is decoded here for
                    // editing.
                    txtAdName.Text = StringHelper.HtmlDecode(adInfo.Ad_Name);
                    txtAdImage.Text = adInfo.Ad_FilePath;
                    txtAdBgImage.Text = adInfo.Ad_BgImage;
                    txtAdBgColor.Text = adInfo.Ad_BgColor;
                    txtAdLink.Text = adInfo.Ad_Link;
                    txtAdWidth.Text = adInfo.Ad_Width;
                    txtAdHeight.Text = adInfo.Ad_Height;
                    txtAdBeginTime.Text = adInfo.Ad_BeginTime.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    txtAdEndTime.Text = adInfo.Ad_EndTime.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    // Assigning a SelectedValue that is not in the list throws. The error is
                    // swallowed, leaving the dropdown without the stored choice.
                    try
                    {
                        ddlOpenType.ClearSelection();
                        ddlOpenType.SelectedValue = adInfo.Ad_Target.ToString();
                    }
                    catch { }
                    // Posted back as hfKey, which Update uses to reload the stored ad.
                    hfKey.Value = adInfo.Ad_ID.ToString();

                    lblFormTitle.Text = "编辑广告";
                }
            }
        }
        private void LoadAdZones()
        {
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo">[out]错误信息</param>
        /// <returns>是否添加成功</returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // A fresh entity, so values from an earlier load do not carry into the new record.
            adInfo = new AdInfo();
            try
            {
                // A missing or non-numeric hfZoneID throws, and the add fails with the parse
                // message.
                zoneID = int.Parse(Request.Form["hfZoneID"]);
            }
            catch (Exception ex)
            {
                errorInfo = "获取zoneID失败：" + ex.Message;
                return false;
            }

            try
            {
                adInfo.Ad_Name = StringHelper.HtmlEncode(Request.Form["txtAdName"]);
                adInfo.Ad_FilePath = Request.Form["txtAdImage"];
                adInfo.Ad_BgImage = Request.Form["txtAdBgImage"];
                adInfo.Ad_BgColor = Request.Form["txtAdBgColor"];
                adInfo.Ad_Link = Request.Form["txtAdLink"];
                adInfo.Ad_Target = Request.Form["ddlOpenType"];
                adInfo.Ad_Width = Request.Form["txtAdWidth"];
                adInfo.Ad_Height = Request.Form["txtAdHeight"];
                adInfo.Ad_Target = Request.Form["ddlOpenType"];
                try
                {
                    // Validation failures return messages prefixed "01|", while caught exceptions
                    // return plain text.
                    adInfo.Ad_BeginTime = DateTime.Parse(Request.Form["txtAdBeginTime"]);
                }
                catch
                {
                    errorInfo = "01|[生效时间]格式无效！";
                    return false;
                }

                try
                {
                    adInfo.Ad_EndTime = DateTime.Parse(Request.Form["txtAdEndTime"]);
                }
                catch
                {
                    errorInfo = "01|[过期时间]格式无效！";
                    return false;
                }

                // The zone is looked up again at post time, so a zone deleted after the form was
                // rendered is rejected.
                zoneInfo = adZone.GetEntity(zoneID);
                if (zoneInfo == null || zoneInfo.Zone_ID == 0)
                {
                    errorInfo = "01|所属广告位不存在或已删除！";
                    return false;
                }
                adInfo.Zone_ID = zoneInfo.Zone_ID;
                adInfo.Ad_Type = "1";

                // Only the first failing check is reported: the name is checked before the image
                // path.
                if (string.IsNullOrEmpty(adInfo.Ad_Name))
                {
                    errorInfo = "01|[广告名称]该项不能为空！";
                    return false;
                }
                else if (string.IsNullOrEmpty(adInfo.Ad_FilePath))
                {
                    errorInfo = "01|[广告图片]该项不能为空！";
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
                // Creation-only values are set here. Update never touches Add_Time, Ad_MaxHits or
                // Ad_State, so they keep their stored values.
                adInfo.Add_Time = DateTime.Now;
                adInfo.Ad_MaxHits = Int32.MaxValue;
                adInfo.Ad_State = "2";
                string msg = null;
                if (ad.Add(adInfo, ref msg))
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
        /// 更新数据
        /// </summary>
        /// <param name="errorInfo">[out]错误消息</param>
        /// <returns>是否更新成功</returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            string keyValue = Request.Form["hfKey"];
            try
            {
                // Update starts from the stored entity, so fields not on the form, such as
                // Zone_ID, stay as they were.
                adInfo = ad.GetEntity(int.Parse(keyValue));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            try
            {
                adInfo.Ad_Name = StringHelper.HtmlEncode(Request.Form["txtAdName"]);
                adInfo.Ad_FilePath = Request.Form["txtAdImage"];
                adInfo.Ad_BgImage = Request.Form["txtAdBgImage"];
                adInfo.Ad_BgColor = Request.Form["txtAdBgColor"];
                adInfo.Ad_Link = Request.Form["txtAdLink"];
                adInfo.Ad_Width = Request.Form["txtAdWidth"];
                adInfo.Ad_Height = Request.Form["txtAdHeight"];
                adInfo.Ad_Target = Request.Form["ddlOpenType"];
                try
                {
                    adInfo.Ad_BeginTime = DateTime.Parse(Request.Form["txtAdBeginTime"]);
                }
                catch
                {
                    errorInfo = "01|[生效时间]格式无效！";
                    return false;
                }

                try
                {
                    adInfo.Ad_EndTime = DateTime.Parse(Request.Form["txtAdEndTime"]);
                }
                catch
                {
                    errorInfo = "01|[过期时间]格式无效！";
                    return false;
                }

                // Ad_Type is set to "1" on every save, as in Add.
                adInfo.Ad_Type = "1";

                if (string.IsNullOrEmpty(adInfo.Ad_Name))
                {
                    errorInfo = "01|[广告名称]该项不能为空!";
                    return false;
                }
                else if (string.IsNullOrEmpty(adInfo.Ad_FilePath))
                {
                    errorInfo = "01|[广告图片]该项不能为空!";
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
                string msg = null;
                if (ad.Update(adInfo, ref msg))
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

        /// <summary>
        /// Clears the main image of the ad whose id is in the query value keyID, then redirects
        /// back to this page in edit mode.
        /// </summary>
        private void DeleteImage()
        {
            int keyID = 0;
            try
            {
                keyID = int.Parse(Request.QueryString["keyID"]);
            }
            catch (Exception)
            {
                // Response.End stops the request here, so an unparsed keyID never reaches the
                // lookup.
                Response.Write("参数[adID]的值无效！");
                Response.End();
            }

            try
            {
                AdInfo tarAd = ad.GetEntity(keyID);
                if (tarAd == null || tarAd.Zone_ID == 0)
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                string msg = null;
                // The image path in the record is blanked only after ClearResources reports
                // success; on failure its message is written instead.
                if (ad.ClearResources(keyID, ref msg))
                {
                    ad.UpdateImage(keyID.ToString(), string.Empty);
                    // The redirect carries adID and zoneID so the reloaded form opens in edit mode
                    // for the same ad and zone.
                    Response.Redirect(Request.CurrentExecutionFilePath + "?adID=" + keyID + "&zoneID=" + tarAd.Zone_ID, true);
                }
                else
                {
                    Response.Write(msg);
                    Response.End();
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Response.Write("删除失败：" + ex.Message);
                Response.End();
            }
        }

        /// <summary>
        /// Works the same way as DeleteImage, but clears the background image through
        /// ClearBgImageResources and UpdateBgImage.
        /// </summary>
        private void DeleteBgImage()
        {
            int keyID = 0;
            try
            {
                keyID = int.Parse(Request.QueryString["keyID"]);
            }
            catch (Exception)
            {
                Response.Write("参数[adID]的值无效！");
                Response.End();
            }

            try
            {
                AdInfo tarAd = ad.GetEntity(keyID);
                if (tarAd == null || tarAd.Zone_ID == 0)
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                string msg = null;
                if (ad.ClearBgImageResources(keyID, ref msg))
                {
                    ad.UpdateBgImage(keyID.ToString(), string.Empty);
                    Response.Redirect(Request.CurrentExecutionFilePath + "?adID=" + keyID + "&zoneID=" + tarAd.Zone_ID, true);
                }
                else
                {
                    Response.Write(msg);
                    Response.End();
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Response.Write("删除失败：" + ex.Message);
                Response.End();
            }
        }

        // 打开方式
        public void LoadOpenTypeItems()
        {
            // Each item shows the converter's text for a type id and uses the id as its value.
            // Edit mode matches that value against Ad_Target, and Add and Update post it back.
            List<string> typeIDs = PRINENOR.Modules.Portal.Core.Enums.Ad.OpenType.GetList();
            ListItem newItem;
            foreach (string typeID in typeIDs)
            {
                newItem = new ListItem(OpenTypeConverter.Convert_Value_ToText(typeID), typeID);
                ddlOpenType.Items.Add(newItem);
            }
        }
    }
}
