// Types of part 002 (PRINENOR.Controls.PrismEventAggregator) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.PrismEventAggregator
{
    public static class NamespaceDoc { }
}
