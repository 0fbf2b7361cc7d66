/*
 * Shows one member consumption transaction and its item lines. The bizNo from the query string is
 * required; the transaction is loaded through Member.GetConsumeTransactionInfo, and a null result
 * or RID 0 ends the response with a message. Otherwise its items are bound to the repeater, and
 * only on the first load.
 */
using System;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.member.memberinfo
{
    using PRINENOR.Modules.MembershopMobile.WebBase;

    public partial class member_consume_detail : BasePage_Admin
    {
        protected MemberConsumeTransactionInfo transInfo;

        private string bizNo;

        protected void Page_Load(object sender, EventArgs e)
        {
            bizNo = Request.QueryString["bizNo"];

            if (string.IsNullOrEmpty(bizNo))
            {
                Response.Write("参数[bizNo]的值无效!");
                // Response.End aborts the request, so no lookup runs without a bizNo.
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                transInfo = Member.GetConsumeTransactionInfo(bizNo, true);
                if (transInfo == null || transInfo.RID == 0)
                {
                    Response.Write("交易不存在!");
                    Response.End();
                }

                rpMain.DataSource = transInfo.Items;
                rpMain.DataBind();
            }
        }
    }
}
