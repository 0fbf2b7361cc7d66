/*
 * Decodes one raw connection-log record from a device into bindable display properties: a
 * timestamp, event type and category, a formatted additional-information text, and a colour and
 * weight for highlighting. The constructor runs the whole parse once. The byte array is
 * pair-swapped, its first four bytes become a packed timestamp, and the event-code byte selects an
 * item of VA_EventLog_Enumeration. Three further bytes are then read according to the attributes
 * of the TaskItemDefinition that the widget layout holds under that item's name. Bit fields are
 * read by turning bytes into '0'/'1' strings with bit 0 first and reversing slices back into
 * numbers. Labels come from the device configuration's enumerations and the device's resource
 * provider, and exceptions are logged so a malformed record leaves unset fields at their defaults.
 */
using System;
using System.Windows;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DPI;
using DPI.Network;
using DPI.Common;
using DPI.Configuration;
using DPI.Core;
using VA.Core;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// This class is to parse connection log information 
    /// </summary>
    public class VAConnectionLogItem:DPIBase,ICloneable
    {

        #region Constructor

        /// <summary>
        /// All parsing happens here, so an instance always reflects the record it was built from.
        /// ProcessData catches and logs every exception, so a bad or short array yields an item
        /// with default values instead of a failed construction.
        /// </summary>
        public VAConnectionLogItem(byte[] data, IDevice device, WidgetDefinition widgetDefinition)
        {
            ProcessData(data,device,widgetDefinition);
        }
        #endregion
        /// <summary>
        /// Not filled by the parser. It stays 0 unless set through the property, and Clone copies
        /// it across.
        /// </summary>
        private int _PWD = 0;

        public int PWD
        {
            get { return _PWD; }
            set { _PWD = value; OnPropertyChanged("PWD"); }
        }

        private int _EventCode;
        /// <summary>
        /// ID : (0x95)
        /// </summary>
        public int EventCode
        {
            get { return _EventCode; }
            set { _EventCode = value; OnPropertyChanged("EventCode"); }

        }

        /// <summary>
        /// Stays null when the record is shorter than four bytes. It holds default(DateTime) when
        /// the packed fields fail the checks in GetTimeFormat.
        /// </summary>
        private Nullable<DateTime> _TimeStamp;
        /// <summary>
        /// Time Stamp : <Time stamp when the event occurred>
        /// </summary>
        public Nullable<DateTime> TimeStamp
        {
            get { return _TimeStamp; }
            set { _TimeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        /// <summary>
        /// The parser fills this from the event enumeration label. Configuration-change events
        /// later replace it with a decoded setting name, which may carry a "Remote" or "Local"
        /// prefix.
        /// </summary>
        private string _EventType = string.Empty;
        /// <summary>
        /// Event Type : <Corresponds to the event that occurred>
        /// </summary>
        public string EventType
        {
            get { return _EventType; }
            set { _EventType = value; OnPropertyChanged("EventType"); }
        }

        private string _EventCategory = string.Empty;
        /// <summary>
        /// Event Category : <Corresponds to the event that occurred>
        /// </summary>
        public string EventCategory
        {
            get { return _EventCategory; }
            set { _EventCategory = value; OnPropertyChanged("EventCategory"); }
        }

        /// <summary>
        /// Starts empty. AdditionalInformation relies on that: it only prepends a ", " separated
        /// prefix when this field already holds text.
        /// </summary>
        private string _AdditionalInfo = string.Empty;
        /// <summary>
        /// Additional Info : < Additional information relevant to an
        /// event, applicable to only few events>
        /// </summary>
        public string AdditionalInfo
        {
            get { return _AdditionalInfo; }
            set { _AdditionalInfo = value; OnPropertyChanged("AdditionalInfo"); }
        }

        /// <summary>
        /// New items start selected.
        /// </summary>
        private bool _IsSelected = true;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; OnPropertyChanged("IsSelected"); }
        }

        /// <summary>
        /// Holds a colour name as text. The parser only ever assigns "Red" or "Black", and only
        /// "Red" has a side effect in the setter.
        /// </summary>
        private string _EventForecolor = "Black";
        public string EventForecolor
        {
            get { return _EventForecolor; }
            set
            {
                _EventForecolor = value;
                // Switching to "Red" also makes the text bold. Setting any other colour leaves the
                // weight as it was, so a bold item stays bold after it goes back to "Black".
                if (_EventForecolor == "Red")
                {
                    EventTextWeight = FontWeights.Bold.ToString();
                }
                OnPropertyChanged("EventForecolor");
            }
        }

        /// <summary>
        /// Stored as the string form of a WPF FontWeight, so a binding must convert it back (for
        /// example "Normal" or "Bold").
        /// </summary>
        private string _EventTextWeight = FontWeights.Normal.ToString();
        public string EventTextWeight
        {
            get { return _EventTextWeight; }
            set { _EventTextWeight = value; OnPropertyChanged("EventTextWeight"); }
        }
		
        /// <summary>
        /// Process connection log data
        /// </summary>
        /// <param name="data">data to be processed</param>
        private void ProcessData(byte[] data, IDevice device, WidgetDefinition widgetDefinition)
        {
            try
            {
                // Swaps every pair of bytes, so every later index refers to the swapped array. A
                // null array throws inside ReverseByteArray before its own try block, and the
                // exception is logged by the catch below.
                data = ReverseByteArray(data);
                // The timestamp needs the first four bytes. Shorter records leave TimeStamp null.
                if (data != null && data.Length >= 4)
                {
                    byte[] timeData = GetByteForTime(data);
                    // Writes the backing field, so no PropertyChanged is raised. Nothing can be
                    // subscribed yet while the constructor runs.
                    this._TimeStamp = GetTimeFormat(GetBitString(timeData));
                }
                EnumItemDefinition enumItem = null;
                if (data != null && data.Length >= 5)
                {
                    byte[] eventCodedata = new byte[1];
                    // Index 5 of the swapped array is byte 4 of the received record, because bytes
                    // 4 and 5 were exchanged by the pair swap.
                    Array.Copy(data, 5, eventCodedata, 0, 1);
                    // Goes through the hex text of the byte, so the result equals the byte's
                    // value: 0x2A becomes "2A" and then 42.
                    int eventCode = Convert.ToInt32(BitConverter.ToString(eventCodedata, 0), 16);
                    // The event code must match an item's Value text in VA_EventLog_Enumeration.
                    // The item supplies both the label shown as the type and the prefix label
                    // shown as the category.
                    enumItem = GetEnumItem("VA_EventLog_Enumeration", eventCode, device);
                    if (enumItem != null)
                    {
                        this._EventType = device.ResourceProvider.GetString(enumItem.Label);
                        this._EventCategory = device.ResourceProvider.GetString(enumItem.PrefixLabel);
                    }
                    else
                    {
                        // Unknown codes still produce a row. Both type and category read "New
                        // Event", and no additional information is decoded for them.
                        this._EventType = this._EventCategory = "New Event";
                    }
                }
                // Additional information needs a known enumeration item, because the item's Name
                // selects the layout entry that says how to read the extra bytes.
                if (data != null && data.Length >= 6 && enumItem != null)
                {
                    // The returned three bytes are received bytes 5, 6 and 7 in that order.
                    // Helpers address them as info[0], info[1] and info[2].
                    byte[] additionalInfo = GetByteForAdditionalData(data);
                    GetAdditionalInfo(enumItem, additionalInfo, device, widgetDefinition);
                }
            }
            catch (Exception ex)
            {
                // Logs with the assembly, type and method name as the source and swallows the
                // exception. Fields not yet assigned keep their defaults.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// method to Reverse a ByteArray
        /// </summary>
        /// <param name="data"></param>byte array data
        private byte[] ReverseByteArray(byte[] data)
        {
            // The swap works on whole pairs only. With an odd length the last position is never
            // written and stays 0: a 7-byte input gives six swapped bytes followed by a zero.
            byte[] reversedData = new byte[data.Length];
            int count = 0;
            try
            {
                // i marks the end of each pair: for 6 bytes i is 2, 4 and 6, copying pairs 0–1,
                // 2–3 and 4–5 and storing each pair reversed.
                for (int i = 2; i <= data.Length; i = i + 2)
                {
                    byte[] bytePair = new byte[2];
                    Array.Copy(data, (i - 2), bytePair, 0, 2);
                    Array.Reverse(bytePair);
                    reversedData[count] = bytePair[0];
                    count++;
                    reversedData[count] = bytePair[1];
                    count++;
                }
            }
            catch(Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return reversedData;
        }

        /// <summary>
        /// Undoes the pair swap for the first four bytes, so the result holds received bytes 0, 1,
        /// 2, 3 in their original order. GetBitString then reads them as one little-endian 32-bit
        /// word.
        /// </summary>
        private byte[] GetByteForTime(byte[] data)
        {
            byte[] timeStamp = new byte[4];
            Array.Copy(data, 1, timeStamp, 0, 1);
            Array.Copy(data, 0, timeStamp, 1, 1);
            Array.Copy(data, 3, timeStamp, 2, 1);
            Array.Copy(data, 2, timeStamp, 3, 1);
            return timeStamp;
        }

        /// <summary>
        /// Decodes a 32-character bit string with bit 0 first. Bits 0–4 hold seconds divided by
        /// two, 5–10 minutes, 11–15 hours, 16–20 day, 21–24 month and 25–31 the year offset from
        /// 2000.
        /// </summary>
        private DateTime GetTimeFormat(string bitString)
        {
            DateTime timeStamp = new DateTime();
            try
            {
                int second = GetValue(bitString.Substring(0, 5));
                // Only five bits are stored for seconds, so the resolution is two seconds. A field
                // value of 10 becomes 20 seconds, and the largest value, 31, becomes 62.
                second = second * 2;
                int minute = GetValue(bitString.Substring(5, 6));
                int hour = GetValue(bitString.Substring(11, 5));
                int date = GetValue(bitString.Substring(16, 5));
                int month = GetValue(bitString.Substring(21, 4));
                // Seven bits give offsets 0–127, which covers years 2000 to 2127.
                int year = 2000 + GetValue(bitString.Substring(25, 7));
                // A zero month or day returns default(DateTime). Values that pass these checks but
                // are still invalid, such as month 13 or a minute of 60, make the DateTime
                // constructor throw. That exception is logged and the default is also returned.
                if (year > 0 && month > 0 && date > 0 && hour >= 0 && minute >= 0 && second >= 0)
                    timeStamp = new DateTime(year, month, date, hour, minute, second);
            }
            catch (Exception e)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while formating datetime in event log", e);
            }
            return timeStamp;
        }

        /// <summary>
        /// The swapped positions 4, 7 and 6 are received bytes 5, 6 and 7, so info[0], info[1] and
        /// info[2] follow the record's own order.
        /// </summary>
        private byte[] GetByteForAdditionalData(byte[] data)
        {
            byte[] additinalInfo = new byte[3];
            Array.Copy(data, 4, additinalInfo, 0, 1);
            Array.Copy(data, 7, additinalInfo, 1, 1);
            Array.Copy(data, 6, additinalInfo, 2, 1);
            return additinalInfo;
        }

        /// <summary>
        /// Formats AdditionalInfo from the layout's description of the event. The
        /// TaskItemDefinition attributes (LbByte4, UbByte4, Byte4, Byte7, LbByte6, Byte47, Byte67,
        /// Time, Unit) choose which bits of info to decode. Its blocks are independent ifs that run
        /// in order, and most of them replace AdditionalInfo with the resource text of the item's
        /// AlertMessage used as a format string. Blocks that format the current text without
        /// replacing it depend on an earlier block having produced that text.
        /// </summary>
        private void GetAdditionalInfo(EnumItemDefinition enumItem, byte[] info, IDevice device, WidgetDefinition widgetDefinition)
        {
            try
            {
                DockLayoutDefinition layoutDef = null;
                if (widgetDefinition == null || widgetDefinition.View == null || widgetDefinition.View.Children == null)
                    return;
                // Only the first child of the widget view is searched. If it is not a
                // DockLayoutDefinition, the event gets no additional information at all.
                layoutDef = widgetDefinition.View.Children.FirstOrDefault() as DockLayoutDefinition;
                if (layoutDef == null)
                    return;
                // Layout elements are found by the event enumeration item's Name. An event with no
                // matching task item keeps an empty AdditionalInfo.
                TaskItemDefinition taskItem = layoutDef.GetElement(enumItem.Name) as TaskItemDefinition;
                if (taskItem == null)
                    return;

                // A "bool" layout reads bit 0 of info[0] and turns it into an active or inactive
                // message. With Byte67 set to "value", the result is also used as a format string
                // for the set-point number.
                if (!string.IsNullOrEmpty(taskItem.LbByte4) && taskItem.LbByte4.Equals("bool"))
                {
                    this._AdditionalInfo = GetBoolAdditionalInfo(info, device, enumItem);
                    if (!string.IsNullOrEmpty(taskItem.Byte67) && taskItem.Byte67.Equals("value"))
                    {
                        // Fills a {0} placeholder in the resolved text. Text without placeholders
                        // passes through string.Format unchanged.
                        this._AdditionalInfo = string.Format(this._AdditionalInfo, GetByte67SetpointValue(info));

                    }
                }
                // Splits info[0] into two nibbles, each looked up in the enumeration named by the
                // layout. For example 0xA3 gives an upper value of 10 and a lower value of 3. The
                // position is built from info[1] and info[2].
                if (!string.IsNullOrEmpty(taskItem.LbByte4) && !string.IsNullOrEmpty(taskItem.UbByte4) && taskItem.LbByte4.Equals("enum") && taskItem.UbByte4.Equals("enum") && !string.IsNullOrEmpty(taskItem.Byte67) && taskItem.Byte67.Equals("value"))
                {
                    string lbbyte4 = this.GetLbByte4EnumItem(info, device, taskItem.LbByte4Enum);
                    string ubbyte4 = this.GetUbByte4EnumItem(info, device, taskItem.UbByte4Enum);
                    string position = GetByte67SetpointValue(info);
                    this._AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    // The placeholder order in the resource text is {0} upper nibble, {1} lower
                    // nibble and {2} position.
                    this._AdditionalInfo = string.Format(this._AdditionalInfo, ubbyte4, lbbyte4, position);

                }
                // Stroke-test events use all three bytes: info[0] is the status, info[1] is the
                // failure reason and the low nibble of info[2] is who started the test.
                if (!string.IsNullOrEmpty(taskItem.Byte4) && !string.IsNullOrEmpty(taskItem.Byte7) && !string.IsNullOrEmpty(taskItem.LbByte6) && taskItem.Byte4.Equals("enum") && taskItem.Byte7.Equals("enum") && taskItem.LbByte6.Equals("enum"))
                {
                    string strokeTestData = this.GetByte4EnumItem(info, device);
                    string strokeTestfailure = this.GetByte7EnumItem(info, device);
                    string initiatedBy = this.GetLBByte6EnumItem(info, device);
                    this._AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    // The resource text expects status as {0}, initiator as {1} and failure as
                    // {2}, which differs from the order in which they were read.
                    this._AdditionalInfo = string.Format(this._AdditionalInfo, strokeTestData, initiatedBy, strokeTestfailure);
                }
                // Compares the localised category text, not a key. The branch only fires when the
                // resolved prefix label is exactly "EHO Status" in the current resources.
                if (!string.IsNullOrEmpty(taskItem.Byte4) && taskItem.Byte4.Equals("enum") && string.IsNullOrEmpty(taskItem.Byte7) && device.ResourceProvider.GetString(enumItem.PrefixLabel).Equals("EHO Status"))
                {
                    string strokeTestData = this.GetByte4EnumItem(info, device);
                    this._AdditionalInfo = this.GetAdditionalInfoStringforEvent(device, enumItem);
                    this._AdditionalInfo = string.Format(this._AdditionalInfo, strokeTestData);
                }
                // Shows the unsigned value of info[0], 0–255, in place of {0}.
                if (!string.IsNullOrEmpty(taskItem.Byte4) && taskItem.Byte4.Equals("value"))
                {
                    this._AdditionalInfo =this.GetAdditionalInfoStringforEvent(device, enumItem);
                    this._AdditionalInfo = string.Format(this._AdditionalInfo, GetByte4RawValue(info));
                }
                // For these three temperature items the byte is signed. Any other item with "Int8"
                // keeps the unformatted alert text.
                if (!string.IsNullOrEmpty(taskItem.Byte4) && taskItem.Byte4.Equals("Int8"))
                {
                    this._AdditionalInfo = this.GetAdditionalInfoStringforEvent(device, enumItem);
                    string enumName = enumItem.Name;
                    if (enumName == "InternalLDMTemperature" ||
                        enumName == "InternalRDM1Temperature" ||
                        enumName == "InternalRDM2Temperature")
                    {
                        // Casting reinterprets the byte as two's complement: 0xF6 (246) shows as
                        // -10 and 0x19 shows as 25.
                        sbyte temperature = (sbyte)GetByte4RawValue(info);
                        this._AdditionalInfo = string.Format(this._AdditionalInfo, temperature);
                    }
                }
                // Shows info[0] and info[1] as one 16-bit number, with info[0] as the low byte, in
                // decimal followed by its hex form.
                if (!string.IsNullOrEmpty(taskItem.Byte47) && taskItem.Byte47.Equals("value"))
                {
                    this._AdditionalInfo = this.GetAdditionalInfoStringforEvent(device, enumItem);
                    this._AdditionalInfo = string.Format(this._AdditionalInfo, GetByte47RawValue(info));
                }
                // Formats whatever AdditionalInfo already holds, so the resolved text must contain
                // {0} to receive the actuator-fail detail. If no earlier block set it, the format
                // string is empty.
                if (!string.IsNullOrEmpty(taskItem.Byte7) && taskItem.Byte7.Equals("enum"))
                {
                    this._AdditionalInfo = string.Format(this._AdditionalInfo, GetEnumAdditionalInfo(info, device));
                }
                // HMS reads the low 5 bits of info[2] as hours, the low 6 bits of info[1] as
                // minutes and the low 6 bits of info[0] as seconds. The texts fill {0}, {1} and
                // {2} in that order.
                if (!string.IsNullOrEmpty(taskItem.Time) && taskItem.Time.Equals("HMS"))
                {
                    string hour = GetHourAdditionalInfo(info, device, enumItem, 5);
                    string minute = GetMinuteAdditionalInfo(info, device, enumItem, 6);
                    string second = GetSecondAdditionalInfo(info, device, enumItem, 6);
                    this._AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    this._AdditionalInfo = string.Format(this._AdditionalInfo, hour, minute, second);
                }
                else if (!string.IsNullOrEmpty(taskItem.Time) && taskItem.Time.Equals("YMD"))
                {
                    // YMD reads year from the low 7 bits of info[2] plus 2000, month from the low
                    // 4 bits of info[1] and day from the low 5 bits of info[0]. The numbers are
                    // passed as text without any range check.
                    string year = GetYearAdditionalInfo(info, device, enumItem);
                    string month = GetMonthAdditionalInfo(info, device, enumItem);
                    string day = GetDayAdditionalInfo(info, device, enumItem);
                    this._AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    this._AdditionalInfo = string.Format(this._AdditionalInfo, year, month, day);
                }
                // S7M8H8 uses full bytes for hours (info[2]) and minutes (info[1]) and the low 7
                // bits of info[0] for seconds.
                if (!string.IsNullOrEmpty(taskItem.Time) && taskItem.Time.Equals("S7M8H8"))
                {
                    string hour = GetHourAdditionalInfo(info, device, enumItem, 8);
                    string minute = GetMinuteAdditionalInfo(info, device, enumItem, 8);
                    string second = GetSecondAdditionalInfo(info, device, enumItem, 7);
                    this._AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    this._AdditionalInfo = string.Format(this._AdditionalInfo, hour, minute, second);
                }
                // Configuration-change events: info[0] names the changed setting and info[1]
                // carries its new value. Both replace the event type and the formatted text, and
                // the row is marked red.
                if (!string.IsNullOrEmpty(taskItem.Byte4) && taskItem.Byte4.Equals("enum") && !string.IsNullOrEmpty(taskItem.Byte7) && taskItem.Byte7.Equals("value"))
                {
                    // EventType must be set before the value is decoded, because
                    // GetEnumerationEventAdditionalInfo may prefix _EventType with "Remote" or
                    // "Local". The prefixed text is what gets formatted into {0}.
                    this._EventType = GetEnumerationEventTypeInfo(info, device);
                    string value = GetEnumerationEventAdditionalInfo(info, device);
                    this._AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    this._AdditionalInfo = string.Format(this._AdditionalInfo, this._EventType, value);
                    // Assigned through the property so the setter also switches EventTextWeight to
                    // bold.
                    this.EventForecolor = "Red";
                }

                // The unit's resource text is appended after a space to whatever the earlier
                // blocks produced.
                if (!string.IsNullOrEmpty(taskItem.Unit))
                {
                    this._AdditionalInfo = this._AdditionalInfo + " " + device.ResourceProvider.GetString(taskItem.Unit);
                }
                // Items without an AlertMessage lose any decoded text here, including an appended
                // unit.
                if(string.IsNullOrEmpty(enumItem.AlertMessage))
                {
                    this._AdditionalInfo = string.Empty;
                }
                // Also catches the case where every earlier block left the text empty. The plain
                // alert text then becomes the additional information.
                if (this._AdditionalInfo == string.Empty)
                {
                    this._AdditionalInfo = device.ResourceProvider.GetString(enumItem.AlertMessage);
                    //Detail alarm info are generic and alert message and AdditionalInfo message can be same.
                    //So to avoid that for Detail alarm(Critical type events) we will do following
                    string enumName = enumItem.Name;
                    // Only runs for the fallback text. The listed critical names are coloured red,
                    // which also makes them bold.
                    switch (enumName)
                    {
                        case "BOOTUPERROR":
                        case "MOTORWRONGDIRECTION":
                        case "SPIBUSERRORWhileReadingEEPROM":
                        case "RegistryCorrupted":
                        case "QASSERTOccurred":
                        case "TorqueEncoderBeyondRange":
                            EventForecolor = "Red";
                            break;
                        case "MotorStarts":
                        case "MotorStrokes":
                           
                            // Motor counters are spread over three bytes. The full value of
                            // info[0] goes into bits 16–23 and info[1] into bits 8–15, but only
                            // the low nibble of info[2] is added, without shifting.
                            int byte4RawValue = GetByte4RawValue(info);
                            int byte7RawValue = GetByte7RawValue(info);
                            int byte6LBRawValue = GetLBByte6RawValue(info);
                            // Worked example: info[0]=0x01, info[1]=0x02, info[2]=0x35 gives 65536
                            // + 512 + 5 = 66053.
                            int eventsCount = (byte4RawValue << 16) + (byte7RawValue << 8) + byte6LBRawValue;
                            this._AdditionalInfo = string.Format(this._AdditionalInfo, eventsCount);
                            break;
                    }
                   
                }

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while getting Additional information in event log", ex);
            }
        }

        /// <summary>
        /// Reads bit 0 of info[0] and builds a text that depends on the item name. Names not in the
        /// switch yield an empty message. AdditionalInformation then returns it unchanged, because
        /// AdditionalInfo is still empty when this runs from GetAdditionalInfo.
        /// </summary>
        private string GetBoolAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem)
        {
            string returnMsg = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 0, data, 0, 1);
            // A one-byte array always gives eight characters, so Substring(0, 1) in every case
            // below is bit 0 of info[0].
            string bitString = GetBitString(data);
            try
            {
                string enumName = enumItem.Name;
                switch (enumName)
                {
                    case "Relay1Status":
                    case "Relay2Status":
                    case "Relay3Status":
                    case "Relay4Status":
                    case "Relay5Status":
                    case "Relay9Status":
                    case "Relay10Status":
                    case "Relay11Status":
                    case "Relay12Status":
                        // Relay messages start with the item's alert text followed by a space. A
                        // set bit means active and a clear bit means not active, and the colour is
                        // left unchanged.
                        string alertMessage = device.ResourceProvider.GetString(enumItem.AlertMessage) + " ";
                        if (!string.IsNullOrEmpty(bitString))
                        {
                            returnMsg = bitString.Substring(0, 1).Equals("0") ? alertMessage + device.ResourceProvider.GetString("res_NotActive") : alertMessage + device.ResourceProvider.GetString("res_Active");
                        }
                        else
                        {
                            returnMsg = alertMessage + device.ResourceProvider.GetString("res_NotActive");
                        }
                        break;
                    case "AlarmHostESD":
                    case "RDM1linkfail":
                    case "RDM2linkfail":
                    case "AlarmLocalESD":
                    case "LostCom1Alarm":
                    case "LostCom2Alarm":
                    case "LSO":
                    case "LSC":
                    case "LSA":
                    case "LSB":
                    case "AlarmLowBattery":
                    case "CloseOverTorque":
                    case "AlarmValveStall":
                    case "AlarmValveDrift":
                    case "AlarmLostComESD":
                    case "AlarmEFM":
                    case "OpenOverTorque":
                    case "AlarmLostPower":
                    case "AlarmLostPhase":
                    case "AlarmMotorOverload":
                    case "AlarmOpenInhibit":
                    case "AlarmLostAnalog1":
                    case "AlarmLostAnalog2":
                    case "AlarmCloseInhibit":
                    case "OverPressureAlarm" :
                    case "Analoginput1outofrange":
                    case "Analoginput2outofrange":
                    case "LDMlinkfail":
                    case "MotorFrequentlyRunningAlarm":
                        // For alarm items a set bit reads as active and also colours the row red,
                        // which makes it bold. A clear bit sets black but keeps any weight already
                        // set.
                        string alarmBit = bitString.Substring(0, 1);
                        if (alarmBit.Equals("0"))
                            returnMsg = device.ResourceProvider.GetString(enumItem.AlertMessage) + " " + device.ResourceProvider.GetString("res_NotActive");
                        else
                            returnMsg = device.ResourceProvider.GetString(enumItem.AlertMessage) + " " + device.ResourceProvider.GetString("res_Active");
                        EventForecolor = alarmBit.Equals("1") ? "Red" : "Black";
                        break;
                    case "RDM1FAILEDSELFTEST":
                    case "RDM2FAILEDSELFTEST":
                    case "APDFailedSelfTest":
                    case "LDMFAILEDSELFTEST":
                        // For self-test items a clear bit means passed and a set bit means failed.
                        // A failure is shown in red.
                        string selfTestBit = bitString.Substring(0, 1);
                        if (selfTestBit.Equals("0"))
                            returnMsg = device.ResourceProvider.GetString(enumItem.AlertMessage) + " " + device.ResourceProvider.GetString("res_PassedSelfTest");
                        else
                            returnMsg = device.ResourceProvider.GetString(enumItem.AlertMessage) + " " + device.ResourceProvider.GetString("res_FailedSelfTest");
                        EventForecolor = selfTestBit.Equals("1") ? "Red" : "Black";
                        break;
                    case "ACorDCpower":
                        // Bit 0 clear means AC is present.
                        returnMsg = bitString.Substring(0, 1).Equals("0") ? device.ResourceProvider.GetString("res_ACPresent") : device.ResourceProvider.GetString("res_ACNotpresent");
                        break;

                    case "StaticDynamicMovement":
                        returnMsg = bitString.Substring(0, 1).Equals("0") ? device.ResourceProvider.GetString("res_ValveStoppedParam1") : device.ResourceProvider.GetString("res_ValveStartedParam1");
                        break;
                    case "ACTUATORFAIL":
                        string actuatorFailBit = bitString.Substring(0, 1);
                        returnMsg = actuatorFailBit.Equals("0") ? device.ResourceProvider.GetString("res_ActuatorFailNotActive") : device.ResourceProvider.GetString("res_ActuatorFailActive");
                        EventForecolor = actuatorFailBit.Equals("1") ? "Red" : "Black";
                        break;
                    case "LIMITSARENOTSET":
                        string limitsNotSetBit = bitString.Substring(0, 1);
                        returnMsg = limitsNotSetBit.Equals("0") ? device.ResourceProvider.GetString("res_TheLimitsSet") : device.ResourceProvider.GetString("res_TheLimitsNOTset");
                        EventForecolor = limitsNotSetBit.Equals("1") ? "Red" : "Black";
                        break;
                    case "BatteryModestatus":
                        returnMsg = bitString.Substring(0, 1).Equals("0") ? device.ResourceProvider.GetString("res_ACMode") : device.ResourceProvider.GetString("res_BatteryModeEvent");
                        break;
                    case "EmergencyStop":
                        // A clear bit returns a single space rather than an empty string. The
                        // alert-message fallback in GetAdditionalInfo therefore does not replace
                        // it.
                        returnMsg = bitString.Substring(0, 1).Equals("0") ? " " : " Emergency Stop Occured";
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            // Combines the message with any existing AdditionalInfo, joined by ", ".
            return AdditionalInformation(returnMsg);
        }
		
        /// <summary>
        /// The alert message resource serves as the format string for most layouts. Its
        /// placeholders must match the number of values passed to string.Format.
        /// </summary>
        private string GetAdditionalInfoStringforEvent(IDevice device, EnumItemDefinition enumItem)
        {
            return device.ResourceProvider.GetString(enumItem.AlertMessage);
        }

        /// <summary>
        /// Looks up the full value of info[0] (0–255) in VA_StrokeTestStatus_Enumeration. Returns
        /// an empty string when no item has that value.
        /// </summary>
        private string GetByte4EnumItem(byte[] info, IDevice device)
        {
            string strokeTest = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 0, data, 0, 1);
            string bitString = GetBitString(data);
            try
            {
                if (!string.IsNullOrEmpty(bitString))
                {
                    int value = GetValue(bitString);
                    EnumItemDefinition enumItem = GetEnumItem("VA_StrokeTestStatus_Enumeration", value, device);
                    if (enumItem != null)
                    {
                        strokeTest = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return strokeTest;

        }

        /// <summary>
        /// Only the low four bits of info[2] are used, so the initiator value ranges 0–15. The high
        /// nibble is ignored.
        /// </summary>
        private string GetLBByte6EnumItem(byte[] info, IDevice device)
        {
            string initiatedBy = string.Empty;
            byte[] byte6 = new byte[1];
            Array.Copy(info, 2, byte6, 0, 1);
            string bitString = GetBitString(byte6);
            try
            {
                if (!string.IsNullOrEmpty(bitString))
                {
                    // Bits 0–3 of the byte: 0x35 gives "1010" with bit 0 first, which reads back
                    // as 5.
                    int initiatedBiVal = GetValue(bitString.Substring(0, 4));
                    EnumItemDefinition enumItem = GetEnumItem("VA_InitiatedBy_Enumeration", initiatedBiVal, device);
                    if (enumItem != null)
                    {
                        initiatedBy = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return initiatedBy;
        }

        /// <summary>
        /// Looks up the full value of info[1] in VA_StrokeTestFailure_Enumeration.
        /// </summary>
        private string GetByte7EnumItem(byte[] info, IDevice device)
        {
            string strokefailure = string.Empty;
            byte[] byte7 = new byte[1];
            Array.Copy(info, 1, byte7, 0, 1);
            string byte7bitString = GetBitString(byte7);
            try
            {
                if (!string.IsNullOrEmpty(byte7bitString))
                {
                    int byte7Val = GetValue(byte7bitString);
                    EnumItemDefinition enumItem = GetEnumItem("VA_StrokeTestFailure_Enumeration", byte7Val, device);
                    if (enumItem != null)
                    {
                        strokefailure = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return strokefailure;
        }

        /// <summary>
        /// The enumeration name comes from the layout's LbByte4Enum attribute. The lookup value is
        /// the low nibble of info[0].
        /// </summary>
        private string GetLbByte4EnumItem(byte[] info, IDevice device, string lbByte4Enum)
        {
            string lbbyte4Enum = string.Empty;
            byte[] lbbyte4 = new byte[1];
            Array.Copy(info, 0, lbbyte4, 0, 1);
            string bitStringLBbyte4 = GetBitString(lbbyte4);
            try
            {
                if (!string.IsNullOrEmpty(bitStringLBbyte4))
                {
                    // Bits 0–3 of info[0], 0–15. For 0xA3 this is 3.
                    int lbbyte4val = GetValue(bitStringLBbyte4.Substring(0, 4));
                    EnumItemDefinition enumItem = GetEnumItem(lbByte4Enum, lbbyte4val, device);
                    if (enumItem != null)
                    {
                        lbbyte4Enum = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return lbbyte4Enum;
        }

        /// <summary>
        /// Reads the same byte as GetLbByte4EnumItem but takes the upper nibble. The enumeration
        /// name comes from UbByte4Enum.
        /// </summary>
        private string GetUbByte4EnumItem(byte[] info, IDevice device, string ubByte4Enum)
        {
            string ubbyte4Enum = string.Empty;
            byte[] ubbyte4 = new byte[1];
            Array.Copy(info, 0, ubbyte4, 0, 1);
            string bitStringUBbyte4 = GetBitString(ubbyte4);
            try
            {
                if (!string.IsNullOrEmpty(bitStringUBbyte4))
                {
                    // Bits 4–7 of info[0]. For 0xA3 this gives 10.
                    int ubbyte4Val = GetValue(bitStringUBbyte4.Substring(4, 4));
                    EnumItemDefinition enumItem = GetEnumItem(ubByte4Enum, ubbyte4Val, device);
                    if (enumItem != null)
                    {
                        ubbyte4Enum = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return ubbyte4Enum;
        }

        /// <summary>
        /// Builds a set-point percentage from 13 bits that span info[1] and the low five bits of
        /// info[2]. The raw count is scaled against 4095 and capped at 100.
        /// </summary>
        private string GetEnumerationAdditionalInfo(byte[] info, IDevice device)
        {
            string percentageValue = string.Empty;
            byte[] data = new byte[2];
            Array.Copy(info, 1, data, 0, 2);
            string bitString = GetBitString(data);
            try
            {
                if (!string.IsNullOrEmpty(bitString))
                {
                    // Raw 2048 gives 2048 / 4095 × 100 ≈ 50.01, which rounds to 50. Raw values
                    // above 4095 exceed 100 and are capped on the next line.
                    int value = this.PercentConverter(GetValue(bitString.Substring(0, 13)));
                    value = value > 100 ? 100 : value;
                    string percValue = device.ResourceProvider.GetString("res_SetPoint") + " - " + value.ToString() + " " + device.ResourceProvider.GetString("res_Percentage");
                    // A zero percentage produces no text, so only non-zero set points are
                    // reported.
                    if (value > 0)
                    {
                        percentageValue = percValue;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return AdditionalInformation(percentageValue);
        }

        /// <summary>
        /// Joins info[1] as the upper bits, shifted left by 5, with the low five bits of info[2].
        /// For info[1]=0x10 and info[2]=0x23 the result is 512 + 3 = 515.
        /// </summary>
        private string GetByte67SetpointValue(byte[] info)
        {
            string setPointValue = string.Empty;
            int byte7 = System.Convert.ToInt32(info[2]);
            int byte6 = System.Convert.ToInt32(info[1]) << 5;
            byte7 = byte7 & 0x1f;
            int setPoint = byte6 + byte7;
            // Shown as decimal followed by four-digit hex in braces, for example "515 {0x0203}".
            return setPoint.ToString()+" {0x"+ (setPoint).ToString("X4")+"}";
        }

        /// <summary>
        /// Unsigned value of info[0], 0–255, read through the bit-string round trip.
        /// </summary>
        private int GetByte4RawValue(byte[] info)
        {
            int rawValue = 0;
            byte[] data = new byte[1];
            Array.Copy(info, 0, data, 0, 1);
            string bitString = GetBitString(data);
            rawValue = GetValue(bitString);
            return rawValue;
        }

        /// <summary>
        /// Unsigned value of info[1], 0–255.
        /// </summary>
        private int GetByte7RawValue(byte[] info)
        {
            int rawValue = 0;
            byte[] data = new byte[1];
            Array.Copy(info, 1, data, 0, 1);
            string bitString = GetBitString(data);
            rawValue = GetValue(bitString);
            return rawValue;
        }

        /// <summary>
        /// Low nibble of info[2] only (0–15). The high nibble is discarded, just as in
        /// GetLBByte6EnumItem.
        /// </summary>
        private int GetLBByte6RawValue(byte[] info)
        {
            int rawValue = 0;
            byte[] data = new byte[1];
            Array.Copy(info, 2, data, 0, 1);
            string bitString = GetBitString(data);
            if (!string.IsNullOrEmpty(bitString))
            {
                rawValue = GetValue(bitString.Substring(0, 4));
            }
            return rawValue;
        }


        /// <summary>
        /// Reads info[0] and info[1] as a 16-bit little-endian number.
        /// </summary>
        private string GetByte47RawValue(byte[] info)
        {
            string setPointValue = string.Empty;
            byte[] data = new byte[2];
            Array.Copy(info, 0, data, 0, 2);
            string bitString = GetBitString(data);
            // info[0]=0x34 and info[1]=0x12 give 0x1234, shown as "4660 {0x1234}".
            int setPoint = GetValue(bitString);
            return setPoint.ToString() + " {0x" + (setPoint).ToString("X4") + "}";
        }

        /// <summary>
        /// BitArray to string conversion
        /// </summary>
        /// <param name="bits"></param>BitArray object
        /// <returns>bitstring</returns>
        private string BitString(BitArray bits)
        {
            // Writes each bit as '1' or '0' in BitArray index order. Index 0 is the lowest bit of
            // the first byte, so the string reads least significant bit first.
            char[] bitstring = new char[bits.Length];
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bits.Count; i++)
            {
                char c = bits[i] ? '1' : '0';
                sb.Append(c);
            }
            sb.CopyTo(0, bitstring, 0, sb.Length);
            return new string(bitstring);
        }

        /// <summary>
        /// Same as BitString but reversed, giving most significant bit first across the whole
        /// array.
        /// </summary>
        private string ReverseBitString(BitArray bits)
        {
            char[] bitstring = new char[bits.Length];
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bits.Count; i++)
            {
                char c = bits[i] ? '1' : '0';
                sb.Append(c);
            }
            sb.CopyTo(0, bitstring, 0, sb.Length);
            Array.Reverse(bitstring);
            return new string(bitstring);
        }

        /// <summary>
        /// Reverses a bit substring so the most significant bit comes first, which is the order
        /// Convert.ToInt32(..., 2) expects.
        /// </summary>
        private string ReverseBitString(string bits)
        {
            char[] bitstring = new char[bits.Length];
            bits.CopyTo(0, bitstring, 0, bits.Length);
            Array.Reverse(bitstring);
            return new string(bitstring);
        }

        /// <summary>
        /// Returns an empty string for null input and otherwise eight characters per byte. The many
        /// empty-string checks in the callers depend on this.
        /// </summary>
        private string GetBitString(byte[] data)
        {
            string bitString = string.Empty;
            if (data != null)
            {
                // BitArray places bit j of byte k at index 8k + j. This is why bit strings built
                // from several bytes behave like little-endian numbers.
                BitArray bits = new BitArray(data);
                bitString = BitString(bits);
            }
            return bitString;
        }

        /// <summary>
        /// This method returns enum object corresponds to the given value in enumeration
        /// </summary>
        /// <param name="enumName"></param>Name of the enum collection to be searched in 
        /// <param name="value"></param>value that should be searched in enum collection
        /// <returns>EnumItemDefinition</returns>
        private EnumItemDefinition GetEnumItem(string enumName, int value, IDevice device)
        {
            // Walks the named enumeration from the device configuration and returns the first item
            // whose Value text equals the number. Returns null for a missing or empty enumeration
            // or when nothing matches.
            EnumerationDefinition enumcollection = device.FDADeviceConfiguration.GetEnumeration(enumName);
            if (enumcollection != null && enumcollection.Children != null && enumcollection.Children.Count > 0)
            {
                foreach (IConfigurationElement item in enumcollection.Children)
                {
                    EnumItemDefinition enumItem = (EnumItemDefinition)item;
                    // The comparison is on decimal text, so a Value stored as "05" or "0x5" would
                    // not match 5.
                    if (enumItem.Value == value.ToString())
                        return enumItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Turns a bit substring that reads least significant bit first into its number. "1010" is
        /// reversed to "0101", which gives 5.
        /// </summary>
        private int GetValue(string bits)
        {
            return Convert.ToInt32(this.ReverseBitString(bits), 2);
        }

        /// <summary>
        /// Tests bit 7, the most significant bit, of element 6, and only when that element is
        /// non-zero. For example 0x80 returns true and 0x7F returns false.
        /// </summary>
        private bool CheckCacheBit(byte[] info)
        {
            if (info[6] > 0)
            {
                byte[] cacheByte = new byte[1];
                Array.Copy(info, 6, cacheByte, 0, 1);
                string cacheBit = GetBitString(cacheByte);
                if (!string.IsNullOrEmpty(cacheBit))
                    return cacheBit.Substring(7, 1).Equals("1") ? true : false;
            }
            return false;
        }

        /// <summary>
        /// Uses the low three bits of info[1] (0–7) as a value in
        /// VA_ActuatorFailDetails_Enumeration. A missing item is logged at info level and yields an
        /// empty string.
        /// </summary>
        private string GetEnumAdditionalInfo(byte[] info, IDevice device)
        {
            string enumeration = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 1, data, 0, 1);
            string bitString = GetBitString(data);
            try
            {
                if (!string.IsNullOrEmpty(bitString))
                {
                    // Bits 0–2: 0x05 gives 5, and 0x0D also gives 5 because bit 3 is not read.
                    int enumNumber = GetValue(bitString.Substring(0, 3));
                    EnumItemDefinition enumItem = GetEnumItem("VA_ActuatorFailDetails_Enumeration", enumNumber, device);
                    if (enumItem != null)
                    {
                        enumeration = device.ResourceProvider.GetString(enumItem.Label);
                    }
                    else
                    {
                        Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "VA_ActuatorFailDetails_Enumeration enum item not found for value = " + enumNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return enumeration;
        }

        /// <summary>
        /// Seconds come from info[0]. The bit count differs by layout: six bits for HMS and seven
        /// for S7M8H8.
        /// </summary>
        private string GetSecondAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem, int secondBits)
        {
            string secondValue = string.Empty;
            try
            {
                byte[] secondByte = new byte[1];
                Array.Copy(info, 0, secondByte, 0, 1);
                secondValue = this.GetBitsValue(secondByte, 0, secondBits).ToString();

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reading second value in event log", ex);
            }
            return secondValue;
        }

        /// <summary>
        /// Minutes come from info[1], using six bits for HMS and eight for S7M8H8.
        /// </summary>
        private string GetMinuteAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem, int minuteBits)
        {
            string minuteValue = string.Empty;
            try
            {
                byte[] minuteByte = new byte[1];
                Array.Copy(info, 1, minuteByte, 0, 1);
                minuteValue = this.GetBitsValue(minuteByte, 0, minuteBits).ToString();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reading minute value in event log", ex);
            }
            return minuteValue;
        }

        /// <summary>
        /// Hours come from info[2], using five bits for HMS and eight for S7M8H8.
        /// </summary>
        private string GetHourAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem, int hourBits)
        {
            string hourValue = string.Empty;
            try
            {

                byte[] hourByte = new byte[1];
                Array.Copy(info, 2, hourByte, 0, 1);
                hourValue = this.GetBitsValue(hourByte, 0, hourBits).ToString();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reading hours value in event log", ex);
            }
            return hourValue;
        }

        /// <summary>
        /// Builds "year/MonthName/day" from the same bit positions the YMD layout uses. A month
        /// outside 1–13 makes GetMonthName throw, which is logged, and only the
        /// AdditionalInformation combination of an empty date is returned.
        /// </summary>
        private string GetYMDAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem)
        {
            string datetime = string.Empty;
            try
            {
                byte[] dateByte = new byte[1];
                Array.Copy(info, 0, dateByte, 0, 1);
                int date = this.GetBitsValue(dateByte, 0, 5);
                Array.Copy(info, 1, dateByte, 0, 1);
                int month = this.GetBitsValue(dateByte, 0, 4);
                Array.Copy(info, 2, dateByte, 0, 1);
                int year = 2000 + this.GetBitsValue(dateByte, 0, 7);
                // The month name follows the current thread's culture, so the text changes with
                // the user's regional settings.
                datetime = string.Format("{0}/{1}/{2}", year, DateTimeFormatInfo.CurrentInfo.GetMonthName(month), date);
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while formating datetime in event log", ex);
            }
            return this.AdditionalInformation(datetime);
        }

        /// <summary>
        /// Day from the low five bits of info[0], 0–31.
        /// </summary>
        private string GetDayAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem)
        {
            string dayValue = string.Empty;
            try
            {
                byte[] dayByte = new byte[1];
                Array.Copy(info, 0, dayByte, 0, 1);
                dayValue = this.GetBitsValue(dayByte, 0, 5).ToString();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reading Day in event log", ex);
            }
            return dayValue;
        }

        /// <summary>
        /// Month from the low four bits of info[1], 0–15, not checked against 1–12.
        /// </summary>
        private string GetMonthAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem)
        {
            string monthValue = string.Empty;
            try
            {
                byte[] monthByte = new byte[1];
                Array.Copy(info, 1, monthByte, 0, 1);
                monthValue = this.GetBitsValue(monthByte, 0, 4).ToString();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reading Month in event log", ex);
            }
            return monthValue;
        }

        /// <summary>
        /// Year is 2000 plus the low seven bits of info[2]: 0x18 gives 2024.
        /// </summary>
        private string GetYearAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem)
        {
            string yearValue = string.Empty;
            try
            {
                byte[] yearByte = new byte[1];
                Array.Copy(info, 2, yearByte, 0, 1);
                yearValue = ((2000 + this.GetBitsValue(yearByte, 0, 7)).ToString());
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reading Year in event log", ex);
            }
            return yearValue;
        }

        /// <summary>
        /// Reads length bits starting at startIndex from a bit string that lists bit 0 first.
        /// Returns 0 for null data. A range past the available bits throws, and the calling helper
        /// logs the exception.
        /// </summary>
        private int GetBitsValue(byte[] data, int startIndex, int length)
        {
            string bitString = GetBitString(data);
            if (!string.IsNullOrEmpty(bitString))
            {
                return GetValue(bitString.Substring(startIndex, length));
            }
            return 0;
        }

        /// <summary>
        /// bitNumber counts from 1: bit 1 tests mask 0x01, bit 6 tests 0x20 and bit 7 tests 0x40.
        /// </summary>
        private int GetBitValue(byte data,int bitNumber)
        {
            return (data & (1 << (bitNumber - 1))) != 0 ? 1 : 0;
        }

        /// <summary>
        /// Scales a count so that 4095 maps to 100. Convert.ToInt16 rounds to the nearest value,
        /// with ties going to the even number, so 2048 gives 50.
        /// </summary>
        private int PercentConverter(int rawCount)
        {
            return System.Convert.ToInt16(Convert.ToDouble((Convert.ToSingle(rawCount) / Convert.ToSingle(4095)) * Convert.ToDouble(100)));
        }

        /// <summary>
        /// Returns the existing AdditionalInfo plus ", " plus the new text when both are non-empty.
        /// Otherwise returns whichever one has text, or the new value, which may be empty.
        /// </summary>
        private string AdditionalInformation(string additionalInfo)
        {
            if (!string.IsNullOrEmpty(additionalInfo) && !string.IsNullOrEmpty(this._AdditionalInfo))
                return additionalInfo = this._AdditionalInfo + ", " + additionalInfo;
            else if (!string.IsNullOrEmpty(this._AdditionalInfo))
                return this._AdditionalInfo;
            else
                return additionalInfo;
        }

        /// <summary>
        /// The full value of info[0] picks the setting's label in
        /// VA_ConfigurationChangeEventType_Enumeration. Returns empty when no item matches.
        /// </summary>
        private string GetEnumerationEventTypeInfo(byte[] info, IDevice device)
        {
            string enumName = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 0, data, 0, 1);
            string bitString = GetBitString(data);
            try
            {
                if (!string.IsNullOrEmpty(bitString))
                {
                    int value = GetValue(bitString);
                    EnumItemDefinition enumItem = GetEnumItem("VA_ConfigurationChangeEventType_Enumeration", value, device);
                    if (enumItem != null)
                    {
                        enumName = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return enumName;
        }
		
		/// <summary>
		/// Decodes the new value of a configuration setting. The full value of info[0] (the setting
		/// number) picks how to read the full value of info[1]: as an enumeration value, a scaled
		/// number with a unit, or bit fields. Unlisted setting numbers return an empty string.
		/// </summary>
		private string GetEnumerationEventAdditionalInfo(byte[] info, IDevice device)
        {
            string enumName = string.Empty;
            byte[] byte7Data = new byte[1];
            Array.Copy(info, 1, byte7Data, 0, 1);
            string byte7Value = GetBitString(byte7Data);
            byte[] byte6Data = new byte[1];
            Array.Copy(info, 0, byte6Data, 0, 1);
            string byte6Value = GetBitString(byte6Data);

            try
            {
                if (!string.IsNullOrEmpty(byte7Value))
                {
                    // Both variables hold whole bytes. The names do not match the positions read:
                    // byte6 comes from info[0] and byte7 from info[1].
                    int byte6 = GetValue(byte6Value);
                    int byte7 = GetValue(byte7Value);
                    EnumItemDefinition enumItem = null;
                    EnumItemDefinition tempEnumItem;
                    switch (byte6)
                    {
                        // Control mode also prefixes the current event type with the "Remote"
                        // resource text. The prefix is added only when the mode value is found.
                        case 1:
                            tempEnumItem = GetEnumItem("VA_ControlMode_Enumeration", byte7, device);
                            if (tempEnumItem != null)
                            {
                                enumName = device.ResourceProvider.GetString(tempEnumItem.Label);
                                _EventType = device.ResourceProvider.GetString("res_Remote") + " " + _EventType;
                            }
                            break;
                        case 2:
                            enumItem = GetEnumItem("VA_DriveSleeve_Enumeration", byte7, device);
                            break;
                        case 3:
                            enumItem = GetEnumItem("VA_TorqueSeating_Enumeration", byte7, device);
                            break;
                        case 4:
                            enumItem = GetEnumItem("VA_TorqueBackseat_Enumeration", byte7, device);
                            break;
                        // These settings show the byte as a plain percentage: a value of 75 is
                        // shown as 75 followed by the percentage unit text.
                        case 5:
                        case 6:
                        case 31:
                        case 32:
                        case 45:
                        case 46:
                        case 50:
                        case 51:
                        case 55:
                        case 72:
                        case 74:
                        case 75:
                        case 88:
                        case 89:
                        case 92:
                        case 93:
                            enumName = byte7.ToString() + " " + device.ResourceProvider.GetString("res_Percentage");
                            break;
                        // The same enumeration as setting 8, but here the event type gets a
                        // "Local" prefix and the value text is left unprefixed.
                        case 7:
                            tempEnumItem = GetEnumItem("VA_RemoteControlSignal_Enumeration", byte7, device);
                            if (tempEnumItem != null)
                            {
                                enumName = device.ResourceProvider.GetString(tempEnumItem.Label);
                                _EventType = device.ResourceProvider.GetString("res_Local") + " " + _EventType;
                            }
                            break;
                        // Here the prefix goes on the value text instead of the event type.
                        case 8:
                            tempEnumItem = GetEnumItem("VA_RemoteControlSignal_Enumeration", byte7, device);
                            if (tempEnumItem != null)
                            {
                                enumName = device.ResourceProvider.GetString("res_Remote") + " " + device.ResourceProvider.GetString(tempEnumItem.Label);
                            }
                            break;
                        // Every setting in this group is an on/off switch looked up in
                        // VA_EnabledDisabled_Enumeration. The label is applied after the switch.
                        case 9:
                        case 10:
                        case 11:
                        case 13:
                        case 14:
                        case 15:
                        case 16:
                        case 21:
                        case 33:
                        case 34:
                        case 35:
                        case 36:
                        case 37:
                        case 39:
                        case 40:
                        case 41:
                        case 42:
                        case 43:
                        case 44:
                        case 49:
                        case 54:
                        case 61:
                        case 62:
                        case 65:
                        case 67:
                        case 69:
                        case 71:
                        case 73:
                        case 76:
                        case 78:
                        case 80:
                        case 82:
                        case 84:
                        case 87:
                        case 91:
                            enumItem = GetEnumItem("VA_EnabledDisabled_Enumeration", byte7, device);
                            break;
                        case 12:
                            enumItem = GetEnumItem("VA_LEDColor_Enumeration", byte7, device);
                            break;
                        case 17:
                            enumItem = GetEnumItem("VA_Bluetooth_Discovery_Enumeration", byte7, device);
                            break;
                        case 18:
                            enumItem = GetEnumItem("VA_BluetoothName_Enumeration", byte7, device);
                            break;
                        case 19:
                            // Tenths of a percent: a value of 25 gives 2.5 followed by the
                            // percentage unit text.
                            enumName = ((float)byte7 * 0.1).ToString() + " " + device.ResourceProvider.GetString("res_Percentage");
                            break;
                        // Bits 1–6 of the value each describe one discrete input, decoded as 0 or
                        // 1 in VA_DiscreteInputSetting_Enumeration.
                        case 20:
                            byte data20Byte7 = Convert.ToByte(byte7 & 0xFF);
                            int tempByteValue;
                            for (int i = 1; i < 7; i++)
                            {
                                tempByteValue = GetBitValue(data20Byte7, i);
                                tempEnumItem = GetEnumItem("VA_DiscreteInputSetting_Enumeration", tempByteValue, device);
                                if (tempEnumItem != null)
                                {
                                    // Entries are joined without a separator. Each one reads as
                                    // the input label, its number, ":::" and the setting label,
                                    // placed directly after the previous entry.
                                    enumName = enumName + device.ResourceProvider.GetString("res_DiscreteInput") + " " + i.ToString() + ":::" + device.ResourceProvider.GetString(tempEnumItem.Label);
                                }
                            }
                            break;
                        // Relay settings pack two flags and a function code into one byte. Bit 6
                        // (0x20) and bit 7 (0x40) are two flags, and the low five bits are the
                        // function code, which is later joined to the flags with commas.
                        case 22:
                        case 23:
                        case 24:
                        case 25:
                        case 26:
                        case 27:
                        case 28:
                        case 29:
                        case 30:
                            data20Byte7 = Convert.ToByte(byte7 & 0xFF);
                            int relay5, relay2;
                            // GetBitValue counts from 1, so 6 and 7 test masks 0x20 and 0x40.
                            relay5 = GetBitValue(data20Byte7, 6);
                            relay2 = GetBitValue(data20Byte7, 7);

                            tempEnumItem = GetEnumItem("VA_Relay5Setting_Enumeration", relay5, device);
                            if (tempEnumItem != null)
                            {
                                enumName = device.ResourceProvider.GetString(tempEnumItem.Label);
                            }
                            tempEnumItem = GetEnumItem("VA_RelaySetting2_Enumeration", relay2, device);
                            if (tempEnumItem != null)
                            {
                                enumName = enumName + "," + device.ResourceProvider.GetString(tempEnumItem.Label);
                            }
                            // Keeps only the function code in bits 0–4 (0–31). The codes 24, 25
                            // and 26 select a relay-specific enumeration.
                            byte7 = byte7 &0x1F;
                            if (byte7 == 24)//Relay3 
                            {
                                tempEnumItem = GetEnumItem("VA_Relay3Function_Enumeration", byte7, device);
                            }

                            else if (byte7 == 25)//Relay4
                            {
                                tempEnumItem = GetEnumItem("VA_Relay4Function_Enumeration", byte7, device);
                            }
                            else if (byte7 == 26) //Relay5
                            {
                                tempEnumItem = GetEnumItem("VA_Relay5Function_Enumeration", byte7, device);
                            }
                            else  //Relay1,Relay2 and Relay10,11,12
                            { 
                                tempEnumItem = GetEnumItem("VA_RelayFunction_Enumeration", byte7, device);
                            }
                            if (tempEnumItem != null)
                            {
                                // If the first flag lookup failed, the text can start with a
                                // comma.
                                enumName = enumName + "," + device.ResourceProvider.GetString(tempEnumItem.Label);
                            }
                            break;
                        case 38:
                            enumItem = GetEnumItem("VA_ESDAction_Enumeration", byte7, device);
                            break;
                        case 47:
                        case 52:
                        case 56:
                            // Half-second steps: a value of 7 gives 3.5 followed by the seconds
                            // unit text.
                            enumName = ((float)byte7 * 0.5).ToString() + " " + device.ResourceProvider.GetString("res_Seconds");
                            break;
                        case 48:
                        case 53:
                        case 57:
                        case 58:
                        case 64:
                        case 68:
                        case 83:
                        case 90:
                        case 94:
                            // Whole seconds, the value taken directly from the byte.
                            enumName = (byte7).ToString() + " " + device.ResourceProvider.GetString("res_Seconds");
                            break;
                        case 59:
                            enumItem = GetEnumItem("VA_LanguageSelection_Enumeration", byte7, device);
                            break;
                        case 60:
                            enumItem = GetEnumItem("VA_InputCharacterizationType_Enumeration", byte7, device);
                            break;
                        case 63:
                        case 85:
                            // Shown as a bare number with no unit.
                            enumName = (byte7).ToString();
                            break;
                        case 66:
                            enumItem = GetEnumItem("VA_COM1Parity_Enumeration", byte7, device);
                            break;
                        case 70:
                            // Quarter-second steps: a value of 6 gives 1.5 followed by the seconds
                            // unit text.
                            enumName = ((float)byte7 * 0.25).ToString() + " " + device.ResourceProvider.GetString("res_Seconds");
                            break;
                        case 77:
                            enumItem = GetEnumItem("VA_WormGear_Enumeration", byte7, device);
                            break;
                        case 79:
                            enumItem = GetEnumItem("VA_NetworkAdaptor_Enumeration", byte7, device);
                            break;
                        case 81:
                            enumItem = GetEnumItem("VA_Starter_Enumeration", byte7, device);
                            break;
                        case 86:
                            enumItem = GetEnumItem("VA_ActuatorHousingType_Enumeration", byte7, device);
                            break;
                    }
                    // Only cases that set enumItem reach this override. Cases that build their own
                    // text leave enumItem null and keep that text.
                    if (enumItem != null)
                    {
                        enumName = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return enumName;
        }
        /// <summary>
        /// Adds nothing of its own and only forwards to the base disposal.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            base.Dispose(isDisposable);
        }

        /// <summary>
        /// Starts from a shallow member copy and then re-assigns every value through its property
        /// setter. The clone therefore raises a property change for each one, and its strings are
        /// new instances made by string.Copy.
        /// </summary>
        public object Clone()
        {
            VAConnectionLogItem myClone = (VAConnectionLogItem)this.MemberwiseClone();
            // Setters are used instead of fields, so each assignment goes through
            // OnPropertyChanged on the clone.
            myClone.PWD = this._PWD;
            myClone.EventCode = this._EventCode;
            myClone.TimeStamp = this._TimeStamp;
            if (!string.IsNullOrEmpty(this._EventType))
                myClone.EventType = string.Copy(this._EventType);
            if (!string.IsNullOrEmpty(this._EventCategory))
                myClone.EventCategory = string.Copy(this._EventCategory);
            if (!string.IsNullOrEmpty(this._AdditionalInfo))
                myClone.AdditionalInfo = string.Copy(this._AdditionalInfo);
            myClone.IsSelected = this._IsSelected;
            // The colour is copied before the weight because setting "Red" forces bold. The next
            // assignment then restores the source's exact weight.
            if (!string.IsNullOrEmpty(this._EventForecolor))
                myClone.EventForecolor = string.Copy(this._EventForecolor);
            if (!string.IsNullOrEmpty(this._EventTextWeight))
                myClone.EventTextWeight = string.Copy(this._EventTextWeight);
            return myClone;
        }
    }
}
