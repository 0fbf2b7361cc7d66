namespace PRINENOR.Modules.Shop.Core.Business.Query
{
    /// <summary>
    /// 商城统计查询
    /// </summary>
    public partial class Stat
    {
    }
}
