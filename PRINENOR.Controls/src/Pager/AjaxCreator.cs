/*
 * Builds the HTML for an AJAX pager and registers the client script that loads page content
 * through an ASP.NET client callback. The constructors fix a display style and label texts.
 * ShowPageNavigation turns a record count, page size and current page into markup whose shape
 * depends on that style, and returns the page count through an out parameter. Links in the markup
 * call ObvaLinPager_* client functions. RegisterClientScript emits a CurrPage hidden field, the
 * PageTo, ShowData and PageNavTo functions, and an on-load call of PageTo. The page given to
 * RegisterClientScript must implement ICallbackEventHandler, because GetCallbackEventReference
 * needs that to produce the callback call.
 */
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PRINENOR.Controls.Pager {
    /// <summary>
    /// 客户端分页数据控件
    /// </summary>
    public class AjaxCreator {
        /// <summary>
        /// Chooses which branch of ShowPageNavigation renders. NORMAL, SIMPLE and NUMERIC produce
        /// markup; BAIDUSTYLE, GOOGLESTYLE and any other value yield a plain message instead.
        /// </summary>
        private Stlye style;
        private string pageNav;
        /// <summary>
        /// These texts appear as given in the generated links: firstPage and lastPage label the
        /// first and last links, and pageTo labels the goto link.
        /// </summary>
        private string firstPage;
        private string lastPage;
        private string pageTo;

        /// <summary>
        /// Default setup: NORMAL style with the built-in Chinese labels.
        /// </summary>
        public AjaxCreator() {
            this.style = Stlye.NORMAL;
            this.pageNav = "分页：";
            this.firstPage = "首页";
            this.lastPage = "末页";
            this.pageTo = "转到";
        }
        /// <summary>
        /// Caller-chosen style with the default labels.
        /// </summary>
        public AjaxCreator(Stlye style) {
            this.style = style;
            this.pageNav = "分页：";
            this.firstPage = "首页";
            this.lastPage = "末页";
            this.pageTo = "转到";
        }
        /// <summary>
        /// Lets callers replace every label; a null label concatenates as empty text in the markup.
        /// </summary>
        public AjaxCreator(Stlye style, string _pageNav, string _firstPage, string _lastPage, string _pageTo) {
            this.style = style;
            this.pageNav = _pageNav;
            this.firstPage = _firstPage;
            this.lastPage = _lastPage;
            this.pageTo = _pageTo;
        }


        /// <summary>
        /// Custom labels with the NORMAL style, matching the parameterless constructor's style.
        /// </summary>
        public AjaxCreator(string _pageNav, string _firstPage, string _lastPage, string _pageTo) {
            this.style = Stlye.NORMAL;
            this.pageNav = _pageNav;
            this.firstPage = _firstPage;
            this.lastPage = _lastPage;
            this.pageTo = _pageTo;
        }

        /// <summary>
        /// Supplies the default unit and entity words and delegates all work to the full overload.
        /// NORMAL uses both words in its total line; SIMPLE uses only the entity word.
        /// </summary>
        public string ShowPageNavigation(int currPage, int rdCnt, int pageSize,int showPageNum,string formName,out int pageCount)
        {
            string dataUnitName = "条";
            string dataEntityName = "记录";
            return ShowPageNavigation(currPage, rdCnt, pageSize, showPageNum, formName, dataUnitName, dataEntityName, out pageCount);
        }


        /// <summary>
        /// Returns the pager HTML for the current style and sets pageCount to the number of pages.
        /// pageSize must be non-zero, since rdCnt is divided by it. A currPage above the last page
        /// is lowered to it, but a value below 1 passes through unchanged. showPageNum is the most
        /// numbered links shown.
        /// </summary>
        public string ShowPageNavigation(int currPage, int rdCnt, int pageSize, int showPageNum, string formName, string dataUnitName,string dataEntityName, out int pageCount) {
            // Assigned first so the out parameter holds 0 on the early return for an empty result.
            pageCount = 0;
            // Zero records return before any style is checked, so every style gives the same plain
            // text here.
            if (rdCnt == 0) {
                return "共 0 页";
            }

            int back, forward;

            // Ceiling division: 25 records at 10 per page leave remainder 5, so 25 / 10 + 1 = 3
            // pages; 30 records give exactly 3.
            int pgMax = (rdCnt % pageSize == 0) ? rdCnt / pageSize : (rdCnt / pageSize + 1);
            pageCount = pgMax;

            // Clamps a stale page number, e.g. currPage 5 after the count drops to 3 pages becomes
            // 3.
            if (currPage > pgMax && pgMax > 0) {
                currPage = pgMax;
            }

            if (formName == "" || formName == null) {
                formName = "forms[0]";
            }

            // back is how many links sit before the current page and forward how many after, so that back + 1
            // + forward equals showPageNum. Odd 5 gives back=2, forward=2; even 6 gives back=2, forward=3, placing the
            // extra link after the current page.
            if (showPageNum % 2 != 0) {
                back = showPageNum / 2;
                forward = showPageNum / 2;
            }
            else {
                back = showPageNum / 2 - 1;
                forward = showPageNum / 2;
            }

            // NORMAL writes, in order: totals, page size with a change link, first and previous
            // links, the numbered window, next and last links, a goto link, and two hidden panels
            // for picking a page size and typing a page number.
            if (this.style == Stlye.NORMAL) {
                StringBuilder strPageNav = new StringBuilder(string.Empty);

                // prevPage and nextPage start at currPage. On the first page the previous link
                // therefore targets page 1, and on the last page the next link targets pgMax
                // rather than a page outside 1..pgMax.
                int prevPage = currPage;
                int nextPage = currPage;

                if (currPage > 1) {
                    prevPage = currPage - 1;
                }
                if (currPage < pgMax) {
                    nextPage = currPage + 1;
                }

                // The record count and page count sit in spans with the totalRecord and pageCount
                // classes, with the unit and entity words between them.
                strPageNav.Append("<span class=\"text\" style=\"padding-left:5px;\">共 <span class=\"totalRecord\">" + rdCnt.ToString() + "</span> "+dataUnitName+dataEntityName+"，分 <span class=\"pageCount\">" + pageCount.ToString() + "</span> 页显示</span>");
                // Shows the current page size; the 改 link calls ObvaLinPager_changePageSize with
                // the link element as argument.
                strPageNav.Append("<span class=\"text\">页大小："+pageSize.ToString()+"(<a style=\"cursor:pointer;\" onclick=\"ObvaLinPager_changePageSize(this)\">改</a>)</span>");
                strPageNav.Append(@"<a href=""javascript:ObvaLinPager_pageTo(1);"" class=""pageLink firstPage"">" + this.firstPage + @"</a><a href=""javascript:ObvaLinPager_pageTo(" + prevPage.ToString() + @");"" class=""pageLink prevPage"">上页</a>");
                // When pgMax is below 1, no numbered links are written and only the surrounding
                // links remain.
                if (pgMax >= 1) {
                    // Few pages: every page from 1 to pgMax gets a link and no window is needed,
                    // e.g. 4 pages with showPageNum 5 show 1 to 4.
                    if (pgMax <= showPageNum) {
                        for (int i = 1; i <= pgMax; i++) {
                            // The current page is marked both not enabled and current; ALink turns
                            // these flags into CSS classes.
                            bool _enabled = true;
                            bool _isCurrentPage = false;
                            if (currPage == i) {
                                _enabled = false;
                                _isCurrentPage = true;
                            }
                            strPageNav.Append(this.ALink(i, _enabled, _isCurrentPage));
                        }
                    }
                    else {
                        // Near the start, a centred window would begin below page 1, so the first
                        // showPageNum pages are shown instead. With showPageNum 5 (back 2),
                        // currPage 1, 2 or 3 all show 1 to 5; currPage 4 moves to the centred
                        // branch and shows 2 to 6. Since pgMax exceeds showPageNum here, every
                        // listed page exists.
                        if (currPage <= (back + 1)) { //处理小于等于back时页码处理
                            for (int i = 1; i <= showPageNum; i++) {
                                bool _enabled = true;
                                bool _isCurrentPage = false;
                                if (currPage == i) {
                                    _enabled = false;
                                    _isCurrentPage = true;
                                }
                                strPageNav.Append(this.ALink(i, _enabled, _isCurrentPage));
                            }
                        }
                        else { //处理page大于等于back的情况
                            // Centred window from currPage-back to currPage+forward, cut off at pgMax. With
                            // back=forward=2 and 20 pages, currPage 7 shows 5 to 9 and currPage 20 shows 18
                            // to 20, so near the end fewer links appear.
                            for (int j = currPage - back; j <= (currPage + forward) && j <= pgMax; j++) {
                                bool _enabled = true;
                                bool _isCurrentPage = false;
                                if (currPage == j) {
                                    _enabled = false;
                                    _isCurrentPage = true;
                                }
                                strPageNav.Append(this.ALink(j, _enabled, _isCurrentPage));
                            }
                        }
                    }
                }
                // The last link targets pgMax even when currPage is already there.
                strPageNav.Append(@"<a href=""javascript:ObvaLinPager_pageTo(" + nextPage.ToString() + @");"" class=""pageLink nextPage"">下页</a><a href=""javascript:ObvaLinPager_pageTo(" + pgMax.ToString() + @");"" class=""pageLink lastPage"">" + this.lastPage + @"</a>");

                // The goto link only calls ObvaLinPager_changePageIndex, which receives the link
                // element itself.
                strPageNav.Append(@"<a style=""cursor:pointer;"" onclick=""ObvaLinPager_changePageIndex(this)"" class=""pageLink pageGoto"">" + this.pageTo + @"</a>");
                // The page-size panel starts hidden with display:none; its mouseover and mouseout
                // handlers receive the panel element.
                strPageNav.Append(@"<div class=""pageSizeListPanel"" style=""display:none;""  onmouseover=""ObvaLinPager_showPageSizeListPanel(this)"" onmouseout=""ObvaLinPager_hidePageSizeListPanel(this)"">");
                strPageNav.Append("<ul>");
                // Fixed choices offered for the page size. Each one passes its number to
                // ObvaLinPager_changePageSizeTo.
                strPageNav.Append(@"<li onclick=""ObvaLinPager_changePageSizeTo(10)"">10</li>");
                strPageNav.Append(@"<li onclick=""ObvaLinPager_changePageSizeTo(30)"">30</li>");
                strPageNav.Append(@"<li onclick=""ObvaLinPager_changePageSizeTo(50)"">50</li>");
                strPageNav.Append(@"<li onclick=""ObvaLinPager_changePageSizeTo(100)"">100</li>");
                strPageNav.Append(@"<li onclick=""ObvaLinPager_changePageSizeTo(300)"">300</li>");
                strPageNav.Append(@"<li onclick=""ObvaLinPager_changePageSizeTo(500)"">500</li>");
                strPageNav.Append("</ul>");
                strPageNav.Append("</div>");
                // The goto panel is also hidden at first. Its text box has the fixed id
                // pageIndexGotoBox, and key presses go to ObvaLinPager_gotoBoxKeyDown with the
                // event.
                strPageNav.Append(@"<div class=""pageGotoPanel"" style=""display:none;"" onmouseover=""ObvaLinPager_showPageGotoPanel(this)"" onmouseout=""ObvaLinPager_hidePageGotoPanel(this)"">");
                strPageNav.Append(@"<input type=""text"" class=""gotoBox"" onkeydown=""ObvaLinPager_gotoBoxKeyDown(event)"" id=""pageIndexGotoBox"" />");
                strPageNav.Append(@"<input type=""button"" value=""转到"" onclick=""ObvaLinPager_pageDirectTo(1)"" class=""gotoBtn"" />");
                strPageNav.Append("</div>");

                // Wraps everything in a div with class jtongui-pager, the same wrapper that SIMPLE
                // and NUMERIC return.
                return "<div class=\"jtongui-pager\">" + strPageNav.ToString() + "</div>";
            }

            else if (this.style == Stlye.SIMPLE)
            {
                // SIMPLE keeps NORMAL's first, previous, next, last and goto links and both
                // panels, but drops the numbered window; its totals line shows the current page
                // instead.
                StringBuilder strPageNav = new StringBuilder(string.Empty);

                int prevPage = currPage;
                int nextPage = currPage;

                if (currPage > 1)
                {
                    prevPage = currPage - 1;
                }
                if (currPage < pgMax)
                {
                    nextPage = currPage + 1;
                }

                // Shows pageCount, then the clamped currPage in bold, e.g. 3/2 for page 2 of 3. A
                // requested page past the end displays as pgMax.
                strPageNav.Append("<span class=\"text\">"+dataEntityName+"总数：<span class=\"totalRecord\">" + rdCnt.ToString() + "</span>，分页：<span class=\"pageCount\">" + pageCount.ToString() + "</span>/<b>" + currPage.ToString() + "</b></span>");
                strPageNav.Append("<span class=\"text\">页大小：" + pageSize.ToString() + "(<a style=\"cursor:pointer;\" onclick=\"ObvaLinPager_changePageSize(this)\">改</a>)</span>");
                strPageNav.Append(@"<a href=""javascript:ObvaLinPager_pageTo(1);"" class=""pageLink firstPage"">" + this.firstPage + @"</a><a href=""javascript:ObvaLinPager_pageTo(" + prevPage.ToString() + @");"" class=""pageLink prevPage"">上页</a>");

                strPageNav.Append(@"<a href=""javascript:ObvaLinPager_pageTo(" + nextPage.ToString() + @");"" class=""pageLink nextPage"">下页</a><a href=""javascript:ObvaLinPager_pageTo(" + pgMax.ToString() + @");"" class=""pageLink lastPage"">" + this.lastPage + @"</a>");

                strPageNav.Append(@"<a style=""cursor:pointer;"" onclick=""ObvaLinPager_changePageIndex(this)"" class=""pageLink pageGoto"">" + this.pageTo + @"</a>");
                strPageNav.Append(@"<div class=""pageSizeListPanel"" style=""display:none;""  onmouseover=""ObvaLinPager_showPageSizeListPanel(this)"" onmouseout=""ObvaLinPager_hidePageSizeListPanel(this)"">");
                strPageNav.Append("<ul>");
                strPageNav.Append(@"<li onclick=""ObvaLinPager_changePageSizeTo(10)"">10</li>");
                strPageNav.Append(@"<li onclick=""ObvaLinPager_changePageSizeTo(30)"">30</li>");
                strPageNav.Append(@"<li onclick=""ObvaLinPager_changePageSizeTo(50)"">50</li>");
                strPageNav.Append(@"<li onclick=""ObvaLinPager_changePageSizeTo(100)"">100</li>");
                strPageNav.Append(@"<li onclick=""ObvaLinPager_changePageSizeTo(300)"">300</li>");
                strPageNav.Append(@"<li onclick=""ObvaLinPager_changePageSizeTo(500)"">500</li>");
                strPageNav.Append("</ul>");
                strPageNav.Append("</div>");
                strPageNav.Append(@"<div class=""pageGotoPanel"" style=""display:none;"" onmouseover=""ObvaLinPager_showPageGotoPanel(this)"" onmouseout=""ObvaLinPager_hidePageGotoPanel(this)"">");
                strPageNav.Append(@"<input type=""text"" class=""gotoBox"" onkeydown=""ObvaLinPager_gotoBoxKeyDown(event)"" id=""pageIndexGotoBox"" />");
                strPageNav.Append(@"<input type=""button"" value=""转到"" onclick=""ObvaLinPager_pageDirectTo(1)"" class=""gotoBtn"" />");
                strPageNav.Append("</div>");

                return "<div class=\"jtongui-pager\">" + strPageNav.ToString() + "</div>";
            }

            else if (this.style == Stlye.NUMERIC) {
                // NUMERIC emits only the numbered window, using the same back/forward rules as NORMAL, with
                // no totals or first/last links.
                StringBuilder strPageNav = new StringBuilder(string.Empty);

                if (pgMax >= 1)
                {
                    if (pgMax <= showPageNum)
                    {
                        for (int i = 1; i <= pgMax; i++)
                        {
                            bool _enabled = true;
                            bool _isCurrentPage = false;
                            if (currPage == i)
                            {
                                _enabled = false;
                                _isCurrentPage = true;
                            }
                            strPageNav.Append(this.ALink(i, _enabled, _isCurrentPage));
                        }
                    }
                    else
                    {
                        if (currPage <= (back + 1))
                        { //处理小于等于back时页码处理
                            for (int i = 1; i <= showPageNum; i++)
                            {
                                bool _enabled = true;
                                bool _isCurrentPage = false;
                                if (currPage == i)
                                {
                                    _enabled = false;
                                    _isCurrentPage = true;
                                }
                                strPageNav.Append(this.ALink(i, _enabled, _isCurrentPage));
                            }
                        }
                        else
                        { //处理page大于等于back的情况
                            for (int j = currPage - back; j <= (currPage + forward) && j <= pgMax; j++)
                            {
                                bool _enabled = true;
                                bool _isCurrentPage = false;
                                if (currPage == j)
                                {
                                    _enabled = false;
                                    _isCurrentPage = true;
                                }
                                strPageNav.Append(this.ALink(j, _enabled, _isCurrentPage));
                            }
                        }
                    }
                }

                // The output holds only ALink anchors inside the wrapper, so when pgMax is below 1
                // this is an empty div.
                return "<div class=\"jtongui-pager\">" + strPageNav.ToString() + "</div>";
            }
            else if (this.style == Stlye.BAIDUSTYLE) {
                // BAIDUSTYLE and GOOGLESTYLE return a short text message rather than pager markup;
                // pageCount has still been set for the caller.
                return "该样式暂时不可用.";
            }
            else if (this.style == Stlye.GOOGLESTYLE) {
                return "该样式暂时不可用.";
            }
            else {
                // Any other enum value returns a different message, also with pageCount already
                // set.
                return "该样式不存在.";
            }
        }

        /// <summary>
        /// One numbered link. The current page gets both " current" and " disabled" classes, but
        /// its href still calls ObvaLinPager_pageTo, so any disabling is left to styling or
        /// script.
        /// </summary>
        private string ALink(int pageIndex,bool enabled,bool isCurrentPage)
        {
            // The page number serves both as the argument of ObvaLinPager_pageTo and as the
            // visible link text.
            string pagetoparam = pageIndex.ToString();
            string enableClass="";
            string currentClass="";
            if (!enabled)
            {
                enableClass = " disabled";
            }
            if (isCurrentPage)
            {
                currentClass = " current";
            }
            // Classes come out as pageLink, then " current", then " disabled": class="pageLink
            // current disabled" for the current page and class="pageLink" for the others.
            return @"<a href=""javascript:ObvaLinPager_pageTo(" + pagetoparam + @")"" class=""pageLink" + currentClass + enableClass + @""">" + pagetoparam + @"</a>";
        }


        /// <summary>
        /// 以<paramref name="scriptKeyPrefix"/>为约定关键字注册客户端脚本.
        /// </summary>
        public void RegisterClientScript(Page page, string currPage, string scriptKeyPrefix, string clientObjName) {
            // The hidden field and both script blocks go through the page's ClientScriptManager.
            // currPage becomes the starting value of the hidden field that the on-load script
            // reads.
            ClientScriptManager cs = page.ClientScript;
            // 注册客户端隐藏域
            cs.RegisterHiddenField("CurrPage", currPage);
            // 注册本次关键脚本
            // 第一段脚本
            string scriptKey = scriptKeyPrefix + ".PageTo";
            // Builds one block defining PageTo, ShowData and PageNavTo. PageTo is the single entry
            // point, and both the on-load script and PageNavTo call it.
            StringBuilder sbScript = new StringBuilder();
            sbScript.AppendLine("<script language=\"javascript\" type=\"text/javascript\">");
            sbScript.AppendLine("<!--");
            sbScript.AppendLine("function PageTo(currPage){");
            // clientObjName must be the client id of the element that receives the loaded content.
            // PageTo replaces its innerHTML with a loading message before the callback is sent.
            sbScript.AppendLine("var divDataListObj = document.getElementById(\"" + clientObjName + "\");");
            sbScript.AppendLine("var context = divDataListObj;");
            sbScript.AppendLine("var arg = currPage;");
            sbScript.AppendLine("divDataListObj.innerHTML = \"<div style='padding:10px;text-align:right;'>正在加载...</div>\";");
            // GetCallbackEventReference yields a client call that sends arg to the page's callback
            // handler, then passes the handler's result string, together with context, to
            // ShowData.
            sbScript.AppendLine(cs.GetCallbackEventReference(page, "arg", "ShowData", "context"));
            // Storing the requested page in the hidden field keeps it in the form for a later
            // postback.
            sbScript.AppendLine("document.getElementById(\"CurrPage\").value = currPage;");
            sbScript.AppendLine("}");
            sbScript.AppendLine("function ShowData(result,context)");
            sbScript.AppendLine("{");
            // Writes the callback result straight into the target element, replacing the loading
            // message.
            sbScript.AppendLine("    context.innerHTML = result;");
            sbScript.AppendLine("}");
            //增加转到功能.
            sbScript.Append("function PageNavTo(obj)");
            sbScript.Append("{");
            // PageNavTo alerts and stops on null or empty input and on any character outside 0-9.
            // "12" passes on to PageTo, while "-1" or "1.5" are stopped; "0" or a number past the
            // last page still reaches PageTo.
            sbScript.Append("if(obj==null||obj==\"\")");
            sbScript.Append("{");
            sbScript.Append("alert('请输入要转到的页码!');");
            sbScript.Append("return;");
            sbScript.Append("}");
            sbScript.Append("for(var i=0;i<obj.length;i++)");
            sbScript.Append("{");
            sbScript.Append("var theChar=obj.charAt(i);");
            sbScript.Append("if(theChar<'0'||theChar>'9')");
            sbScript.Append("{");
            sbScript.Append("alert('请输入正确的页码!');return;");
            sbScript.Append("}");
            sbScript.Append("}");
            sbScript.Append("PageTo(obj);");
            sbScript.Append("}");
            sbScript.AppendLine("//-->");
            sbScript.AppendLine("</script>");
            if (!cs.IsStartupScriptRegistered(scriptKey)) {
                // 把脚本代码推送至客户端
                cs.RegisterClientScriptBlock(this.GetType(), scriptKey, sbScript.ToString());
            }
            // 第二段脚本(因包含判定,所以与第一段分开注册)
            string loadKey = scriptKeyPrefix + ".LoadData";
            string loadScript = "<script language=\"javascript\" type=\"text/javascript\">";
            loadScript += "<!--\n";
            // Assigning document.body.onload runs PageTo with the stored CurrPage once the page
            // has loaded, so the first page of data arrives by callback. This assignment replaces
            // any handler set earlier through the same property.
            loadScript += "document.body.onload = function(){PageTo(document.getElementById(\"CurrPage\").value)};";
            loadScript += "//-->";
            loadScript += "</script>";
            if (!cs.IsStartupScriptRegistered(loadKey)) {
                // 把脚本代码推送至客户端
                cs.RegisterClientScriptBlock(this.GetType(), loadKey, loadScript);
            }
        }

        /// <summary>
        /// 以<paramref name="scriptKeyPrefix"/>为约定关键字注册客户端脚本.
        /// </summary>
        public void RegisterClientScript(Page page, string currPage, string scriptKeyPrefix, string clientObjName,string customFunction) {
            // Works like the four-argument overload with two differences. The customFunction text
            // runs after each result is shown, and the first load uses jQuery's ready handler.
            ClientScriptManager cs = page.ClientScript;
            // 注册客户端隐藏域
            cs.RegisterHiddenField("CurrPage", currPage);
            // 注册本次关键脚本
            // 第一段脚本
            string scriptKey = scriptKeyPrefix + ".PageTo";
            StringBuilder sbScript = new StringBuilder();
            sbScript.AppendLine("<script language=\"javascript\" type=\"text/javascript\">");
            sbScript.AppendLine("<!--");
            sbScript.AppendLine("function PageTo(currPage){");
            sbScript.AppendLine("var divDataListObj = document.getElementById(\"" + clientObjName + "\");");
            sbScript.AppendLine("var context = divDataListObj;");
            sbScript.AppendLine("var arg = currPage;");
            sbScript.AppendLine("divDataListObj.innerHTML = \"<div style='padding:10px;text-align:right;'>正在加载...</div>\";");
            sbScript.AppendLine(cs.GetCallbackEventReference(page, "arg", "ShowData", "context"));
            sbScript.AppendLine("document.getElementById(\"CurrPage\").value = currPage;");
            sbScript.AppendLine("}");
            sbScript.AppendLine("function ShowData(result,context)");
            sbScript.AppendLine("{");
            sbScript.AppendLine("    context.innerHTML = result;");
            // customFunction is written as a statement after the innerHTML assignment, e.g.
            // "initRows()" becomes "initRows();", so it runs once each page of content is in
            // place.
            sbScript.AppendLine("    "+customFunction+";");
            sbScript.AppendLine("}");
            //增加转到功能.
            sbScript.Append("function PageNavTo(obj)");
            sbScript.Append("{");
            sbScript.Append("if(obj==null||obj==\"\")");
            sbScript.Append("{");
            sbScript.Append("alert('请输入要转到的页码!');");
            sbScript.Append("return;");
            sbScript.Append("}");
            sbScript.Append("for(var i=0;i<obj.length;i++)");
            sbScript.Append("{");
            sbScript.Append("var theChar=obj.charAt(i);");
            sbScript.Append("if(theChar<'0'||theChar>'9')");
            sbScript.Append("{");
            sbScript.Append("alert('请输入正确的页码!');return;");
            sbScript.Append("}");
            sbScript.Append("}");
            sbScript.Append("PageTo(obj);");
            sbScript.Append("}");
            sbScript.AppendLine("//-->");
            sbScript.AppendLine("</script>");
            if (!cs.IsStartupScriptRegistered(scriptKey)) {
                // 把脚本代码推送至客户端
                cs.RegisterClientScriptBlock(this.GetType(), scriptKey, sbScript.ToString());
            }
            // 第二段脚本(因包含判定,所以与第一段分开注册)
            string loadKey = scriptKeyPrefix + ".LoadData";
            string loadScript = "<script language=\"javascript\" type=\"text/javascript\">";
            loadScript += "<!--\n";
            // $(function(){...}) runs PageTo at DOM ready and leaves body.onload untouched; jQuery
            // must be loaded before this block runs.
            loadScript += "$(function() { PageTo(document.getElementById(\"CurrPage\").value); })";
            loadScript += "//-->";
            loadScript += "</script>";
            if (!cs.IsStartupScriptRegistered(loadKey)) {
                // 把脚本代码推送至客户端
                cs.RegisterClientScriptBlock(this.GetType(), loadKey, loadScript);
            }
        }
    }
}
