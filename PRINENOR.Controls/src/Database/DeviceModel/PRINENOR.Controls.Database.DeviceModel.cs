// Types of part 002 (PRINENOR.Controls.Database.DeviceModel) that its files use and none of them declares; members as the callers use them.
// The model and protocol names: each one's ToString gives its own name (the value a device identity holds).
namespace PRINENOR.Controls.Database.DeviceModel
{
    public partial class EFS
    {
        public EFS() { }
        public static object ToString() => nameof(EFS);
    }
    public partial class EHO
    {
        public EHO() { }
        public static object ToString() => nameof(EHO);
    }
    public partial class F01
    {
        public F01() { }
        public static object ToString() => nameof(F01);
    }
    public partial class HQDCM32
    {
        public HQDCM32() { }
        public static object ToString() => nameof(HQDCM32);
    }
    public partial class HQDCM33
    {
        public HQDCM33() { }
        public static object ToString() => nameof(HQDCM33);
    }
    public partial class ICON2000
    {
        public ICON2000() { }
        public static object ToString() => nameof(ICON2000);
    }
    public partial class ICON3000
    {
        public ICON3000() { }
        public static object ToString() => nameof(ICON3000);
    }
    public partial class M2CP
    {
        public M2CP() { }
        public static object ToString() => nameof(M2CP);
    }
    public partial class MPA
    {
        public MPA() { }
        public static object ToString() => nameof(MPA);
    }
    public partial class TEC2
    {
        public TEC2() { }
        public static object ToString() => nameof(TEC2);
    }
    public partial class XTE3000
    {
        public XTE3000() { }
        public static object ToString() => nameof(XTE3000);
    }
}
