/*
 * Displays one stock-in bill, named by the billNo query value after SecurityHelper filtering. On
 * first load the bill and its items are fetched with GetEntity, the items are bound to rpMain, and
 * the bill's RID is kept in the hfKey hidden field.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Business.Gift;

namespace PRINENOR.Modules.MembershopMobile.gift
{
  public class gift_inbill_view : BasePage_Admin
  {
    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    protected System.Web.UI.WebControls.Repeater rpMain;
    protected System.Web.UI.WebControls.HiddenField hfKey;

    private InBill bill = new InBill();
    protected InBillInfo billInfo;

    protected void Page_Load(object sender, EventArgs e)
    {
      string billNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["billNo"]);
      if (string.IsNullOrEmpty(billNo))
      {
        Response.Write("参数[billNo]的值无效！");
        Response.End();
      }

      if (!Page.IsPostBack)
      {
        //1、获取入库单详情
        billInfo = bill.GetEntity(billNo, true);
        // A null bill or an RID of zero counts as not found. Response.End stops the request, so
        // the binding below only runs for an existing bill.
        if (billInfo == null || billInfo.RID == 0)
        {
          Response.Write("入库单不存在!");
          Response.End();
        }

        //3、绑定入库单礼品清单
        rpMain.DataSource = billInfo.Items;
        rpMain.DataBind();

        //4、其他数据
        hfKey.Value = billInfo.RID.ToString();
      }
    }
  }
}
