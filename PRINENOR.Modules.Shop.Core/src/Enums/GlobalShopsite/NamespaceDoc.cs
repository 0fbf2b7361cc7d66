namespace PRINENOR.Modules.Shop.Core.Enums.GlobalShopsite
{
    /// <summary>
    /// The shop site's global enums. The shop admin's settings pages (article images, member agreement, micro-shop
    /// QR code) name this namespace in a using directive and call nothing from it; this type only lets it stand.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
