namespace PRINENOR.Modules.Shop.Core.Business.Products
{
    /// <summary>
    /// The shop's product business classes under their older namespace (they are in Business.Commodity). The shop
    /// admin's product image upload page names it in a using directive and calls nothing from it; this type only
    /// lets it stand.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
