/*
 * Edits a promotion activity on one page that works in two modes. Without an act value in the
 * query string, it renders the form: blank for a new activity of the given activityType, or filled
 * from the stored record when activityID is present. With act=add or act=update, it reads the
 * posted fields, validates them and saves them through the Activity business object. The render
 * path puts the record key in hfKey and the type in hfActivityType, and Add and Update read those
 * hidden fields back from Request.Form, so the posting form must send them. The outcome is
 * reported through ResponseOk or ResponseError rather than by a normal postback.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Operation.Promotion;
using PRINENOR.Modules.Shop.Core.Models.Operation.Promotion;
using System.Globalization;
using PRINENOR.Modules.Shop.Core.Enums.Activity;
using PRINENOR.Modules.Shop.Core.Business.Commodity;

namespace PRINENOR.Modules.Shop.Admin.operation
{
    public partial class promotion_activity_edit_02 : BasePage_Edit
    {
        #region Fields
        /// <summary>
        /// 操作标识（增加／修改）,0为增加操作，1为修改操作
        /// </summary>
        public int editMode;

        /// <summary>
        /// 记录实体
        /// </summary>
        public ActivityInfo activityInfo = new ActivityInfo();

        /// <summary>
        /// 相关BLL类
        /// </summary>
        private Activity activity = new Activity();
        private Product product = new Product();
        /// <summary>
        /// Set only in add mode, from the activityType query string; in edit mode the type comes
        /// from the loaded record instead.
        /// </summary>
        private string activityType;
        /// <summary>
        /// Stays -1 when the query string has no usable activityID, which the code takes to mean a
        /// new record.
        /// </summary>
        private int activityID;
        #endregion
        
        #region 页面事件
        protected void Page_Load(object sender, EventArgs e)
        {
            // A request that carries act is a save request from the form; without it the page
            // renders the form.
            string act = Request.QueryString["act"];
            //执行相应操作
            if (!string.IsNullOrEmpty(act))
            {
                // Defaults hold when act matches neither case, so the failure branch below handles
                // unknown values.
                bool succeed = false;
                string errorInfo = null;

                switch (act)
                {
                    case "add":
                        succeed = Add(out errorInfo);
                        break;

                    case "update":
                        succeed = Update(out errorInfo);
                        break;
                }

                if (succeed)
                    ResponseOk();
                else
                {
                    // Only an unknown act reaches here with errorInfo still null, so a message
                    // naming the bad value is built here instead.
                    if (act != "add" && act != "update")
                        errorInfo = "未知的参数值：act=" + act;

                    ResponseError(errorInfo);
                }
            }
            else
            {
                //****处理查询字符串****//
                activityID = context.GetIntFromQueryString("activityID");
                //1.查询字符串中activityID判断是否为增加/修改操作,不存在为增加，否则为修改操作
                if (activityID != -1)
                { editMode = 1; }

                //2.对activityType进行处理
                if (editMode == 0)
                {
                    // A new record needs a type, because nothing else on the page supplies one;
                    // Response.End stops the page when it is missing.
                    activityType = context.GetStringFromQueryString("activityType");
                    if (string.IsNullOrEmpty(activityType))
                    {
                        Response.Write("参数[activityType]的值无效!");
                        Response.End();
                    }
                }

                //****控件数据绑定****//
                if (!Page.IsPostBack)
                {
                    //0.初始化时间
                    txtActivityBeginDate.Text = DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Today);
                    // New activities default to starting today and ending at DateTime.MaxValue,
                    // meaning no end until the user changes it; edit mode overwrites both fields
                    // below.
                    txtActivityEndDate.Text = DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.MaxValue); ;

                    if (editMode == 0)
                    {
                        //绑定类型显示名称
                        List<string> activityTypeList = ActivityType.GetList();
                        if (activityTypeList == null)
                        {
                            Response.Write("参数[activityType]的值“" + activityType + "”无效!");
                            Response.End();
                        }
                        #region 增加
                        lblActivityType.Text = PRINENOR.Modules.Shop.Core.Enums.Activity.Converter.ActivityTypeConverter.Convert_Value_ToText(activityType);
                        hfActivityType.Value = activityType;

                        #endregion

                    }

                    else if( editMode==1 )
                    {
                        #region 修改
                        //*********初始化数据**********
                        //1.查询操作
                        activityInfo = activity.GetEntity(activityID);
                        // A record whose Activity_ID is 0 counts as not found, the same as null.
                        if ( activityInfo==null || activityInfo.Activity_ID == 0)
                        {
                            Response.Write("该记录不存在或已经删除!");
                            Response.End();
                        }

                        //2.数据显示赋值
                        lblActivityType.Text = PRINENOR.Modules.Shop.Core.Enums.Activity.Converter.ActivityTypeConverter.Convert_Value_ToText(activityInfo.Activity_Type);
                        hfActivityType.Value = activityInfo.Activity_Type;

                        txtActivityName.Text = activityInfo.Activity_Name;
                        // F2 shows the amount with two decimals, for example 50 becomes "50.00".
                        txtLimitMinOrderAmount.Text = activityInfo.Limit_Min_Order_Amount.ToString("F2");
                        txtActivityBeginDate.Text = activityInfo.Activity_Begin_Date.ToString("yyyy-MM-dd HH:mm",CultureInfo.InvariantCulture);
                        txtActivityEndDate.Text = activityInfo.Activity_End_Date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                        // Add and Update store the description HTML-encoded, so it is decoded here
                        // to show the plain text in the box.
                        txtActivityDesc.Text = StringHelper.HtmlDecode(activityInfo.Activity_Desc);

                        // The status row is hidden when editing, and Update never reads
                        // rblActivityStatus, so an existing activity's status is not changed from
                        // this page.
                        trStatus.Visible = false;
                        // Update reads this hidden value back to know which record to load and
                        // overwrite.
                        hfKey.Value = activityInfo.Activity_ID.ToString();
                        #endregion
                    }
                }
            }
        }
        #endregion
      
        #region 增加
        /// <summary>
        /// 执行增加操作
        /// </summary>
        /// <returns>执行成功返回true，否则返回false</returns>
        bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // A fresh entity ensures nothing from the page's render-time state leaks into the new
            // record.
            activityInfo = new ActivityInfo();
            

            //初始化数据
            try
            {
                // The type comes from the hidden field filled at render time, not from the query
                // string.
                activityInfo.Activity_Type = Request.Form["hfActivityType"];
                
                activityInfo.Activity_Name = Request.Form["txtActivityName"];

                // Each parse has its own try so the user gets a message naming the exact field;
                // the "01|" prefix marks validation messages, while exception messages below carry
                // no prefix.
                try
                {
                    activityInfo.Limit_Min_Order_Amount = decimal.Parse(Request.Form["txtLimitMinOrderAmount"]);
                }
                catch { errorInfo = "01|未指定满足金额或格式有误!"; return false; }


                try
                {
                 activityInfo.Activity_Begin_Date = DateTime.Parse(Request.Form["txtActivityBeginDate"]);
                }
                catch { errorInfo = "01|未指定活动开始时间或格式有误!"; return false; }

                try
                {
                    activityInfo.Activity_End_Date = DateTime.Parse(Request.Form["txtActivityEndDate"]);

                }
                catch { errorInfo = "01|未指定活动结束时间或格式有误!"; return false; }

                // The description is stored HTML-encoded; the edit path decodes it when filling
                // the form.
                activityInfo.Activity_Desc = StringHelper.HtmlEncode(Request.Form["txtActivityDesc"]);
                // Status is taken only when adding, from the radio list shown in add mode.
                activityInfo.Activity_Status = Request.Form["rblActivityStatus"];

                //校验
                if (string.IsNullOrEmpty(activityInfo.Activity_Name))
                {
                    errorInfo = "01|活动名称不能为空!";
                    return false;
                }

                // Equal times are rejected too: the start must be strictly earlier than the end.
                if (activityInfo.Activity_Begin_Date >= activityInfo.Activity_End_Date)
                {
                    errorInfo = "01|活动开始时间必须早于活动结束时间!";
                    return false;
                }

                
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //存储

            try
            {
                // Creation audit fields are set only on add; Update keeps the ones already stored.
                activityInfo.Remark = string.Empty;

                activityInfo.Create_Date = DateTime.Now;
                activityInfo.Create_Operator_Code = EmployeeID;
                activityInfo.Create_Operator_Name = EmployeeName;


                string actionErrorInfo = null;
                // The business object reports its own failure text through actionErrorInfo, which
                // is passed back unchanged.
                bool actionSucceed =activity.Add(activityInfo, out actionErrorInfo);
                if (actionSucceed)
                    return true;
                errorInfo = actionErrorInfo;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 修改
        /// <summary>
        /// 执行修改操作
        /// </summary>
        /// <returns>执行成功返回true，否则返回false</returns>
        bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            //获取源数据
            string key = Request.Form["hfKey"];
            try
            {
               // A missing or non-numeric hfKey makes int.Parse throw, which returns the "获取源数据失败"
               // message.
               activityInfo = activity.GetEntity(int.Parse(key));
            }
            catch(Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            
            //初始化数据
            try
            {
                // Only name, amount, dates and description are overwritten; type, status and
                // creation fields keep the values loaded from storage.
                activityInfo.Activity_Name = Request.Form["txtActivityName"];

                try
                {
                    activityInfo.Limit_Min_Order_Amount = decimal.Parse(Request.Form["txtLimitMinOrderAmount"]);
                }
                catch { errorInfo = "01|未指定满足金额或格式有误!"; return false; }


                try
                {
                    activityInfo.Activity_Begin_Date = DateTime.Parse(Request.Form["txtActivityBeginDate"]);
                }
                catch { errorInfo = "01|未指定活动开始时间或格式有误!"; return false; }

                try
                {
                    activityInfo.Activity_End_Date = DateTime.Parse(Request.Form["txtActivityEndDate"]);

                }
                catch { errorInfo = "01|未指定活动结束时间或格式有误!"; return false; }

                activityInfo.Activity_Desc = StringHelper.HtmlEncode(Request.Form["txtActivityDesc"]);

                //*****校验
                if (string.IsNullOrEmpty(activityInfo.Activity_Name))
                {
                    errorInfo = "01|活动名称不能为空!";
                    return false;
                }

                // Same strict rule as in Add: equal start and end times fail.
                if (activityInfo.Activity_Begin_Date >= activityInfo.Activity_End_Date)
                {
                    errorInfo = "01|活动开始时间必须早于活动结束时间!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //存储
            try
            {
                string actionErrorInfo = null;
                // The loaded entity, with the edited fields applied, is written back as a whole.
                bool actionSucceed = activity.Update(activityInfo, out actionErrorInfo);
                if (actionSucceed)
                    return true;
                errorInfo = actionErrorInfo;
                return false;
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
