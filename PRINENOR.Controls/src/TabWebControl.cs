/*
 * Renders a tabbed panel from its declared TabPage children, which are held in a
 * TabPageCollection. The header draws one span stack per page, each wired to a client
 * tabsOnCallback call. The body writes every page, giving the selected one the class "block" and
 * the rest "none". SelectedTabIndex, DelayTime and TabPagClientEvent live in view state, so they
 * survive postbacks. Pre-render links an embedded stylesheet into the page head, and registers
 * jQuery and a tabs script when the browser supports scripting. As an ICallbackEventHandler, a
 * callback first sets the selected index from its argument, then returns that page's HTML alone.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;



namespace PRINENOR.Controls
{
    /// <summary>
    /// ParseChildren(typeof(TabPage)) makes markup children be parsed as TabPage objects.
    /// AddParsedSubObject then filters them.
    /// </summary>
    [ToolboxData("<{0}:TabWebControl runat=server></{0}:TabWebControl>"),
        DefaultProperty("SelectedTabIndex"),
        ParseChildren(typeof(TabPage)),
        ControlBuilderAttribute(typeof(TabBuilder)),
        Designer(typeof(TabControlViewDesigner)),
        Description("选项卡Web控件")]
    public class TabWebControl : WebControl, ICallbackEventHandler
    {

        /// <summary>
        /// Only DetermineJS sets this. It gates script registration in OnPreRender.
        /// </summary>
        private bool _supportJS;

        /// <summary>
        /// 选项卡索引
        /// </summary>
        [Description("选项卡默认选中的索引"),
        Category("自定义选项卡"),
        Bindable(true), Localizable(true),
        DefaultValue(0)]
        public int SelectedTabIndex
        {
            get
            {
                // When the index was never set, the first tab is selected.
                if (this.ViewState["SelectedTabIndex"] == null)
                {
                    return 0;
                }
                return (int)this.ViewState["SelectedTabIndex"];

            }
            set
            {
                // Out-of-range values fall back to 0, not the nearest valid index: with three
                // pages, 5 or -1 both store 0. While no pages exist yet, any non-negative value is
                // stored unchecked.
                if (value < 0 || (this.TabPages.Count > 0 && value >= this.TabPages.Count))
                {
                    value = 0;

                }
                this.ViewState["SelectedTabIndex"] = value;
            }
        }

        /// <summary>
        /// 选项卡延迟毫秒数：DelayTime值越大，延迟越长，反之亦然。
        /// </summary>
        [Description("选项卡延迟毫秒数：DelayTime值越大，延迟越长，反之亦然。"),
        Category("自定义选项卡"),
        Bindable(true), Localizable(true),
        DefaultValue(0)
        ]
        public int DelayTime
        {
            get
            {
                // Defaults to 0. The value is passed as the fourth argument of each header's
                // tabsOnCallback call.
                if (this.ViewState["DelayTime"] == null) return 0;
                return (int)this.ViewState["DelayTime"];
            }
            set { this.ViewState["DelayTime"] = value; }
        }

        /// <summary>
        /// TabPage客户端事件
        /// </summary>
        [Description("选项卡支持的客户端事件"),
        Category("自定义选项卡"),
        Bindable(true), Localizable(true)]
        public virtual TabCommon.TabEnum.TabPagClientEvent TabPagClientEvent
        {
            get
            {
                // With no stored value, the onclick event is reported.
                if (this.ViewState["TabPagClientEvent"] == null)
                {
                    return TabCommon.TabEnum.TabPagClientEvent.onclick;
                }
                return (TabCommon.TabEnum.TabPagClientEvent)this.ViewState["TabPagClientEvent"];
            }
            set
            {
                this.ViewState["TabPagClientEvent"] = value;
            }
        }



        #region 判断是否支持JS
        /// <summary>
        /// 允许呈现的客户端脚本
        /// </summary>
        private void DetermineJS()
        {
            // Both the ECMAScript and the W3C DOM major versions must be above zero, outside the
            // designer. Once set, the flag is never cleared.
            if (!DesignMode &&
                Page.Request.Browser.EcmaScriptVersion.Major > 0 &&
                Page.Request.Browser.W3CDomVersion.Major > 0)
                _supportJS = true;
        }

        #endregion

        #region 页面初始化加载
        /// <summary>
        /// 将 CssResource 中的样式表转换到Http的header中
        /// </summary>
        private void RegisterClientCSSResource(string cssResource)
        {
            // A null or empty resource name adds nothing to the header.
            if (string.IsNullOrEmpty(cssResource)) return;
            //检查是否默认的header
            if (Page.Header != null)
            {
                // The ID derived from the resource name replaces dots with underscores, for
                // example "VA.Controls.TabWebControl.CSS.Tabs.css" becomes
                // "VA_Controls_TabWebControl_CSS_Tabs_css". Any head control already carrying that
                // ID stops the registration.
                string stylsheetId = cssResource.Replace('.', '_');
                // check if head already has the style sheet
                foreach (Control c in Page.Header.Controls)
                {
                    if (c.ID == stylsheetId) return;
                }
                // The URL points at the resource embedded in the assembly of this control's type,
                // served through the web resource handler.
                string styleSheet = Page.ClientScript.GetWebResourceUrl(
                    this.GetType(), cssResource);

                //创建一个<link rel="stylesheet" type="text/css" href="styleSheet" />
                HtmlLink link = new HtmlLink();
                link.Href = styleSheet;
                link.Attributes.Add("type", "text/css");
                link.Attributes.Add("rel", "stylesheet");
                Page.Header.Controls.Add(link);
                return;
            }

            // Reached only when Page.Header is null, that is, when the page has no server-side
            // head element.
            throw new NotSupportedException("页面没有Header对象");

        }


        /// <summary>
        ///页面/对象Pre-Render 实现本事件，当控件内容OnPreRender事件后实现本方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            //渲染 样式表
            RegisterClientCSSResource("VA.Controls.TabWebControl.CSS.Tabs.css");

            //判断是否支持Js
            DetermineJS();
            // The stylesheet was registered above regardless of browser support. Only the scripts
            // depend on _supportJS.
            if (_supportJS)
            {
                // jQuery is registered before Tabs.js, so the page emits it first.
                this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), "VA.Controls.TabWebControl.JQuery.jquery.js");
                this.Page.ClientScript.RegisterClientScriptResource(this.GetType(),
                                "VA.Controls.TabWebControl.JavaScript.Tabs.js");
            }
            base.OnPreRender(e);
        }
        #endregion

        #region tabpage集合

        /// <summary>
        /// 返回tabpage集合类，read-only
        /// </summary>
        [Browsable(false),
        PersistenceMode(PersistenceMode.InnerDefaultProperty),
        MergableProperty(false)]
        public virtual TabPageCollection TabPages
        {
            get
            {
                // The cast holds because CreateControlCollection supplies a TabPageCollection
                // whenever Controls is built.
                return (TabPageCollection)Controls;
            }
        }




        /// <summary>
        ///重写加载子项目方法
        /// </summary>
        /// <param name="obj"></param>
        protected override void AddParsedSubObject(object obj)
        {

            // TabPage objects are added as children. LiteralControl objects, such as whitespace
            // between tags, are silently dropped. Any other type throws an HttpException.
            if (obj is TabPage)
            {
                base.AddParsedSubObject(obj);
            }
            else
            {
                //如果不是TabPage抛出HttpException异常
                if (!(obj is LiteralControl))
                {
                    throw new HttpException(string.Format(
                        "TabWebControl must have children of TabPage", obj.GetType().Name));
                }
            }
        }

        /// <summary>
        /// 重写创建子项目控件的方法
        /// </summary>
        protected override ControlCollection CreateControlCollection()
        {
            // Every child collection of this control is a TabPageCollection, which the TabPages
            // getter depends on.
            return new TabPageCollection(this);
        }


        #endregion

        #region 呈现页面代码

        /// <summary>
        /// 控件的 HtmlTextWriterTag 值，设计器使用它为在设计时显示的控件生成 HTML 标记。
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }



        /// <summary>
        /// 将TabWebControl的属性作为哈希表添加到TabWebControl类
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // The fixed class list is added after the base attributes. The header and body divs
            // written in RenderContents sit inside this container.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "vista__tab vista__tab_container vista__tab_default");
        }



        /// <summary>
        /// 获取手动加入的属性
        /// </summary>
        /// <returns></returns>
        private string GetHtmlTextWriterAttribute(string callbackRef)
        {
            switch (this.TabPagClientEvent)
            {
                case TabCommon.TabEnum.TabPagClientEvent.onclick:
                    return "onclick=\"" + callbackRef + "\"";
                case TabCommon.TabEnum.TabPagClientEvent.onmouseover:
                    return "onclick=\"" + callbackRef + "\"";
                case TabCommon.TabEnum.TabPagClientEvent.onmouseout_onmouseover:
                    return "onclick=\"" + callbackRef + "\"";
                default:
                    return string.Empty;
            }
        }



        /// <summary>
        /// 呈现控件的内容到指定的HtmlTextWriter中
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {

            //头部选项卡
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "vista__tab_header");
            // The header div holds one span stack per tab and is closed after the loop.
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            int tabCount = this.TabPages.Count;
            TabPage tabPage = null;
            for (int i = 0; i < tabCount; i++)
            {
                // Attributes added before RenderBeginTag attach to the next tag opened. The class,
                // title and onclick below therefore all land on the first span of this tab.
                tabPage = this.TabPages[i];
                //设置选中样式
                if (i == SelectedTabIndex)
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "vista__tab_active");
                else
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "vista__tab_hover_default");
                }
                //设置提示标题
                if (!string.IsNullOrEmpty(tabPage.TabPageToolTip))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Title, tabPage.TabPageToolTip);
                }
                //设置属性
                string callBackParm = string.Format("tabsOnCallback('{0}',{1},{2},{3});", this.ClientID, i.ToString(), tabCount, DelayTime);
                // With ClientID "tabs1", index 2, four pages and DelayTime 0, this produces
                // "tabsOnCallback('tabs1',2,4,0);".
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, callBackParm);
                //添加Span代码
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                // Three more nested spans follow, classed outer, inner and tab. The caption is
                // written inside the innermost one.
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "vista__tab_outer");
                //写入Class元素，调用vista__tab_outer样式
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "vista__tab_inner");
                //写入Class元素，调用vista__tab_inner样式
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "vista__tab_tab");
                //写入Class元素，调用vista__tab_tab样式
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                //如果包含Url，使用Target跳转
                //如果包含Url，使用Url跳转
                if (!string.IsNullOrEmpty(tabPage.NavigateUrl))
                {
                    // With a NavigateUrl, the caption becomes a link using the page's Target.
                    // Otherwise only the text is written.
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, tabPage.NavigateUrl);
                    writer.AddAttribute(HtmlTextWriterAttribute.Target, tabPage.Target.ToString());

                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                    writer.Write(tabPage.Text);
                    writer.RenderEndTag();
                }
                else
                {
                    //不包含Url跳转则直接显示文字
                    writer.Write(tabPage.Text);
                }
                // These four calls close the tab, inner, outer and first span, in reverse order of
                // opening.
                writer.RenderEndTag();
                writer.RenderEndTag();
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
            // Closes the header div opened before the loop.
            writer.RenderEndTag();

            // The body div holds every page's content, not only the selected one.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "vista__tab_body");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            //绑定TabWebControl体部内容
            for (int i = 0; i < tabCount; i++)
            {
                // The selected page is marked "block" and every other page "none". All pages still
                // reach the output.
                if (i == SelectedTabIndex)
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "block");
                else
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, "none");
                }
                // The queued class attribute goes to the first tag this page opens while
                // rendering.
                this.TabPages[i].RenderControl(writer);

            }
            
            // Closes the body div. RenderEnd then closes the outer container div.
            writer.RenderEndTag();
        }
        #endregion

        #region CallBack

        /// <summary>
        /// 获取当前活动选项卡的HTML代码
        /// </summary>
        /// <returns></returns>
        private string GetActivedTabContent()
        {
            // SelectedTabIndex here is the value RaiseCallbackEvent has just stored during the
            // same callback.
            TabPage tabPage = TabPages[SelectedTabIndex];
            StringBuilder stringBulider = new StringBuilder();
            StringWriter stringWriter = new StringWriter(stringBulider);

            // The page is rendered into the StringBuilder through the StringWriter, so its HTML
            // comes back as a string.
            HtmlTextWriter tabHtmlWrite = new HtmlTextWriter(stringWriter);
            tabPage.RenderControl(tabHtmlWrite);
            return stringBulider.ToString();
        }


        /// <summary>
        /// 将事件处理程序返回给客户端。
        /// </summary>
        public string GetCallbackResult()
        {
            // During a callback, ASP.NET calls RaiseCallbackEvent first and then this method. The
            // argument parsed there picks the page returned: "1" returns the second page, while
            // "7" with three pages is clamped to 0 and returns the first. A non-numeric argument
            // makes int.Parse throw.
            return GetActivedTabContent();
        }

        /// <summary>
        /// 处理由 ICallbackEventHandler::RaiseCallbackEvent()方法发出的回发事件。
        /// </summary>
        public void RaiseCallbackEvent(string eventArgument)
        {
            //设置选项卡索引
            SelectedTabIndex = int.Parse(eventArgument);
        }




        #endregion
    }
}
