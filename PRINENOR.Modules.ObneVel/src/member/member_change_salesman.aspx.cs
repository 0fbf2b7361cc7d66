/*
 * Runs the edit page that reassigns a member's salesman, switching on the "act" query value. With
 * "act=update" it reads the posted hidden fields and the name text box, rejects a missing member,
 * an empty new salesman code or an unchanged code, and calls Member.UpdateSalesman with the
 * current employee and shop. It then replies through ResponseOk or ResponseError. Without "act",
 * the first load always fills the shop-code hidden field. When a MemberID is in the query string,
 * it also loads that member and stores the current salesman and the member ID in hidden fields
 * that the update post reads back.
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
    public partial class member_change_salesman : BasePage_Edit
    {
        /// <summary>
        /// Shared business object: GetEntity is used on load and UpdateSalesman in Update.
        /// </summary>
        Member member = new Member();
        public MemberBasicInfo memberInfo = new MemberBasicInfo();

        public int memberGiven;
        private string memberID;
        protected void Page_Load(object sender, EventArgs e)
        {
            string strOper = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(strOper))
            {
                // Lowercased so the "update" match ignores case.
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
                    // An unknown act leaves result false and errorInfo null, so a message naming
                    // the bad value is supplied. A failed "update" keeps the message from Update.
                    if (strOper != "update")
                    {
                        errorInfo = "未知的参数值：act=" + strOper;
                    }
                    this.ResponseError(errorInfo);
                }
                // Stops action requests from going on into the normal page setup.
                return;
            }

            // memberGiven becomes 1 only when a MemberID is given. Without one, only the shop code is
            // filled in.
            memberID = context.GetStringFromQueryString("MemberID");
            if (!string.IsNullOrEmpty(memberID))
            {
                this.memberGiven = 1;
            }

            if (!Page.IsPostBack)
            {
                // Set on every first load, whether or not a member is given.
                hfShopCode.Value = base.ShopCode;
                if (memberGiven == 1)
                {
                    memberInfo = member.GetEntity(memberID);
                    // An empty MemberID on the returned entity means no record, and Response.End
                    // ends the request before the controls are filled.
                    if (string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    lblOldSalesmanName.Text = memberInfo.Salesman_Name;
                    // The old salesman code is kept in a hidden field so the post can compare it
                    // with the new code.
                    hfOldSalesmanCode.Value = memberInfo.Salesman_Code;
                    hfKey.Value = memberInfo.MemberID.ToString();

                }
            }
        }

        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string memberID = "";
            string oldSalesmanCode = "";
            string newSalesmanCode = "";
            string newSalesmanName = "";

            try
            {
                memberID = Request.Form["hfKey"];
                string cardNo = Request.Form["hfCardNo"];
                // Any of these fields missing from the post makes Trim throw, and the catch
                // reports it as a validation failure.
                oldSalesmanCode = Request.Form["hfOldSalesmanCode"].Trim();
                newSalesmanName = Request.Form["txtSalesmanName"].Trim();
                // The new salesman's code comes from a hidden field, while the name comes from the
                // visible text box.
                newSalesmanCode = Request.Form["hfSalesmanCode"].Trim();

                if (string.IsNullOrEmpty(memberID))
                {
                    errorInfo = "01|会员ID不能为空!";
                    return false;

                }

                // An empty code is rejected before the comparison, so an empty old code cannot
                // match an empty new one.
                if (string.IsNullOrEmpty(newSalesmanCode))
                {
                    errorInfo = "01|新客户经理不能为空!";
                    return false;
                }

                // Ordinal, case-sensitive comparison: "S01" against "S01" is rejected, while "s01"
                // against "S01" passes.
                if (oldSalesmanCode.Equals(newSalesmanCode))
                {
                    errorInfo = "01|新客户经理不能与原客户经理相同!";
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
                // The operator's ID, name, current time and shop from the base page are passed
                // along. memoInfo returns the business layer's reason when it declines.
                if (member.UpdateSalesman(memberID, oldSalesmanCode, newSalesmanCode, newSalesmanName,
                    base.EmployeeID, base.EmployeeName, DateTime.Now, base.ShopCode, base.ShopName, out memoInfo))
                {
                    return true;
                }
                else
                {
                    // The business layer's memoInfo becomes the error shown to the caller.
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
