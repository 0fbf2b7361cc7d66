/*
 * Builds pager HTML whose links call the client function PageTo directly, and registers the client
 * script that defines PageTo and loads content through an ASP.NET client callback.
 * ShowPageNavigation computes the page count and a window of numbered links. It renders either a
 * NORMAL layout with a red current-page marker and a goto box, or a BAIDUSTYLE layout with
 * previous and next items. RegisterClientScript stores the current page in a CurrPage hidden field
 * and calls PageTo with it on load, so the server page's callback handler supplies each page of
 * data to the target element.
 */
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PRINENOR.Controls.Pager {
    /// <summary>
    /// 客户端分页数据控件
    /// </summary>
    public class AjaxCreator_Old_bak {
        /// <summary>
        /// Only NORMAL and BAIDUSTYLE produce markup here; GOOGLESTYLE and every other value,
        /// SIMPLE and NUMERIC included, return a message.
        /// </summary>
        private Stlye style;
        /// <summary>
        /// pageNav prefixes the NORMAL status text; firstPage, lastPage and pageTo label the first
        /// link, the last link and the goto button.
        /// </summary>
        private string pageNav;
        private string firstPage;
        private string lastPage;
        private string pageTo;

        /// <summary>
        /// Default setup: NORMAL style with the built-in Chinese labels.
        /// </summary>
        public AjaxCreator_Old_bak() {
            this.style = Stlye.NORMAL;
            this.pageNav = "分页：";
            this.firstPage = "首页";
            this.lastPage = "末页";
            this.pageTo = "转到";
        }
        public AjaxCreator_Old_bak(Stlye style) {
            this.style = style;
            this.pageNav = "分页：";
            this.firstPage = "首页";
            this.lastPage = "末页";
            this.pageTo = "转到";
        }
        /// <summary>
        /// Custom labels; a null label concatenates as empty text.
        /// </summary>
        public AjaxCreator_Old_bak(Stlye style, string _pageNav, string _firstPage, string _lastPage, string _pageTo) {
            this.style = style;
            this.pageNav = _pageNav;
            this.firstPage = _firstPage;
            this.lastPage = _lastPage;
            this.pageTo = _pageTo;
        }


        public AjaxCreator_Old_bak(string _pageNav, string _firstPage, string _lastPage, string _pageTo) {
            this.style = Stlye.NORMAL;
            this.pageNav = _pageNav;
            this.firstPage = _firstPage;
            this.lastPage = _lastPage;
            this.pageTo = _pageTo;
        }

        /// <summary>
        /// Same page-count, clamping and back/forward window rules as AjaxCreator. pageSize must be
        /// non-zero. Zero records return early with pageCount 0.
        /// </summary>
        public string ShowPageNavigation(int currPage, int rdCnt, int pageSize,int showPageNum,string formName,out int pageCount) {
            pageCount = 0;
            if (rdCnt == 0) {
                return "共 0 页";
            }

            int back, forward;

            // For example, 25 records at 10 per page leave remainder 5, so 2 + 1 = 3 pages.
            int pgMax = (rdCnt % pageSize == 0) ? rdCnt / pageSize : (rdCnt / pageSize + 1);
            pageCount = pgMax;

            // A page past the end is lowered to the last page, e.g. 7 of 3 becomes 3; values below
            // 1 are kept.
            if (currPage > pgMax && pgMax > 0) {
                currPage = pgMax;
            }

            if (formName == "" || formName == null) {
                formName = "forms[0]";
            }

            // Splits the window into back links before and forward links after the current page.
            // showPageNum 6 gives back=2, forward=3.
            if (showPageNum % 2 != 0) {
                back = showPageNum / 2;
                forward = showPageNum / 2;
            }
            else {
                back = showPageNum / 2 - 1;
                forward = showPageNum / 2;
            }

            // NORMAL writes a status line, a first link, the window, a last link, then a text box
            // and a button calling pageGoTo(); it has no previous or next links.
            if (this.style == Stlye.NORMAL) {
                StringBuilder strPageNav = new StringBuilder(string.Empty);
                // currPage and pgMax are concatenated as integers: the pageNav label, then the
                // current page in red, then "/" and the page count.
                strPageNav.Append(this.pageNav + "<font color=\"red\">" + currPage + "</font>" + "/" + pgMax + "&nbsp;&nbsp;");
                strPageNav.Append(@"<a href=""Javascript:PageTo(1);"">" + firstPage + @"</a> ");
                if (pgMax >= 1) {
                    // All pages fit, so each of 1..pgMax is listed. The current page is red
                    // bracketed text rather than a link, so it cannot be clicked.
                    if (pgMax <= showPageNum) {
                        for (int i = 1; i <= pgMax; i++) {
                            if (currPage == i) {
                                strPageNav.Append("<font color=\"red\">[" + i.ToString() + "]</font> ");
                            }
                            else {
                                strPageNav.Append(this.ALink(i));
                            }
                        }
                    }
                    else {
                        // Start of the list: with showPageNum 5 (back 2) and more than 5 pages,
                        // currPage 1 to 3 show pages 1 to 5.
                        if (currPage <= (back + 1)) { //处理小于等于back时页码处理
                            for (int i = 1; i <= showPageNum; i++) {
                                if (currPage == i) {
                                    strPageNav.Append("<font color=red>[" + i.ToString() + "]</font> ");
                                }
                                else {
                                    strPageNav.Append(this.ALink(i));
                                }
                            }
                        }
                        else { //处理page大于等于back的情况
                            // Centred window cut at pgMax: with back 2, forward 2 and 20 pages,
                            // currPage 20 gives 18 to 20, three entries instead of five.
                            for (int j = currPage - back; j <= (currPage + forward) && j <= pgMax; j++) {
                                if (currPage == j) {
                                    strPageNav.Append("<font color=red>[" + j.ToString() + "]</font> ");
                                }
                                else {
                                    strPageNav.Append(this.ALink(j));
                                }
                            }
                        }
                    }
                }
                strPageNav.Append("<a href=\"Javascript:PageTo(" + pgMax.ToString() + ");\">" + lastPage + "</a>");

                // The goto input has the fixed name and id pageGoToValue; the button calls
                // pageGoTo() with no arguments and shows the pageTo label.
                strPageNav.Append(@"&nbsp;<input name='pageGoToValue' id='pageGoToValue' type='text' class='pageToBox'>&nbsp;");
                strPageNav.Append(@"<input type='button' style='font-size:12px;border-width:1px;height:16px;background-color:#f5f5f5;border-color:#dddddd;border-style:solid;' onclick='pageGoTo()' value='" + pageTo + @"'>");

                // Unlike AjaxCreator, this result has no wrapper element.
                return strPageNav.ToString();
            }
            else if (this.style == Stlye.BAIDUSTYLE) {
                // BAIDUSTYLE writes a previous item, the same numbered window as NORMAL, then a
                // next item, with no totals or first and last links.
                StringBuilder strPageNav = new StringBuilder(string.Empty);
                // adjacentPage first holds the previous page and is reused below for the next
                // page.
                int adjacentPage = currPage - 1;
                // With one page, neither the previous nor the next item appears. On the first page
                // the previous item is grey text instead of a link: pgMax 3 and currPage 1 give a
                // grey 上一页, [1] in red, links [2] and [3], then a 下一页 link.
                if (pgMax > 1) {
                    if (currPage > 1) {
                        strPageNav.Append("<a href=\"Javascript:PageTo(" + adjacentPage.ToString() + ");\">上一页</a>");
                    }
                    else {
                        strPageNav.Append("<font color='#aaaaaa'>上一页</font> ");
                    }
                }

                if (pgMax >= 1) {
                    if (pgMax <= showPageNum) {
                        for (int i = 1; i <= pgMax; i++) {
                            if (currPage == i) {
                                strPageNav.Append("<font color=red>[" + i.ToString() + "]</font> ");
                            }
                            else {
                                strPageNav.Append(this.ALink(i));
                            }
                        }
                    }
                    else {
                        if (currPage <= (back + 1)) { //处理小于等于back时页码处理
                            for (int i = 1; i <= showPageNum; i++) {
                                if (currPage == i) {
                                    strPageNav.Append("<font color=red>[" + i.ToString() + "]</font> ");
                                }
                                else {
                                    strPageNav.Append(this.ALink(i));
                                }
                            }
                        }
                        else { //处理page大于等于back的情况
                            for (int j = currPage - back; j <= (currPage + forward) && j <= pgMax; j++) {
                                if (currPage == j) {
                                    strPageNav.Append("<font color=red>[" + j.ToString() + "]</font> ");
                                }
                                else {
                                    strPageNav.Append(this.ALink(j));
                                }
                            }
                        }
                    }
                }


                adjacentPage = currPage + 1;
                // Mirrors the previous-item rule: on the last page the next item is grey text.
                if (pgMax > 1) {
                    if (currPage < pgMax) {
                        strPageNav.Append("<a href=\"Javascript:PageTo(" + adjacentPage.ToString() + ");\">下一页</a>");
                    }
                    else {
                        strPageNav.Append("<font color='#aaaaaa'>" + "下一页" + "</font>");
                    }
                }

                return strPageNav.ToString();
            }
            else if (this.style == Stlye.GOOGLESTYLE) {
                // GOOGLESTYLE returns a message string, with pageCount already set.
                return "该样式暂时不可用.";
            }
            else {
                return "该样式不存在.";
            }
        }

        /// <summary>
        /// Numbered link in brackets with a trailing space, calling the client PageTo.
        /// </summary>
        private string ALink(int pageIndex) {
            // Page 4, for example, gives a link with text [4] that calls PageTo(4).
            return "<a href=\"Javascript:PageTo(" + pageIndex.ToString() + ");\" >[" + pageIndex.ToString() + "]</a> ";
        }


        /// <summary>
        /// 以<paramref name="scriptKeyPrefix"/>为约定关键字注册客户端脚本.
        /// </summary>
        public void RegisterClientScript(Page page, string currPage, string scriptKeyPrefix, string clientObjName) {
            // Behaves like AjaxCreator's four-argument RegisterClientScript: a hidden CurrPage
            // field, the PageTo, ShowData and PageNavTo block, and a body onload call of PageTo.
            // The page must implement ICallbackEventHandler for the callback reference.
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
            // Produces the client callback call; the server's returned string goes to ShowData,
            // with the target element as context.
            sbScript.AppendLine(cs.GetCallbackEventReference(page, "arg", "ShowData", "context"));
            sbScript.AppendLine("document.getElementById(\"CurrPage\").value = currPage;");
            sbScript.AppendLine("}");
            sbScript.AppendLine("function ShowData(result,context)");
            sbScript.AppendLine("{");
            sbScript.AppendLine("    context.innerHTML = result;");
            sbScript.AppendLine("}");
            //增加转到功能.
            sbScript.Append("function PageNavTo(obj)");
            sbScript.Append("{");
            // Accepts only strings made of 0-9: "3" goes on to PageTo, while "3a" raises an alert.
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
            // Replaces body.onload so that the stored page is loaded by callback after the page
            // loads.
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
            // Same as the four-argument overload, plus customFunction appended as a statement
            // inside ShowData and a jQuery ready handler for the first load.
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
            // Runs after each result is written, e.g. "bindRows()" becomes "bindRows();".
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
            // jQuery must be loaded before this block runs, since $ is called as the script
            // executes.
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
