namespace PRINENOR.Modules.Membershop.Core.Enums.Transaction
{
    /// <summary>
    /// 冲销（撤单）方式：CXBill 的 actType。Manual（1）为在查询窗体中自行撤单，须判断操作员是否已结班和日结。
    /// </summary>
    public enum ChongXiaoType
    {
        /// <summary>
        /// 在查询界面中撤单
        /// </summary>
        Manual = 1
    }
}
