namespace PRINENOR.FX.Config
{
    /// <summary>
    /// The framework's settings under their older namespace. The shop admin's product import-log and review pages
    /// still name it in a using directive and call nothing from it (they reach the settings at
    /// PRINENOR.FX.Core.Config); this type only lets that namespace stand.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
