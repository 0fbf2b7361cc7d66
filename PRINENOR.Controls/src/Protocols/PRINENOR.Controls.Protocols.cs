// Types of part 002 that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls
{
    /// <summary>The DTM protocols whose COM entries DTMNavigationViewModel places under the DTMHart / DTMFF nodes
    /// (a COM entry's ProtocolID is compared with the value's description).</summary>
    public enum Protocols
    {
        HART,
        Fieldbus
    }
}
