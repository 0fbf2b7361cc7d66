/*
 * Builds an HTML pager whose links are real URLs. The caller's page address gets an RdCnt
 * parameter holding the record count and is then percent-escaped, and each link appends Page=n.
 * ShowPageNavigation takes currPage by reference and writes back the clamped value. It emits a
 * NORMAL or SIMPLE bar (counter, first/last links, numbered window, jump box and inline PageTo
 * script) or a BAIDUSTYLE bar (previous, window, next) using vs_pager_nav classes. GetRdCnt reads
 * that RdCnt parameter back on a later request.
 */
namespace PRINENOR.Controls.Pager
{
	using System;
	using System.Web;
	using System.Text;

	public class Creator{
		/// <summary>
		/// Chooses the branch in ShowPageNavigation; the parameterless constructor picks
		/// BAIDUSTYLE, while the constructor taking only captions picks NORMAL.
		/// </summary>
		private Stlye style;
		/// <summary>
		/// Caption texts for the NORMAL and SIMPLE bars; pageTo becomes the jump button's value
		/// attribute.
		/// </summary>
		private string pageNav;
		private string firstPage;
		private string lastPage;
		private string pageTo;

		public Creator(){
			style = Stlye.BAIDUSTYLE;
			pageNav = "分页：";
			firstPage = "首页";
			lastPage = "末页";
			pageTo = "转到";
		}

		public Creator(Stlye style){
			this.style = style;
			pageNav = "分页：";
			firstPage = "首页";
			lastPage = "末页";
			pageTo = "转到";
		}

		public Creator(Stlye style,string _pageNav,string _firstPage,string _lastPage,string _pageTo){
			this.style = style;
			pageNav = _pageNav;
			firstPage = _firstPage;
			lastPage = _lastPage;
			pageTo = _pageTo;
		}

		public Creator(string _pageNav,string _firstPage,string _lastPage,string _pageTo){
			style = Stlye.NORMAL;
			pageNav = _pageNav;
			firstPage = _firstPage;
			lastPage = _lastPage;
			pageTo = _pageTo;
		}

