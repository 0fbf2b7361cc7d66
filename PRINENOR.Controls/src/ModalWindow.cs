/*
 * Renders a modal dialog made of a hidden mask div and a positioned window div, which holds a
 * title bar, a close link and a content area for the control's child controls. Before rendering it
 * adds the dialog stylesheet, an embedded resource, to the page header. When the browser reports
 * script and DOM support, it also registers a startup script that looks up the window div by id,
 * plus an embedded client script. Size, title and close-icon settings are kept in ViewState. The
 * element ids written here (divModalWindow and its _mbDIV, _Header and _Content parts) are fixed
 * strings that the startup script and the client-side calls refer to by name.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace PRINENOR.Controls
{
    /// <summary>
    /// ControlViewDesigner makes the designer treat the control as a container, so child controls
    /// can be placed inside it at design time.
    /// </summary>
    [
        AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal),
        Designer(typeof(ControlViewDesigner)),
        DefaultProperty("PageSize"),//设置默认指向的属性
        ToolboxData("<{0}:ModalWindow runat=\"server\" id=\"ModalWindow1\" Title=\"title1\"></{0}:ModalWindow>"),
        TypeConverter(typeof(ExpandableObjectConverter))//让这些属性可以在PropertyGrid框中呈现出来
    ]
    public class ModalWindow : Control
    {
        #region Field

        private bool _supportJS = false;

        #endregion
        #region Private Method

        private void DetermineJS()
        {
            // The flag only gates the client script registration in OnPreRender. Nothing here
            // resets it to false, so once set it stays set for the life of the instance.
            if (DesignMode == false && Page.Request.Browser.EcmaScriptVersion.Major > 0 && Page.Request.Browser.W3CDomVersion.Major > 0)
            {
                _supportJS = true;
            }
        }

        /// <summary>
        /// 客户端加载CSS的程序为一个私有成员函数，在OnPreRender()方法中调用它进行客户端CSS加载
        /// 注意：加载的CSS是嵌入在本控件的DLL中，所以加载Web资源文件中的CSS的跟加载实实在在页面内容中的CSS是有区别的
        /// </summary>
        /// <param name="cssResource"></param>
        private void RegisterClientCSSResource(string cssResource)
        {
            if (string.IsNullOrEmpty(cssResource))
            {
                return;
            }

            // A page without a server-side head element gets a NotSupportedException from
            // OnPreRender.
            if (this.Page.Header != null)
            {
                //确保不会重复添加相同的CSS
                string linkName = cssResource.Replace('.', '_');
                // The link added below carries this same ID, so a second ModalWindow on the page
                // finds it here and adds no duplicate. Example:
                // PRINENOR.Controls.ModalWindow.CSS.ModalWindow.css gives the ID
                // PRINENOR_Controls_ModalWindow_CSS_ModalWindow_css.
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
                    imports.ID = linkName;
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

        /// <summary>
        /// The stylesheet is added before the browser check, so the dialog is styled even when no
        /// script is registered.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            //载入样式资源
            RegisterClientCSSResource("PRINENOR.Controls.ModalWindow.CSS.ModalWindow.css");

            DetermineJS();
            if (_supportJS)
            {
                string modalWindowJSCode = string.Empty;
                modalWindowJSCode += "var divModalWindowID=\"divModalWindow\";\n";
                modalWindowJSCode += "var divModalWindow=document.getElementById(divModalWindowID);\n";
                // Startup scripts are emitted after the form's markup, so getElementById can
                // already find the divModalWindow element that Render writes. The key is the clock
                // formatted to the second, and the script manager keeps one script per type and
                // key.
                Page.ClientScript.RegisterStartupScript(this.GetType(), DateTime.Now.ToString("yyyyMMddhhmmss_ModalWindow"), modalWindowJSCode, true);
                // Registration is keyed by type and resource name, so several ModalWindow
                // instances produce one script include.
                Page.ClientScript.RegisterClientScriptResource(this.GetType(), "PRINENOR.Controls.ModalWindow.JS.ModalWindow.js");
            }
            base.OnPreRender(e);
        }

        #endregion

        #region Override

        protected override void Render(HtmlTextWriter writer)
        {
            //获取关闭图片的地址
            string closeImageResource = "PRINENOR.Controls.ModalWindow.Images.ModalWindow.icon_close.jpg".Replace('.', '_');
            string existingUrl = Page.ClientScript.GetWebResourceUrl(this.GetType(), closeImageResource);

            //1.蒙版遮罩层
            writer.Write("<!--遮罩层-->");
            // The mask is written hidden with display:none.
            writer.Write("<div id=\"divModalWindow_mbDIV\" style=\"display: none; \"></div>");

            //2.模态浮动DIV
            writer.Write("<div id=\"divModalWindow\" style=\"top:100px;left:10px;width:" + this.Width + ";\"> ");
            writer.Write("    <!--<iframe src= style=position:absolute; visibility:inherit; top:0px; left:0px;   z-index:-1;   filter='progidXImageTransform.Microsoft.Alpha(style=0,opacity=0)';></iframe>-->");
            writer.Write("    <div id=\"divModalWindow_Wrapper\">");
            writer.Write("    <div id=\"divModalWindow_Container\" >");
            // A mouse press on the header calls the client function modalWindow_mouseDown, and the
            // close link calls closeModalWindow. Dragging and closing depend on functions with
            // exactly these names existing in the page.
            writer.Write("\t    <div id=\"divModalWindow_Header\" onmousedown=\"modalWindow_mouseDown();\" ><!--增加一个divHeader，以便拖动层-->");
            writer.Write("\t\t    <table class=\"divHeader_Title_Table\" cellpadding=\"5\" cellspacing=\"0\" align=\"center\"  style=\"width: 100%; height: 30px; border-bottom:solid 1px #D6ADA4;background-color:#FCE5DF;\">");
            writer.Write("\t\t    <tr>");
            writer.Write("\t\t\t    <td align=\"center\" class=\"title\">");
            // Title is written without encoding, so markup in it renders as HTML.
            writer.Write("\t\t\t\t    " + this.Title);
            writer.Write("\t\t\t    </td>");
            writer.Write("\t\t\t    <td align=\"right\" style='width:30px;' class='tdClose'>");
            // The icon URL comes from Icon_Close_Image_URL, which by default points under the
            // application's App_Themes folder.
            writer.Write("\t\t\t        <a href=\"#\" onclick=\"closeModalWindow();\"><img src=\"" + Icon_Close_Image_URL + "\" border=\"0\" alt='关闭' /></a>");
            writer.Write("\t\t\t    </td>");
            writer.Write("\t\t    </tr>");
            writer.Write("\t\t    </table>");
            writer.Write("\t    </div><!--\"divModalWindow_Header.END\"-->");
            writer.Write("\t    <div id=\"divModalWindow_Content\">");

            #region 输出文本

            // Child controls declared inside the tag render here, inside divModalWindow_Content,
            // between the header and the closing tags.
            base.Render(writer);

            #endregion

            writer.Write("\t    </div><!--\"divModalWindow_Content.END\"-->");
            writer.Write("    </div>");
            writer.Write("    </div><!--\"divModalWindow_Wrapper.END\"-->");
            writer.Write("</div><!--\"divModalWindow.END\"-->");
        }

        #endregion

        #region Design-Time Supported Property
        [DefaultValue("400px"), Localizable(true), Description("该控件的宽度")]
        public string Width
        {
            get
            {
                object width = ViewState["Width"];
                if(width!=null)
                {
                    // Lower-cases the stored value and appends px when the suffix is missing, so
                    // 600 becomes 600px and 600PX becomes 600px. An unset value yields 400px.
                    string strWidth = width.ToString().ToLower();
                    if (!strWidth.EndsWith("px")) { strWidth += "px"; };
                    return strWidth;
                }
                return "400px";
            }
            set
            {
                ViewState["Width"] = value;
            }
        }
        [DefaultValue("300px"), Localizable(true), Description("该控件的高度")]
        public string Height
        {
            get
            {
                object height = ViewState["Height"];
                if (height != null)
                {
                    // Same normalisation as Width, with a default of 300px.
                    string strHeight = height.ToString().ToLower();
                    if (!strHeight.EndsWith("px")) { strHeight += "px"; };
                    return strHeight;
                }
                return "300px";
            }
            set
            {
                ViewState["Height"] = value;
            }
        }
        [Description("备注说明（支持Html代码）"), DefaultValue(""), Localizable(true)]
        public string Title
        {
            get
            {
                object objTitle = ViewState["Title"];
                return objTitle != null ? objTitle.ToString() : string.Empty;
            }
            set
            {
                ViewState["Title"] = value;
            }
        }

        [Bindable(true), Category("Appearance"), DefaultValue("")]

        public string Icon_Close_Image_URL
        {
            get
            {
                object objIconCloseImageUrl = ViewState["Icon_Close_Image_URL"];
                // With no stored value, the path is built from the application root. An
                // application at /shop gives
                // /shop/App_Themes/Default/Images/Control/icon_close.jpg.
                return objIconCloseImageUrl != null ? objIconCloseImageUrl.ToString() : this.ApplicationPath+"/App_Themes/Default/Images/Control/icon_close.jpg";
            }
            set
            {
                ViewState["Icon_Close_Image_URL"] = value;
            }
        }
        #endregion
        #region Private Property
        private string ApplicationPath
        {
            get
            {
                string strApplicationPath = HttpContext.Current.Request.ApplicationPath;//虚拟目录获取现在已经改成了ApplicationPath
                // The root application reports /, which is blanked so the default icon path starts
                // with /App_Themes and not //App_Themes.
                if (strApplicationPath == "/") { strApplicationPath = ""; };
                return strApplicationPath;
            }
        }

        #endregion
    }
    /// <summary>
    /// 自定义一个设计器类，继承自ContainerControlDesigner
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public class ControlViewDesigner : ContainerControlDesigner
    {
        public ControlViewDesigner()
        {
            // Stretches the design-time frame to the full width available on the design surface.
            base.FrameStyle.Width = Unit.Percentage(100);
        }
    }
}
