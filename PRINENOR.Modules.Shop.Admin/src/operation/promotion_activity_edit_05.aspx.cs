/*
 * Adds or edits a promotion activity whose rules pair a purchase quantity with a discount rate. A
 * request with an act query value is a form post. A successful add answers "ok|" plus the new
 * activity ID, while updates and all failures go through ResponseOk or ResponseError. Without act
 * the page renders the form. It is for a new activity of the query's activityType or, when
 * activityID is given, for the stored activity, whose fields and ID (in hfKey) are filled in. Add
 * and Update read the posted fields, build rules from two comma-separated lists, validate them and
 * pass the entity to Activity.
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
    public partial class promotion_activity_edit_05 : BasePage_Edit
    {
        #region 变量定义...
        public ActivityInfo activityInfo = new ActivityInfo();
        private Activity activity = new Activity();
        Product product = new Product();

        /// <summary>
        /// 0 means adding a new activity and 1 means editing the one named by activityID. Page_Load
        /// decides this before rendering.
        /// </summary>
        public int editMode = 0;
        private string activityType;
        private int activityID;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            string strAction = Request.QueryString["act"];

            // A present act value marks a posted form handled here, so the form-rendering branch
            // is skipped.
            if (!string.IsNullOrEmpty(strAction))
            {
                bool result = false;
                string errorInfo = null;

                switch (strAction)
                {
                    case "add":
                        int newActivityID = 0;
                        result = Add(out newActivityID, out errorInfo);

                        // On success the new ID is written out, for example "ok|42", and
                        // Response.End stops the request. The shared ResponseOk below therefore
                        // answers only updates, and a failed add falls through to ResponseError.
                        if (result)
                        {
                            Response.Write("ok|" + newActivityID);
                            Response.End();
                        }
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
                    // DateTime.MaxValue, both shown to the minute. Edit mode overwrites them.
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
                        activityInfo = activity.GetEntity(activityID, false, true);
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
        private bool Add(out int activityID, out string errorInfo)
        {
            // The out ID starts at 0, so every early return reports 0. Only the call to
            // Activity.Add sets it.
            activityID = 0;
            errorInfo = string.Empty;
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

                string quantity = Request.Form["txtQuantity"];
                string discount = Request.Form["txtDiscount"];
                // The two lists are paired by position: txtQuantity "2,5" with txtDiscount
                // "0.95,0.9" gives rules (2, 0.95) and (5, 0.9). Quantities go through int.Parse,
                // so "2.5" throws. That, a shorter discount list, an empty item or an absent field
                // is reported by the outer catch.
                string[] quantityArray = quantity.Split(',');
                string[] discountArray = discount.Split(',');
                ActivityPFDZRuleInfo ruleInfo = null;
                for (int i = 0; i < quantityArray.Length; i++)
                {
                    var quantityItem = quantityArray[i];
                    var discountItem = discountArray[i];
                    ruleInfo = new ActivityPFDZRuleInfo
                    {
                        Activity_ID = 0,
                        Buy_Quantity = int.Parse(quantityItem),
                        Discount_Rate = decimal.Parse(discountItem)
                    };
                    activityInfo.PFDZRules.Add(ruleInfo);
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

                if (activityInfo.PFDZRules.Count == 0)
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
                // This Activity.Add overload also returns the new ID, which Page_Load sends back
                // to the client. On failure its message is passed on unchanged.
                bool result = activity.Add(activityInfo, out activityID, out errInfo);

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

                string quantity = Request.Form["txtQuantity"];
                string discount = Request.Form["txtDiscount"];
                // Parsed and paired by position as in Add. The new rules are appended to the
                // reloaded entity's PFDZRules list.
                string[] quantityArray = quantity.Split(',');
                string[] discountArray = discount.Split(',');
                ActivityPFDZRuleInfo ruleInfo = null;
                for (int i = 0; i < quantityArray.Length; i++)
                {
                    var quantityItem = quantityArray[i];
                    var discountItem = discountArray[i];
                    ruleInfo = new ActivityPFDZRuleInfo
                    {
                        Activity_ID = 0,
                        Buy_Quantity = int.Parse(quantityItem),
                        Discount_Rate = decimal.Parse(discountItem)
                    };
                    activityInfo.PFDZRules.Add(ruleInfo);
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

                if (activityInfo.PFDZRules.Count == 0)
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
                // On failure, Activity.Update's own message is passed through unchanged. An
                // exception gets the update-failure message instead.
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