		public string ShowPageNavigation(ref int currPage,int rdCnt,int pageSize,int showPageNum,string pageName,string formName){
			//要显示的页码个数如果是偶数,取前一个数的一半.否则直接取一半.
			int back, forward;
			// With zero records the method returns a fixed message before any division and before
			// currPage or pageName are changed.
			if(rdCnt == 0){return "共 0 页";}

			int pageCount = rdCnt % pageSize == 0 ? rdCnt / pageSize : rdCnt / pageSize + 1;//总页数

			// Because currPage is a ref parameter, the caller's variable is lowered here too, e.g.
			// page 9 of 5 becomes 5 for the caller. pageCount rounds up: 45 records at 10 per page
			// give 5.
			if(currPage > pageCount && pageCount > 0){
				currPage = pageCount;
			}

			// A base ending in ? or & already has a query, so RdCnt is appended directly;
			// otherwise ? is added first. E.g. list.aspx becomes list.aspx?RdCnt=45&, and
			// list.aspx?id=1& becomes list.aspx?id=1&RdCnt=45&. The trailing & lets every link
			// just append Page=n.
			if(pageName.EndsWith("?")||pageName.EndsWith("&")){
				pageName = pageName + "RdCnt=" + rdCnt + "&";
			}else{
				pageName = pageName + "?RdCnt=" + rdCnt + "&";
			}
			// Escaping runs after RdCnt is added and before pageName is used. The value goes into
			// unquoted href attributes and into a single-quoted script string, and a space or
			// quote would end either one early.
			pageName = EscapeUrl(pageName);

			// formName is placed into document.<formName>.pageTo.value, so the default forms[0]
			// points the jump button at the page's first form.
			if(formName == "" || formName == null){formName = "forms[0]";}

			// Splits the window: an odd showPageNum of 5 gives 2 pages before and 2 after the
			// current one, while an even 6 gives 2 before and 3 after.
			if(showPageNum%2 != 0){
				back = showPageNum / 2;
				forward = showPageNum / 2;
			}else{
				back = showPageNum / 2 - 1;
				forward = showPageNum / 2;
			}

			//分页样式
			//普通样式
			if(style == Stlye.NORMAL){
				// The current page is written as bracketed red text, while other numbers come from
				// ALink without brackets.
				StringBuilder pageNavigation = new StringBuilder(string.Empty);
				pageNavigation.Append(pageNav + "<font color=red>" + currPage + "</font>" + "/" + pageCount + "&nbsp;&nbsp;");
				pageNavigation.Append("<a href=" + pageName + "Page=" + 1 + ">" + firstPage + "</a> ");
				
				if(pageCount >= 1){
					if(pageCount <= showPageNum){
						//总页数小于要显示的页数
						for(int i = 1;i <= pageCount;i++){
							if(currPage == i){
								pageNavigation.Append( "<font color=red>[" + i.ToString() + "]</font> ");
							}else{
								pageNavigation.Append(ALink(i,pageName));
							}
						}
					}else{
						// With more pages than slots, the window is pinned to 1..showPageNum while
						// currPage <= back + 1. Later it runs from currPage - back and stops at
						// pageCount, so 20 pages, 5 slots and page 19 list 17..20.
						if(currPage <= back + 1){
							for(int i = 1;i <= showPageNum;i++){
								if(currPage == i){
									pageNavigation.Append( "<font color=red>[" + i.ToString() + "]</font> ");
								}else{
									pageNavigation.Append(ALink(i,pageName));
								}
							}
						}else{
							for(int i = currPage-back;i <= currPage+forward && i <= pageCount;i++ ){
								if(currPage == i){
									pageNavigation.Append( "<font color=red>[" + i.ToString() + "]</font> ");
								}else{
									pageNavigation.Append(ALink(i,pageName));
								}
							}
						}
					}
				}
				
				pageNavigation.Append("<a href=" + pageName + "Page=" + pageCount + ">" + lastPage + "</a>");
				//加入跳转到第*页的功能及向服务器端提交的验证功能
				string[] parts = new String[]{"&nbsp;<input name='pageTo' type='text' class='pageToBox'>&nbsp;"};
				pageNavigation.Append(String.Concat(parts));
				// The button reads the text box named pageTo inside the form named by formName and
				// passes its text to the PageTo script written below.
				parts = new String[]{"<input type='button' class='pageToButton' onclick='Javascript:PageTo(document.",formName,".pageTo.value);' value='",
									  pageTo,"'>"};
				pageNavigation.Append(String.Concat(parts));
				pageNavigation.Append("\n");//将以下的代码切换到行首,否则传到浏览器端的Javascript会因为多了空格而无法正常运行
				pageNavigation.Append("<script language='javascript'>");
				pageNavigation.Append("\n");//将以下的代码切换到行首,否则传到浏览器端的Javascript会因为多了空格而无法正常运行
				pageNavigation.Append("<!--");
				pageNavigation.Append("\n");//将以下的代码切换到行首,否则传到浏览器端的Javascript会因为多了空格而无法正常运行
				pageNavigation.Append("function PageTo(obj)");
				pageNavigation.Append("{");
				// Empty input stops with an alert. Every character must be 0-9, so 12 navigates to
				// pageName + Page=12, while 1a or -1 alerts and breaks out without navigating.
				pageNavigation.Append("if(obj==null||obj==\"\")");
				pageNavigation.Append("{");
				pageNavigation.Append("alert('Please fill in the PagerBox!');");
				pageNavigation.Append("return;");
				pageNavigation.Append("}");
				// Navigation fires inside the loop only after the last character has been checked as a digit.
				pageNavigation.Append("for(var i=0;i<obj.length;i++)");
				pageNavigation.Append("{");
				pageNavigation.Append("var theChar=obj.charAt(i);");
				pageNavigation.Append("if(theChar<'0'||theChar>'9')");
				pageNavigation.Append("{");
				pageNavigation.Append("alert('Please fill in a valid page number!');break;");
				pageNavigation.Append("}");
				pageNavigation.Append("else");
				pageNavigation.Append("{if(i==obj.length-1){window.location.href='" + pageName + "Page='+obj;}}");
				pageNavigation.Append("}");
				pageNavigation.Append("}");
				pageNavigation.Append("//-->\n");
				pageNavigation.Append("</script>");
				return pageNavigation.ToString();
			}

			//如果分页样式为简单
			if(style == Stlye.SIMPLE){
				// SIMPLE repeats the NORMAL markup line for line, so a change made in one of the
				// two branches does not reach the other.
				StringBuilder pageNavigation = new StringBuilder(string.Empty);
				pageNavigation.Append(pageNav + "<font color=red>" + currPage + "</font>" + "/" + pageCount + "&nbsp;&nbsp;");
				pageNavigation.Append("<a href=" + pageName + "Page=" + 1 + ">" + firstPage + "</a> ");
				
				if(pageCount >= 1){
					if(pageCount <= showPageNum){
						//总页数小于要显示的页数
						for(int i = 1;i <= pageCount;i++){
							if(currPage == i){
								pageNavigation.Append( "<font color=red>[" + i.ToString() + "]</font> ");
							}else{
								pageNavigation.Append(ALink(i,pageName));
							}
						}
					}else{
						if(currPage <= back + 1){
							for(int i = 1;i <= showPageNum;i++){
								if(currPage == i){
									pageNavigation.Append( "<font color=red>[" + i.ToString() + "]</font> ");
								}else{
									pageNavigation.Append(ALink(i,pageName));
								}
							}
						}else{
							for(int i = currPage-back;i <= currPage+forward && i <= pageCount;i++ ){
								if(currPage == i){
									pageNavigation.Append( "<font color=red>[" + i.ToString() + "]</font> ");
								}else{
									pageNavigation.Append(ALink(i,pageName));
								}
							}
						}
					}
				}
				
				pageNavigation.Append("<a href=" + pageName + "Page=" + pageCount + ">" + lastPage + "</a>");
				//加入跳转到第*页的功能及向服务器端提交的验证功能
				string[] parts = new String[]{"&nbsp;<input name='pageTo' type='text' class='pageToBox'>&nbsp;"};
				pageNavigation.Append(String.Concat(parts));
				parts = new String[]{"<input type='button' class='pageToButton' onclick='Javascript:PageTo(document.",formName,".pageTo.value);' value='",
									  pageTo,"'>"};
				pageNavigation.Append(String.Concat(parts));
				pageNavigation.Append("\n");//将以下的代码切换到行首,否则传到浏览器端的Javascript会因为多了空格而无法正常运行
				pageNavigation.Append("<script language='javascript'>");
				pageNavigation.Append("\n");//将以下的代码切换到行首,否则传到浏览器端的Javascript会因为多了空格而无法正常运行
				pageNavigation.Append("<!--");
				pageNavigation.Append("\n");//将以下的代码切换到行首,否则传到浏览器端的Javascript会因为多了空格而无法正常运行
				pageNavigation.Append("function PageTo(obj)");
				pageNavigation.Append("{");
				pageNavigation.Append("if(obj==null||obj==\"\")");
				pageNavigation.Append("{");
				pageNavigation.Append("alert('Please fill in the PagerBox!');");
				pageNavigation.Append("return;");
				pageNavigation.Append("}");
				pageNavigation.Append("for(var i=0;i<obj.length;i++)");
				pageNavigation.Append("{");
				pageNavigation.Append("var theChar=obj.charAt(i);");
				pageNavigation.Append("if(theChar<'0'||theChar>'9')");
				pageNavigation.Append("{");
				pageNavigation.Append("alert('Please fill in a valid page number!');break;");
				pageNavigation.Append("}");
				pageNavigation.Append("else");
				pageNavigation.Append("{if(i==obj.length-1){window.location.href='" + pageName + "Page='+obj;}}");
				pageNavigation.Append("}");
				pageNavigation.Append("}");
				pageNavigation.Append("//-->\n");
				pageNavigation.Append("</script>");
				return pageNavigation.ToString();
			}

			//BaiDu样式
			if(style == Stlye.BAIDUSTYLE){
				StringBuilder pageNavigation = new StringBuilder(string.Empty);

				int prevPage = currPage-1;
				// Previous and next appear only for more than one page; at either end they become
				// vs_pager_nav_disabled spans instead of links.
				if(pageCount > 1){
					string[] parts = null;
					if(currPage > 1){
						parts = new String[]{"<a class='vs_pager_nav' href=",pageName,"Page=",prevPage.ToString(),">上一页</a> "};
					}else{
						parts = new String[]{"<span class='vs_pager_nav vs_pager_nav_disabled'>上一页</span> "};
					}
					pageNavigation.Append(String.Concat(parts));
				}

				if(pageCount >= 1){
					if(pageCount <= showPageNum){
						//总页数小于要显示的页数
						for(int i = 1;i <= pageCount;i++){
							if(currPage == i){
								// The current page is a vs_pager_nav_current span without
								// brackets, matching the unbracketed numbers from ALink.
								pageNavigation.Append( "<span class='vs_pager_nav vs_pager_nav_current'>" + i.ToString() + "</span> ");
							}else{
								pageNavigation.Append(ALink(i,pageName));
							}
						}
					}else{
						if(currPage <= back + 1){
							for(int i = 1;i <= showPageNum;i++){
								if(currPage == i){
									pageNavigation.Append( "<span class='vs_pager_nav vs_pager_nav_current'>" + i.ToString() + "</span> ");
								}else{
									pageNavigation.Append(ALink(i,pageName));
								}
							}
						}else{
							for(int i = currPage-back;i <= currPage+forward && i <= pageCount;i++ ){
								if(currPage == i){
									pageNavigation.Append( "<span class='vs_pager_nav vs_pager_nav_current'>" + i.ToString() + "</span> ");
								}else{
									pageNavigation.Append(ALink(i,pageName));
								}
							}
						}
					}
				}

				int nextPage = currPage+1;
				if(pageCount > 1){
					string[] parts = null;
					// Next links to currPage + 1 only while currPage < pageCount.
					if(currPage < pageCount){
						parts = new String[]{"<a class='vs_pager_nav'  href=",pageName,"Page=",nextPage.ToString(),">","下一页","</a>"};
					}else{
						parts = new String[]{"<span class='vs_pager_nav vs_pager_nav_disabled'>下一页</span>"};
					}
					pageNavigation.Append(String.Concat(parts));
				}
				
				return pageNavigation.ToString();
			}

			// GOOGLESTYLE and any other style value return a short message in place of markup.
			if(style == Stlye.GOOGLESTYLE){
				return	"该样式暂时不可用.";
			}else{
				return	"该样式不存在.";
			}
		}//end method ShowPageNavigation()

