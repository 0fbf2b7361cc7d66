namespace PRINENOR.Modules.Payonline.Core.Enums.Payment
{
    /// <summary>
    /// Online payment's payment enums. The shop admin's settings pages (article images, member agreement) name this
    /// namespace in a using directive and call nothing from it; this type only lets it stand.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
