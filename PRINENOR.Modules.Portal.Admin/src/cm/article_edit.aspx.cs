/*
 * Serves the article editor page in one of two modes, chosen by the act query parameter. With act
 * present, the request is an Ajax call. For add and update, the posted form fields are copied into
 * an ArticleInfo, the title is checked, and the result is passed to the shared Article object;
 * Page_Load then answers with ResponseOk or ResponseError. For deleteImage and deleteAttachment,
 * one resource is cleared and the browser is redirected back to this page. Without act, the form
 * is rendered; an articleID query value other than -1 switches to update mode, and on first load
 * the controls are filled from the stored record.
 */
using System;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;
using PRINENOR.Utils;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class article_edit : BasePage_Edit
    {
        /// <summary>
        /// Holds the record being worked on: Page_Load fills it from storage when rendering, and
        /// Add or Update replace it with the record built from the post.
        /// </summary>
        public ArticleInfo articleInfo = new ArticleInfo();
        /// <summary>
        /// One business object is reused for every read and write this page makes.
        /// </summary>
        private Article article = new Article();
        /// <summary>
        /// Stays 0 on Ajax requests, because only the rendering branch sets it.
        /// </summary>
        public int editMode = 0; //0添加 1更新
        /// <summary>
        /// Set only in the rendering branch; the Ajax handlers read their IDs from the form or the
        /// query string instead.
        /// </summary>
        private int articleID;
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Whether act is present at all decides between the Ajax branch and the page-rendering
            // branch.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                //附带参数，Ajax操作
                bool ifSucc = false;
                string errorInfo = null;
                // An unrecognised act matches no case, so ifSucc stays false and errorInfo stays
                // null, and the fallback message below names the act value.
                switch (act)
                {
                    case "add":
                        ifSucc = Add(out errorInfo);
                        break;
                    case "update":
                        ifSucc = Update(out errorInfo);
                        break;
                    // The two delete actions never set ifSucc; they end the response themselves by
                    // redirect or Response.End, and if one returned normally the fallback error
                    // naming the act would be sent.
                    case "deleteImage":
                        DeleteImage();
                        break;
                    case "deleteAttachment":
                        DeleteAttachment();
                        break;
                }

                if (ifSucc)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    // Covers an unrecognised act, or a failed Add or Update that left no message.
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
            }
            else
            {
                // A value of -1 is treated as no article, which keeps the page in add mode.
                articleID = context.GetIntFromQueryString("articleID");
                if (articleID != -1)
                {
                    editMode = 1;
                }

                // Controls are filled only on the first render; on postback they keep the values
                // restored from view state.
                if (!this.Page.IsPostBack)
                {
                    ArticleCategory articleCategory = new ArticleCategory();
                    // The category list is filled before the stored category is selected further
                    // down, because a selection needs its item to exist.
                    articleCategory.GetDropdownList(ddlCategories, "", "");

                    // Site-wide SEO defaults are set first so that add mode shows them; in update
                    // mode the stored SEO values overwrite them below.
                    txtSEOKeywords.Text = this.PortalConfig.BizConfigInfo.Portal_SEO_Keywords;
                    txtSEODescription.Text = this.PortalConfig.BizConfigInfo.Portal_SEO_Description;

                    if (editMode == 1)
                    {
                        //当前为更新状态(绑定数据)
                        articleInfo = article.GetEntity(articleID);

                        // A missing record comes back null or with Article_ID 0, and Response.End
                        // stops the request before any binding runs on it.
                        if (articleInfo == null || articleInfo.Article_ID == 0)
                        {
                            Response.Write("该记录不存在或已经删除!");
                            Response.End();
                        }

                        // Setting SelectedValue throws when the stored category is not in the
                        // list; the empty catch then leaves the cleared selection instead of
                        // failing the page.
                        try
                        {
                            ddlCategories.ClearSelection();
                            ddlCategories.SelectedValue = articleInfo.Category_ID.ToString();
                        }
                        catch { }

                        

                        txtTitle.Text = articleInfo.Title;
                        txtTitleLinkURL.Text = articleInfo.Title_LinkURL;
                        txtArticleImage.Text = articleInfo.Article_Image;
                        
                        // Flags are stored as strings, and only "1" checks a box; any other value,
                        // including null or the "2" that Add and Update store for an unchecked
                        // ShowInView, leaves it unchecked.
                        if (articleInfo.Article_Image_Is_ShowInView == "1")
                        {
                            ckbShowInView.Checked = true;
                        }
                        else
                        {
                            ckbShowInView.Checked = false;
                        }
                        if (articleInfo.Is_Highlight == "1")
                        {
                            ckbIsHighlight.Checked = true;
                        }
                        else
                        {
                            ckbIsHighlight.Checked = false;
                        }
                        if (articleInfo.Is_SetTop == "1")
                        {
                            ckbIsSetTop.Checked = true;
                        }
                        else
                        {
                            ckbIsSetTop.Checked = false;
                        }

                        if (articleInfo.Is_Headline == "1")
                        {
                            ckbIsHeadline.Checked = true;
                        }
                        else
                        {
                            ckbIsHeadline.Checked = false;
                        }

                        // Add and Update HTML-encode these free-text fields before saving, so they
                        // are decoded here to show the original text; the title, link URL and
                        // image path are stored as posted and shown unchanged.
                        txtSummary.Text = StringHelper.HtmlDecode(articleInfo.Summary);
                        txtArticleAuthor.Text = StringHelper.HtmlDecode(articleInfo.Article_Author);
                        txtArticleFrom.Text = StringHelper.HtmlDecode(articleInfo.Article_From);
                        txtAttachment.Text = StringHelper.HtmlDecode(articleInfo.Attachment);
                        txtSEOTitle.Text = StringHelper.HtmlDecode(articleInfo.SEO_Title);
                        txtSEOKeywords.Text = StringHelper.HtmlDecode(articleInfo.SEO_Keywords);
                        txtSEODescription.Text = StringHelper.HtmlDecode(articleInfo.SEO_Description);

                        // The release row is hidden whenever an existing article is edited.
                        trRelease.Visible = false;
                        // Only UnReleased or Released is copied into rblStatus, and any other
                        // stored status leaves the list as it is. Update never reads rblStatus, so
                        // editing keeps the stored status either way.
                        if ((articleInfo.Status == PRINENOR.Modules.Portal.Core.Enums.Article.Status.UnReleased || articleInfo.Status == PRINENOR.Modules.Portal.Core.Enums.Article.Status.Released))
                        {
                            rblStatus.SelectedValue = articleInfo.Status;
                        }

                        // Update reads this hidden field to know which record to load, so it must
                        // carry the ID from this render into the later post.
                        hfKey.Value = articleInfo.Article_ID.ToString();
                        lblFormTitle.Text = "编辑文章";
                    }
                }
            }
        }

        //ajax添加
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // A fresh object is built, so any field not assigned here keeps its ArticleInfo
            // default.
            articleInfo = new ArticleInfo();

            try
            {
                // int.Parse throws on a missing or non-numeric category, and the catch below turns
                // that into an assignment-and-validation failure message.
                articleInfo.Category_ID = int.Parse(Request.Form["ddlCategories"]);
                articleInfo.Title = Request.Form["txtTitle"];
                articleInfo.Title_LinkURL = Request.Form["txtTitleLinkURL"];
                articleInfo.Content = Request.Form["txtContent"];
                articleInfo.Article_Image = Request.Form["txtArticleImage"];
                // A checkbox posts "on" only when it is checked and is absent otherwise, so null
                // means unchecked. An unchecked ShowInView is stored as "2", while the other flags
                // store "0".
                if (Request.Form["ckbShowInView"] != null && Request.Form["ckbShowInView"].ToLower() == "on")
                {
                    articleInfo.Article_Image_Is_ShowInView = "1";
                }
                else
                {
                    articleInfo.Article_Image_Is_ShowInView = "2";
                }
                if (Request.Form["ckbIsHighlight"] != null && Request.Form["ckbIsHighlight"].ToLower() == "on")
                {
                    articleInfo.Is_Highlight = "1";
                }
                else
                {
                    articleInfo.Is_Highlight = "0";
                }
                if (Request.Form["ckbIsSetTop"] != null && Request.Form["ckbIsSetTop"].ToLower() == "on")
                {
                    articleInfo.Is_SetTop = "1";
                }
                else
                {
                    articleInfo.Is_SetTop = "0";
                }
                if (Request.Form["ckbIsHeadline"] != null && Request.Form["ckbIsHeadline"].ToLower() == "on")
                {
                    articleInfo.Is_Headline = "1";
                }
                else
                {
                    articleInfo.Is_Headline = "0";
                }
                // The free-text fields are HTML-encoded before storing, and Page_Load decodes them
                // for display; Content, the title, the link URL and the image path are stored
                // exactly as posted.
                articleInfo.Summary = StringHelper.HtmlEncode(Request.Form["txtSummary"]);
                articleInfo.Article_Author = StringHelper.HtmlEncode(Request.Form["txtArticleAuthor"]);
                articleInfo.Article_From = StringHelper.HtmlEncode(Request.Form["txtArticleFrom"]);
                articleInfo.Attachment = StringHelper.HtmlEncode(Request.Form["txtAttachment"]);
                articleInfo.SEO_Title = StringHelper.HtmlEncode(Request.Form["txtSEOTitle"]);
                articleInfo.SEO_Keywords = StringHelper.HtmlEncode(Request.Form["txtSEOKeywords"]);
                articleInfo.SEO_Description = StringHelper.HtmlEncode(Request.Form["txtSEODescription"]);
                // Status is taken from the form only when adding; Update leaves the stored status
                // untouched.
                articleInfo.Status = Request.Form["rblStatus"];

                // The title check runs after every field has been read, so a bad category value
                // fails first with the exception message.
                if (string.IsNullOrEmpty(articleInfo.Title))
                {
                    errorInfo = "01|" + "[文章标题]该项不能为空!";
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
                // The creation stamps come from the server clock and from the employee details on
                // the base page, never from the posted form.
                articleInfo.Create_Date = DateTime.Now;
                articleInfo.Create_Operator_Code = EmployeeID;
                articleInfo.Create_Operator_Name = EmployeeName;

                //进行添加
                string errorInfo_temp = null;
                // article.Add reports failure through its return value and a ref message, and that
                // message is passed unchanged to ResponseError.
                bool ifSucc = article.Add(articleInfo, ref errorInfo_temp);
                if (ifSucc)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorInfo_temp;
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
        /// 处理Update请求
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // Page_Load filled hfKey when rendering in update mode; a missing or non-numeric value
            // makes int.Parse throw, and the update stops with a failed-to-get-source-data
            // message.
            string articleID_cid = Request.Form["hfKey"];

            try
            {
                // Loading the stored record first keeps the fields the form does not post, such as
                // status, creation stamps and the ID, exactly as they were.
                articleInfo = article.GetEntity(int.Parse(articleID_cid));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // If GetEntity returned null, the first assignment throws and is reported as an
            // assignment failure.
            try
            {
                articleInfo.Category_ID = int.Parse(Request.Form["ddlCategories"]);
                articleInfo.Title = Request.Form["txtTitle"];
                articleInfo.Title_LinkURL = Request.Form["txtTitleLinkURL"];
                articleInfo.Content = Request.Form["txtContent"];
                articleInfo.Article_Image = Request.Form["txtArticleImage"];
                if (Request.Form["ckbShowInView"] != null && Request.Form["ckbShowInView"].ToLower() == "on")
                {
                    articleInfo.Article_Image_Is_ShowInView = "1";
                }
                else
                {
                    articleInfo.Article_Image_Is_ShowInView = "2";
                }
                if (Request.Form["ckbIsHighlight"] != null && Request.Form["ckbIsHighlight"].ToLower() == "on")
                {
                    articleInfo.Is_Highlight = "1";
                }
                else
                {
                    articleInfo.Is_Highlight = "0";
                }
                if (Request.Form["ckbIsSetTop"] != null && Request.Form["ckbIsSetTop"].ToLower() == "on")
                {
                    articleInfo.Is_SetTop = "1";
                }
                else
                {
                    articleInfo.Is_SetTop = "0";
                }
                if (Request.Form["ckbIsHeadline"] != null && Request.Form["ckbIsHeadline"].ToLower() == "on")
                {
                    articleInfo.Is_Headline = "1";
                }
                else
                {
                    articleInfo.Is_Headline = "0";
                }
                articleInfo.Summary = StringHelper.HtmlEncode(Request.Form["txtSummary"]);
                articleInfo.Article_Author = StringHelper.HtmlEncode(Request.Form["txtArticleAuthor"]);
                articleInfo.Article_From = StringHelper.HtmlEncode(Request.Form["txtArticleFrom"]);
                articleInfo.Attachment = StringHelper.HtmlEncode(Request.Form["txtAttachment"]);
                articleInfo.SEO_Title = StringHelper.HtmlEncode(Request.Form["txtSEOTitle"]);
                articleInfo.SEO_Keywords = StringHelper.HtmlEncode(Request.Form["txtSEOKeywords"]);
                articleInfo.SEO_Description = StringHelper.HtmlEncode(Request.Form["txtSEODescription"]);

                if (string.IsNullOrEmpty(articleInfo.Title))
                {
                    errorInfo = "01|" + "[文章标题]该项不能为空!";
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
                //进行更新
                string errorInfo_temp = null;
                // The whole record, including the unchanged stored fields, is written back, and
                // any failure message from the business layer is passed through.
                bool ifSucc = article.Update(articleInfo, ref errorInfo_temp);
                if (ifSucc)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorInfo_temp;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }

        //删除图片
        private void DeleteImage()
        {
            // The ID comes from the query string here, not from hfKey.
            int articleID_temp = 0;
            // Response.End throws ThreadAbortException, so an invalid ID ends the request before
            // ClearResources is reached.
            try { articleID_temp = int.Parse(Request.QueryString["articleID"]); }
            catch (Exception) { Response.Write("参数[articleID]的值无效！"); Response.End(); }
            try
            {
                string info = null;
                // ClearResources runs first, and only when it succeeds is the stored image path
                // blanked and the page reloaded; on failure its message is written out as plain
                // text.
                if (article.ClearResources(articleID_temp, ref info))
                {
                    article.UpdateImage(articleID_temp.ToString(), string.Empty);

                    // Redirect with endResponse true throws ThreadAbortException. The catch below
                    // stops it from being reported as a delete failure, and the runtime raises it
                    // again when that catch ends.
                    Response.Redirect(Request.CurrentExecutionFilePath + "?articleID=" + articleID_temp, true);
                }
                else
                {
                    Response.Write(info);
                    Response.End();
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                // Any other exception is shown as a failure message, and the response ends.
                Response.Write("删除失败：" + ex.Message);
                Response.End();
            }
        }

        //删除附件
        private void DeleteAttachment()
        {
            int articleID_temp = 0;
            try { articleID_temp = int.Parse(Request.QueryString["articleID"]); }
            catch (Exception) { Response.Write("参数[articleID]的值无效！"); Response.End(); }
            try
            {
                // A missing record comes back null or with Article_ID 0, and Response.End stops
                // the request.
                ArticleInfo articleInfo_delete = article.GetEntity(articleID_temp);
                if (articleInfo_delete == null || articleInfo_delete.Article_ID == 0)
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                string localAttachmentPath = string.Empty;
                bool srvAttachment = !articleInfo_delete.Attachment.ToLower().StartsWith("http://");
                if (srvAttachment)
                {
                    // Only the file-name part of the stored value is kept and joined to the
                    // attachment root folder, so "files/a.pdf" resolves to a.pdf directly under
                    // that folder.
                    localAttachmentPath = Path.Combine(Core.Config.ResourceConfig.GetArticleAttachmetsPhyRootFolder(), Path.GetFileName(articleInfo_delete.Attachment));
                    // A file that is already gone is skipped, and the stored reference is still
                    // cleared.
                    if (File.Exists(localAttachmentPath))
                    {
                        FSHelper.DeleteFile(localAttachmentPath);
                    }
                }
                article.UpdateAttachment(articleID_temp.ToString(), string.Empty);

                Response.Redirect(Request.CurrentExecutionFilePath + "?articleID=" + articleID_temp, true);
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Response.Write("删除失败：" + ex.Message);
                Response.End();
            }
        }

    }
}
