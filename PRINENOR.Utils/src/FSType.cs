namespace PRINENOR.Utils
{
    /// <summary>
    /// 文件系统对象的类型（FSHelper.CopyFs/MoveFs 的类型参数取其名称）
    /// </summary>
    public enum FSType
    {
        File,
        Dir
    }
}
