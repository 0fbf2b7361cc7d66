/*
 * Records site templates in Shop_SiteTemplates; Add refuses a Template_Code that is already there
 * and otherwise inserts the row and stores the new RID.
 */
using System;
using System.Data;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Basic;

namespace PRINENOR.Modules.Shop.Core.Business.Basic
{
    /// <summary>
    /// 网站模板（043 basic/sitetemplate_import 导入、sitetemplate_change 应用）
    /// </summary>
    public class SiteTemplate
    {
        private static readonly TableGateway<SiteTemplateInfo> templates = new TableGateway<SiteTemplateInfo>("Shop_SiteTemplates", "RID");

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return templates.GetDataList(sqlFilter, orderBy);
        }

        /// <summary>
        /// 该模板代码是否已登记
        /// </summary>
        public bool ExistsByID(string templateCode)
        {
            // Matches on Template_Code through a parameterised condition; true when any row has
            // that code.
            return templates.Exists("Template_Code=@Code", TableGateway<SiteTemplateInfo>.MakeParam("@Code", templateCode));
        }

        public bool Add(SiteTemplateInfo info, out string errorInfo)
        {
            errorInfo = null;
            // The duplicate check runs before the insert; adding an existing code returns false,
            // puts the code in the message and writes no row.
            if (ExistsByID(info.Template_Code))
            {
                errorInfo = "系统中已经存在模板：" + info.Template_Code;
                return false;
            }
            info.RID = templates.Insert(info);
            return info.RID > 0;
        }
    }
}
