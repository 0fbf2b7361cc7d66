/*
 * Serves the add/edit page for hot keywords. For a request with act add or update (matched
 * case-insensitively), it reads txtKeywordsContent from the posted form, HTML-encodes it, rejects
 * empty text, saves through HotKeywords, and replies with ResponseOk or ResponseError. Without
 * act, the page renders the form. If an RID is in the query string, it loads that record into the
 * text box and its key into hfKey, which Update later uses to find the record again.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Core.Models.Operation;
using PRINENOR.Modules.Shop.Core.Business.Operation;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Admin.operation
{
    public class hotkeywords_edit : WebBase.BasePage_Edit
    {
        /// <summary>
        /// Set to 1 when an RID is found in the query string.
        /// </summary>
        public int editMode = 0;
        public HotKeywordsInfo hotKeywordsInfo = new HotKeywordsInfo();
        /// <summary>
        /// Stays -1 when no RID is given, which keeps the page in add mode.
        /// </summary>
        private int RID;
        HotKeywords hotKeywords = new HotKeywords();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected System.Web.UI.WebControls.Literal litEditResult;
        protected PRINENOR.Controls.TextBox txtKeywordsContent;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        /// <summary>
        /// Page_Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercasing lets "Add" or "UPDATE" reach the same cases.
                act = act.ToLower();

                bool result = false;
                string errorInfo = null;

                switch (act)
                {
                    //添加 add
                    case "add":
                        result = this.Add(out errorInfo);
                        break;

                    //修改 update
                    case "update":
                        result = this.Update(out errorInfo);
                        break;

                    default:
                        break;
                }

                if (result == true)
                {
                    base.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }
            }
            else
            {
                this.RID = context.GetIntFromQueryString("RID");
                
                if (this.RID != -1) //修改
                {
                    this.editMode = 1;
                    // Loading only on the first GET keeps user edits across postbacks. The
                    // editMode check below is always true here, because editMode was just set.
                    if (!this.Page.IsPostBack)
                    {
                        if (editMode == 1)
                        {
                            this.hotKeywordsInfo = this.hotKeywords.GetEntity(this.RID);

                            // A null entity or an RID of 0 counts as missing, and Response.End
                            // stops the page before the entity is used.
                            if ((hotKeywordsInfo == null) || (hotKeywordsInfo.RID == 0))
                            {
                                Response.Write("该记录不存在或已经删除!");
                                Response.End();
                            }

                            // Stored content is HTML-encoded, so it is decoded for the text box
                            // and encoded again on save.
                            this.txtKeywordsContent.Text = StringHelper.HtmlDecode(hotKeywordsInfo.Keywords_Content);
                            
                            #region [隐藏域赋值]

                            // Update reads this key back from the posted form.
                            this.hfKey.Value = hotKeywordsInfo.RID.ToString();

                            #endregion
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加新对象
        /// </summary>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            // Builds a new record in which only the content comes from the form. Type, search
            // count, link and open type get fixed starting values.
            errorInfo = string.Empty;
            this.hotKeywordsInfo = new HotKeywordsInfo();

            #region [根据页面数据,初始化对象赋值]

            try
            {
                //*--Keywords_Content 文本框--*/
                this.hotKeywordsInfo.Keywords_Content = StringHelper.HtmlEncode(Request.Form["txtKeywordsContent"]);
                // The emptiness check runs on the value after encoding.
                if (string.IsNullOrEmpty(this.hotKeywordsInfo.Keywords_Content))
                {
                    errorInfo = "01|关键词不能为空!";
                    return false;
                }

                // Every keyword added here gets type "1" and a search count of 0. Because the list
                // page sorts by search count descending, new keywords land among the last rows.
                this.hotKeywordsInfo.Keywords_Type = "1";
                
                //收索次数赋值
                this.hotKeywordsInfo.Keywords_SearchCnt = 0;

                //链接赋值
                this.hotKeywordsInfo.Keywords_Link = string.Empty;

                //打开方式赋值
                this.hotKeywordsInfo.Link_OpenType = string.Empty;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region [初始化数据及添加]

            try
            {
                string errorMsg = null;
                // Business-layer failures come back in errorMsg and are passed to the client
                // unchanged. Only thrown exceptions get the prefix below.
                bool blAdd = this.hotKeywords.Add(this.hotKeywordsInfo, ref errorMsg);
                if(blAdd == true)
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

            #endregion
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            // Reloads the record named by hfKey, replaces only its content and saves it, so type,
            // search count and link keep their stored values.
            errorInfo = string.Empty;
            // This parse runs before any try block, so a missing or non-numeric hfKey throws out
            // of Update instead of becoming an error message.
            int key = int.Parse(Request.Form["hfKey"]);//Current RecordKeyValue

            #region [获取源数据]

            try
            {
                this.hotKeywordsInfo = hotKeywords.GetEntity(key);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            #endregion

            #region [根据页面数据,初始化对象赋值]

            try
            {
                //*--KeywordsContent 文本框--*/
                this.hotKeywordsInfo.Keywords_Content = StringHelper.HtmlEncode(Request.Form["txtKeywordsContent"]);
                if (string.IsNullOrEmpty(this.hotKeywordsInfo.Keywords_Content))
                {
                    errorInfo = "01|关键词不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region [更新]

            try
            {
                string errorMsg = null;
                // Same contract as Add: on failure, errorMsg from the business layer is returned
                // unchanged.
                bool blUpdate = this.hotKeywords.Update(this.hotKeywordsInfo, ref errorMsg);
                if (blUpdate == true)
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

            #endregion
        }
    }
}
