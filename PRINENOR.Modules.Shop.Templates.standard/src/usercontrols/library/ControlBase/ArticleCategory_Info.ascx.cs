/*
 * Loads one article category by ID for the page. The ID comes from CategoryID or, when that is 0,
 * from the "categoryID" query value; -1 skips the lookup.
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
    /// 文章分类详细的UC 2014-09-09
    /// </summary>
    public partial class ArticleCategory_Info : UserControlBase
    {
        public int _CategoryID;
        public int CategoryID
        {
            get { return _CategoryID; }
            set { _CategoryID = value; }
        }

        private ArticleCategoryInfo _CategoryInfo;
        /// <summary>
        /// Never returns null: when nothing was loaded, or the lookup gave null, it creates and
        /// keeps an empty ArticleCategoryInfo.
        /// </summary>
        public ArticleCategoryInfo CategoryInfo
        {
            get {
                if (_CategoryInfo == null)
                {
                    _CategoryInfo = new ArticleCategoryInfo();
                }
                return _CategoryInfo; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (CategoryID == 0)
            {
                CategoryID = context.GetIntFromQueryString("categoryID");
            }

            // -1 from the query helper is treated as no category given.
            if (CategoryID != -1)
            {
                ArticleCategory category = new ArticleCategory();
                _CategoryInfo = category.GetEntity(CategoryID);
            }

        }

    }

}
