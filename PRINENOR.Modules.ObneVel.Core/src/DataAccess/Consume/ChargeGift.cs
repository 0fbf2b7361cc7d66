namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Consume
{
    /// <summary>
    /// [DAL] 消费单赠品 Charge_Gifts
    /// </summary>
    public class ChargeGift : DAOBase
    {
    }
}
