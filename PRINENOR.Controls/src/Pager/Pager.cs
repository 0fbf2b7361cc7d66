/*
 * Builds an HTML pager from a page count the caller already knows. It uses the same window layout
 * as the record-based pagers: counter, first and last links, a window of numbered links, an
 * inline-styled jump box and an inline PageTo script. Links are the escaped pageName followed
 * directly by Page=n, so pageName must already end in ? or &, e.g. list.aspx? gives
 * list.aspx?Page=2.
 */
namespace Pager
{
	/// <summary>
	/// Summary description for Pager.
	/// </summary>
	public class Pager
	{
		/// <summary>
		/// Sets the default captions; the other constructor takes all four captions from the
		/// caller.
		/// </summary>
		public Pager()
		{
			pageNav = null;
			firstPage = null;
			lastPage = null;
			pageTo = null;
			pageNav = "分页：";
			firstPage = "首页";
			lastPage = "末页";
			pageTo = "转到";
		}

		/// <summary>
		/// 自定义分页样式的构造函数
		/// </summary>
		/// <param name="_pageNav">分页标签</param>
		/// <param name="_firstPage">首页</param>
		/// <param name="_lastPage">末页</param>
		/// <param name="_pageTo">转到</param>
		public Pager(string _pageNav,string _firstPage,string _lastPage,string _pageTo)
		{
			pageNav = null;
			firstPage = null;
			lastPage = null;
			pageTo = null;
			pageNav = _pageNav;
			firstPage = _firstPage;
			lastPage = _lastPage;
			pageTo = _pageTo;
		}

		/// <summary>
		/// pageNav precedes the current/total counter, firstPage and lastPage label the two end
		/// links, and pageTo is the jump button's text.
		/// </summary>
		private string firstPage;
		private string lastPage;
		private string pageNav;
		private string pageTo;

		/// <summary>
		/// 设置URL地址自动加Page参数.
		/// </summary>
		private string ALink(int pageIndex,string pageName){
			// Writes a non-current page as a bracketed link; pageName arrives here already escaped
			// by ShowPageNavigation.
			return "<a href=" + pageName + "Page=" + pageIndex + " >[" + pageIndex.ToString() + "]</a> ";
		}//end method ALink()

		/// <summary>
		/// Space, control characters, quotes, angle brackets, backslash, backtick, DEL and
		/// U+2028/U+2029 become %XX UTF-8 bytes, e.g. ' becomes %27. This keeps pageName from
		/// ending the unquoted href or the single-quoted script string early.
		/// </summary>
		private static string EscapeUrl(string url){
			if(url == null){return url;}
			System.Text.StringBuilder sb = new System.Text.StringBuilder(url.Length);
			foreach(char c in url){
				if(c <= ' ' || c == '"' || c == '\'' || c == '<' || c == '>' || c == '\\' || c == '`' || c == '\u007f' || c == '\u2028' || c == '\u2029'){
					foreach(byte b in System.Text.Encoding.UTF8.GetBytes(new char[]{c})){
						sb.Append('%').Append(b.ToString("X2"));
					}
				}else{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// 产生分页字符串
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageCount">总页数</param>		
		/// <param name="showPageNum">分页导航区显示的导航页数量,如果显示4个或6个,则当前页码左右各两个或各三个</param>
		/// <param name="pageName">当前页码的URL地址路径,一般同Request.ServerVariables("URL")</param>
		/// <param name="formName">表单名</param>
		/// <returns>分页字符串</returns>
		public string ShowPageNavigation(int currPage, int pageCount, int showPageNum,
			string pageName, string formName){
			// With zero pages the method returns only a zero-page message.
			if(pageCount == 0){return "共 0 页";}

			// A currPage past the end is not clamped here; the method returns an error message
			// instead of markup.
			if(currPage > pageCount && pageCount > 0){
				return "当前页码大于总页数,无法生成分页字符串!";
			}

			if(formName == "" || formName == null){formName = "forms[0]";}

			pageName = EscapeUrl(pageName);

			//要显示的页码个数如果是偶数,取前一个数的一半.否则直接取一半.
			int back, forward;
			// showPageNum 4 gives back 1 and forward 2, and 5 gives 2 and 2; the window runs from
			// currPage - back to currPage + forward, cut at pageCount.
			if(showPageNum%2 != 0){
				back = showPageNum / 2;
				forward = showPageNum / 2;
			}else{
				back = showPageNum / 2 - 1;
				forward = showPageNum / 2;
			}

			System.Text.StringBuilder pageNavigation = new System.Text.StringBuilder(string.Empty);
			//*****************生成首页,转到等各个链接的URL地址并拼凑成分页字符串***********start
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
					// The window is pinned to 1..showPageNum while currPage <= back + 1, so it
					// never begins below page 1.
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
			//******************生成末页,转到等各个链接的URL地址并拼凑成分页字符串***********end
			//***********************加入跳转到第*页的功能及向服务器端提交的验证功能***********start
			pageNavigation.Append("&nbsp;<input name='pageTo' type=text style='font-size:12px;border-width:1px;width:25px;height:16px;border-color:#eeeeee;'>&nbsp;");

			pageNavigation.Append("<input type=button style='font-size:12px;border-width:1px;height:16px;background-color:#f5f5f5;border-color:#dddddd;border-style:solid;' onclick='Javascript:PageTo(document.");
			
			pageNavigation.Append(formName);

			pageNavigation.Append(".pageTo.value);' value='");

			pageNavigation.Append(pageTo);

			pageNavigation.Append("'>");

			pageNavigation.Append("\n");//将以下的代码切换到行首,否则传到浏览器端的Javascript会因为多了空格而无法正常运行
			pageNavigation.Append("<script language='javascript'>");
			pageNavigation.Append("\n");//将以下的代码切换到行首,否则传到浏览器端的Javascript会因为多了空格而无法正常运行
			pageNavigation.Append("<!--");
			pageNavigation.Append("\n");//将以下的代码切换到行首,否则传到浏览器端的Javascript会因为多了空格而无法正常运行
			pageNavigation.Append("function PageTo(obj)");
			pageNavigation.Append("{");
			// Empty input alerts and returns; otherwise every character must be 0-9 before the
			// browser goes to pageName + Page=<input>.
			pageNavigation.Append("if(obj==null||obj==\"\")");
			pageNavigation.Append("{");
			pageNavigation.Append("alert('请输入要转到的页码!');");
			pageNavigation.Append("return;");
			pageNavigation.Append("}");
			// Navigation fires inside the loop only after the last character has been checked as a digit.
			pageNavigation.Append("for(var i=0;i<obj.length;i++)");
			pageNavigation.Append("{");
			pageNavigation.Append("var theChar=obj.charAt(i);");
			pageNavigation.Append("if(theChar<'0'||theChar>'9')");
			pageNavigation.Append("{");
			pageNavigation.Append("alert('请输入正确的页码!');break;");
			pageNavigation.Append("}");
			pageNavigation.Append("else");
			pageNavigation.Append("{if(i==obj.length-1){window.location.href='" + pageName + "Page='+obj;}}");
			pageNavigation.Append("}");
			pageNavigation.Append("}");
			pageNavigation.Append("//-->\n");
			pageNavigation.Append("</script>");
			//************************加入跳转到第*页的功能及向服务器端提交的验证功能***********end
			return pageNavigation.ToString();
		}//end method ShowPageNavigation()
	}//end class Pager
}
