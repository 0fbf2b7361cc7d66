/*
 * Runs the edit page that changes a member's introducer, in one of two modes picked by the "act"
 * query value. With "act" present the request is an action call: "update" reads the posted hidden
 * fields and text boxes, checks them, and calls Member.UpdateIntroducer with the operator and shop
 * taken from the base page, then answers through ResponseOk or ResponseError. Without "act", a
 * first load that has a MemberID query value loads that member. It shows the current introducer
 * and stores the old introducer ID and the member ID in hidden fields. The update request later
 * reads those values back from the posted form.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Business;
using PRINENOR.FX.Core.Model;
using PRINENOR.FX.WebBase;

using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;

using PRINENOR.Modules.ObneVel.WebBase;


namespace PRINENOR.Modules.ObneVel.member
{
    public partial class member_change_introducer : BasePage_Edit
    {
        /// <summary>
        /// Member business object used by both paths: GetEntity on page load and UpdateIntroducer
        /// in Update.
        /// </summary>
        Member member = new Member();
        /// <summary>
        /// Starts as an empty instance and is replaced by the loaded entity only when a MemberID is
        /// given on first load.
        /// </summary>
        public MemberBasicInfo memberInfo = new MemberBasicInfo();

        public int memberGiven;
        private string memberID;
        protected void Page_Load(object sender, EventArgs e)
        {
            string strOper = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(strOper))
            {
                // Lowercased so "Update" and "UPDATE" both reach the "update" case.
                strOper = strOper.ToLower();
                bool result = false;
                string errorInfo = null;
                switch (strOper)
                {
                    case "update":
                        result = Update(out errorInfo);
                        break;
                }

                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    // For an unknown act, result stays false and errorInfo stays null, so an
                    // unknown-value message replaces it. For "update", the message set by Update
                    // is kept.
                    if (strOper != "update")
                    {
                        errorInfo = "未知的参数值：act=" + strOper;
                    }
                    this.ResponseError(errorInfo);
                }
                // Returning here keeps an action request from running the page-setup code below.
                return;
            }

            // memberGiven becomes 1 only when a MemberID is given. Without one, no member data is loaded.
            memberID = context.GetStringFromQueryString("MemberID");
            if (!string.IsNullOrEmpty(memberID))
            {
                this.memberGiven = 1;
            }

            if (!Page.IsPostBack)
            {
                if (memberGiven == 1)
                {
                    memberInfo = member.GetEntity(memberID);
                    // GetEntity yields an entity with an empty MemberID when nothing is found, and
                    // Response.End then stops the request before any label is filled.
                    if (string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }


                    lblOldIntroducerID.Text = memberInfo.Introducer_ID;
                    // The old introducer ID goes into a hidden field so the update post can
                    // compare it with the new one.
                    hfOldIntroducerID.Value = memberInfo.Introducer_ID;
                    lblOldIntroducerName.Text = memberInfo.Introducer_Name;
                    hfKey.Value = memberInfo.MemberID.ToString();

                }
            }
        }

        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string memberID = "";
            string oldIntroducerID = "";
            string newIntroducerID = "";
            string newIntroducerName = "";

            try
            {

                memberID = Request.Form["hfKey"];
                // Trim on a field that is missing from the post throws, which the catch below
                // reports as an assignment and validation failure.
                oldIntroducerID = Request.Form["hfOldIntroducerID"].Trim();
                newIntroducerID = Request.Form["txtIntroducerID"].Trim();
                newIntroducerName = Request.Form["txtIntroducerName"].Trim();

                if (string.IsNullOrEmpty(memberID))
                {
                    errorInfo = "01|会员ID不能为空!";
                    return false;

                }

                // string.Equals is ordinal and case-sensitive, so an old "A100" and a new "A100"
                // are rejected, while "a100" passes.
                if (oldIntroducerID.Equals(newIntroducerID))
                {
                    errorInfo = "01|新推荐人卡号不能与原推荐人卡号相同!";
                    return false;
                }

                // Exact string match between the new introducer ID and the member's own ID.
                if (newIntroducerID.Equals(memberID))
                {
                    errorInfo = "01|推荐人不能是会员自己!";
                    return false;
                }



            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string memoInfo = null;
                // Passes the logged-in employee, the current time and the shop from the base page.
                // On failure, memoInfo carries the business layer's reason.
                if (member.UpdateIntroducer(memberID, oldIntroducerID, newIntroducerID, newIntroducerName,
                    base.EmployeeID, base.EmployeeName, DateTime.Now, base.ShopCode, base.ShopName, out memoInfo))
                {
                    return true;
                }
                else
                {
                    // A false result from the business layer returns its memoInfo as the error
                    // text unchanged.
                    errorInfo = memoInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }

        }


    }
}
