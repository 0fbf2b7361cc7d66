namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// 数据库操作公共类：即 FX 核心的 DBUtils（同一连接，ObneVel 的 DBConfig 取自 FX 核心）。
    /// </summary>
    public class DBUtils : PRINENOR.FX.Core.DataAccess.DBUtils
    {
    }
}
