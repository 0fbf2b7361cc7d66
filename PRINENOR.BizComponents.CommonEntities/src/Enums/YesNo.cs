/*
 * A two-valued flag whose numbers are fixed, so an integer flag casts straight across: (YesNo)1 is
 * Yes.
 */
namespace PRINENOR.BizComponents.CommonEntities.Enums
{
    /// <summary>
    /// 是否标志（0-否,1-是）
    /// </summary>
    public enum YesNo
    {
        No = 0,
        Yes = 1,
    }
}
