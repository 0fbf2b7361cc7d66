/*
 * Holds the gift ReleaseStatus enum, in which 1 means released and 0 means unreleased.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums.GiftShop
{
    public class Gift
    {
        public enum ReleaseStatus
        {
            Released = 1,
            UnReleased = 0
        }
    }
}
