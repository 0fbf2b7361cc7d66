/*
 * Shows the charge items of one consume master record that belongs to the current member. A normal
 * request reads masterid from the query string and keeps it in hfCustomArgs. LoadMainData reads it
 * back as customArgs, checks that the record belongs to MemberID, binds its item table to
 * myRepeater and returns the rendered HTML. Requests that carry act are answered directly, without
 * the normal page flow.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz.memberinfo
{
    public class member_consume_detail : WebBase.BasePage_EditList_NoFresh_Model1
    {
        private int masterID;
        PRINENOR.Modules.ObneVel.Core.Business.Consume.ChargeMaster chargeBookItemObj = new PRINENOR.Modules.ObneVel.Core.Business.Consume.ChargeMaster();

        protected HtmlForm Form1;
        protected Repeater myRepeater;
        protected HiddenField hfSQLCondition;
        protected HiddenField hfCustomArgs;

        #region 接收客户端请求
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks a script call: PageTo writes its own output and ends the
            // response, and any other value gets an error response that names the act.
            string act = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act))
            {
                bool ifOk = false;
                string result = null;
                string responseData = String.Empty;
                switch (act)
                {
                    case ("PageTo"):
                        responseData = PageTo();
                        Response.Write(responseData);
                        Response.End();
                        return;
                    default:
                        result = "未知的参数值：act=" + act;
                        break;
                }
                //输出
                if (ifOk)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(result);
                }
                return;
            }
            // A value of -1 is treated as missing or invalid, and the response ends before the
            // page renders.
            masterID = context.GetIntFromQueryString("masterid");
            if (masterID == -1)
            {
                Response.Write("参数bookid的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                // On the first request only, this clears the search condition, enables searching
                // and stores the id so that later data requests send it back as customArgs.
                SqlCondition = "";
                IfSearch = true;

                hfCustomArgs.Value = masterID.ToString();
            }
        }
        #endregion

        #region 加载数据
        protected override bool LoadMainData(String sqlCondition, out String result)
        {
            result = null;
            try
            {
                // A missing or non-numeric customArgs throws, and the catch below returns the
                // exception message.
                int masterID_Local = int.Parse(Request["customArgs"]);
                var master = chargeBookItemObj.GetEntity(masterID_Local);
                // A record that belongs to another member is reported in the same way as a missing
                // one.
                if (master == null || master.MemberID != this.MemberID)
                {
                    result = "该记录不存在或已经删除!";
                    return false;
                }

                DataTable dt = chargeBookItemObj.GetChargeItemDataList(masterID_Local);
                BindData(dt);

                Utils.Control userControl = new Utils.Control();
                // On success, result holds the repeater's rendered markup instead of a message.
                result = userControl.RenderControl(myRepeater);
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Gives the base page the repeater that it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
