/*
 * A web control that keeps an image-folder URL in view state, with a default under the application
 * root when none is set. During pre-render it checks whether the requesting browser reports
 * ECMAScript and W3C DOM support, and only then registers an embedded client script resource.
 */
using System;
using System.Web;
using System.ComponentModel;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Script registration depends on _supportJS, which starts false and is only set to true by
    /// DetermineJS during pre-render.
    /// </summary>
    [ToolboxData("<{0}:Hint runat=server></{0}:Hint>")]
    [DefaultProperty("Text")]
    [DefaultEvent("Click")]
    public class Hint : WebControl
    {
        /// <summary>
        /// 是否支持JS
        /// </summary>
        bool _supportJS = false;

       

        [Category("Appearance"),
        DefaultValue(""),
        Bindable(true)]
        public string HintImageUrl
        {
            get
            {
                // A value is stored only after the setter runs. Until then the default is built
                // from ApplicationPath: an application at "/shop" gives
                // "/shop/admin/App_Themes/Default/Images/Control".
                if (ViewState["hintimageurl"] != null)
                    return (string)ViewState["hintimageurl"];
                return ApplicationPath + "/admin/App_Themes/Default/Images/Control";
            }
            set { ViewState["hintimageurl"] = value; }
        }



        /// <summary> Gets the current Application virtual path </summary>
        private string ApplicationPath
        {
            get
            {
                string path = HttpContext.Current.Request.ApplicationPath;
                // The root application reports "/", which is turned into "" so the default URL
                // starts "/admin/..." rather than "//admin/...".
                if (path == "/")
                    path = "";
                return path;
            }
        }

         #region 判断是否支持JS
        /// <summary>
        /// 允许呈现的客户端脚本
        /// </summary>
        private void DetermineJS()
        {
            // All three conditions must hold: not running in the designer, and both reported major
            // versions above zero. Nothing resets the flag to false.
            if (!DesignMode &&
                Page.Request.Browser.EcmaScriptVersion.Major > 0 &&
                Page.Request.Browser.W3CDomVersion.Major > 0)
                _supportJS = true;
        }
       
        #endregion

        #region 页面初始化加载

        private void RegisterClientCSSResource(string cssResource)
        {
        }

        /// <summary>
        ///页面/对象Pre-Render 实现本事件，当控件内容OnPreRender事件后实现本方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            // 调用TextBox.JavaScript.textbox_zipped.js
            DetermineJS();
            if (_supportJS)
            {
                // Registration is keyed by type and resource name, so several Hint instances on
                // one page add the script only once.
                this.Page.ClientScript.RegisterClientScriptResource(this.GetType(),
                     "VA.Controls.TextBox.JavaScript.textbox_zipped.js");
            }

            base.OnPreRender(e);
        }
        #endregion

        #region 呈现页面代码
      
        /// <summary>
        /// 提示描述
        /// </summary>
        /// <param name="output"></param>
        protected override void Render(HtmlTextWriter output)
        {
        }

        #endregion
    }
}
