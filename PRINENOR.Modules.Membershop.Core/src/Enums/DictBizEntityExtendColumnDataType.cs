namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// 业务实体扩展列的数据类型（与 BizEntityExtendColumn.ColDataType 的编码一致：1文本 2整数 3金额 4日期 5选项）
    /// </summary>
    public enum DictBizEntityExtendColumnDataType
    {
        String = 1,
        Integer = 2,
        Decimal = 3,
        DateTime = 4,
        Enum = 5,
    }
}
