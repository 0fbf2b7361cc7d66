/*
 * Builds an HTML pager string whose links run a browser-side PageNavTo(n) call instead of loading
 * a URL. The four constructors only fill the style and caption fields. ShowPageNavigation derives
 * the page count from the record count and page size, and clamps the current page. It then writes
 * either a NORMAL bar (caption, current/total, first link, numbered window, last link) or a
 * BAIDUSTYLE bar (previous, numbered window, next). ALink formats each non-current number in the
 * window.
 */
namespace PRINENOR.Controls.Pager
{
	using System;
	using System.Web;
	using System.Text;

	/// <summary>
	/// AJAX分页
	/// </summary>
	public class AjaxCreator2 {
		/// <summary>
		/// Selects the branch in ShowPageNavigation; values other than NORMAL and BAIDUSTYLE return
		/// a short message in place of links.
		/// </summary>
		private Stlye style;
		/// <summary>
		/// Caption texts for the NORMAL bar: pageNav precedes the current/total counter, while
		/// firstPage and lastPage are the texts of the two end links.
		/// </summary>
		private string pageNav;
		private string firstPage;
		private string lastPage;
		private string pageTo;

		/// <summary>
		/// 构造函数2
		/// </summary>
		public AjaxCreator2(){
			style = Stlye.NORMAL;
			pageNav = "分页：";
			firstPage = "首页";
			lastPage = "末页";
			pageTo = "转到";
		}

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="style">分页类型/样式</param>
		public AjaxCreator2(Stlye style){
			this.style = style;
			pageNav = "分页：";
			firstPage = "首页";
			lastPage = "末页";
			pageTo = "转到";
		}

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="style">分页类型/样式</param>
		/// <param name="_pageNav">分页导航</param>
		/// <param name="_firstPage">首页</param>
		/// <param name="_lastPage">末页</param>
		/// <param name="_pageTo">跳转</param>
		public AjaxCreator2(Stlye style,string _pageNav,string _firstPage,string _lastPage,string _pageTo){
			this.style = style;
			pageNav = _pageNav;
			firstPage = _firstPage;
			lastPage = _lastPage;
			pageTo = _pageTo;
		}

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="_pageNav">分页导航</param>
		/// <param name="_firstPage">首页</param>
		/// <param name="_lastPage">末页</param>
		/// <param name="_pageTo">跳转</param>
		public AjaxCreator2(string _pageNav,string _firstPage,string _lastPage,string _pageTo){
			style = Stlye.NORMAL;
			pageNav = _pageNav;
			firstPage = _firstPage;
			lastPage = _lastPage;
			pageTo = _pageTo;
		}

