/*
 * Serves a page for reassigning a member's salesman. A first load with a MemberID fetches that
 * member, shows the current salesman's name, and stores the old salesman code and the member ID in
 * hidden fields. If no record comes back, it ends the response with a message. A request with
 * act=update reads those hidden fields plus the new salesman name and code from the posted form
 * and checks them. It then calls the member business object's salesman update with the current
 * employee, shop and time, and ResponseOk or ResponseError reports the outcome.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.BizComponents.Member
{
    public partial class member_change_salesman : BasePage_Edit
    {
        /// <summary>
        /// 1 when the query string supplies a MemberID, otherwise 0; it decides whether the first
        /// load fetches a member.
        /// </summary>
        public int memberGiven = 0;
        /// <summary>
        /// Starts as an empty entity and is replaced by the loaded member on a first load with a
        /// MemberID.
        /// </summary>
        public MemberBasicInfo memberInfo = new MemberBasicInfo();
        private string memberID;
        private Core.Business.Member member = new Core.Business.Member();

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))//请求Ajax数据
            {
                act = act.ToLower();
                bool result = false;
                string errorInfo = null;
                switch (act)
                {
                    case "update":
                        { result = Update(out errorInfo); }
                        break;
                }

                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    if (act != "update")//未知的请求
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }
                // Returning here keeps Ajax requests from running the page-setup code below.
                return;
            }//end if


            // memberGiven is 1 only when a MemberID query value is present. Without it the labels and
            // hidden fields stay empty, and a later update fails the member ID check.
            memberID = context.GetStringFromQueryString("MemberID");


            if (!string.IsNullOrEmpty(memberID))
            {
                memberGiven = 1;
            }

            if (!Page.IsPostBack)
            {
                hfShopCode.Value = this.ShopCode;

                if (memberGiven == 1)//修改
                {
                    memberInfo = member.GetEntity(memberID);


                    // An empty MemberID on the returned entity counts as "not found"; Response.End
                    // stops the page before the labels are filled.
                    if (string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    lblOldSalesmanName.Text = memberInfo.Salesman_Name;
                    hfOldSalesmanCode.Value = memberInfo.Salesman_Code;
                    // Update later reads hfKey from the posted form as the member ID it requires.
                    hfKey.Value = memberInfo.MemberID.ToString();
                }
            }   
        }


        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="errorInfo">错误信息</param>
        /// <returns>处理结果：true=成功，false=失败</returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            

            string id = "";
            string memberCardNo = "";
            string oldSalesmanCode = "";
            string newSalesmanCode = "";
            string newSalesmanName = "";

            try
            {
                #region 取值及表单校验

                id = Request.Form["hfKey"];
                memberCardNo = Request.Form["hfCardNo"];
                // Calling Trim on an absent form field throws; the catch below turns that into the
                // validation-failure message.
                oldSalesmanCode = Request.Form["hfOldSalesmanCode"].Trim();
                newSalesmanName = Request.Form["txtSalesmanName"].Trim();
                newSalesmanCode = Request.Form["hfSalesmanCode"].Trim();

                if (string.IsNullOrEmpty(id))
                {
                    errorInfo = "01|会员ID不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(newSalesmanCode))
                {
                    errorInfo = "01|新客户经理不能为空!";
                    return false;
                }

                // Equals compares the trimmed codes ordinally and case-sensitively, so old "S01"
                // and new "S01" is rejected while "s01" passes.
                if (oldSalesmanCode.Equals(newSalesmanCode))
                {
                    errorInfo = "01|新客户经理不能与原客户经理相同!";
                    return false;
                }

                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string error = null;

                //执行更新
                bool result = member.UpdateSalesman(
                    id, oldSalesmanCode, newSalesmanCode, newSalesmanName,
                    this.EmployeeID, this.EmployeeName, DateTime.Now,
                    this.ShopCode, this.ShopName, out error);

                if (result)
                {
                    return true;
                }
                else
                {
                    // The business layer's message is returned as is, without the "01|" prefix the
                    // checks above use.
                    errorInfo = error;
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
