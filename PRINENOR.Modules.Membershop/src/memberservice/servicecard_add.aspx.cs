/*
 * Adds a service card record for a member, either by preparing the entry form or by saving posted
 * form data. On a first load with no act query value, the page fills the renewal-intention radio
 * list and preselects Renew. It also links the item-name box to a client-side charge-item dropdown
 * and defaults the service period to one year starting today. A request with act=add runs Add,
 * which blocks the feature on soft levels "1" and "2", then builds a ProductServiceInfo from
 * posted hidden fields and server controls. Add validates that record and passes it to
 * ProductService.Add, and Page_Load reports the outcome through ResponseOk or ResponseError.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Enums.MemberService;
using PRINENOR.Modules.Membershop.Core.Models.MemberService;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core;

namespace PRINENOR.Modules.Membershop.memberservice
{
    /// <summary>
    /// “添加次卡”--“基本信息“页面类。
    /// </summary>
    public partial class servicecard_add : BasePage_Edit
    {
        #region 定义变量

        /// <summary>
        /// Business object used only by Add to store the new record; a new instance is created with
        /// each page object.
        /// </summary>
        private Core.Business.MemberService.ProductService productService = new Core.Business.MemberService.ProductService();

        #endregion

        #region 页面事件

        protected void Page_Load(object sender, EventArgs e)
        {
            // When act is present, the request is answered directly with ResponseOk or
            // ResponseError, and the form setup below is skipped.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercasing lets "ADD" or "Add" match the "add" case label.
                act = act.ToLower();
                bool succeeded = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        succeeded = Add(out errorInfo);
                        break;
                }
                if (succeeded)
                {
                    ResponseOk();
                    return;
                }
                if (string.IsNullOrEmpty(act))
                {
                    errorInfo = "未知的参数值：act=" + act;
                }
                // Reached when Add fails, carrying its message, and also for any act value other
                // than "add", in which case errorInfo is still null.
                ResponseError(errorInfo);
                return;
            }

            if (!Page.IsPostBack)
            {
                // Runs only on the first load because items are appended to the list, not cleared,
                // so a second call would duplicate every option.
                LoadRenewIntentionItems();
                //默认“续期意向为：有”
                try
                {
                    // Setting SelectedValue to a value that is not in the list can throw; the
                    // empty catch then leaves nothing selected, and Add's Renew_Intention check
                    // asks the user to choose.
                    rblRenewIntention.ClearSelection();
                    rblRenewIntention.SelectedValue = ProductService.RenewIntention.Renew.ToString("d");
                }
                catch
                { }

                // Add reads the item code from the txtItemName_hiddenValue field and the item name
                // from this box.
                this.txtItemName.Attributes.Add("onfocus", "ObvaLinSmartDropDownList_OnfocusHandler(this, '../smartdropdownlist_datasrc/get_chargeitems.aspx',true,true,500,180);");
                txtBeginDate.Text = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                // The default end is one year minus one day, so both ends count: a start on the
                // 10th of a month ends on the 9th of that month a year later.
                txtEndDate.Text = DateTime.Today.AddYears(1).AddDays(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region LoadRenewIntentionItems
        public void LoadRenewIntentionItems()
        {
            // The foreach casts each value to int, so this needs an int-backed enum.
            Array itemValues = Enum.GetValues(typeof(ProductService.RenewIntention));
            foreach (int value in itemValues)
            {
                // The display text comes from the converter, while the item value is the numeric
                // enum value as a string, the same form that ToString("d") produces elsewhere.
                ListItem listItemTmp = new ListItem(
                    Core.Enums.MemberService.ProductServiceConverter.RenewIntentionConverter.Convert_Value_ToText(value.ToString()),
                    value.ToString());
                this.rblRenewIntention.Items.Add(listItemTmp);
            }
        }

        #endregion

        #region 数据逻辑

        #region 添加 Add

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            #region 禁止功能应用
            // Soft levels "1" and "2" may not use this feature, so the user gets the
            // level-specific limit message and nothing is read or saved.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1" || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }
            #endregion


            Core.Models.MemberService.ProductServiceInfo entity = new Core.Models.MemberService.ProductServiceInfo();
            try
            {
                // The consume ID is parsed only when a business number is given; a missing or
                // non-numeric hfConsumeID then throws into the outer catch.
                entity.Consume_BizNo = Request.Form["txtBizNo"];
                if (!string.IsNullOrEmpty(entity.Consume_BizNo))
                {
                    entity.Consume_ID = int.Parse(Request.Form["hfConsumeID"]);
                }
                entity.MemberID = Request.Form["hfMemberID"];
                entity.CardNo = Request.Form["hfCardNo"];
                entity.MobileNo = Request.Form["hfMobileNo"];
                entity.Name = Request.Form["hfMemberName"];
                entity.Item_Type = Request.Form["hfItemType"];
                entity.Item_Category = Request.Form["hfItemCategory"];
                entity.Item_Code = Request.Form["txtItemName_hiddenValue"];
                entity.Item_Name = Request.Form["txtItemName"];
                try
                {
                    // Convert.ToDecimal turns a null form value into 0, so an absent field passes
                    // as 0, while an empty or non-numeric string throws and returns the "01|"
                    // message.
                    entity.Charges = Convert.ToDecimal(Request.Form["txtItemCharges"]);
                }
                catch
                {
                    errorInfo = "01|项目金额不是有效数字!";
                    return false;
                }
                entity.Salesman_Code = string.Empty;
                entity.Salesman_Name = string.Empty;
                // DateTime.Parse uses the server's current culture, and an unparsable date falls
                // into the outer catch with the "数据赋值及校验失败" prefix.
                entity.Service_BeginDate = DateTime.Parse(this.txtBeginDate.Text.Trim());
                entity.Service_EndDate = DateTime.Parse(this.txtEndDate.Text.Trim());
                entity.UID = this.Server.HtmlEncode(this.txtUID.Text.Trim());
                entity.Service_Desc = StringHelper.HtmlEncode(this.txtServiceDesc.Text.Trim());
                entity.Remark = StringHelper.HtmlEncode(this.txtRemark.Text.Trim());
                entity.Register_Date = DateTime.Now;
                entity.Operator_Code = this.EmployeeID;
                entity.Operator_Name = this.EmployeeName;
                entity.Shop_Code = this.ShopCode;
                entity.Shop_Name = this.ShopName;
                // A new card starts as Normal with no renewals and no notifications, which are the
                // fields the expiry SMS page filters on through Status and Last_Notify_Times.
                entity.Status = ProductService.Status.Normal.ToString("d");
                entity.Renew_Times = 0;
                entity.Renew_Intention = Request.Form["rblRenewIntention"];
                entity.Last_Notify_Times = 0;
                entity.Last_Notify_Date = DateHelper.NULL_DATE;
                entity.Last_Notify_OperatorCode = string.Empty;
                entity.Last_Notify_OperatorName = string.Empty;

                // These checks run only after every field is assigned, so a parse failure above is
                // reported first; validation messages carry the "01|" prefix, while exception
                // messages do not.
                if (string.IsNullOrEmpty(entity.MemberID))
                {
                    errorInfo = "01|会员信息不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(entity.Item_Name))
                {
                    errorInfo = "01|商品名称不能为空!";
                    return false;
                }
                if (entity.Charges < 0)
                {
                    errorInfo = "01|商品金额不能为小于0的数字!";
                    return false;
                }
                if (string.IsNullOrEmpty(entity.Renew_Intention))
                {
                    errorInfo = "01|必须选择续期意向!";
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
                string retErrInfo = null;
                // When the result is false, the business layer's message is passed back unchanged.
                bool result = productService.Add(entity, out retErrInfo);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = retErrInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #endregion
    }
}
