/*
 * Loads one promotion activity by the activityID query-string value into the public activityInfo
 * field, and ends the response with a message when the ID is -1 or no record is found.
 */
using System;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Shop.Core.Business.Operation.Promotion;
using PRINENOR.Modules.Shop.Core.Models.Operation.Promotion;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class activity_view : BasePage
    {
        private int activityID;
        protected HtmlForm form1;
        public ActivityInfo activityInfo = new ActivityInfo();
        private Activity activity = new Activity();

        protected void Page_Load(object sender, EventArgs e)
        {
            activityID = context.GetIntFromQueryString("activityID");
            if (activityID == -1)
            {
                Response.Write("参数[activityType]的值无效!");
                Response.End();
            }

            activityInfo = activity.GetEntity(activityID, false, true, false);
            // A null result and a record whose Activity_ID is 0 are both treated as not found.
            if (activityInfo == null || activityInfo.Activity_ID == 0)
            {
                Response.Write("该活动不存在或已经删除!");
                Response.End();
            }
        }
    }
}
