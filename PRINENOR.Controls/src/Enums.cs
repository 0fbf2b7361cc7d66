/*
 * Declares small enums whose members all have explicit integer values, so the stored numbers stay
 * fixed if members are reordered.
 */
namespace PRINENOR.Controls
{
    /// <summary>
    /// Numbering starts at 1, so default(ActiveDI), which is 0, matches no named member; the same
    /// holds for the three enums that follow.
    /// </summary>
    public enum ActiveDI
    {
        ActiveOpenState = 1,
        ActiveCloseState = 2,
        InactiveStateDI = 3
    }

    public enum ActiveRTSChannel
    {
        ActiveHigh = 1,
        ActiveLow = 2
    }

    public enum ActiveRelay
    {
        ActiveOpenStateFlashingOrContinuous = 1,
        ActiveCloseStateFlashingOrContinuous = 2
    }

    public enum ActiveXTERelay
    {
        ActiveMakeState = 1,
        ActiveBreakState = 2
    }

    public enum AssemblyNames
    {
        DCMlink = 0
    }

    public enum BusType
    {
        None = 0,
        Lonwork = 1,
        OtherBus = 2,
        ProfiBus = 3,
        BadPacketResponse = 4
    }

    /// <summary>
    /// SKIP is 0, so it is the value a DBOperation field holds before anything is assigned.
    /// </summary>
    public enum DBOperation
    {
        SKIP = 0,
        NONE = 1,
        MERGE = 2,
        CHANGE = 3,
        REPLACE = 4
    }

    /// <summary>
    /// Internal, so only code in this assembly can use it.
    /// </summary>
    internal enum DaylightSavingEnum
    {
        Off = 0,
        On = 1,
        Auto = 2
    }

    public enum EOL_RW
    {
        R = 0,
        W = 1,
        RW = 2
    }

    public enum EOL_SupportedDataTypes
    {
        BIT = 0,
        INT8 = 1,
        UINT8 = 2,
        INT16 = 3,
        UINT16 = 4,
        INT32 = 5,
        UINT32 = 6,
        DATE = 7,
        TIME = 8,
        STRING = 9,
        BYTEARRAY = 10,
        HEXSTRING = 11
    }
}
