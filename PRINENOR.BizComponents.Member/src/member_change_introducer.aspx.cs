/*
 * Changes the introducer recorded for a member. A request without act but with MemberID in the
 * query string loads the member on first load. It writes the current introducer into labels and
 * hidden fields and puts the member ID in hfKey. The form then posts back with act=update. Update
 * reads hfKey, hfOldIntroducerID and the new introducer ID and name, and rejects an unchanged
 * introducer or a member named as their own introducer. It then calls Member.UpdateIntroducer with
 * the employee, shop and current time, and Page_Load answers through ResponseOk or ResponseError.
 */
using System;
using System.Web.UI.HtmlControls;

namespace PRINENOR.BizComponents.Member
{
    public class member_change_introducer : ClassLibrary.BasePage_Edit
    {
        #region 控件 --------------

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblOldIntroducerName;
        protected System.Web.UI.WebControls.Label lblOldIntroducerID;
        protected System.Web.UI.WebControls.HiddenField hfOldIntroducerID;
        protected System.Web.UI.WebControls.TextBox txtIntroducerName;
        protected System.Web.UI.WebControls.TextBox txtIntroducerID;
        protected System.Web.UI.WebControls.HiddenField hfKey;

        /// <summary>
        /// One business object serves both Page_Load and Update for the life of this page instance.
        /// </summary>
        private PRINENOR.BizComponents.Member.Core.Business.Member member = new Core.Business.Member();

        /// <summary>
        /// Starts as an empty entity and is replaced only when a MemberID is given on first load.
        /// </summary>
        public PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = new Entities.Models.MemberBasicInfo();

        /// <summary>
        /// Set to 1 once a MemberID query value is present, otherwise left at 0. It gates loading
        /// the member.
        /// </summary>
        public int memberGiven;

        private string memberID;

        #endregion
        #region 优先加载 --------------
        protected void Page_Load(object sender, EventArgs e)
        {
            string actName = Request.QueryString["act"]; //操作名称            

            if (!string.IsNullOrEmpty(actName))
            {
                actName = actName.ToLower();
                bool retValue = false;
                string errorInfo = null;

                switch (actName)
                {
                    // Only update is recognised; other act values get the unknown-parameter reply.
                    case "update": //保存数据
                        {
                            retValue = Update(out errorInfo);
                        }
                        break;
                }

                if (retValue)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + actName;
                    this.ResponseError(errorInfo);
                    return;
                }
            }
            else
            {
                memberID = context.GetStringFromQueryString("MemberID");            //会员编号
                if (!string.IsNullOrEmpty(memberID))
                {
                    this.memberGiven = 1;
                }
                //编辑情况下
                if (!Page.IsPostBack && this.memberGiven == 1)
                {
                    this.memberInfo = member.GetEntity(memberID);
                    // An entity with an empty MemberID counts as missing: the message is written
                    // and the response ends before the controls are filled.
                    if (string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    this.lblOldIntroducerID.Text = memberInfo.Introducer_ID;
                    // The hidden copy posts the old introducer back, so Update can compare it with
                    // the new one.
                    this.hfOldIntroducerID.Value = memberInfo.Introducer_ID;
                    this.lblOldIntroducerName.Text = memberInfo.Introducer_Name;
                    // hfKey carries the member ID through the post and becomes id in Update.
                    this.hfKey.Value = memberInfo.MemberID.ToString();
                }
            }            
        }
        #endregion

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string id = "";
            string oldIntroducerID = "";
            string newIntroducerID = "";
            string newIntroducerName = "";
		
            try
            {
                id = Request.Form["hfKey"];
                // Trim on a form field that was not posted throws. The catch below turns that into
                // a failure message.
                oldIntroducerID = Request.Form["hfOldIntroducerID"].Trim();
                newIntroducerID = Request.Form["txtIntroducerID"].Trim();
                newIntroducerName = Request.Form["txtIntroducerName"].Trim();
                //1、信息校验
                if (string.IsNullOrEmpty(id))
                {
                    errorInfo = "01|会员ID不能为空!";
                    return false;
                }
                // Equal old and new IDs are rejected, including when both are empty, such as
                // clearing an introducer that was already blank.
                if (oldIntroducerID.Equals(newIntroducerID))
                {
                    errorInfo = "01|新推荐人卡号不能与原推荐人卡号相同!";
                    return false;
                }
                // The new introducer ID is compared with the member's own ID from hfKey, so a
                // member cannot be their own introducer.
                if (newIntroducerID.Equals(id))
                {
                    errorInfo = "01|推荐人不能是会员自己!";
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }

            //2、执行更新(执行该过程中具有较高的异常可能性，请单独try…catch处理)
            string errMsg;//错误原因
            try
            {
                errMsg = null;
                // A true result is success; on false, errMsg is passed on as the reply text.
                bool isUpdated = member.UpdateIntroducer(id, oldIntroducerID, newIntroducerID,newIntroducerName, 
                    this.EmployeeID, this.EmployeeName, DateTime.Now, this.ShopCode, this.ShopName,out errMsg);
                if (isUpdated)
                {
                    return true;
                }
                else
                {
                    errorInfo = errMsg;
                    return false;
                }
            }
            catch (Exception exp)
            {
                // Exceptions from the update are reported with their own prefix, separate from the
                // validation stage.
                errorInfo = "执行更新时发生异常：" + exp.Message;
                return false;
            }
        }
    }
}
