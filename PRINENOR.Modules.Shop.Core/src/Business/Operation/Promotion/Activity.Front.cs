/*
 * Adds a four-flag GetEntity for the front-end activity page. It passes the two rule flags on and
 * ignores loadOtherRules.
 */
using PRINENOR.Modules.Shop.Core.Models.Operation.Promotion;

namespace PRINENOR.Modules.Shop.Core.Business.Operation.Promotion
{
    public partial class Activity
    {
        /// <summary>
        /// 前台活动页的取法（activity_view）：loadMEDZRules、loadPFDZRules 同三个参数的取法；
        /// loadOtherRules 是其调用者所传的另一类规则，本模块的活动（满额打折、满额包邮、批发打折）没有别的规则，无可带出
        /// </summary>
        public ActivityInfo GetEntity(int activityID, bool loadMEDZRules, bool loadPFDZRules, bool loadOtherRules)
        {
            return GetEntity(activityID, loadMEDZRules, loadPFDZRules);
        }
    }
}
