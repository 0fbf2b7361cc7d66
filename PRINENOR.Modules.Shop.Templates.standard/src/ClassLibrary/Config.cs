/*
 * Holds the shop root virtual path as a const, fixed when the code is compiled.
 */
using System.Web;
using System.Web.UI;

namespace PRINENOR.Modules.Shop.Templates.standard.ClassLibrary
{
    public class Config
    {
        /// <summary>
        /// 商城根虚拟路径
        /// </summary>
        public const string ShopRoot = "/shop";
    }//end Class Config


}//end Namespace
