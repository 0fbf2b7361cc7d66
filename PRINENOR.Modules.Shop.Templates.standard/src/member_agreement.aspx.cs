/*
 * On the first request, the page loads the shop's configuration items and puts the
 * MEMBER_AGREEMENT value into content for the page markup.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class member_agreement : BasePage
    {
        protected string content;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                content = string.Empty;

                DataTable dtbConfigData = PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig2.GetConfigItemDataList();
                content = GetConfigValue(dtbConfigData, "MEMBER_AGREEMENT");
                
            }
        }

        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // Indexing the first matching row throws if no row has that key, so the key must exist
            // in the configuration data.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }
    }
}
