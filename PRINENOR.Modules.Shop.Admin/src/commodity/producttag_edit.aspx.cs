/*
 * Serves an admin page for creating or renaming a product tag, and it works in two request modes.
 * When the query string carries act, Page_Load hands the request to Add or Update. These read the
 * posted form, HTML-encode the name, reject it when empty and call the ProductTag business object,
 * and the outcome is answered through ResponseOk or ResponseError without rendering the page.
 * Otherwise the page renders normally: a tagID switches it to edit mode, and on the first request
 * the stored name fills txtTagName while its ID goes into hfKey, which the later update post reads
 * back.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.Controls;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Commodity;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttag_edit : PRINENOR.Modules.Shop.WebBase.BasePage_Edit
    {
        /// <summary>
        /// 0 means adding a new tag and 1 means editing; it stays 0 unless the query string
        /// supplies a tagID.
        /// </summary>
        public int editMode;

        /// <summary>
        /// Holds the tag being shown or saved; Add replaces it with a fresh instance and Update
        /// with the stored entity.
        /// </summary>
        public ProductTagInfo tagInfo = new ProductTagInfo();

        private ProductTag tag = new ProductTag();
        private int tagID; //信息
    
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks a saving post, and such requests are answered here and return
            // before the edit-mode setup below runs.
            string strAct = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(strAct))
            {
                strAct = strAct.ToLower();
                bool success = false;
                string errorInfo = null;
                switch (strAct)
                {
                    case "add":
                        success = this.Add(out errorInfo);
                        break;
                    case "update":
                        success = this.Update(out errorInfo);
                        break;
                    default:
                        break;
                }

                if (success)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    // An unrecognised act leaves success false and errorInfo null, so the message
                    // is replaced with one naming the value received; for example act=Delete
                    // arrives here lowercased as delete.
                    if (strAct != "add" && strAct != "update") errorInfo = "未知的参数值：act=" + strAct;

                    ResponseError(errorInfo);
                    return;
                }

            }

            // The code treats -1 as no tagID given, which keeps editMode at 0.
            tagID = context.GetIntFromQueryString("tagID");
            if (tagID != -1)
                editMode = 1; //编辑修改

            if (!Page.IsPostBack)
            {
                if (editMode == 1)
                {
                    this.tagInfo = tag.GetEntity(tagID);
                    // A null result or a Tag_ID of 0 counts as a missing record, and the response
                    // ends with a message instead of the form.
                    if (this.tagInfo == null || tagInfo.Tag_ID == 0)
                    {
                        this.Response.Write("该记录不存在或已经删除!");
                        this.Response.End();
                    }

                    // The name is stored HTML-encoded, so it is decoded for display and encoded
                    // again on save.
                    this.txtTagName.Text = StringHelper.HtmlDecode(tagInfo.Tag_Name);

                    hfKey.Value = tagInfo.Tag_ID.ToString();
                }
            }
        }

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            tagInfo = new ProductTagInfo();

            //准备数据以便插入记录
            try
            {
                tagInfo.Tag_Name = StringHelper.HtmlEncode(this.Request.Form["txtTagName"]);
                // The empty check runs on the encoded value, and a failure here returns before the
                // database is touched.
                if (string.IsNullOrEmpty(tagInfo.Tag_Name))
                {
                    errorInfo = "01|标签名称不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //数据插入
            try
            {
                string dbErrMsg = null;
                // A false return carries its reason in dbErrMsg, which becomes the text sent
                // through ResponseError; exceptions are reported with their own message.
                bool success = tag.Add(tagInfo, ref dbErrMsg);
                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = dbErrMsg;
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

            // The ID comes from the posted hfKey because act requests return before the tagID
            // field is read from the query string.
            Int32 tagID = Int32.Parse(this.Request.Form["hfKey"]);
            string oldValue = null;

            //获取现有数据
            try
            {
                tagInfo = tag.GetEntity(tagID);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The stored name is kept before it is overwritten, so tag.Update receives both the
            // old and the new name.
            oldValue = tagInfo.Tag_Name;

            //准备数据以便更新记录
            try
            {
                tagInfo.Tag_Name = StringHelper.HtmlEncode(this.Request.Form["txtTagName"]);
                if (string.IsNullOrEmpty(tagInfo.Tag_Name))
                {
                    errorInfo = "01|标签名称不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //数据更新
            try
            {
                string dbErrMsg = null;
                bool success = tag.Update(tagInfo, oldValue, ref dbErrMsg);
                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = dbErrMsg;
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
