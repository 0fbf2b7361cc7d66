// Types of part 002 (PRINENOR.Controls.Events) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Events
{
    public partial class COMPortInfo
    {
        /// <summary>
        /// The parameterless constructor leaves every property null; GetCOMPortsInfo fills them
        /// through its object initializer.
        /// </summary>
        public COMPortInfo() { }
        /// <summary>
        /// Holds only the port name cut out of Name, such as COM3, while Name keeps the full device
        /// caption.
        /// </summary>
        public virtual string Comport { get; set; }
        public virtual string Description { get; set; }
        public virtual string DeviceID { get; set; }
        public virtual string Name { get; set; }
        /// <summary>The machine's COM ports (Plug and Play entities named "... (COMn)"), read through WMI.</summary>
        public static global::System.Collections.Generic.List<COMPortInfo> GetCOMPortsInfo()
        {
            // The list comes back empty, not null, when no entity matches, and keeps the order in
            // which WMI returns the entities.
            var ports = new global::System.Collections.Generic.List<COMPortInfo>();
            // The WQL LIKE pattern with % on both sides keeps only entities whose Name contains
            // "(COM" somewhere; the searcher is disposed when the using block ends.
            using (var searcher = new global::System.Management.ManagementObjectSearcher("SELECT Name, Description, DeviceID FROM Win32_PnPEntity WHERE Name LIKE '%(COM%'"))
            {
                foreach (global::System.Management.ManagementBaseObject entity in searcher.Get())
                {
                    // Convert.ToString turns a null property value into an empty string instead of
                    // throwing.
                    string name = global::System.Convert.ToString(entity["Name"]);
                    // LastIndexOf takes the last "(COM", so text in earlier brackets is skipped:
                    // for "USB Serial (A) (COM3)" start points at "(COM3)", Substring(start + 1)
                    // gives "COM3)" and TrimEnd(')') leaves "COM3".
                    int start = name.LastIndexOf("(COM");
                    ports.Add(new COMPortInfo
                    {
                        Name = name,
                        Description = global::System.Convert.ToString(entity["Description"]),
                        DeviceID = global::System.Convert.ToString(entity["DeviceID"]),
                        Comport = name.Substring(start + 1).TrimEnd(')')
                    });
                }
            }
            return ports;
        }
    }
    public partial class EventLogView
    {
        public EventLogView() { }
        /// <summary>
        /// The constructor body is empty, so its arguments are not stored, and Dispose below does
        /// nothing; SetpointRevolutionSpeedView is built the same way.
        /// </summary>
        public EventLogView(object p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Client.ClientFDADevice p2, string p3) { }
        public virtual void Dispose() { }
    }
    public static partial class EventNames
    {
        // The event names the widgets compare WidgetInfo.EventName with.
        public const string OnDatasetValueChangeEvent = "OnDatasetValueChangeEvent";
    }
    /// <summary>
    /// OnRefreshTreeEvent is the only member, so its underlying value is 0.
    /// </summary>
    public enum EventEnums { OnRefreshTreeEvent }
    public partial interface IContainerControl { }
    public partial class LaunchDeviceViewEvent : global::Microsoft.Practices.Composite.Presentation.Events.CompositePresentationEvent<string>
    {
        /// <summary>
        /// A Prism composite event with a string payload; the event aggregator hands every
        /// publisher and subscriber the same instance of it.
        /// </summary>
        public LaunchDeviceViewEvent() { }
    }
    public partial class SchedulerSetting : global::PRINENOR.SchedulerSetting
    {
        public SchedulerSetting() { }
    }
    public partial class SetpointRevolutionSpeedView
    {
        public SetpointRevolutionSpeedView() { }
        public SetpointRevolutionSpeedView(object p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Client.ClientFDADevice p2) { }
        public virtual void Dispose() { }
    }
    public partial class StatusInfo
    {
        public StatusInfo() { }
        // Set to enumerations, strings, flags and protocol types, and read back as each of them.
        public virtual dynamic ObjectValue { get; set; }
        public virtual global::PRINENOR.Controls.EventType Type { get; set; }
        public virtual string Value { get; set; }
    }
    public partial class StatusUpdateEvent : global::Microsoft.Practices.Composite.Presentation.Events.CompositePresentationEvent<global::PRINENOR.Controls.Events.StatusInfo>
    {
        /// <summary>
        /// Carries StatusInfo payloads, whose dynamic ObjectValue may hold a value of a different
        /// type on each publish.
        /// </summary>
        public StatusUpdateEvent() { }
    }
    public partial class UpdateControlEvent : global::Microsoft.Practices.Composite.Presentation.Events.CompositePresentationEvent<global::PRINENOR.Controls.Events.WidgetInfo>
    {
        public UpdateControlEvent() { }
    }
    public partial class WidgetInfo
    {
        public WidgetInfo() { }
        public virtual string EventName { get; set; }
        public virtual string Name { get; set; }
        /// <summary>
        /// UpdateDeviceParams compares ObjectInfo with EventType member names and reads the new
        /// value from ObjectNode; a null ObjectNode makes it copy the stored HART tag from the
        /// database instead.
        /// </summary>
        public virtual string ObjectInfo { get; set; }
        public virtual dynamic ObjectNode { get; set; }
        public virtual global::PRINENOR.Controls.PublishType PublishOwner { get; set; }
        public virtual string WidgetName { get; set; }
    }
}
