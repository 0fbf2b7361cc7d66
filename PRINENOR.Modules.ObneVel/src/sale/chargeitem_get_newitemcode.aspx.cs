/*
 * Answers a request with a newly generated charge item code as plain text. LoadData asks
 * ChargeItemDict for the next code, and Page_Load writes that code and ends the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Security;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;


namespace PRINENOR.Modules.ObneVel.sale
{
    public class chargeitem_get_newitemcode : BasePage
    {
        #region Page_Load

        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region 加载数据
            string data = string.Empty;
            try
            {
                data = LoadData();
            }
            catch (Exception ex)
            {
                // Any exception from the lookup is answered with the literal text "error" in place
                // of a code.
                Response.Write("error");
                Response.End();
            }


            // This is reached only when no exception occurred, because Response.End in the catch
            // ends the response.
            Response.Write(data);
            Response.End();
            #endregion
        }

        #endregion
        
        private string LoadData()
        {
            ChargeItemDict dict = new ChargeItemDict();
            return dict.GetNewItemCode();
        }
    }
}
