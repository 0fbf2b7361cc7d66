/*
 * Renders the server-side part of a client-driven drop-down: a stylesheet link chosen by a
 * ThemeName cookie, an empty panel div, and an inline keyboard script. The script forwards arrow
 * and Enter keys to client filter handlers. When the browser reports script and DOM support,
 * prerender also registers an embedded client script. The inline script refers to names such as
 * inputObj, AC_UP_ARROW and getdropDownFilterDataItemPanel, which it does not define itself.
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
        DefaultProperty("PageSize"),//设置默认指向的属性
        ToolboxData("<{0}:SmartDropDownList runat=\"server\" id=\"SmartDropDownList1\"></{0}:SmartDropDownList>")
    ]
    public class SmartDropDownList : Control
    {
        #region Field

        private bool _supportJS = false;

        #endregion

        #region Private Method

        private void DetermineJS()
        {
            // Requires ECMAScript and W3C DOM major versions above zero, outside the designer. The
            // result only decides whether the script resource is registered.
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
            if (string.IsNullOrEmpty(cssResource))
            {
                return;
            }

            // Without a server-side head element this throws NotSupportedException.
            if (this.Page.Header != null)
            {
                //确保不会重复添加相同的CSS
                string linkName = cssResource.Replace('.', '_');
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
            DetermineJS();
            // Registration is keyed by type and resource name, so several instances on one page
            // include the script once.
            if (_supportJS)
            {
                //加载嵌入资源
                Page.ClientScript.RegisterClientScriptResource(this.GetType(), "PRINENOR.Controls.SmartDropDownList.JS.smartdropdownlist_zipped.js");
            }
            base.OnPreRender(e);
        }

        #endregion

        #region Override

        protected override void Render(HtmlTextWriter writer)
        {
            //载入CSS
            string cssName = string.Empty;
            HttpCookie hcTheme = System.Web.HttpContext.Current.Request.Cookies["ThemeName"];
            // A missing or empty ThemeName cookie falls back to the default stylesheet.
            if (hcTheme != null && !string.IsNullOrEmpty(hcTheme.Value))
            {
                // The cookie value is spliced into the resource name, so ThemeName=blue asks for
                // PRINENOR.Controls.SmartDropDownList.CSS.smartdropdownlist_blue.css. The URL only
                // resolves if such a resource is embedded in this assembly.
                cssName = "PRINENOR.Controls.SmartDropDownList.CSS.smartdropdownlist_" + hcTheme.Value + ".css";
            }
            else
            {
                cssName = "PRINENOR.Controls.SmartDropDownList.CSS.smartdropdownlist_default.css";
            }
            //获取调用该CSS的URL
            string csspath = Page.ClientScript.GetWebResourceUrl(this.GetType(), cssName);
            // The link is written inline at the control's position in the body, not added to the
            // page header.
            writer.Write("<link href=\"" + csspath + "\" type=\"text/css\" rel=\"Stylesheet\" />");

            #region 输出HTML与事件

            // An empty panel div marked with class ObvaLinSmartDropDownList; the server writes no
            // content into it.
            writer.Write("<div class=\"ObvaLinSmartDropDownList\"></div>");//在Html代码隔离区部署该控件的显示面板
            #region 以下事件代码依赖客户端加载的JS对象：document,inputObj
            // The event and for attributes bind this script block to the document's keydown event,
            // so the function runs on each key press.
            writer.WriteLine("<script event=\"onkeydown\" for=\"document\" type=\"text/javaScript\">");
            writer.WriteLine("function keyboardEventHandler(keyCode)");
            writer.WriteLine("{");
            writer.WriteLine("    if (keyCode == AC_UP_ARROW || keyCode == AC_DOWN_ARROW || keyCode == AC_ENTER)");
            writer.WriteLine("    {");
            writer.WriteLine("        var obj = getdropDownFilterDataItemPanel();");
            // Keys are forwarded only while the item panel is displayed as block.
            writer.WriteLine("        if (obj.style.display.toLowerCase() == \"block\")");
            // When focus is outside the text input, both the keydown and keyup filter handlers run
            // for the key; while typing in the input, the script leaves the key alone.
            writer.WriteLine("        {");
            //不是在输入文本的过程中控制DDL中的高亮显示
            writer.WriteLine("            if (document.activeElement.id != inputObj.id)             ");
            writer.WriteLine("            {");
            writer.WriteLine("                dropDownFilterKeydownHandler();");
            writer.WriteLine("                dropDownFilterKeyupHandler();");
            writer.WriteLine("            }");
            writer.WriteLine("        }");
            writer.WriteLine("    }");
            writer.WriteLine("}");
            writer.WriteLine("keyboardEventHandler(event.keyCode);");
            writer.WriteLine("</script>");
            #endregion
            #endregion

            // Child controls render after the script block.
            base.Render(writer);
        }

        #endregion
    }
}
