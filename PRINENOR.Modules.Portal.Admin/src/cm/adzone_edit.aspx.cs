/*
 * Adds or edits an ad zone and clears its image. Requests with an act query value are handled
 * first. add and update read the posted form fields directly and answer through ResponseOk or
 * ResponseError, while deleteImage ends the response itself. Without act, a valid zoneID sets
 * editMode, and on the first GET the category list is bound before the stored zone fills the form.
 * Name and description are HTML-encoded when saved and decoded when shown; the default ad fields
 * are kept as posted.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.Security;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;
using PRINENOR.Modules.Portal.WebBase;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class adzone_edit : BasePage_Edit
    {
        /// <summary>
        /// editMode is 1 when the query string carries a zoneID, which switches the page into edit
        /// mode. Otherwise it stays 0 and the form adds a new slot.
        /// </summary>
        public int editMode;
        /// <summary>
        /// Holds the zone being edited on the first GET, or the record built by Add or Update
        /// during an act request.
        /// </summary>
        public AdZoneInfo zoneInfo = new AdZoneInfo();
        private AdZone zone = new AdZone();
        private int zoneID;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Records whether the requested action succeeded.
                bool actSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        actSuccess = Add(out errorInfo);
                        break;
                    case "update":
                        actSuccess = Update(out errorInfo);
                        break;
                    // DeleteImage always finishes the response itself, by redirect or by
                    // Response.End, so actSuccess is not set for it.
                    case "deleteImage":
                        DeleteImage();
                        break;
                }
                if (actSuccess)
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
                return;
            }
            else
            {
                zoneID = context.GetIntFromQueryString("zoneID");
                if (zoneID != -1)
                {
                    editMode = 1;
                }
            }
            if (!Page.IsPostBack)
            {
                // Categories are bound before the zone is loaded so the stored Category_ID can be
                // selected in the list.
                LoadCategories();
                if (editMode == 1)
                {
                    zoneInfo = zone.GetEntity(zoneID);
                    // A missing or deleted zone comes back as null or with Zone_ID 0, and both end
                    // the request with a message.
                    if (zoneInfo == null || zoneInfo.Zone_ID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    // Setting SelectedValue to an ID not in the list throws. The empty catch then
                    // leaves the drop-down with no selection instead of failing the page.
                    try
                    {
                        this.ddlCategories.ClearSelection();
                        this.ddlCategories.SelectedValue = zoneInfo.Category_ID.ToString();
                    }
                    catch { }
                    // Add and Update store the name and description HTML-encoded, so they are
                    // decoded for editing. The default ad fields were saved raw and are shown as
                    // they are.
                    txtAdZoneName.Text = StringHelper.HtmlDecode(zoneInfo.Zone_Name);
                    txtAdZoneDesc.Text = StringHelper.HtmlDecode(zoneInfo.Zone_Desc);
                    txtDefaultAd.Text = zoneInfo.DefaultAd;
                    txtDefaultAdLink.Text = zoneInfo.DefaultAdLink;
                    // The key goes into a hidden field because an update request reads it back
                    // from Request.Form["hfKey"], not from the query string.
                    hfKey.Value = zoneInfo.Zone_ID.ToString();
                    lblFormTitle.Text = "编辑广告位";
                }
            }
        }
        private void LoadCategories()
        {
            AdZoneCategory _cate = new AdZoneCategory();
            DataTable dt = _cate.GetDataList("", "Category_ID ASC");

            ddlCategories.DataSource = dt;
            ddlCategories.DataTextField = "Category_Name";
            ddlCategories.DataValueField = "Category_ID";
            ddlCategories.DataBind();
        }

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            zoneInfo = new AdZoneInfo();
            try
            {
                // Values are read from Request.Form by control name. A missing or non-numeric
                // category makes int.Parse throw, which is reported as an assignment and
                // validation failure.
                zoneInfo.Category_ID = int.Parse(Request.Form["ddlCategories"]);
                zoneInfo.Zone_Name = StringHelper.HtmlEncode(Request.Form["txtAdZoneName"]);
                zoneInfo.Zone_Desc = StringHelper.HtmlEncode(Request.Form["txtAdZoneDesc"]);
                zoneInfo.DefaultAd = Request.Form["txtDefaultAd"];
                zoneInfo.DefaultAdLink = Request.Form["txtDefaultAdLink"];
                // A blank name stops the add here, before zone.Add is called.
                if (string.IsNullOrEmpty(zoneInfo.Zone_Name))
                {
                    errorInfo = "01|[广告位名称]该项不能为空!";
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
                string addError = null;
                // zone.Add reports an expected failure by returning false with addError; thrown
                // exceptions are caught separately below.
                bool added = zone.Add(zoneInfo, ref addError);
                if (added)
                {
                    return true;
                }
                else
                {
                    errorInfo = addError;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            String key = Request.Form["hfKey"];
            String oName = string.Empty;
            try
            {
                // The stored record is reloaded and then overwritten field by field, so properties
                // this form does not set keep the values read here. A missing or non-numeric hfKey
                // fails in int.Parse.
                zoneInfo = zone.GetEntity(int.Parse(key));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The previous name is captured before the form overwrites Zone_Name, because
            // zone.Update receives both the new record and this old name.
            oName = zoneInfo.Zone_Name;
            try
            {
                zoneInfo.Category_ID = int.Parse(Request.Form["ddlCategories"]);
                zoneInfo.Zone_Name = StringHelper.HtmlEncode(Request.Form["txtAdZoneName"]);
                zoneInfo.Zone_Desc = StringHelper.HtmlEncode(Request.Form["txtAdZoneDesc"]);
                zoneInfo.DefaultAd = Request.Form["txtDefaultAd"];
                zoneInfo.DefaultAdLink = Request.Form["txtDefaultAdLink"];
                if (string.IsNullOrEmpty(zoneInfo.Zone_Name))
                {
                    errorInfo = "01|[广告位名称]该项不能为空!";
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
                string updateError = null;
                bool updated = zone.Update(zoneInfo, oName, ref updateError);
                if (updated)
                {
                    return true;
                }
                else
                {
                    errorInfo = updateError;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }

        private void DeleteImage()
        {
            int id = 0;
            try
            {
                // keyID is the zone ID. A missing or non-numeric value ends the request with an
                // error message.
                id = int.Parse(Request.QueryString["keyID"]);
            }
            catch (Exception)
            {
                Response.Write("参数[zoneID]的值无效！");
                Response.End();
            }

            try
            {
                string errorInfo = null;
                // The zone's image field is emptied only after ClearResources succeeds. The page
                // then reloads itself in edit mode for that zone.
                if (zone.ClearResources(id, ref errorInfo))
                {
                    zone.UpdateImage(id.ToString(), string.Empty);
                    // Redirect with true ends the request by throwing ThreadAbortException. The
                    // dedicated catch below lets it pass, since that exception is rethrown
                    // automatically, so the general handler does not report it as a delete
                    // failure.
                    Response.Redirect(Request.CurrentExecutionFilePath + "?zoneID=" + id, true);
                }
                else
                {
                    Response.Write(errorInfo);
                    Response.End();
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Response.Write("删除失败：" + ex.Message);
                Response.End();
            }
        }

    }
}
