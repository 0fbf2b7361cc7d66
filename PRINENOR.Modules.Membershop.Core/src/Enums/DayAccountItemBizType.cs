/*
 * Numbers day-account item business kinds from 1 to 4; 0 is unnamed.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    public enum DayAccountItemBizType
    {

        CZSK = 1,

        XFSK = 2,

        JCKXSSK = 3,

        Tx = 4

    }
}
