/*
 * Checks the pager controls in-process, with no site: Creator's navigation text and Pager2009's
 * rendered HTML.
 */
using PRINENOR.Controls.Pager;
using Xunit;

namespace PRINENOR.Controls.Tests
{
    public class PagerTests
    {
        [Fact]
        public void Normal_ClampsCurrentPageAndLinksCarryRecordCount()
        {
            // With 21 records at 10 per page there are 3 pages, so the requested page 5 comes back
            // through ref clamped to 3.
            int currPage = 5;
            string html = new Creator(Stlye.NORMAL).ShowPageNavigation(ref currPage, 21, 10, 5, "list.aspx", "");
            Assert.Equal(3, currPage);
            Assert.Contains("<font color=red>3</font>/3", html);
            Assert.Contains("list.aspx?RdCnt=21&Page=1", html);
        }

        [Fact]
        public void NoRecords_ShowsZeroPages()
        {
            int currPage = 1;
            // With zero records the whole output is just the zero-pages text.
            Assert.Equal("共 0 页", new Creator().ShowPageNavigation(ref currPage, 0, 10, 5, "list.aspx?a=1&", null));
        }

        [Fact]
        public void Pager2009_NewSearchRecountsPages()
        {
            // Setting RdCnt to 25 gives 3 pages; after RdCnt drops to 5, rendering again must give
            // 1 page.
            var pager = new Pager2009 { PagingByURL = true, RdCnt = 25 };
            Assert.Contains("分 3 页显示", Render(pager));
            pager.RdCnt = 5;
            Assert.Contains("分 1 页显示", Render(pager));
        }

        private static string Render(System.Web.UI.Control control)
        {
            var text = new System.IO.StringWriter();
            // Writes the control's HTML through an HtmlTextWriter into a string.
            control.RenderControl(new System.Web.UI.HtmlTextWriter(text));
            return text.ToString();
        }
    }
}
