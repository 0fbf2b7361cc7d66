/*
 * Renders one HTML input element whose type and value attributes come from the Type and Text
 * properties, each attribute-encoded before it is written. Both properties are kept in ViewState,
 * so values set in code survive postbacks and read back as an empty string when never set. During
 * prerender the control records whether the requesting browser reports script and DOM support. It
 * also has a helper that adds a stylesheet link for an embedded resource to the page header.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Permissions;
using System.ComponentModel;

namespace PRINENOR.Controls
{
    [
        AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal),
        DefaultProperty("type"),
        ToolboxData("<{0}:H5TextBox runat=\"server\" id=\"H5TextBox1\"></{0}:H5TextBox>")
    ]
    public class H5TextBox : Control
    {
        #region Field

        private bool _supportJS = false;

        #endregion

        #region Private Method

        private void DetermineJS()
        {
            // Both the ECMAScript and W3C DOM major versions from the browser capabilities must be
            // above zero. In the designer the DesignMode test short-circuits first, so
            // Page.Request is never touched there.
            if (DesignMode == false && Page.Request.Browser.EcmaScriptVersion.Major > 0 && Page.Request.Browser.W3CDomVersion.Major > 0)
            {
                _supportJS = true;
            }
        }

        /// <summary>
        /// 客户端加载CSS的程序为一个私有成员函数
        /// 注意：加载的CSS是嵌入在本控件的DLL中，所以加载Web资源文件中的CSS的跟加载实实在在页面内容中的CSS是有区别的
        /// </summary>
        /// <param name="cssResource"></param>
        private void RegisterClientCSSResource(string cssResource)
        {
            // A null or empty resource name adds nothing.
            if (string.IsNullOrEmpty(cssResource))
            {
                return;
            }

            // Header is non-null only when the page has a head element marked runat=server;
            // without one the method throws rather than skipping.
            if (this.Page.Header != null)
            {
                //确保不会重复添加相同的CSS
                string linkName = cssResource.Replace('.', '_');
                // Looks for a header control whose ID equals the resource name with dots turned
                // into underscores, and returns early if one is found.
                foreach (Control a in Page.Header.Controls)
                {
                    if (a.ID == linkName)
                    {
                        return;
                    }
                }
                //获取调用该CSS的URL
                string csspath = Page.ClientScript.GetWebResourceUrl(this.GetType(), cssResource);
                {
                    //将URL动态添加到当前页面的Header
                    HtmlLink imports = new HtmlLink();
                    // The href is the handler URL from GetWebResourceUrl, so the stylesheet is
                    // served from the resource embedded in this control's assembly.
                    imports.Href = csspath;
                    imports.Attributes.Add("type", "text/css");
                    imports.Attributes.Add("rel", "stylesheet");
                    Page.Header.Controls.Add(imports);
                }
            }
            else
            {
                throw new NotSupportedException("页面没有Header对象");
            }
        }

        #endregion

        #region Events

        protected override void OnPreRender(EventArgs e)
        {
            // The flag is set before base.OnPreRender, so it is settled before PreRender
            // subscribers run.
            DetermineJS();
            base.OnPreRender(e);
        }

        #endregion

        #region Design-Time Supported Property

        /// <summary>
        /// 输入框的type属性
        /// </summary>
        [Bindable(true), Category("Appearance"), DefaultValue("")]
        public string Type
        {
            get
            {
                object objType = ViewState["Type"];
                return objType != null ? objType.ToString() : "";
            }
            set
            {
                ViewState["Type"] = value;
            }
        }

        /// <summary>
        /// 输入框的值
        /// </summary>
        [Bindable(true), Category("Appearance"), DefaultValue("")]
        public string Text
        {
            get
            {
                object objText = ViewState["Text"];
                return objText != null ? objText.ToString() : "";
            }
            set
            {
                ViewState["Text"] = value;
            }
        }

        #endregion

        #region Override

        protected override void Render(HtmlTextWriter writer)
        {
            // <input type="text"  />
            string type = Type;
            if (string.IsNullOrEmpty(Type))
            {
                type = Type;
            }
            // HtmlAttributeEncode turns quotes, ampersands and less-than signs into entities, so a
            // Text of a"b is written as value="a&quot;b".
            writer.Write("<input type=\"" + HttpUtility.HtmlAttributeEncode(type) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(Text) + "\" >");
            // Any child controls render after the input element.
            base.Render(writer);
        }

        #endregion
    }
}
