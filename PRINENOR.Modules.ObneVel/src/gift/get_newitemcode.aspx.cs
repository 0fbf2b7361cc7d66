/*
 * Answers a request with a plain-text body holding a new gift item code from GiftDict, or the word
 * error if getting it throws.
 */
using System;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;

namespace PRINENOR.Modules.ObneVel.gift
{
public class gift_get_newitemcode : PRINENOR.Modules.ObneVel.WebBase.BasePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string NewCode = string.Empty;
        try
        {
            NewCode = LoadData();
        }
        catch (Exception s)
        {
            // On any exception the body is just error; Response.End stops the request here, so the
            // code write below is never reached.
            Response.Write("error");
            Response.End();
        }

        // Ending the response keeps page markup out, leaving only the raw code.
        Response.Write(NewCode);
        Response.End();
    }

    private string LoadData()
    {
        GiftDict giftItem = new GiftDict();

        return giftItem.GetNewItemCode();
    }
}
}