		/// <summary>
		/// 获得分页字符串
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="rdCnt">总的记录数</param>
		/// <param name="pageSize">每页显示的记录条数</param>
		/// <param name="showPageNum">要显示的页码个数</param>
		/// <param name="formName">表单名</param>
		/// <returns>分页字符串</returns>
		public string ShowPageNavigation(int currPage, int rdCnt, int pageSize, int showPageNum, string formName){
			// With no records the method returns a zero-page message at once, before the page
			// count is computed.
			if(rdCnt == 0){return "共 0 页";}

			//要显示的页码个数如果是偶数,取前一个数的一半.否则直接取一半.
			int back, forward;
			//总页数
			int pageCount = rdCnt % pageSize == 0 ? rdCnt / pageSize : rdCnt / pageSize + 1;

			// pageCount rounds up, e.g. 45 records at 10 per page give 4 + 1 = 5 pages. A currPage
			// past the end is lowered to the last page, so asking for page 9 of 5 highlights 5.
			if(currPage > pageCount && pageCount > 0){currPage = pageCount;}

			if(formName == "" || formName == null){formName = "forms[0]";}

			// Splits the window around the current page: 5 gives back 2 and forward 2 (pages
			// c-2..c+2), while 6 gives back 2 and forward 3, so the extra slot goes after the
			// current page.
			if(showPageNum%2 != 0){
				back = showPageNum / 2;
				forward = showPageNum / 2;
			}else{
				back = showPageNum / 2 - 1;
				forward = showPageNum / 2;
			}

			//分页样式
			if(style == Stlye.NORMAL){
				StringBuilder pageNavigation = new StringBuilder(string.Empty);
				pageNavigation.Append(pageNav + "<font color=\"red\">" + currPage + "</font>" + "/" + pageCount + "&nbsp;&nbsp;");
				pageNavigation.Append("<a href=\"Javascript:PageNavTo(1);\">" + firstPage + "</a> ");
				
				if(pageCount >= 1){
					// If every page fits in showPageNum slots, all pages are listed; otherwise a
					// sliding window of showPageNum numbers is used.
					if(pageCount <= showPageNum){
						for(int i = 1;i <= pageCount;i++){
							if(currPage == i){
								pageNavigation.Append( "<font color=\"red\">[" + i.ToString() + "]</font> ");
							}else{
								pageNavigation.Append(ALink(i));
							}
						}
					}else{
						// Near the start the window is pinned to 1..showPageNum so it never begins
						// below page 1, e.g. showPageNum 5 and currPage 3 list pages 1..5.
						if(currPage <= back + 1){
							for(int i = 1;i <= showPageNum;i++){
								if(currPage == i){
									pageNavigation.Append( "<font color=red>[" + i.ToString() + "]</font> ");
								}else{
									pageNavigation.Append(ALink(i));
								}
							}
						}else{
							// Past the start the window begins at currPage - back and is cut at
							// pageCount, so it shrinks near the end: 20 pages, showPageNum 5 and
							// currPage 20 list only 18..20.
							for(int i = currPage-back;i <= currPage+forward && i <= pageCount;i++ ){
								if(currPage == i){
									pageNavigation.Append( "<font color=red>[" + i.ToString() + "]</font> ");
								}else{
									pageNavigation.Append(ALink(i));
								}
							}
						}
					}
				}
				
				pageNavigation.Append("<a href=\"Javascript:PageNavTo(" + pageCount.ToString() + ");\">" + lastPage + "</a>");
								
				return pageNavigation.ToString();
			}else if(style == Stlye.BAIDUSTYLE){
				StringBuilder pageNavigation = new StringBuilder(string.Empty);

				int prevPage = currPage-1;
				// Previous and next are written only when there is more than one page; on the
				// first page Previous is greyed text rather than a link.
				if(pageCount > 1){
					string[] parts = null;
					if(currPage > 1){
						parts = new String[]{"<a href=\"Javascript:PageNavTo("+prevPage.ToString()+");\">上一页</a>"};
					}else{
						parts = new String[]{"<font color='#aaaaaa'>上一页</font> "};
					}
					pageNavigation.Append(String.Concat(parts));
				}

				if(pageCount >= 1){
					if(pageCount <= showPageNum){
						for(int i = 1;i <= pageCount;i++){
							if(currPage == i){
								pageNavigation.Append( "<font color=red>[" + i.ToString() + "]</font> ");
							}else{
								pageNavigation.Append(ALink(i));
							}
						}
					}else{
						if(currPage <= back + 1){
							for(int i = 1;i <= showPageNum;i++){
								if(currPage == i){
									pageNavigation.Append( "<font color=red>[" + i.ToString() + "]</font> ");
								}else{
									pageNavigation.Append(ALink(i));
								}
							}
						}else{
							for(int i = currPage-back;i <= currPage+forward && i <= pageCount;i++ ){
								if(currPage == i){
									pageNavigation.Append( "<font color=red>[" + i.ToString() + "]</font> ");
								}else{
									pageNavigation.Append(ALink(i));
								}
							}
						}
					}
				}

				int nextPage = currPage+1;
				if(pageCount > 1){
					string[] parts = null;
					// Next links to currPage + 1 only while currPage < pageCount; on the last page
					// it is greyed text.
					if(currPage < pageCount){
						parts = new String[]{"<a href=\"Javascript:PageNavTo("+nextPage.ToString()+");\">下一页</a>"};
					}else{
						parts = new String[]{"<font color='#aaaaaa'>","下一页","</font>"};
					}
					pageNavigation.Append(String.Concat(parts));
				}
				
				return pageNavigation.ToString();
			}else if(style == Stlye.GOOGLESTYLE){
				return	"该样式暂时不可用.";
			}else{
				return	"该样式不存在.";
			}
		}//end method ShowPageNavigation()

		/// <summary>
		/// Writes a non-current page number as a bracketed link; the caller writes the current page
		/// as red text instead.
		/// </summary>
		private string ALink(int pageIndex){
			return	"<a href=\"Javascript:PageNavTo(" + pageIndex.ToString() + ");\" >[" + pageIndex.ToString() + "]</a> ";
		}

	}//end class AjaxCreator2
}
