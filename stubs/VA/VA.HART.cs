// Stand-in for VA.Hart, VA.HART (VA library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace VA.HART
{
    public enum HART_ProcessVariables { VA_LocallySetupMode }
    public enum HART_StartStatus { Active, InProcess }
}
namespace VA.Hart
{
    public static class NamespaceDoc { }
}
