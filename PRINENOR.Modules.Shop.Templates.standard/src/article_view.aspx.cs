/*
 * Shows one article chosen by articleID and counts the view. On the first request it loads the
 * article into articleInfo for the markup and adds a hit only when an article was found. An
 * articleID of -1 ends the response with an error.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;
using BasePage = PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class article_view : BasePage
    {
        /// <summary>
        /// Starts as an empty ArticleInfo, so the markup still has an object on postbacks, where no
        /// load happens.
        /// </summary>
        protected ArticleInfo articleInfo = new ArticleInfo();

        Article article = new Article();

        int articleID;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.articleID = context.GetIntFromQueryString("articleID");

            if (this.articleID == -1)
            {
                Response.Write("参数[articleID]的值无效！");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                this.articleInfo = this.article.GetEntity(this.articleID);

                if (this.articleInfo != null && this.articleInfo.Article_ID != 0)
                {
                    this.article.UpdateHits(this.articleID);
                }
            }
        }
    }
}
