/*
 * Adds or edits a promotion activity whose rules pair an order amount with a discount rate. A
 * request with an act query value is a form post: Page_Load sends it to Add or Update and answers
 * through ResponseOk or ResponseError. Without act the page renders the form. With no activityID
 * it is in add mode and needs an activityType. Otherwise it is in edit mode, filling the fields
 * from the stored activity and putting its ID in hfKey. Add and Update read the posted fields,
 * build rules from two comma-separated lists, check the name, the date order and the rule count,
 * then pass the entity to Activity.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Utils;

using PRINENOR.Modules.Shop.Core.Business.Operation.Promotion;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Enums.Activity;
using Converter = PRINENOR.Modules.Shop.Core.Enums.Activity.Converter;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Operation.Promotion;
using PRINENOR.Modules.Shop.WebBase;

namespace PRINENOR.Modules.Shop.Admin.operation
{
    public partial class promotion_activity_edit_01 : BasePage_Edit
    {
        #region 变量定义...
        public ActivityInfo activityInfo = new ActivityInfo();
        private Activity activity = new Activity();
        Product product = new Product();

        /// <summary>
        /// 0 means adding a new activity and 1 means editing the one named by activityID. Page_Load
        /// sets it before any rendering choice.
        /// </summary>
        public int editMode = 0;
        private string activityType;
        private int activityID;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            string strAction = Request.QueryString["act"];

            // A present act value marks a posted form that is handled here, so the form-rendering
            // branch below is skipped.
            if (!string.IsNullOrEmpty(strAction))
            {
                bool result = false;
                string errorInfo = null;

                switch (strAction)
                {
                    case "add":
                        result = Add(out errorInfo);
                        break;
                    case "update":
                        result = Update(out errorInfo);
                        break;
                }

                if (result)
                    ResponseOk();
                else
                {
                    // An empty message means nothing set one, as when act matches neither case. It
                    // is then reported as an unknown act value.
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + strAction;
                    ResponseError(errorInfo);
                }
            }
            else
            {
                activityID = context.GetIntFromQueryString("activityID");
                // -1 stands for no activityID, so the page stays in add mode.
                if (activityID != -1)
                {
                    editMode = 1;
                }
     
                if (editMode == 0)
                {
                    activityType = context.GetStringFromQueryString("activityType");
                    // Add mode needs a type to show and post back. Without one the response ends
                    // here.
                    if (string.IsNullOrEmpty(activityType))
                    {
                        Response.Write("参数[activityType]的值无效!");
                        Response.End();
                    }
                }

                if (!Page.IsPostBack)
                {
                    // Defaults for a new activity: it begins today at midnight and ends at
                    // DateTime.MaxValue, both shown to the minute. Edit mode overwrites them
                    // below.
                    txtActivityBeginDate.Text = DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Today);
                    txtActivityEndDate.Text = DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.MaxValue);

                    if (editMode == 0)
                    {
                        List<string> valueList = ActivityType.GetList();
                        if (valueList == null)
                        {
                            Response.Write("参数[activityType]的值“" + HttpUtility.HtmlEncode(activityType) + "”无效!");
                            Response.End();
                        }

                        lblActivityType.Text = Converter.ActivityTypeConverter.Convert_Value_ToText(activityType);
                        // The type is kept in hfActivityType because Add reads it from the posted
                        // form, not from the query string.
                        hfActivityType.Value = activityType;
                    }
                    else if (editMode == 1)
                    {
                        activityInfo = activity.GetEntity(activityID, true, false);
                        // A null result or an entity with Activity_ID 0 is treated as deleted and
                        // ends the response.
                        if (activityInfo == null || activityInfo.Activity_ID == 0)
                        {
                            Response.Write("该记录不存在或已经删除!");
                            Response.End();
                        }

                        lblActivityType.Text = Converter.ActivityTypeConverter.Convert_Value_ToText(activityInfo.Activity_Type);
                        hfActivityType.Value = activityInfo.Activity_Type;

                        txtActivityName.Text = activityInfo.Activity_Name;
                        // The invariant yyyy-MM-dd HH:mm text is what DateTime.Parse reads back in
                        // Update, so saving from this form drops any seconds.
                        txtActivityBeginDate.Text= activityInfo.Activity_Begin_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                        txtActivityEndDate.Text = activityInfo.Activity_End_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                        // Add and Update store the description HTML-encoded, so it is decoded here
                        // for editing.
                        txtActivityDesc.Text = StringHelper.HtmlDecode(activityInfo.Activity_Desc);
                        // The status row is hidden when editing. Update never reads
                        // rblActivityStatus, so the stored status is kept.
                        trStatus.Visible = false;
                        // hfKey carries the ID to Update, which reloads the entity by it.
                        hfKey.Value = activityInfo.Activity_ID.ToString();
                    }
                }
            }
        }

        #region Add...
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // Starts from a new entity rather than one loaded earlier in the request.
            activityInfo = new ActivityInfo();

            try
            {
                activityInfo.Activity_Type = Request.Form["hfActivityType"];
                activityInfo.Activity_Name = Request.Form["txtActivityName"];
                // A missing or unparsable date, including null from an absent field, is caught by
                // the inner catch. It returns its own message instead of the generic one.
                try { activityInfo.Activity_Begin_Date = DateTime.Parse(Request.Form["txtActivityBeginDate"]); }
                catch { errorInfo = "01|未指定活动开始时间或格式有误!"; return false; }
                try { activityInfo.Activity_End_Date = DateTime.Parse(Request.Form["txtActivityEndDate"]); }
                catch { errorInfo = "01|未指定活动结束时间或格式有误!"; return false; }
                activityInfo.Activity_Desc = StringHelper.HtmlEncode(Request.Form["txtActivityDesc"]);
                activityInfo.Activity_Status = Request.Form["rblActivityStatus"];

                //总额满减
                string amount = Request.Form["txtAmount"];
                string discount = Request.Form["txtDiscount"];
                // The two lists are paired by position: txtAmount "100,200" with txtDiscount
                // "0.9,0.8" gives rules (100, 0.9) and (200, 0.8). A shorter discount list, a
                // non-number or an absent field throws and is reported by the outer catch. An
                // empty field splits into one empty item, which decimal.Parse rejects.
                string[] amountArray = amount.Split(',');
                string[] discountArray = discount.Split(',');
                ActivityMEDZRuleInfo ruleInfo = null;
                for (int i = 0; i < amountArray.Length; i++)
                {
                    var amountItem = amountArray[i];
                    var discountItem = discountArray[i];
                    ruleInfo = new ActivityMEDZRuleInfo
                    {
                        Activity_ID=0,
                        Order_Amount = decimal.Parse(amountItem),
                        Discount_Rate = decimal.Parse(discountItem)
                    };
                    activityInfo.MEDZRules.Add(ruleInfo);
                }

                // These checks run after the rules are parsed, so a malformed rule is reported
                // before an empty name.
                if (string.IsNullOrEmpty(activityInfo.Activity_Name))
                {
                    errorInfo = "01|活动名称不能为空!";
                    return false;
                }

                // Begin and end times that are equal are rejected, as well as reversed ones.
                if (activityInfo.Activity_Begin_Date >= activityInfo.Activity_End_Date)
                {
                    errorInfo = "01|活动开始时间必须早于活动结束时间!";
                    return false;
                }

                if (activityInfo.MEDZRules.Count == 0)
                {
                    errorInfo = "打折规则条目不能为空！";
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
                // Creation fields are set only on add, with the operator taken from the base
                // page's EmployeeID and EmployeeName.
                activityInfo.Remark = string.Empty;
                activityInfo.Create_Date = DateTime.Now;
                activityInfo.Create_Operator_Code = this.EmployeeID;
                activityInfo.Create_Operator_Name = this.EmployeeName;

                string errInfo = null;
                // Activity.Add reports failure through its return value and message, and that
                // message is passed on unchanged. An exception gets the execution-failure message
                // instead.
                bool result = activity.Add(activityInfo, out errInfo);

                if (result)
                    return true;
                else
                {
                    errorInfo = errInfo;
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

        #region Update...
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The key comes from the hidden field filled in edit mode. A missing or non-numeric
            // value makes int.Parse throw, which produces the source-data error.
            string strKey = Request.Form["hfKey"];
            
            try { activityInfo = activity.GetEntity(int.Parse(strKey)); }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            try
            {
                // Only the name, dates, description and rules are overwritten, so type, status and
                // creation fields keep their stored values. A null entity from GetEntity throws
                // here and is reported by the outer catch.
                activityInfo.Activity_Name = Request.Form["txtActivityName"];
                try { activityInfo.Activity_Begin_Date = DateTime.Parse(Request.Form["txtActivityBeginDate"]); }
                catch { errorInfo = "01|未指定活动开始时间或格式有误!"; return false; }
                try { activityInfo.Activity_End_Date = DateTime.Parse(Request.Form["txtActivityEndDate"]); }
                catch { errorInfo = "01|未指定活动结束时间或格式有误!"; return false; }
                activityInfo.Activity_Desc = StringHelper.HtmlEncode(Request.Form["txtActivityDesc"]);

                //总额满减
                string amount = Request.Form["txtAmount"];
                string discount = Request.Form["txtDiscount"];
                // Parsed and paired by position as in Add. The new rules are appended to the
                // reloaded entity's MEDZRules list.
                string[] amountArray = amount.Split(',');
                string[] discountArray = discount.Split(',');
                ActivityMEDZRuleInfo ruleInfo = null;
                for (int i = 0; i < amountArray.Length; i++)
                {
                    var amountItem = amountArray[i];
                    var discountItem = discountArray[i];
                    ruleInfo = new ActivityMEDZRuleInfo
                    {
                        Activity_ID = 0,
                        Order_Amount = decimal.Parse(amountItem),
                        Discount_Rate = decimal.Parse(discountItem)
                    };
                    activityInfo.MEDZRules.Add(ruleInfo);
                }

                if (string.IsNullOrEmpty(activityInfo.Activity_Name))
                {
                    errorInfo = "01|活动名称不能为空!";
                    return false;
                }

                if (activityInfo.Activity_Begin_Date >= activityInfo.Activity_End_Date)
                {
                    errorInfo = "01|活动开始时间必须早于活动结束时间!";
                    return false;
                }

                if (activityInfo.MEDZRules.Count == 0)
                {
                    errorInfo = "打折规则条目不能为空！";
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
                string errInfo = null;
                // On failure, Activity.Update's own message is passed through unchanged.
                bool result = activity.Update(activityInfo, out errInfo);

                if (result)
                    return true;
                else
                {
                    errorInfo = errInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
