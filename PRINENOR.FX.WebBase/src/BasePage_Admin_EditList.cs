/*
 * Base for admin list pages that adds only a public page size of 50 records, which list pages read
 * when paging.
 */
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core;
using PRINENOR.BizComponents.CommonEntities.Models;
using PRINENOR.Utils;
using PRINENOR.Controls.Pager;

namespace PRINENOR.FX.WebBase
{
    public class BasePage_Admin_EditList : BasePage_Admin
    {
        /// <summary>
        /// 每页显示记录数
        /// </summary>
        public int pageSize = 50;
    }
}
