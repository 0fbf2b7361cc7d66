/*
 * Builds the HTML for a product thumbnail. It is an img tag pointing into the "/s/" subfolder of
 * the product root folder, or a placeholder div when no image name is given.
 */
using System.Web;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.UIHelpers
{
    public class ProductHelper
    {
        public static string ShowProductImage(string productImage)
        {
            // Null and empty names both take the placeholder branch, but a whitespace-only name
            // still produces an img tag.
            if (!string.IsNullOrEmpty(productImage))
            {
                return "<img class='productImage' src='" + PRINENOR.Modules.Shop.Core.Config.ResourceConfig.GetProductRootFolder() + "/s/" + productImage + "' />";
            }
            else
            {
                return "<div class='noImage'>暂无图片</div>";
            }
        }
    }//end Class
}//end Namespace
