// Stand-in for PRINENOR.XTERS232 (PRINENOR library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace PRINENOR.XTERS232
{
    public partial class CONFIG
    {
        public CONFIG() { }
        public virtual global::PRINENOR.XTERS232.OBJLIST OBJLIST { get; set; }
    }
    public partial class CONFIGOBJLISTOBJ
    {
        public CONFIGOBJLISTOBJ() { }
        public virtual int ID { get; set; }
        public virtual string VALUE { get; set; }
    }
    public partial class CONFIGOBJLISTOBJ1
    {
        public CONFIGOBJLISTOBJ1() { }
        public virtual int ID { get; set; }
        public virtual string VALUE { get; set; }
    }
    public partial class OBJLIST
    {
        public OBJLIST() { }
        public virtual global::System.Collections.Generic.List<global::PRINENOR.XTERS232.CONFIGOBJLISTOBJ1> SUBSET_M { get; set; }
        public virtual global::System.Collections.Generic.List<global::PRINENOR.XTERS232.CONFIGOBJLISTOBJ> SUBSET_S { get; set; }
    }
}
