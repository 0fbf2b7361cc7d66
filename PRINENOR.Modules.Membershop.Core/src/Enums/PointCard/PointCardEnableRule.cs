/*
 * Numbers the point-card enable rules: immediate is 1, next month 2.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.PointCard
{
    public enum PointCardEnableRule
    {
        Enable_Immediate = 1,

        Enable_NextMonth = 2
    }
}