		/// <summary>
		/// Builds one page link from the already escaped pageName, e.g.
		/// list.aspx?RdCnt=45&amp;Page=3; all three link-producing styles share it.
		/// </summary>
		private string ALink(int pageIndex,string pageName){
			string[] parts = new String[]{"<a class='vs_pager_nav'  href=",pageName,"Page=",pageIndex.ToString()," >",pageIndex.ToString(),"</a> "};
			return	String.Concat(parts);
		}//end method ALink()

		/// <summary>
		/// Percent-encodes control characters, space, quotes, angle brackets, backslash, backtick,
		/// DEL and U+2028/U+2029 as their UTF-8 bytes. E.g. a space becomes %20, &lt; becomes %3C
		/// and U+2028 becomes %E2%80%A8. Characters such as ? and &amp; pass through unchanged, so
		/// the query structure is kept.
		/// </summary>
		private static string EscapeUrl(string url){
			// A null url is returned as null.
			if(url == null){return url;}
			StringBuilder sb = new StringBuilder(url.Length);
			foreach(char c in url){
				if(c <= ' ' || c == '"' || c == '\'' || c == '<' || c == '>' || c == '\\' || c == '`' || c == '\u007f' || c == '\u2028' || c == '\u2029'){
					foreach(byte b in Encoding.UTF8.GetBytes(new char[]{c})){
						sb.Append('%').Append(b.ToString("X2"));
					}
				}else{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// 获取当前的记录数，防止遍历整个
		/// </summary>
		public int GetRdCnt(int realRdCnt)
		{
			int rdCnt = 0;
            // RdCnt is the parameter ShowPageNavigation writes into every link, so on a page
            // reached through the pager it carries the earlier count. Reading it requires a
            // current HTTP request.
            string sQueryRdCnt = HttpContext.Current.Request.QueryString["RdCnt"];
            if (sQueryRdCnt == null)
            {
                rdCnt = realRdCnt;
            }
            else
            {
                // If RdCnt is absent or unparsable, realRdCnt is used. int.Parse throws on
                // non-integer or overflowing text and the catch takes that path, e.g. RdCnt=abc
                // returns realRdCnt.
                try
                {
                    rdCnt = int.Parse(sQueryRdCnt);
                }
                catch
                {
                    rdCnt = realRdCnt;
                }

            }
			return rdCnt;
		}
	}//end class Creator
}
