using PRINENOR.Modules.Portal.Core.Models.Basic;

namespace PRINENOR.Modules.Portal.Core.Business.Basic
{
    /// <summary>
    /// 网站模板（按模板代码 Template_Code 区分，即 /portal/templates 下的目录名）
    /// </summary>
    public class SiteTemplate : BizBase<SiteTemplateInfo, DataAccess.Basic.SiteTemplate>
    {
        /// <summary>
        /// 该模板代码是否已登记
        /// </summary>
        public bool ExistsByID(string templateCode)
        {
            return dal.ExistsByID(templateCode);
        }
    }
}
