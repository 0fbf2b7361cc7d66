namespace PRINENOR.Modules.Shop.Core.Business.Members
{
    /// <summary>
    /// The shop's member business classes under their older namespace. The shop admin's product image upload page
    /// names it in a using directive and calls nothing from it; this type only lets it stand.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
