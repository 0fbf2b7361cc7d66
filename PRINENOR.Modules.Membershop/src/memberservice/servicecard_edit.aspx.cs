/*
 * Edits one service card: the first request fills the form from the stored card, and an act=update
 * request saves the posted values. On a normal request, Page_Load loads the card by rid, fills the
 * renewal-intention radio list from its enum, writes the HTML-decoded fields into the text boxes
 * and stores the key in the hfKey hidden field. An update request reads that key back, reloads the
 * card, overwrites its fields from the form, and checks that the required values are present. It
 * then checks that a changed card number belongs to the same member, and passes the original UID
 * to productService.Update. Every failure is reported as a message through ResponseError.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core.Models.MemberService;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.MemberService;
using PRINENOR.Modules.Membershop.Core.Enums.MemberService;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;


namespace PRINENOR.Modules.Membershop.memberservice {
    //Act
    //修改【update】

    /// <summary>
    /// 【服务卡修改】的修改功能
    /// </summary>
    public partial class servicecard_edit : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit {
        /// <summary>
        /// Card key from the rid query value. It is only read on non-action requests.
        /// </summary>
        private int rid;
        private PRINENOR.Modules.Membershop.Core.Business.MemberService.ProductService productService = new PRINENOR.Modules.Membershop.Core.Business.MemberService.ProductService();
        public ProductServiceInfo productServiceInfo = new ProductServiceInfo();

        #region Page_Load
        /// <summary>
        /// 装载时
        /// 
        /// ******** editpage ********
        /// 编辑页面最常用的一个实现模式：参数要求通过URL传递一个主键的值（或一组值，就是一个数组）
        /// 1、如果有涉及ID参数，需要做参数的有前合法性校验
        /// 2、页面加载
        /// 
        /// ******** Noticing ********
        /// （1）里面含有Ajax异步操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e) {
            string act = Request.QueryString["act"];
            if(!String.IsNullOrEmpty(act)) {
                // Lowercasing lets "Update" and "UPDATE" reach the update case as well.
                act = act.ToLower(); //统一转成小写

                //异步操作检测
                bool actResult = false;
                string errorInfo = null;
                switch(act) {

                    case "update":
                        actResult = Update(out errorInfo);
                        break;

                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                //回传结果
                if(actResult == true) {
                    ResponseOk();
                    return;
                }
                else {
                    ResponseError(errorInfo);
                    return;
                }
            }

            // -1 marks a missing or non-integer rid. Response.End stops the request before
            // GetEntity would be called with it.
            rid = context.GetIntFromQueryString("rid");
            if(rid == -1) {
                Response.Write("参数[rid]的值无效！");
                Response.End();
            }

            if(!this.Page.IsPostBack) {

                #region 如果是首次加载，需要初始化页面
                // This is the only load of the card on a non-action request. A RID of 0 on the
                // returned entity means the record is absent.
                productServiceInfo = productService.GetEntity(rid); //总唯一数据源

                //判断是否存在
                if(productServiceInfo.RID == 0) {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                //服务卡信息
                LoadRenewIntentionItems();

                #region 编辑控件非标准赋值
                // Stored text is HTML-encoded on save, so it is decoded here for display.
                // Service_Desc goes through StringHelper instead of Server, matching the helper
                // that Update uses to encode it.
                this.txtName.Text = Server.HtmlDecode(productServiceInfo.Name);
                this.txtCardNo.Text = Server.HtmlDecode(productServiceInfo.CardNo);
                this.txtMobileNo.Text = Server.HtmlDecode(productServiceInfo.MobileNo);
                this.txtUID.Text = Server.HtmlDecode(productServiceInfo.UID);
                this.txtServiceDesc.Text = StringHelper.HtmlDecode(productServiceInfo.Service_Desc);
                this.txtRemark.Text = Server.HtmlDecode(productServiceInfo.Remark);

                // The radio list must be filled first, which is why LoadRenewIntentionItems runs
                // above. A stored value that matches no item makes SelectedValue throw, and the
                // empty catch leaves nothing selected.
                try {
                    this.rblRenewIntention.ClearSelection();
                    this.rblRenewIntention.SelectedValue = productServiceInfo.Renew_Intention;
                }
                catch {
                }
                #endregion
                #endregion

                #region 【本模块不会修改主键ID值，所以实际上不需要进行本bizKey的赋值】保存主键参数到表单隐藏域中（页面保存主键的一种实现）
                // Update later reads this hidden field back from Request.Form to find which card
                // to change.
                hfKey.Value = productServiceInfo.RID.ToString();
                #endregion
            }
        }
        #endregion

        #region 服务卡续期意向列表
        //**********************************************************************************
        /// <summary>
        /// 续期意向列表
        /// </summary>
        public void LoadRenewIntentionItems() {
            // Each enum member becomes one radio item. Its value is the decimal integer text and
            // its label comes from the converter, so the values match what Update stores in
            // Renew_Intention.
            Array arr = System.Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductService.RenewIntention));
            ListItem li;
            foreach(int myitem in arr) {
                li = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductServiceConverter.RenewIntentionConverter.Convert_Value_ToText(myitem.ToString()), myitem.ToString());
                this.rblRenewIntention.Items.Add(li);
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新操作
        /// </summary>
        private bool Update(out string errorInfo) {
            errorInfo = string.Empty;

            #region 1、处理初始化和参数校验
            //获取内部主键
            string strKey = Request.Form["hfKey"];

            //如果标准业务字段并且【变更前】的值
            string orgUID = null, orgCardNo = null;

            //获得源实体
            ProductServiceInfo entity = null;
            //业务逻辑校验
            try {
                // A missing or non-integer hfKey makes int.Parse throw. Any exception from the
                // lookup is returned as a failed update.
                entity = productService.GetEntity(int.Parse(strKey));
            }
            catch(Exception exp) {
                errorInfo = "获取源数据失败：" + exp.Message;
                return false;
            }

            //记录原始值
            orgUID = entity.UID;
            // The values from before the edit are kept: orgCardNo decides whether the member check
            // below runs, and orgUID is passed to the service along with the new entity.
            orgCardNo = entity.CardNo;

            try {
                #region 数据赋值及校验
                // Card number, mobile, name and intention are taken raw from the posted form. UID,
                // description and remark come from the controls' trimmed text and are
                // HTML-encoded, so the two groups are stored in different forms.
                entity.CardNo = Request.Form["txtCardNo"];
                entity.MobileNo = Request.Form["txtMobileNo"];
                entity.Name = Request.Form["txtName"];
                entity.UID = Server.HtmlEncode(this.txtUID.Text.Trim());
                entity.Service_Desc = StringHelper.HtmlEncode(this.txtServiceDesc.Text.Trim());
                entity.Remark = StringHelper.HtmlEncode(this.txtRemark.Text.Trim());
                entity.Renew_Intention = Request.Form["rblRenewIntention"];

                /* 简易的空值校验 */
                if(String.IsNullOrEmpty(entity.Name)) {
                    // Validation messages carry a "01|" prefix, which other failure messages in
                    // this method do not have.
                    errorInfo = "01|会员姓名不能为空!";
                    return false;
                }
                if(String.IsNullOrEmpty(entity.CardNo)) {
                    errorInfo = "01|会员卡号不能为空!";
                    return false;
                }
                //【续期意向不能为空】
                if(String.IsNullOrEmpty(entity.Renew_Intention)) {
                    errorInfo = "01|必须选择续期意向!";
                    return false;
                }
                #endregion
            }
            catch(Exception exp) {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }

            #region 校验会员卡是否有效
            try {
                // The member lookup runs only when the card number changed. Keeping the same
                // number skips it, even if that number no longer resolves to a member.
                if(entity.CardNo != orgCardNo) {
                    MemberBasicInfo memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntityByCardNo(entity.CardNo);
                    if(memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID)) {
                        errorInfo = "新会员卡号 " + entity.CardNo + " 不存在！";
                        return false;
                    }
                    // A new card number is accepted only if it resolves to the member this card
                    // already belongs to. For example, a card whose MemberID is M1 can move to
                    // another card number of M1, but not to one held by a different member.
                    if(memberInfo.MemberID != entity.MemberID) {
                        errorInfo = "新会员卡号 " + entity.CardNo + " 与会员ID：" + entity.MemberID + " 不匹配！";
                        return false;
                    }
                }
            }
            catch(Exception exp) {
                errorInfo = "业务逻辑校验失败：" + exp.Message;
                return false;
            }
            #endregion
            #endregion

            #region 调用API执行更新
            try {
                string resultKey;
                // The service gets the edited entity together with the UID from before the edit,
                // plus the operator and shop identity from the base page. On failure, resultKey
                // holds the message it returns.
                bool bl = productService.Update(entity, orgUID, this.EmployeeID, this.EmployeeName, this.ShopCode, this.ShopName, out resultKey);
                if(bl) {
                    return true;
                }
                else {
                    // The service's message is passed unchanged to ResponseError in Page_Load.
                    errorInfo = resultKey;
                    return false;
                }
            }
            catch(Exception exp) {
                errorInfo = "执行添加时发生异常：" + exp.Message;
                return false;
            }
            #endregion
        }
        #endregion
    }

}
