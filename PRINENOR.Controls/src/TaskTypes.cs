/*
 * Numbers each kind of task as a byte, so every value must fit between 0 and 255. The values are
 * assigned explicitly from 0 to 26, without gaps, and one extra name reuses an existing value.
 */
using VA.Database;
using DPI.Util;
using DPI.Hart;
using DPI.Hh;
using VA.HART;
using DPI.Common;
using VA.FF;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Explicit numbers keep each member's value fixed even if members are moved or inserted.
    /// </summary>
    public enum TaskTypes : byte
    {
        Macro = 0,
        ExtractDeviceInfo = 1,
        ReadMaxTorque = 2,
        PST = 3,
        FST = 4,
        PST_Baseline = 5,
        PST_Normal = 6,
        StatusMonitor = 7,
        ExitFromSetupMode = 8,
        Reports = 9,
        ClearESD = 10,
        ConfigureDevice = 11,
        Print = 12,
        PrintConfig = 13,
        /// <summary>
        /// Printconfig is a second name for value 13, so it compares equal to PrintConfig, and
        /// ToString on 13 may give either name.
        /// </summary>
        Printconfig = PrintConfig,
        Concurrent = 14,
        AutotuningAdvance = 15,
        ValveSignaturing = 16,
        PartialStrokeTest = 17,
        StepResponseTest = 18,
        Relays = 19,
        RelaysHistogram = 20,
        CalibrationHistory = 21,
        Histogram = 22,
        Memory = 23,
        OperationalInfo = 24,
        Calibrate = 25,
        GenerateReport = 26
    }
}
