/*
 * Creates and edits sale activities, with one page that both renders the form and takes its
 * submissions. A request whose query string carries act is a submission. Page_Load sends "add" to
 * Add and "update" to Update; each reads the posted form, checks it field by field, calls
 * SaleActivity to save, and the page then replies with plain text and returns without rendering.
 * Otherwise the form is rendered. An activitycode value switches editMode to 1 and loads that
 * activity into the controls; without it, shopcode must be "000" (a global activity, which needs
 * global privilege) or the user's own shop. The stored member levels are kept in ViewState so that
 * SetChecked can tick the matching boxes while LoadMemberLevels binds the repeater.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;
using Dalrora.UPMS.API;
using PRINENOR.Utils;

using static PRINENOR.Modules.Membershop.Core.Enums.SaleActivity;
namespace PRINENOR.Modules.Membershop.sale
{
    public class saleactivity_edit : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        public int editMode = 0;//editMode=0为添加，editMode=1为修改
        /// <summary>
        /// Holds the new code after an add submission, because it is passed as Add's out argument.
        /// On page loads it holds the activitycode query value.
        /// </summary>
        private string activityCode;
        SaleActivityInfo activityInfo = new SaleActivityInfo();
        SaleActivity activity = new SaleActivity();

        protected HtmlForm Form1;
        protected Label lblFormTitle;
        protected HtmlTableRow trEditResult;
        protected Literal litEditResult;
        protected DropDownList ddlBizType;
        protected PRINENOR.Controls.TextBox txtActivityName;
        protected DropDownList ddlLimitCustomerType;
        protected Repeater rpMemberLevel;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected PRINENOR.Controls.TextBox txtActivityDesc;
        protected HiddenField hfKey;
        protected HiddenField hfShopCode;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                #region 提交表单

                // Lower-casing lets "ADD" or "Update" reach the same branch.
                act = act.ToLower();

                bool executeResult = false;

                string errorInfo = null;

                switch (act)
                {
                    case "add": executeResult = Add(out activityCode, out errorInfo); break;
                    case "update": executeResult = Update(out errorInfo); break;
                    default:
                        break;
                }

                if (executeResult)
                {
                    if (act == "add")
                    {
                        // The reply has the form ok|<code>, so the caller can take the new
                        // activity's code after the bar. Updates answer through ResponseOk
                        // instead.
                        Response.Write("ok|" + activityCode);
                        Response.End();
                        return;
                    }
                    else
                    {
                        this.ResponseOk();
                    }
                }
                else
                {
                    // For an unknown act neither method ran, so errorInfo is still null and is
                    // replaced here by a message naming the value. Messages from Add or Update
                    // pass through unchanged.
                    if (act != "add" && act != "update") errorInfo = "未知的参数值：act=" + act;
                    this.ResponseError(errorInfo);
                }

                #endregion

                // Returning here keeps submissions out of the form-loading code below.
                return;
            }

            activityCode = context.GetStringFromQueryString("activitycode");
            if (!string.IsNullOrEmpty(activityCode))
            {
                editMode = 1;
            }

            // The controls are filled only on the first load. On postbacks they keep their posted
            // values.
            if (!Page.IsPostBack)
            {
                #region 页面首次加载
                //门店代码
                if (editMode == 0)
                {
                    string shopCode = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopcode"]);
                    // Only "000" or the current user's ShopCode is accepted. Response.End ends the
                    // request, so nothing after it runs for a bad value.
                    if (string.IsNullOrEmpty(shopCode) || (shopCode != "000" && shopCode != base.ShopCode))
                    {
                        Response.Write("参数shopcode的值无效！");
                        Response.End();
                    }

                    // The hidden field carries the shop code into the add submission, where Add
                    // checks it again against the same rules.
                    hfShopCode.Value = shopCode;

                    //如果是添加全局活动则需要检测当前用户是否拥有管理权限
                    if (shopCode == "000" && !Privilege.HasGlobalDataPrivs(base.UserID))
                    {
                        Response.Write("您没有管理全局营销活动的权限！");
                        Response.End();
                    }

                    if (shopCode != "000")
                    {
                        lblFormTitle.Text += "(本店活动)";
                    }
                }

                // The lists are filled before the record is read so that FindByValue can find the
                // stored values in them.
                LoadBizTypeItems();
                LoadLimitCustomTypeItems();
                txtBeginDate.Text = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                // This is the last day DateTime can hold. It is the default end for a new activity
                // and is overwritten below when an existing one is edited.
                txtEndDate.Text = "9999-12-31";

                //读取源数据
                if (!string.IsNullOrEmpty(activityCode))
                {
                    activityInfo = activity.GetEntity(activityCode);

                    if (string.IsNullOrEmpty(activityInfo.Activity_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    //基础数据
                    try
                    {
                        ddlBizType.ClearSelection();
                        // FindByValue returns null when the stored type isn't listed, and setting
                        // Selected then throws. A consume activity hits this, because
                        // LoadBizTypeItems leaves Consume out. The catch then clears the
                        // selection, and the list stays enabled because the Enabled line is
                        // skipped.
                        ddlBizType.Items.FindByValue(activityInfo.Biz_Type).Selected = true;
                        ddlBizType.Enabled = false;//充值活动和折扣活动这里不能修改
                    }
                    catch
                    {
                        ddlBizType.SelectedIndex = -1;
                    }

                    // Add and Update store the name HTML-encoded, so it is decoded before it is
                    // put back into the textbox.
                    txtActivityName.Text = Server.HtmlDecode(activityInfo.Activity_Name);

                    try
                    {
                        ddlLimitCustomerType.ClearSelection();
                        ddlLimitCustomerType.Items.FindByValue(activityInfo.Limit_Customer_Type).Selected = true;
                    }
                    catch
                    {
                        ddlLimitCustomerType.SelectedIndex = -1;
                    }

                    // The levels are kept in ViewState because SetChecked reads them while the
                    // repeater binds. They are stored as a comma-separated list.
                    ViewState["Limit_Member_Level"] = activityInfo.Limit_Member_Level;

                    this.txtBeginDate.Text = activityInfo.Begin_Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.txtEndDate.Text = activityInfo.End_Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.hfKey.Value = activityInfo.Activity_Code;
                }

                // This has to run after the ViewState entry is set, or SetChecked would find
                // nothing. In add mode editMode is 0, so no box is ticked.
                LoadMemberLevels();
                #endregion
            }
        }

        /// <summary>
        /// 绑定活动适用类型
        /// </summary>
        public void LoadBizTypeItems()
        {
            ddlBizType.Items.Clear();

            // Each enum value is taken as an int. Its decimal text becomes the item value, and the
            // converter supplies the display text.
            Array arrays = Enum.GetValues(typeof(BizType));
            ListItem li;
            foreach (int i in arrays)
            {
                //折扣活动不在此列出
                if (i.ToString("d") == BizType.Consume.ToString("d"))
                {
                    continue;
                }

                li = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.SaleActivityConverter.BizTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlBizType.Items.Add(li);
            }
        }
        /// <summary>
        /// 绑定限用人群类型
        /// </summary>
        public void LoadLimitCustomTypeItems()
        {
            ddlLimitCustomerType.Items.Clear();

            Array arrays = Enum.GetValues(typeof(LimitCustomerType));
            ListItem li;
            foreach (int i in arrays)
            {
                // Item values are decimal strings, the same form in which Add and Update compare
                // the posted value against LimitCustomerType members.
                li = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.SaleActivityConverter.LimitCustomerTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());

                this.ddlLimitCustomerType.Items.Add(li);
            }
        }
        /// <summary>
        /// 绑定会员等级
        /// </summary>
        public void LoadMemberLevels()
        {
            MemberLevelDict mld = new MemberLevelDict();

            // The list is requested with an empty first argument and the sort text "Level_Value
            // ASC", then bound as the repeater's data source.
            DataTable dt = mld.GetDataList("", "Level_Value ASC");

            this.rpMemberLevel.DataSource = dt;
            this.rpMemberLevel.DataBind();
        }

        /// <summary>
        /// Returns the checked attribute text for one member-level checkbox, or an empty string.
        /// For example, stored "01,03" with levelCode "03" gives checked='checked'. Contains
        /// compares whole elements, so "3" would not match "03".
        /// </summary>
        protected string SetChecked(string levelCode)
        {
            if (this.editMode == 1)
            {
                string[] strcode = ViewState["Limit_Member_Level"].ToString().Split(','); ;
                if (strcode.Contains(levelCode))
                {
                    return "checked='checked'";
                }
            }
            return "";
        }

        /// <summary>
        /// 添加活动
        /// </summary>
        /// <param name="activityCode">出参：添加成功后的活动代码</param>
        /// <param name="errorInfo">出参：错误提示</param>
        private bool Add(out string activityCode, out string errorInfo)
        {
            // Both out values are assigned first so that every return path leaves them set.
            activityCode = string.Empty;
            errorInfo = string.Empty;
            activityInfo = new SaleActivityInfo();

            try
            {
                // Values are read from Request.Form by control name, not from the server controls.
                // The shop code, name and description are HTML-encoded before they are saved.
                string shopCode = StringHelper.HtmlEncode(Request.Form["hfShopCode"]);
                string activityName = StringHelper.HtmlEncode(Request.Form["txtActivityName"]);
                string activityDesc = StringHelper.HtmlEncode(Request.Form["txtActivityDesc"]);
                string bizType = Request.Form["ddlBizType"];
                string categoryCode = "";
                string limitAgeRange = "";
                string limitSex = "";//暂未使用该字段，不用页面采集
                string limitCustomerType = Request.Form["ddlLimitCustomerType"];
                // Checkboxes that all share the name ckbMemberLevel post as one comma-joined
                // value, which is the form SetChecked later splits.
                string limitMemberLevel = Request.Form["ckbMemberLevel"];
                string discountRangeType = "";
                string beginDate = Request.Form["txtBeginDate"];
                string endDate = Request.Form["txtEndDate"];
                // Every option flag starts at "0". These are the flags the configuration page
                // displays as checkboxes.
                string isDonateAmount = "0";//哪些活动可以赠送金额由界面操作决定，此处默认不赠送
                string isDonateGift = "0";
                string isDonatePoint = "0";
                string isDonateVoucher = "0";
                string isDiscountAmount = "0";
                string isDiscountRate = "0";

                //人群限制信息
                //如果人群限制为“不限”或“散客”不用保存会员等级
                if (limitCustomerType == ((int)LimitCustomerType.All).ToString("d") ||//限定人群：不限
                    limitCustomerType == ((int)LimitCustomerType.FreeCustomer).ToString("d"))//限定散客
                {
                    limitMemberLevel = "";
                }

                #region 表单数据校验

                //1.基础数据            
                if (string.IsNullOrEmpty(shopCode) || (shopCode != "000" && shopCode != base.ShopCode))//全局活动门店代码为:000
                {
                    // A bad shop code is answered directly with Response.End, while the checks
                    // after it return false with errorInfo instead.
                    Response.Write("01|shopCode的值(" + shopCode + ")无效！");
                    Response.End();
                }
                if (shopCode == "000" && !Privilege.HasGlobalDataPrivs(base.UserID))
                {
                    errorInfo = "01|您没有管理全局营销活动的权限！"; return false;
                }

                if (string.IsNullOrEmpty(bizType))
                {
                    errorInfo = "01|[活动类型]该项不能为空!"; return false;
                }

                if (string.IsNullOrEmpty(activityName))
                {
                    errorInfo = "01|[活动名称]该项不能为空!"; return false;
                }

                //人群限制信息
                if (string.IsNullOrEmpty(limitCustomerType))
                {
                    errorInfo = "01|[限定人群]该项不能为空!"; return false;
                }

                // A charge activity may not be limited to walk-in customers. Update applies the
                // same rule using the stored business type.
                if (bizType == ((int)BizType.Charge).ToString("d")             //充值操作
                    && limitCustomerType == ((int)LimitCustomerType.FreeCustomer).ToString("d"))   //限定散客
                {
                    errorInfo = "01|对于充值业务，“限定人群”不能为散客!"; return false;
                }

                if (limitCustomerType == ((int)LimitCustomerType.Member).ToString("d") &&              //限定会员
                    string.IsNullOrEmpty(limitMemberLevel))                                                     //会员等级未选择
                {
                    errorInfo = "01|[限定人群]该项不能为空!"; return false;
                }

                if (string.IsNullOrEmpty(beginDate))
                {
                    errorInfo = "01|[有效日期-起始日期]该项不能为空!"; return false;
                }

                if (string.IsNullOrEmpty(endDate))
                {
                    errorInfo = "01|[有效日期-截止日期]该项不能为空!"; return false;
                }

                // These parses only test the format, using the current culture. Each field gets
                // its own message when parsing fails.
                try
                {
                    DateTime.Parse(beginDate);
                }
                catch
                {
                    errorInfo = "01|[有效日期-起始日期]格式错误!"; return false;
                }

                try
                {
                    DateTime.Parse(endDate);
                }
                catch
                {
                    errorInfo = "01|[有效日期-截止日期]格式错误!"; return false;
                }

                // Equal begin and end dates pass. Only a begin date after the end date is
                // rejected.
                if (DateTime.Parse(beginDate) > DateTime.Parse(endDate))
                {
                    errorInfo = "01|截止日期不能晚于开始日期!"; return false;
                }

                #endregion

                activityInfo.Shop_Code = shopCode;
                activityInfo.Activity_Name = activityName;
                activityInfo.Activity_Desc = activityDesc;
                //基础数据
                activityInfo.Biz_Type = bizType;
                activityInfo.Category_Code = categoryCode;
                //会员推荐的年龄要求
                activityInfo.Limit_Age_Range = limitAgeRange;
                activityInfo.Limit_Sex = limitSex;
                //人群限制信息
                activityInfo.Limit_Customer_Type = limitCustomerType;
                activityInfo.Limit_Member_Level = limitMemberLevel;
                //充值折扣差
                activityInfo.Discount_Range_Type = discountRangeType;
                //有效日期
                activityInfo.Begin_Date = DateTime.Parse(beginDate);
                activityInfo.End_Date = DateTime.Parse(endDate);

                //配置参数（仅对充值活动和折扣活动有用）
                activityInfo.Is_Donate_Amount = isDonateAmount;
                activityInfo.Is_Donate_Gift = isDonateGift;
                activityInfo.Is_Donate_Point = isDonatePoint;
                activityInfo.Is_Donate_Voucher = isDonateVoucher;
                activityInfo.Is_Discount_Amount = isDiscountAmount;
                activityInfo.Is_Discount_Rate = isDiscountRate;

                // The status is stored as the decimal string of StrategyStatus.Initial.
                activityInfo.Status = ((int)StrategyStatus.Initial).ToString("d");
                //活动创建信息
                activityInfo.Create_Date = DateTime.Now;
                activityInfo.Create_Operator_Code = this.EmployeeID;
                activityInfo.Create_Operator_Name = this.EmployeeName;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message; return false;
            }

            string _errorInfo = null;
            bool _executeResult;

            try
            {
                _errorInfo = null;
                // activity.Add reports the new code through its out argument, which travels
                // through this method's out argument into Page_Load. When Add returns false, its
                // message is passed on unchanged; an exception's message gets a prefix instead.
                _executeResult = activity.Add(activityInfo, out activityCode, out _errorInfo);

                if (_executeResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = _errorInfo; return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message; return false;
            }
        }

        /// <summary>
        /// 执行活动修改
        /// </summary>
        /// <param name="errorInfo">出参：错误提示</param>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The key comes from the posted hfKey field, which the first load filled with
            // Activity_Code. This local variable hides the field of the same name.
            string activityCode = Request.Form["hfKey"];

            string oActivityName = null;//源数据：活动名称

            //获取当前活动信息
            try
            {
                // The record is reloaded from storage, so the shop code and business type come
                // from stored values, not from the form.
                activityInfo = activity.GetEntity(activityCode);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message; return false;
            }

            //检测数据完整性
            if (activityInfo == null || string.IsNullOrEmpty(activityInfo.Activity_Code))
            {
                errorInfo = "该记录不存在或已经删除！"; return false;
            }
            // A global activity ("000") needs global privilege. Any other activity must belong to
            // the user's shop, whatever privileges the user holds. So a user with global privilege
            // is still refused another shop's activity.
            if (activityInfo.Shop_Code == "000" ? !Privilege.HasGlobalDataPrivs(base.UserID) : activityInfo.Shop_Code != base.ShopCode)
            {
                errorInfo = "01|您没有管理该营销活动的权限！"; return false;
            }

            // The original name is kept before it is overwritten, and it is passed to
            // activity.Update alongside the changed record.
            oActivityName = activityInfo.Activity_Name;//源数据：活动名称

            //获取表单中新的活动信息并校验            
            try
            {
                // Only the name, description, customer type, member levels and dates are taken
                // from the form. The business type, shop, option flags and status keep their
                // stored values.
                string activityName = StringHelper.HtmlEncode(Request.Form["txtActivityName"]);
                string activityDesc = StringHelper.HtmlEncode(Request.Form["txtActivityDesc"]);
                string limitCustomerType = Request.Form["ddlLimitCustomerType"];
                string limitMemberLevel = Request.Form["ckbMemberLevel"];

                //如果人群限制为“不限”或“散客”不用保存会员卡类型和会员等级
                if (limitCustomerType == ((int)LimitCustomerType.All).ToString("d") ||//限定人群：不限
                    limitCustomerType == ((int)LimitCustomerType.FreeCustomer).ToString("d"))//限定散客
                {
                    limitMemberLevel = "";
                }

                string beginDate = Request.Form["txtBeginDate"];
                string endDate = Request.Form["txtEndDate"];

                #region 表单数据校验

                //1.基础数据
                if (string.IsNullOrEmpty(activityName))
                {
                    errorInfo = "01|[活动名称]该项不能为空!"; return false;
                }

                //2.人群限制信息
                if (string.IsNullOrEmpty(limitCustomerType))
                {
                    errorInfo = "01|[限定人群]该项不能为空!"; return false;
                }

                // The stored Biz_Type is used here because the type list is disabled when editing.
                if (activityInfo.Biz_Type == ((int)BizType.Charge).ToString("d") //充值操作
                    && limitCustomerType == ((int)LimitCustomerType.FreeCustomer).ToString("d"))      //限定散客
                {
                    errorInfo = "01|对于充值业务，“限定人群”不能为散客!"; return false;
                }

                if (limitCustomerType == ((int)LimitCustomerType.Member).ToString("d") && //限定会员
                    string.IsNullOrEmpty(limitMemberLevel))                                     //会员等级未选择
                {
                    errorInfo = "01|[限定会员]该项不能为空!"; return false;
                }

                //有效日期
                if (string.IsNullOrEmpty(beginDate))
                {
                    errorInfo = "01|[有效日期-起始日期]该项不能为空!"; return false;
                }

                if (string.IsNullOrEmpty(endDate))
                {
                    errorInfo = "01|[有效日期-截止日期]该项不能为空!"; return false;
                }

                try
                {
                    DateTime.Parse(beginDate);
                }
                catch
                {
                    errorInfo = "01|[有效日期-起始日期]格式错误!"; return false;
                }

                try
                {
                    DateTime.Parse(endDate);
                }
                catch
                {
                    errorInfo = "01|[有效日期-截止日期]格式错误!"; return false;
                }

                if (DateTime.Parse(beginDate) > DateTime.Parse(endDate))
                {
                    errorInfo = "01|截止日期不能晚于开始日期!"; return false;
                }

                #endregion

                activityInfo.Activity_Name = activityName;
                activityInfo.Activity_Desc = activityDesc;
                //更新人群限制信息
                activityInfo.Limit_Customer_Type = limitCustomerType;
                activityInfo.Limit_Member_Level = limitMemberLevel;
                //更新有效期
                activityInfo.Begin_Date = DateTime.Parse(beginDate);
                activityInfo.End_Date = DateTime.Parse(endDate);
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message; return false;
            }

            //执行数据库更新
            try
            {
                string _errorInfo = null;
                // A false result passes activity.Update's message through unchanged; an exception
                // is reported with a prefix.
                bool _executeResult = activity.Update(activityInfo, oActivityName, out _errorInfo);

                if (_executeResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = _errorInfo; return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message; return false;
            }
        }
    }
}
