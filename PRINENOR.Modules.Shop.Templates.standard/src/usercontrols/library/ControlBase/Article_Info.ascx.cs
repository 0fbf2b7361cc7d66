/*
 * Loads one article by ID for the page and can also raise its hit count. The ID comes from
 * ArticleID or, when that is 0, from the "articleID" query value; -1 means none was given. The
 * ArticleInfo getter hands back an empty object when nothing was loaded.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase
{
    /// <summary>
    /// 文章详细的UC 2014-09-09
    /// </summary>
    public partial class Article_Info : UserControlBase
    {
        public int _ArticleID;
        public int ArticleID
        {
            get { return _ArticleID; }
            set { _ArticleID = value; }
        }

        private ArticleInfo _ArticleInfo;
        /// <summary>
        /// Lazily creates an empty ArticleInfo, so callers get an object even when no article was
        /// found.
        /// </summary>
        public ArticleInfo ArticleInfo
        {
            get {
                if (_ArticleInfo == null)
                {
                    _ArticleInfo = new ArticleInfo();
                }
                return _ArticleInfo; }
        }

        /// <summary>
        /// Defaults to false, so hits are counted only when the page turns this on.
        /// </summary>
        private bool _UpdateHits;
        public bool UpdateHits
        {
            get { return _UpdateHits; }
            set { _UpdateHits = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (ArticleID == 0)
            {
                ArticleID = context.GetIntFromQueryString("articleID");
            }

            if (ArticleID != -1)
            {
                Article article = new Article();
                ArticleInfo articleInfo = article.GetEntity(ArticleID);
                _ArticleInfo = articleInfo;

                // Only runs for a requested article. Any exception from UpdateHits is caught and
                // dropped, so the article still renders if the count fails.
                if (UpdateHits)
                {
                    try
                    {
                        article.UpdateHits(ArticleID);
                    }
                    catch { }
                }
            }

        }
    }
}
