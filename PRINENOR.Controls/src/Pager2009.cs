/*
 * Renders paging navigation for a result set whose total record count and page size are supplied
 * by the page. The navigation is either first/previous/next/last links or a numeric window of page
 * links. All settings and the current page index are kept in ViewState, and the page count is
 * derived from RdCnt and PageSize. In URL mode, links point to an address carrying a Page query
 * parameter, and the current page is read back from the query string during render. Otherwise
 * links trigger a postback that returns through RaisePostBackEvent, which sets the page index and
 * then raises PageChanging and PageChanged. Content inside the tag is parsed as child controls and
 * rendered after the navigation.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Summary description for Pager.
    /// </summary>
    [
        AspNetHostingPermission(System.Security.Permissions.SecurityAction.Demand,
        Level = AspNetHostingPermissionLevel.Minimal
        ),
        DefaultProperty("PageSize"),
        ParseChildren(false),
        PersistChildren(true),
        DefaultEvent("PageChanged"),
        ToolboxData("<{0}:Pager runat=\"server\" id=\"Pager1\"></{0}:Pager>")
    ]
    public class Pager2009 : Control, IPostBackEventHandler
    {
        #region Public Property & Node

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            // Derived from RdCnt and PageSize on first read and then cached in view state until
            // RdCnt or PageSize is set again, as a new search does.
            // Example: RdCnt 25, PageSize 10 gives 25 % 10 = 5, so 2 + 1 = 3 pages; RdCnt 0 gives
            // 0 pages. PageSize 0 throws DivideByZeroException.
            get
            {
                object objPageCount = ViewState["PageCount"];
                if (objPageCount != null)
                {
                    return (int)objPageCount;
                }

                int remainder = RdCnt % this.PageSize;
                int pageCount = remainder == 0 ? RdCnt / PageSize : RdCnt / PageSize + 1;

                ViewState["PageCount"] = pageCount;
                return pageCount;
            }
        }
        /// <summary>
        /// 记录总数
        /// </summary>
        public int RdCnt
        {
            get
            {
                object objRdCnt = ViewState["RdCnt"];
                if (objRdCnt != null)
                {
                    return (int)objRdCnt;
                }
                // An unset total reads as 0. That makes PageCount 0, so RenderNumeric writes
                // nothing.
                return 0;
            }
            set
            {
                ViewState["RdCnt"] = value;
                ViewState.Remove("PageCount");
            }
        }
        /// <summary>
        /// 一页的写入数量
        /// </summary>
        public int PageSize
        {
            get
            {
                object objPageSize = ViewState["PageSize"];
                if (objPageSize != null)
                {
                    return (int)objPageSize;
                }
                // With no value set, a page holds 10 records.
                return 10;
            }
            set
            {
                ViewState["PageSize"] = value;
                ViewState.Remove("PageCount");
            }
        }


        /// <summary>
        /// 页面地址与参数
        /// </summary>
        public string PageNameWithParms
        {
            get
            {
                object objPageNameWithParms = ViewState["PageNameWithParms"];
                if (objPageNameWithParms != null)
                {
                    return objPageNameWithParms.ToString();
                }
                // The default is "?", so with no address set the links are relative, of the form
                // ?RdCnt=25&Page=3, and keep the current path.
                return "?";
            }
            set
            {
                ViewState["PageNameWithParms"] = value;
            }
        }
        /// <summary>
        /// 数字分页导航显示的数量
        /// </summary>
        public int PaginationNumberCount
        {
            get
            {
                object objPaginationNumberCount = ViewState["PaginationNumberCount"];
                if (objPaginationNumberCount != null)
                {
                    return (int)objPaginationNumberCount;
                }
                // Number of page links in the numeric window; 10 by default.
                return 10;
            }
            set
            {
                ViewState["PaginationNumberCount"] = value;
            }
        }
        /// <summary>
        /// 设置或获取是否通过URL进行分页导航切换
        /// </summary>
        public bool PagingByURL
        {
            get
            {
                object objPagingByURL = ViewState["PagingByURL"];
                // False by default, so links post back to the server instead of navigating to a
                // URL.
                return objPagingByURL == null ? false : (bool)objPagingByURL;
            }
            set
            {
                ViewState["PagingByURL"] = value;
            }
        }

        /// <summary>
        /// 当前页号
        /// </summary>
        public int PageIndex_Current
        {
            get
            {
                object objCurrPage = ViewState["CurrPage"];
                if (objCurrPage != null)
                {
                    return (int)objCurrPage;
                }
                return 1;
            }
            set
            {
                // Zero and negative values are stored as 1. There is no upper clamp in the setter;
                // the query-string paths in the render methods clamp to PageCount themselves.
                if (value <= 0) { value = 1; }
                ViewState["CurrPage"] = value;
            }
        }
        /// <summary>
        /// 首页页号
        /// </summary>
        public int PageIndex_First
        {
            get
            {
                // Page numbering is 1-based.
                return 1;
            }
        }
        /// <summary>
        /// 上一页页号
        /// </summary>
        public int PageIndex_Prev
        {
            get
            {
                int pageIndex_Prev = this.PageIndex_Current - 1;
                // Never goes below page 1: a current page of 1 gives a previous page of 1.
                if (pageIndex_Prev <= 0) { pageIndex_Prev = 1; }
                return pageIndex_Prev;
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        public int PageIndex_Next
        {
            get
            {
                int pageIndex_Next = this.PageIndex_Current + 1;
                // Capped at the last page: with 3 pages, current page 3 gives next page 3. With no
                // records PageIndex_Last is 0, so current page 1 gives next page 0.
                if (pageIndex_Next >= this.PageIndex_Last) { pageIndex_Next = this.PageIndex_Last; }
                return pageIndex_Next;
            }
        }
        /// <summary>
        /// 最后一页
        /// </summary>
        public int PageIndex_Last
        {
            get
            {
                return PageCount;
            }
        }

        /// <summary>
        /// 分页导航信息的详细设置
        /// </summary>
        public string CustomPageInfo
        {
            get
            {
                object obj_customPageInfo = ViewState["CustomPageInfo"];
                if (obj_customPageInfo != null)
                {
                    return obj_customPageInfo.ToString();
                }
                // A value set on the control wins. Otherwise the PageNavigationInfo app setting is
                // used, and any exception while reading configuration is swallowed so that the
                // built-in template becomes the fallback.
                string customPageInfo = string.Empty;
                try
                {
                    customPageInfo = System.Configuration.ConfigurationManager.AppSettings["PageNavigationInfo"];
                }
                catch { }
                // The {rdcnt}, {pagecount} and {currpage} placeholders are replaced at render time
                // by exact, case-sensitive matching.
                if (string.IsNullOrEmpty(customPageInfo)) { customPageInfo = "共 {rdcnt} 条记录，分 {pagecount} 页显示，当前为第 {currpage} 页"; }
                return customPageInfo;
            }
            set
            {
                ViewState["CustomPageInfo"] = value;
            }
        }

        public Style PaginationStyle
        {
            get
            {

                object objPaginationStyle = ViewState["PaginationStyle"];
                if (objPaginationStyle != null)
                {
                    return (Style)objPaginationStyle;
                }
                // An unset style renders the first/previous/next/last form.
                return Style.PrevNext;
            }
            set
            {
                ViewState["PaginationStyle"] = value;
            }
        }


        #endregion
        #region Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Only the two enum values draw navigation; any other stored value leaves just the
            // child controls.
            if (this.PaginationStyle == Style.PrevNext)
            {
                RenderPrevNext(writer);
            }
            if (this.PaginationStyle == Style.Numeric)
            {
                RenderNumeric(writer);
            }
            base.Render(writer);
        }
        #endregion
        #region Private & Protect Method

        #region 数据分页（总页数，当前页码）

        private void RenderNumeric(HtmlTextWriter writer)
        {
            //靠左居中靠右居中所需的按钮个数
            int ButtonCount_Left, ButtonCount_Right, i;

            // With no records nothing is written, not even the info text. RenderPrevNext has no
            // such check.
            if (RdCnt == 0) { return; }
            #region 判断URL是否需要切换页面
            int urlPageIndex = 0;
            if (PagingByURL)
            {
                // A missing or non-numeric Page value makes int.Parse throw, and the catch falls
                // back to page 1. Values at or above PageCount clamp to PageCount, and the setter
                // raises zero or negatives to 1. Example: with 3 pages, ?Page=7 shows page 3 and
                // ?Page=abc shows page 1.
                try
                {
                    urlPageIndex = int.Parse(Context.Request.QueryString["Page"]);
                    if (urlPageIndex >= PageCount) { urlPageIndex = PageCount; };
                }
                catch
                {
                    urlPageIndex = this.PageIndex_First;
                }
                this.PageIndex_Current = urlPageIndex;
            }
            #endregion

            #region 判断参数分页不需要时
            //先判断内部的分页传递是否可用
            if (PageNameWithParms.EndsWith("?") || PageNameWithParms.EndsWith("&"))
            {
                // An address already ending in ? or &, such as the default ?, gets RdCnt=25&
                // directly, giving ?RdCnt=25&.
                PageNameWithParms = PageNameWithParms + "RdCnt=" + RdCnt + "&";
            }
            else if (PageNameWithParms.IndexOf("?") != -1)
            {
                // An address that already has a query, such as list.aspx?k=x, becomes
                // list.aspx?k=x&RdCnt=25&.
                PageNameWithParms = PageNameWithParms + "&RdCnt=" + RdCnt + "&";
            }
            else
            {
                // A bare address such as list.aspx becomes list.aspx?RdCnt=25&. The trailing & in
                // each case lets GetHyperLink append Page=n directly.
                PageNameWithParms = PageNameWithParms + "?RdCnt=" + RdCnt + "&";
            }
            #endregion
            #region 分页导航按钮计算
            //当PaginationNumberCount=10，则ButtonCount_Left=4,ButtonCount_Right=5
            //当PaginationNumberCount=11，则ButtonCount_Left=5,ButtonCount_Right=5
            if (PaginationNumberCount % 2 != 0)
            {
                // Odd window: equal halves around the current page, so 5 + 1 + 5 = 11 links.
                ButtonCount_Left = PaginationNumberCount / 2;
                ButtonCount_Right = PaginationNumberCount / 2;
            }
            else
            {
                // Even window: one fewer on the left, so 4 + 1 + 5 = 10 links.
                ButtonCount_Left = PaginationNumberCount / 2 - 1;
                ButtonCount_Right = PaginationNumberCount / 2;
            }

            StringBuilder sb = new StringBuilder("");

            //显示[上一页]
            int Current_Prev = this.PageIndex_Current - 1;
            // The previous link appears only when there is more than one page. On page 1 it is
            // drawn as a disabled span.
            if (PageCount > 1)
            {
                string strPre = "";
                //有上一页
                if (this.PageIndex_Current > 1)
                {
                    strPre = GetHyperLink("上一页", Current_Prev, true);
                    sb.Append(strPre);
                }
                else//无上一页
                {
                    strPre = GetHyperLink("上一页", Current_Prev, false);
                    sb.Append(strPre);
                }

            }
            //中间的分页的显示
            if (PageCount >= 1)
            {
                bool isCurrPage = false;
                bool linkIsEnabled = false;

                //总页数<=每页分页数
                if (PageCount <= PaginationNumberCount)
                {
                    #region 总页数<=每页分页数
                    // Every page fits in the window, so all are listed: 7 pages with a window of
                    // 10 gives [1] to [7].
                    for (i = 1; i <= PageCount; i++)
                    {
                        string currentText = "[" + i.ToString() + "]";
                        //当前页等于遍历页
                        if (this.PageIndex_Current == i)
                        {
                            isCurrPage = true;
                            linkIsEnabled = false;
                        }
                        else
                        {
                            isCurrPage = false;
                            linkIsEnabled = true;
                        }
                        sb.Append(GetHyperLink(currentText, i, isCurrPage, linkIsEnabled));
                    }
                    #endregion
                }
                //当前页<=左按钮个数+1
                else if (this.PageIndex_Current <= ButtonCount_Left + 1)
                {
                    #region 当前页<=左按钮个数+1
                    // Near the start the window is pinned to pages 1 through
                    // PaginationNumberCount. With a window of 10 (left 4) and 30 pages, current
                    // page 5 satisfies 5 <= 4 + 1, so [1] to [10] are shown.
                    for (int n = 1; n <= PaginationNumberCount; n++)
                    {
                        string currentText = "[" + n.ToString() + "]";
                        //当前页等于遍历页
                        if (this.PageIndex_Current == n)
                        {
                            isCurrPage = true;
                            linkIsEnabled = false;
                        }
                        else
                        {
                            isCurrPage = false;
                            linkIsEnabled = true;
                        }
                        sb.Append(GetHyperLink(currentText, n, isCurrPage, linkIsEnabled));
                    }
                    #endregion
                }
                //总页数大于可分页显示数量的情况
                else
                {
                    #region 总页数大于可分页显示数量的情况
                    // Otherwise the window centres on the current page and stops at PageCount.
                    // With 30 pages and a window of 10, current page 15 shows [11] to [20], and
                    // current page 28 shows [24] to [30], only seven links.
                    for (i = this.PageIndex_Current - ButtonCount_Left; i <= this.PageIndex_Current + ButtonCount_Right && i <= PageCount; i++)
                    {
                        string currentText = "[" + i.ToString() + "]";
                        //当前页等于遍历页
                        if (this.PageIndex_Current == i)
                        {
                            isCurrPage = true;
                            linkIsEnabled = false;
                        }
                        else
                        {
                            isCurrPage = false;
                            linkIsEnabled = true;
                        }
                        sb.Append(GetHyperLink(currentText, i, isCurrPage, linkIsEnabled));
                    }
                    #endregion
                }

            }



            //显示[下一页]
            int Current_Next = this.PageIndex_Current + 1;
            // The next link is live while the current page is below PageCount; on the last page it
            // is a disabled span.
            if (PageCount > 1)
            {
                string strNext = "";
                //有下一页
                if (this.PageIndex_Current < this.PageCount)
                {
                    strNext = GetHyperLink("下一页", Current_Next, true);
                }
                else//无下一页
                {
                    strNext = GetHyperLink("下一页", Current_Next, false);
                }
                sb.Append(strNext);
            }
            #endregion

            #region 在指定位置显示自定义的Html内容

            // The filled-in info text is written before the links, separated from them by four
            // non-breaking spaces.
            string pageInfo = CustomPageInfo.Replace("{rdcnt}", this.RdCnt.ToString());
            pageInfo = pageInfo.Replace("{pagecount}", this.PageCount.ToString());
            pageInfo = pageInfo.Replace("{currpage}", this.PageIndex_Current.ToString());
            writer.Write(pageInfo);
            writer.Write("&nbsp;&nbsp;&nbsp;&nbsp;");
            writer.Write(sb.ToString());
            #endregion
        }

        private void RenderPrevNext(HtmlTextWriter writer)
        {
            int urlPageIndex = 0;
            if (PagingByURL)
            {
                // Same query-string rules as in RenderNumeric. With no records PageCount is 0, so
                // any Page value clamps to 0 and the setter turns it into 1.
                try
                {
                    urlPageIndex = int.Parse(Context.Request.QueryString["Page"]);
                    if (urlPageIndex >= PageCount) { urlPageIndex = PageCount; };

                }
                catch
                {
                    urlPageIndex = this.PageIndex_First;//若不传参，则默认为1
                }
                this.PageIndex_Current = urlPageIndex;
            }

            #region 判断参数分页不需要时
            //先判断内部的分页传递是否可用
            if (PageNameWithParms.EndsWith("?") || PageNameWithParms.EndsWith("&"))
            {
                PageNameWithParms = PageNameWithParms + "RdCnt=" + RdCnt + "&";
            }
            else if (PageNameWithParms.IndexOf("?") != -1)
            {
                PageNameWithParms = PageNameWithParms + "&RdCnt=" + RdCnt + "&";
            }
            else
            {
                PageNameWithParms = PageNameWithParms + "?RdCnt=" + RdCnt + "&";
            }
            #endregion

            #region 分页按钮
            // The order is fixed: first, previous, next, last. Each link already ends in a space,
            // and Join adds one more between them.
            System.Collections.Generic.List<string> paginationBtns = new System.Collections.Generic.List<string>();
            paginationBtns.Add(FirstPage);
            paginationBtns.Add(PrevPage);
            paginationBtns.Add(NextPage);
            paginationBtns.Add(LastPage);

            string paginationBtn = string.Join(" ", paginationBtns.ToArray());
            #endregion

            #region 在指定位置显示自定义的Html内容
            string pageInfo = CustomPageInfo.Replace("{rdcnt}", this.RdCnt.ToString());
            pageInfo = pageInfo.Replace("{pagecount}", this.PageCount.ToString());
            pageInfo = pageInfo.Replace("{currpage}", this.PageIndex_Current.ToString());
            writer.Write(pageInfo);
            writer.Write("&nbsp;&nbsp;&nbsp;&nbsp;");
            writer.Write(paginationBtn);
            #endregion
        }

        /// <summary>
        /// [首页]
        /// </summary>
        private string FirstPage
        {
            get
            {
                bool linkIsEnabled = true;
                // First and previous are disabled on page 1.
                if (PageIndex_Current == PageIndex_First)
                {
                    linkIsEnabled = false;
                }
                return GetHyperLink("首页", PageIndex_First, linkIsEnabled);
            }
        }
        /// <summary>
        /// [上一页]
        /// </summary>
        private string PrevPage
        {
            get
            {
                bool linkIsEnabled = true;
                if (PageIndex_Current == PageIndex_First)
                {
                    linkIsEnabled = false;
                }
                return GetHyperLink("上一页", PageIndex_Prev, linkIsEnabled);
            }
        }

        /// <summary>
        /// [下一页]
        /// </summary>
        private string NextPage
        {
            get
            {
                bool linkIsEnabled = true;
                // Next and last are disabled on the last page, and also when PageCount is 0, so an
                // empty result shows no live links there.
                if (PageIndex_Current == PageIndex_Last || PageIndex_Last == 0)
                {
                    linkIsEnabled = false;
                }
                return GetHyperLink("下一页", PageIndex_Next, linkIsEnabled);
            }
        }


        /// <summary>
        /// [末页]
        /// </summary>
        private string LastPage
        {
            get
            {
                bool linkIsEnabled = true;
                if (PageIndex_Current == PageIndex_Last || PageIndex_Last == 0)
                {
                    linkIsEnabled = false;
                }
                return GetHyperLink("末页", PageIndex_Last, linkIsEnabled);
            }
        }

        /// <summary>
        /// Used for the numeric window. In URL mode, a disabled entry that is the current page gets
        /// class pagination_CurrPage, and other disabled entries get no class. In postback mode,
        /// disabled entries, the current page included, get pagination_NoLinkText, so stylesheets
        /// need to cover both classes.
        /// </summary>
        private string GetHyperLink(string text, int pageIndex, bool isCurrPage, bool linkIsEnabled)
        {
            string css = "";
            //默认是<a>Hyper Link文本，因此当所获得的linkIsEnabled=false的时候说明不能跳转要通过类样式<span class="pagination_NoLinkText">...</span>使文本输出没有热点，无样式加深


            if (!linkIsEnabled)
            {
                css = @" class=""pagination_NoLinkText"" ";
            }

            if (PagingByURL)
            {
                if (linkIsEnabled)
                {
                    // URL links append Page=n to the prepared address, for example
                    // list.aspx?RdCnt=25&Page=3.
                    return "<a href=\"" + PageNameWithParms + "Page=" + pageIndex.ToString() + "\">" + text.ToString() + "</a> ";
                }
                else//不能跳转时就输出这个触发
                {
                    // Drops the pagination_NoLinkText class set above, so only the current page
                    // carries a class.
                    css = "";
                    if (isCurrPage)
                    {
                        css = @" class=""pagination_CurrPage"" ";
                    }
                    return "<span" + css + ">" + text + "</span> ";
                }
            }
            //PostBack地址绑定
            if (linkIsEnabled)
            {
                // The postback link carries the page number as its event argument, which comes
                // back to RaisePostBackEvent.
                return "<a href=\"" + GetPostBackHyperLink(pageIndex) + "\">" + text + "</a> ";
            }
            else//不能跳转时就输出这个触发
            {
                return "<span" + css + ">" + text + "</span> ";
            }
        }

        /// <summary>
        /// Used for the first/previous/next/last links and for the numeric form's previous and next
        /// links. Disabled entries get pagination_NoLinkText in both modes.
        /// </summary>
        private string GetHyperLink(string text, int pageIndex, bool linkIsEnabled)
        {
            string css = "";

            //默认是<a>Hyper Link文本，因此当所获得的linkIsEnabled=false的时候说明不能跳转要通过类样式<span class="pagination_NoLinkText">...</span>使文本输出没有热点，无样式加深
            if (!linkIsEnabled)
            {
                css = @" class=""pagination_NoLinkText"" ";
            }
            if (PagingByURL)
            {
                if (linkIsEnabled)
                {
                    return "<a href=\"" + PageNameWithParms + "Page=" + pageIndex.ToString() + "\" >" + text.ToString() + "</a> ";
                }
                else//不能跳转时就输出这个触发
                {
                    return "<span" + css + ">" + text + "</span> ";
                }
            }

            //PostBack地址绑定
            if (linkIsEnabled)
            {
                return "<a href=\"" + GetPostBackHyperLink(pageIndex) + "\">" + text + "</a> ";
            }
            else//不能跳转时就输出这个触发
            {
                return "<span" + css + ">" + text + "</span> ";
            }
        }

        /// <summary>
        /// PostBack地址绑定
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        private string GetPostBackHyperLink(int pageIndex)
        {
            // Produces a javascript: URL that posts back with this control as the target and the
            // page number as the argument.
            return Page.ClientScript.GetPostBackClientHyperlink(this, pageIndex.ToString());
        }

        #endregion
        /// <summary>
        /// 页面回传
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            // The argument is the page number written into the link; a non-numeric value makes
            // int.Parse throw FormatException.
            int newPageIndex = int.Parse(eventArgument);
            // The index goes through the setter, so 0 or a negative value becomes 1 before any
            // handler sees it.
            this.PageIndex_Current = newPageIndex;
            //注入页面切换事件
            PageChangingEventArgs pageIndexChangingEventArgs = new PageChangingEventArgs(this.PageIndex_Current);
            this.OnPageChanging(pageIndexChangingEventArgs);
        }


        protected virtual void OnPageChanging(PageChangingEventArgs e)
        {
            // With PageChanging subscribers, they run first and PageChanged then receives the same
            // PageChangingEventArgs. Without them, PageChanged receives EventArgs.Empty, so
            // PageChanged handlers cannot rely on the argument type.
            PageChangingEventHandler handler = (PageChangingEventHandler)Events[EventPageChanging];
            if (handler != null)
            {
                handler(this, e);
                // NewPageIndex is read-only, so this re-stores the index carried by the arguments;
                // handlers cannot change the target page through e.
                this.PageIndex_Current = e.NewPageIndex;
                this.OnPageChanged(e);
            }
            else
            {
                this.OnPageChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// 注册PageChanged事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPageChanged(EventArgs e)
        {
            // Handlers are kept in the control's Events list under the static key objects, not in
            // per-instance delegate fields.
            EventHandler handler = (EventHandler)Events[EventPageChanged];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        //注册PageChanged事件
        protected virtual void OnPageChangedAbc(EventArgs e)
        {
            // Raises PageChanged exactly as OnPageChanged does.
            EventHandler handler = (EventHandler)Events[EventPageChanged];

            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion
        #region Public Events

        /// <summary>
        /// 注入PageChanging方法，即将修改页面索引的时候负责触发相应的方法
        /// </summary>
        public event PageChangingEventHandler PageChanging
        {
            add
            {
                Events.AddHandler(EventPageChanging, value);
            }

            remove
            {
                Events.RemoveHandler(EventPageChanging, value);
            }
        }
        /// <summary>
        /// 当一个搜索才进行索引修改而此处是针对本次修改完成后进行的
        /// </summary>
        public event EventHandler PageChanged
        {
            add
            {
                Events.AddHandler(EventPageChanged, value);
            }
            remove
            {
                Events.RemoveHandler(EventPageChanged, value);
            }
        }
        #endregion
        #region Private Data members
        /// <summary>
        /// 页面转移
        /// </summary>
        private static readonly object EventPageChanging = new object();
        /// <summary>
        /// 页面转移后回传
        /// </summary>
        private static readonly object EventPageChanged = new object();

        /// <summary>
        /// Captured from HttpContext.Current when the control is constructed. URL paging reads the
        /// Page query value through it.
        /// </summary>
        private System.Web.HttpContext Context = System.Web.HttpContext.Current;

        #endregion
        #region Custom Event Args and Delegates

        /// <summary>
        /// 自定义的枚举变量类型
        /// </summary>
        public enum Style
        {
            /// <summary>
            /// The style used when PaginationStyle is unset.
            /// </summary>
            PrevNext = 1,
            Numeric = 2
        }

        /// <summary>
        /// 自定义PageChangingEventArgs事件类
        /// </summary>
        public sealed class PageChangingEventArgs : CancelEventArgs
        {
            /// <summary>
            /// The target page index, fixed at construction.
            /// </summary>
            private readonly int _newpageindex;
            public PageChangingEventArgs(int newPageIndex)
            {
                _newpageindex = newPageIndex;
            }
            public int NewPageIndex
            {
                get
                {
                    return _newpageindex;
                }
            }
        }

        /// <summary>
        /// 自定一委托
        /// </summary>
        /// <param name="src"></param>
        /// <param name="e"></param>
        public delegate void PageChangingEventHandler(object src, PageChangingEventArgs e);
        #endregion
    }
}
