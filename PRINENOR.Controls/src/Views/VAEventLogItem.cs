/*
 * Decodes one raw event-log record from a device into bindable display fields: a timestamp, an
 * event type and category, a detail line, and a text colour and weight. The constructor passes the
 * bytes to ProcessData. ProcessData swaps each byte pair, unpacks a packed 32-bit date and time,
 * and looks up the event code byte in the device's VA_EventLog_Enumeration. GetAdditionalInfo then
 * builds the detail text from three further bytes, steered by the matching layout element of the
 * widget definition and filled in from resource-provider templates. Every bit field is read
 * through GetBitString and GetValue, which put the least significant bit first. Clone copies the
 * decoded fields into a new instance through the property setters.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using DPI.Common;
using DPI.Core;
using VA.Core;
using DPI.Network;
using System.Windows;
using System.Globalization;
using System.Text;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Represents a decoded entry of the device event log.
    /// </summary>
    public class VAEventLogItem : DPIBase, System.ICloneable
    {
        #region Properties

        /// <summary>
        /// ProcessData does not fill this; only the setter and Clone write it, so the caller
        /// numbers the rows.
        /// </summary>
        private int _SlNo;
        public int SlNo
        {
            get { return _SlNo; }
            set
            {
                _SlNo = value;
                OnPropertyChanged("SlNo");
            }
        }

        /// <summary>
        /// Written only through the setter and by Clone; the code byte decoded in ProcessData goes
        /// straight into the enumeration lookup instead of this field.
        /// </summary>
        private int _EventCode;
        public int EventCode
        {
            get { return _EventCode; }
            set
            {
                _EventCode = value;
                OnPropertyChanged("EventCode");
            }
        }

        /// <summary>
        /// Nullable, so an item can exist without a time. ProcessData fills it only when the record
        /// has at least four bytes, and an undecodable time is stored as the default DateTime
        /// rather than null.
        /// </summary>
        private DateTime? _TimeStamp;
        public DateTime? TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                _TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Display text for TimeStamp in a fixed invariant-culture 12-hour pattern, so it reads the
        /// same on any machine. The TimeStamp setter does not refresh it; only ProcessData and
        /// Clone compute it.
        /// </summary>
        private string _StringTimeStamp;
        public string StringTimeStamp
        {
            get { return _StringTimeStamp; }
            set
            {
                _StringTimeStamp = value;
                OnPropertyChanged("StringTimeStamp");
            }
        }

        /// <summary>
        /// Holds the resource label of the event code, or "New Event" when the code is not in the
        /// enumeration. Configuration-change events later replace it with the label of the changed
        /// setting.
        /// </summary>
        private string _EventType = string.Empty;
        public string EventType
        {
            get { return _EventType; }
            set
            {
                _EventType = value;
                OnPropertyChanged("EventType");
            }
        }

        /// <summary>
        /// Resource text of the event item's PrefixLabel. GetAdditionalInfo compares the same
        /// resolved text with "EHO Status" to pick one decoding branch.
        /// </summary>
        private string _EventCategory = string.Empty;
        public string EventCategory
        {
            get { return _EventCategory; }
            set
            {
                _EventCategory = value;
                OnPropertyChanged("EventCategory");
            }
        }

        /// <summary>
        /// Detail line built by GetAdditionalInfo. It stays empty when the record is shorter than
        /// six bytes or the event code has no enumeration item.
        /// </summary>
        private string _AdditionalInfo = string.Empty;
        public string AdditionalInfo
        {
            get
            {
                return _AdditionalInfo;
            }
            set
            {
                _AdditionalInfo = value;
                OnPropertyChanged("AdditionalInfo");
            }
        }

        /// <summary>
        /// Starts true, so every newly decoded item begins selected.
        /// </summary>
        private bool _IsSelected = true;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Set from the most significant bit of reversed index 6 by CheckCacheBit.
        /// </summary>
        private bool _CacheBit;
        public bool CacheBit
        {
            get { return _CacheBit; }
            set
            {
                _CacheBit = value;
                OnPropertyChanged("CacheBit");
            }
        }

        /// <summary>
        /// Colour name that the view consumes as a string. GetAdditionalInfo sets it to "Red" for
        /// active alarms, failed self-tests, configuration changes and a fixed list of error
        /// events.
        /// </summary>
        private string _EventForecolor = "Black";
        public string EventForecolor
        {
            get { return _EventForecolor; }
            set
            {
                _EventForecolor = value;
                // Only "Red" changes the weight, forcing bold. Any other colour leaves the weight
                // as it is, so an item that has become bold stays bold until EventTextWeight is
                // set directly.
                if (_EventForecolor == "Red")
                    EventTextWeight = FontWeights.Bold.ToString();
                OnPropertyChanged("EventForecolor");
            }
        }

        /// <summary>
        /// Stored as the string form of a WPF FontWeight so the view can bind it as text.
        /// </summary>
        private string _EventTextWeight = FontWeights.Normal.ToString();
        public string EventTextWeight
        {
            get { return _EventTextWeight; }
            set
            {
                _EventTextWeight = value;
                OnPropertyChanged("EventTextWeight");
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VAEventLogItem"/> class.
        /// </summary>
        public VAEventLogItem(byte[] data, IDevice device, WidgetDefinition widgetDefinition)
        {
            // All decoding happens here, so the item is fully populated as soon as construction
            // returns. Decoding errors are logged, not thrown, and leave the affected fields at
            // their initial values.
            ProcessData(data, device, widgetDefinition);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Processes the data.
        /// </summary>
        private void ProcessData(byte[] data, IDevice device, WidgetDefinition widgetDefinition)
        {
            try
            {
                // Swaps each pair of bytes first. Every index used below refers to the swapped
                // array, so reversed index 5 is original byte 4, reversed index 4 is original byte
                // 5, and so on.
                data = ReverseByteArray(data);

                // The first four bytes carry the time. GetByteForTime undoes the pair swap, so the
                // packed value is the first four original bytes read least significant byte first.
                if (data != null && data.Length >= 4)
                {
                    byte[] byteForTimeStamp= GetByteForTime(data);
                    // Assigns the field directly, so no TimeStamp change notification fires during
                    // construction; only StringTimeStamp raises one.
                    _TimeStamp = GetTimeFormat(GetBitString(byteForTimeStamp));
                    StringTimeStamp = _TimeStamp?.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
                }

                // Declared outside the length checks so the additional-info step below can tell
                // whether a lookup happened and succeeded.
                EnumItemDefinition enumItem = null;

                if (data != null && data.Length >= 5)
                {
                    byte[] eventCodeByte = new byte[1];
                    // The event code is the single byte at reversed index 5.
                    Array.Copy(data, 5, eventCodeByte, 0, 1);
                    // Formatting the byte as hex and parsing it back in base 16 yields the byte's
                    // plain value; for example, 0x2C gives 44.
                    int value = Convert.ToInt32(BitConverter.ToString(eventCodeByte, 0), 16);

                    // Finds the item whose Value text equals the decimal code. A null result marks
                    // an unknown event.
                    enumItem = GetEnumItem("VA_EventLog_Enumeration", value, device);
                    if (enumItem!=null)
                    {
                        _EventType = device.ResourceProvider.GetString(enumItem.Label);
                        _EventCategory = device.ResourceProvider.GetString(enumItem.PrefixLabel);
                    }
                    else
                    {
                        // Unknown codes get the same fixed English text in both fields. The
                        // additional-info step below is then skipped because enumItem stays null.
                        _EventType = _EventCategory = "New Event";
                    }
                }

                // Extra detail needs the enumeration item, because the layout element is found by
                // the item's Name.
                if (data != null && data.Length >= 6 && enumItem!=null)
                {
                    byte[] byteForAdditionInfo = GetByteForAdditionalData(data);
                    GetAdditionalInfo(enumItem, byteForAdditionInfo, device, widgetDefinition);
                }

                // Runs even when no event item was found, so CacheBit reflects the raw record on
                // its own.
                _CacheBit = CheckCacheBit(data);
            }
            catch (Exception ex)
            {
                // Any exception during decoding, including one from a null or too-short array,
                // ends decoding here. Fields not yet assigned keep their initial values.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Swaps every adjacent pair: [a0, a1, a2, a3] becomes [a1, a0, a3, a2]. The loop stops at
        /// the last full pair, so with an odd length the final output slot stays zero.
        /// </summary>
        private byte[] ReverseByteArray(byte[] data)
        {
            byte[] ReverseByte = new byte[data.Length];
            int ByteCount = 0;

            try
            {
                // i marks the end of the current pair, so i - 2 is its start. The bound i <=
                // Length keeps each two-byte copy inside the array.
                for (int i = 2; i <= data.Length; i += 2)
                {
                    byte[] ByteArray = new byte[2];
                    Array.Copy(data, i - 2, ByteArray, 0, 2);
                    Array.Reverse(ByteArray);

                    ReverseByte[ByteCount] = ByteArray[0];
                    ByteCount++;
                    ReverseByte[ByteCount] = ByteArray[1];
                    ByteCount++;
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }

            return ReverseByte;
        }

        /// <summary>
        /// Takes reversed indices 1, 0, 3 and 2 into a new four-byte array. This puts the first
        /// four bytes back in the order they had before ReverseByteArray ran.
        /// </summary>
        private byte[] GetByteForTime(byte[] data)
        {
            byte[] byteForTimeStamp = new byte[4];
            Array.Copy(data, 1, byteForTimeStamp, 0, 1);
            Array.Copy(data, 0, byteForTimeStamp, 1, 1);
            Array.Copy(data, 3, byteForTimeStamp, 2, 1);
            Array.Copy(data, 2, byteForTimeStamp, 3, 1);
            return byteForTimeStamp;
        }

        /// <summary>
        /// Reads a 32-character bit string, least significant bit first, as packed fields:
        /// seconds/2 in bits 0–4, minutes in 5–10, hours in 11–15, day in 16–20, month in 21–24 and
        /// years since 2000 in 25–31. For example, a seconds field of 20 gives 40 seconds and a
        /// year field of 23 gives 2023.
        /// </summary>
        private DateTime GetTimeFormat(string bitString)
        {
            DateTime timeStamp = new DateTime();
            try
            {
                // The seconds field has two-second resolution, so only even seconds can be
                // represented.
                int second = GetValue(bitString.Substring(0, 5)) * 2;
                int minute = GetValue(bitString.Substring(5, 6));
                // 16 - 5 is 11, the start of the five hour bits that end at bit 15.
                int Hour = GetValue(bitString.Substring(16-5, 5));
                int Day = GetValue(bitString.Substring(16, 5));
                int Month = GetValue(bitString.Substring(21, 4));
                // Seven bits limit the year to 2000 through 2127.
                int Year = 2000 + GetValue(bitString.Substring(25, 7));

                // Year is always at least 2000 here, so the tests that matter reject a zero month
                // or day, which leaves the default DateTime. Other out-of-range values, such as a
                // month field of 13 or a seconds field of 31 (62 s), make the DateTime constructor
                // throw; that is logged and also returns the default value.
                if (Year > 0 && Month > 0 && Day > 0 && Hour >= 0 && minute >= 0 && second >= 0)
                {
                  timeStamp = new DateTime(Year, Month, Day, Hour, minute, second);
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception occurred while formating datetime in event log", ex);
            }

            return timeStamp;
        }

        /// <summary>
        /// Picks reversed indices 4, 7 and 6, which are original bytes 5, 6 and 7 in that order.
        /// The helpers below call these slots Byte4 (info[0]), Byte7 (info[1]) and LBByte6
        /// (info[2]).
        /// </summary>
        private byte[] GetByteForAdditionalData(byte[] data)
        {
            byte[] byteForAdditionInfo = new byte[3];
            Array.Copy(data, 4, byteForAdditionInfo, 0, 1);
            Array.Copy(data, 7, byteForAdditionInfo, 1, 1);
            Array.Copy(data, 6, byteForAdditionInfo, 2, 1);
            return byteForAdditionInfo;
        }

        /// <summary>
        /// Finds the layout element named after the event item in the first child of the widget
        /// view, and lets that element's string attributes pick the decoding. The checks run in
        /// sequence and are not exclusive, so a later matching branch overwrites an earlier one's
        /// text. The Byte7 enum branch and the unit suffix are the exceptions: they build on what
        /// is already there.
        /// </summary>
        private void GetAdditionalInfo(EnumItemDefinition enumItem, byte[] info, IDevice device, WidgetDefinition widgetDefinition)
        {
            try
            {
                // Without a layout definition the detail stays empty, and the AlertMessage
                // fallback further down is not reached.
                if (widgetDefinition == null || widgetDefinition.View == null || widgetDefinition.View.Children == null)
                    return;

                // Only the first child of the view is searched, and it must be a dock layout.
                DockLayoutDefinition dockLayout = widgetDefinition.View.Children.FirstOrDefault() as DockLayoutDefinition;
                if (dockLayout == null)
                    return;

                // The element's name must equal the event item's Name.
                TaskItemDefinition taskItem = dockLayout.GetElement(enumItem.Name) as TaskItemDefinition;
                if (taskItem == null)
                    return;

                // Bool events describe the state of bit 0 of info[0].
                if (!string.IsNullOrEmpty(taskItem.LbByte4) && taskItem.LbByte4.Equals("bool"))
                {
                    _AdditionalInfo = GetBoolAdditionalInfo(info, device, enumItem);

                    // With Byte67 set to "value", the bool text serves as a format template, and
                    // {0} receives the setpoint built from info[1] and info[2].
                    if (!string.IsNullOrEmpty(taskItem.Byte67) && taskItem.Byte67.Equals("value"))
                    {
                        _AdditionalInfo = string.Format(_AdditionalInfo, GetByte67SetpointValue(info));
                    }
                }

                // Nibble-enum events: the template's {0} gets the upper-nibble label, {1} the
                // lower-nibble label and {2} the setpoint.
                if (!string.IsNullOrEmpty(taskItem.LbByte4) && !string.IsNullOrEmpty(taskItem.UbByte4) && taskItem.LbByte4.Equals("enum") &&
                    taskItem.UbByte4.Equals("enum") && !string.IsNullOrEmpty(taskItem.Byte67) && taskItem.Byte67.Equals("value"))
                {
                    string lbByte4InfoString = GetLbByte4EnumItem(info, device, taskItem.LbByte4Enum);
                    string ubByte4InfoString = GetUbByte4EnumItem(info, device, taskItem.UbByte4Enum);
                    string byte67InfoString = GetByte67SetpointValue(info);

                    _AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    _AdditionalInfo = string.Format(_AdditionalInfo, ubByte4InfoString , lbByte4InfoString , byte67InfoString);
                }
                // Three-enum events: {0} is info[0] looked up in the Byte4 enumeration, {1} the
                // low nibble of info[2] in the LbByte6 enumeration, and {2} info[1] in the Byte7
                // enumeration, in that order.
                if (!string.IsNullOrEmpty(taskItem.Byte4) && !string.IsNullOrEmpty(taskItem.Byte7) && !string.IsNullOrEmpty(taskItem.LbByte6))
                {
                    string Byte4InfoString = GetByte4EnumItem(info, device, taskItem.Byte4);
                    string Byte7InfoString = GetByte7EnumItem(info, device, taskItem.Byte7);
                    string LBByte6InfoString = GetLBByte6EnumItem(info, device, taskItem.LbByte6);

                    _AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    _AdditionalInfo = string.Format(_AdditionalInfo, Byte4InfoString, LBByte6InfoString , Byte7InfoString);
                    
                }

                // Applies only when the resolved category text equals "EHO Status" and Byte7 is
                // empty. The whole info[0] byte is looked up in the enumeration named by
                // LbByte4Enum.
                if (!string.IsNullOrEmpty(taskItem.Byte4) && taskItem.Byte4.Equals("enum") && string.IsNullOrEmpty(taskItem.Byte7) &&
                    device.ResourceProvider.GetString(enumItem.PrefixLabel).Equals("EHO Status"))
                {
                    string byte4InfoString = GetByte4EnumItem(info, device, taskItem.LbByte4Enum);

                    _AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    _AdditionalInfo = string.Format(_AdditionalInfo, byte4InfoString);
                }

                // {0} receives info[0] as an unsigned number from 0 to 255.
                if (!string.IsNullOrEmpty(taskItem.Byte4) && taskItem.Byte4.Equals("value"))
                {
                    _AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    _AdditionalInfo = string.Format(_AdditionalInfo, GetByte4RawValue(info));
                }

				// For the three named temperature events, info[0] is reinterpreted as signed, so
				// 0xF6 shows as -10. Other Int8 events keep the template without filling it.
				if (!string.IsNullOrEmpty(taskItem.Byte4) && taskItem.Byte4.Equals("Int8"))
				{
					_AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
					if (enumItem.Name == "InternalLDMTemperature" || enumItem.Name == "InternalRDM1Temperature" || enumItem.Name == "InternalRDM2Temperature")
					{
						sbyte temperature = (sbyte)GetByte4RawValue(info);
						_AdditionalInfo = string.Format(_AdditionalInfo, temperature);
					}
				}

				// {0} receives info[0] and info[1] as a little-endian 16-bit value followed by its
				// hex form.
				if (!string.IsNullOrEmpty(taskItem.Byte47) && taskItem.Byte47.Equals("value"))
                {
                    _AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    _AdditionalInfo = string.Format(_AdditionalInfo, GetByte47RawValue(info));
                }

                // Fills the template already held in _AdditionalInfo rather than a fresh one. It
                // therefore relies on an earlier branch, such as the bool text, having left
                // placeholders.
                if (!string.IsNullOrEmpty(taskItem.Byte7) && taskItem.Byte7.Equals("enum"))
                {
                    _AdditionalInfo = string.Format(_AdditionalInfo, GetEnumAdditionalInfo(info, device));
                }

                // HMS: the second comes from the low 6 bits of info[0], the minute from the low 6
                // bits of info[1] and the hour from the low 5 bits of info[2]. The template
                // receives hour, minute and second in that order.
                if (!string.IsNullOrEmpty(taskItem.Time) && taskItem.Time.Equals("HMS"))
                {
                    string hourInfo = GetHourAdditionalInfo(info, device, enumItem, 5);
                    string minuteInfo = GetMinuteAdditionalInfo(info, device, enumItem, 6);
                    string secondInfo = GetSecondAdditionalInfo(info, device, enumItem, 6);

                    _AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    _AdditionalInfo = string.Format(_AdditionalInfo, hourInfo, minuteInfo, secondInfo);
                }

                else if (!string.IsNullOrEmpty(taskItem.Time) && taskItem.Time.Equals("YMD"))
                {
                    // YMD: the year is 2000 plus the low 7 bits of info[2], the month is the low 4
                    // bits of info[1] and the day is the low 5 bits of info[0].
                    string yearInfo = GetYearAdditionalInfo(info, device, enumItem);
                    string monthInfo = GetMonthAdditionalInfo(info, device, enumItem);
                    string dateInfo = GetDayAdditionalInfo(info, device, enumItem);

                    _AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    _AdditionalInfo = string.Format(_AdditionalInfo, yearInfo, monthInfo, dateInfo);
                }

                // S7M8H8 widens the fields: 7 second bits, a full byte for minutes and a full byte
                // for hours.
                if (!string.IsNullOrEmpty(taskItem.Time) && taskItem.Time.Equals("S7M8H8"))
                {
                    string hourInfo = GetHourAdditionalInfo(info, device, enumItem, 8);
                    string minuteInfo = GetMinuteAdditionalInfo(info, device, enumItem, 8);
                    string secondInfo = GetSecondAdditionalInfo(info, device, enumItem, 7);

                    _AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    _AdditionalInfo = string.Format(_AdditionalInfo, hourInfo, minuteInfo, secondInfo);
                }

                // Configuration-change events: info[0] is a setting address and info[1] is its new
                // value. EventType is replaced with the address's label first, because
                // GetEnumerationEventAdditionalInfo may prefix it with Remote or Local before both
                // go into the template. These events are always shown in red.
                if (!string.IsNullOrEmpty(taskItem.Byte4) && taskItem.Byte4.Equals("enum") && !string.IsNullOrEmpty(taskItem.Byte7) && taskItem.Byte7.Equals("value"))
                {
                    _EventType = GetEnumerationEventTypeInfo(info, device);
                    string ehoInfo = GetEnumerationEventAdditionalInfo(info, device);

                    _AdditionalInfo = GetAdditionalInfoStringforEvent(device, enumItem);
                    _AdditionalInfo = string.Format(_AdditionalInfo, _EventType, ehoInfo);

                    EventForecolor = "Red";
                }

                if (!string.IsNullOrEmpty(taskItem.Unit))
                {
                    // The unit is appended after all formatting, separated by a space, so it
                    // cannot disturb any placeholders.
                    _AdditionalInfo = _AdditionalInfo + " " + device.ResourceProvider.GetString(taskItem.Unit);
                }

                // An event item with no AlertMessage shows no detail at all, whatever the branches
                // above produced.
                if (string.IsNullOrEmpty(enumItem.AlertMessage))
                {
                    _AdditionalInfo = string.Empty;
                }

                // Reached when nothing above produced text or the text was just cleared; the plain
                // alert message then becomes the detail.
                if (_AdditionalInfo == string.Empty)
                {
                    _AdditionalInfo = device.ResourceProvider.GetString(enumItem.AlertMessage);

                    // A few event names get extra handling on top of the plain message.
                    switch (enumItem.Name)
                    {
                        case "BOOTUPERROR":
                        case "MOTORWRONGDIRECTION":
                        case "SPIBUSERRORWhileReadingEEPROM":
                        case "RegistryCorrupted":
                        case "QASSERTOccurred":
                        case "TorqueEncoderBeyondRange":
                            {
                                EventForecolor = "Red";
                            }
                            break;
                        case "MotorStarts":
                        case "MotorStrokes":
                            {
                                // MotorStarts and MotorStrokes combine three fields into one
                                // count: info[0] shifted 16 bits, info[1] shifted 8 bits, and the
                                // low nibble of info[2]. For info values 1, 2 and 0x05, the count
                                // is 65536 + 512 + 5 = 66053, which fills the message's {0}.
                                int operatingTime = GetByte4RawValue(info);
                                int operatingTimeNext = GetByte7RawValue(info);
                                int operatingTimeNextNext = GetLBByte6RawValue(info);

                                int operatingTimeSeconds = (operatingTime << 16) + (operatingTimeNext << 8) + operatingTimeNextNext;
                                _AdditionalInfo = string.Format(_AdditionalInfo, operatingTimeSeconds);
                            }
                            break;
						default:
							break;
					}
                }
            }
            catch (Exception ex)
            {
                // A FormatException from a template with more placeholders than supplied values
                // lands here. The last assigned text is kept, and the unit, AlertMessage and
                // colour steps are skipped.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception occurred while getting Additional information in event log", ex);
            }
        }

        /// <summary>
        /// Reads only bit 0 of info[0]. A 0 means inactive, passed or the first wording; a 1 means
        /// active, failed or the second. The result is merged through AdditionalInformation.
        /// </summary>
        private string GetBoolAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem)
        {
            string infoString = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 0, data, 0, 1);
            string Data = GetBitString(data);

            try
            {
                switch (enumItem.Name)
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
                        string RelayStatus = device.ResourceProvider.GetString(enumItem.AlertMessage) + " ";
                        // Relay events accept an empty bit string and then report not active.
                        if (!string.IsNullOrEmpty(Data))
                        {
                            infoString = ((Data.Substring(0, 1)).Equals("0")) ? RelayStatus + device.ResourceProvider.GetString("res_NotActive") : RelayStatus + device.ResourceProvider.GetString("res_Active");
                        }
                        else
                        {
                            infoString = RelayStatus + device.ResourceProvider.GetString("res_NotActive");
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
                    case "OverPressureAlarm":
                    case "Analoginput1outofrange":
                    case "Analoginput2outofrange":
                    case "LDMlinkfail":
                    case "MotorFrequentlyRunningAlarm":
                        // Alarm events print the alert text followed by Active or Not active, and
                        // turn red only when the bit is 1; a clear bit resets the colour to black.
                        string InfoMessage = (Data.Substring(0, 1));
                        infoString = InfoMessage.Equals("0") ? device.ResourceProvider.GetString(enumItem.AlertMessage) + " " + device.ResourceProvider.GetString("res_NotActive") : device.ResourceProvider.GetString(enumItem.AlertMessage) + " " + device.ResourceProvider.GetString("res_Active");
                        EventForecolor = (InfoMessage.Equals("1")) ? "Red" : "Black";
                        break;
                    case "RDM1FAILEDSELFTEST":
                    case "RDM2FAILEDSELFTEST":
                    case "APDFailedSelfTest":
                    case "LDMFAILEDSELFTEST":
                        // Self-test events use passed or failed wording, with the same red rule.
                        string SelfTestMessage = (Data.Substring(0, 1));
                        infoString = SelfTestMessage.Equals("0") ? device.ResourceProvider.GetString(enumItem.AlertMessage) + " " + device.ResourceProvider.GetString("res_PassedSelfTest") : device.ResourceProvider.GetString(enumItem.AlertMessage) + " " + device.ResourceProvider.GetString("res_FailedSelfTest");
                        EventForecolor = (SelfTestMessage.Equals("1")) ? "Red" : "Black";
                        break;

                    case "ACorDCpower":
                        // Power source: a clear bit means AC is present.
                        infoString = Data.Substring(0, 1).Equals("0") ? device.ResourceProvider.GetString("res_ACPresent") : device.ResourceProvider.GetString("res_ACNotpresent");
                        break;
                    case "StaticDynamicMovement":
                        infoString = (Data.Substring(0, 1)).Equals("0") ? device.ResourceProvider.GetString("res_ValveStoppedParam1") : device.ResourceProvider.GetString("res_ValveStartedParam1");
                        break;
                    case "ACTUATORFAIL":
                        string ExceptionMessage = (Data.Substring(0, 1));
                        infoString = ExceptionMessage.Equals("0") ? device.ResourceProvider.GetString("res_ActuatorFailNotActive") : device.ResourceProvider.GetString("res_ActuatorFailActive");
                        EventForecolor = (ExceptionMessage.Equals("1")) ? "Red" : "Black";
                        break;
                    case "LIMITSARENOTSET":
                        string LimitMessage = (Data.Substring(0, 1));
                        infoString = LimitMessage.Equals("0") ? device.ResourceProvider.GetString("res_TheLimitsSet") : device.ResourceProvider.GetString("res_TheLimitsNOTset");
                        EventForecolor = (LimitMessage.Equals("1")) ? "Red" : "Black";
                        break;
                    case "BatteryModestatus":
                        infoString = Data.Substring(0, 1).Equals("0") ? device.ResourceProvider.GetString("res_ACMode") : device.ResourceProvider.GetString("res_BatteryModeEvent");
                        break;
                    case "EmergencyStop":
                        // A clear bit yields a single space. That text is not empty, so
                        // GetAdditionalInfo does not fall back to the alert message.
                        infoString = Data.Substring(0, 1).Equals("0") ? " " : " Emergency Stop Occured";
                        break;
                    // Names not listed leave infoString empty, so only existing detail, if any, is
                    // returned.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return AdditionalInformation(infoString);
        }

        /// <summary>
        /// Returns the alert message text, which callers use as a composite format template.
        /// </summary>
        private string GetAdditionalInfoStringforEvent(IDevice device, EnumItemDefinition enumItem)
        {
            string infoString = string.Empty;
            return  device.ResourceProvider.GetString(enumItem.AlertMessage);
        }

        /// <summary>
        /// Looks up the whole info[0] byte, by decimal value, in the named enumeration. Returns the
        /// item's label, or an empty string when nothing matches.
        /// </summary>
        private string GetByte4EnumItem(byte[] info, IDevice device, string taskItemEnum)
        {
            string infoString = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 0, data, 0, 1);
            string Data = GetBitString(data);

            try
            {
                if (!string.IsNullOrEmpty(Data))
                {
                    int value = GetValue(Data);
                    EnumItemDefinition enumItem = GetEnumItem(taskItemEnum, value, device);
                    if (enumItem != null)
                    {
                        infoString = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return infoString;
        }

        /// <summary>
        /// Uses only the low nibble of info[2]; for example, 0xA3 gives 3.
        /// </summary>
        private string GetLBByte6EnumItem(byte[] info, IDevice device, string taskItemEnum)
        {
            string infoString = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 2, data, 0, 1);
            string Data = GetBitString(data);

            try
            {
                if (!string.IsNullOrEmpty(Data))
                {
                    int value = GetValue(Data.Substring(0, 4));
                    EnumItemDefinition enumItem = GetEnumItem(taskItemEnum, value, device);
                    if (enumItem != null)
                    {
                        infoString = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return infoString;
        }

        /// <summary>
        /// Looks up the whole info[1] byte in the named enumeration.
        /// </summary>
        private string GetByte7EnumItem(byte[] info, IDevice device, string taskItemEnum)
        {
            string infoString = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 1, data, 0, 1);
            string Data = GetBitString(data);

            try
            {
                if (!string.IsNullOrEmpty(Data))
                {
                    int value = GetValue(Data);
                    EnumItemDefinition enumItem = GetEnumItem(taskItemEnum, value, device);
                    if (enumItem != null)
                    {
                        infoString = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return infoString;
        }

        /// <summary>
        /// Uses the low nibble of info[0].
        /// </summary>
        private string GetLbByte4EnumItem(byte[] info, IDevice device, string lbByte4Enum)
        {
            string infoString = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 0, data, 0, 1);
            string Data = GetBitString(data);

            try
            {
                if (!string.IsNullOrEmpty(Data))
                {
                    int value = GetValue(Data.Substring(0, 4));
                    EnumItemDefinition enumItem = GetEnumItem(lbByte4Enum, value, device);
                    if (enumItem != null)
                    {
                        infoString = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return infoString;
        }

        /// <summary>
        /// Uses the high nibble of info[0]: positions 4–7 of the least-significant-first string are
        /// bits 4–7. So 0x35 gives 3 here and 5 in GetLbByte4EnumItem.
        /// </summary>
        private string GetUbByte4EnumItem(byte[] info, IDevice device, string ubByte4Enum)
        {
            string infoString = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 0, data, 0, 1);
            string Data = GetBitString(data);

            try
            {
                if (!string.IsNullOrEmpty(Data))
                {
                    int value = GetValue(Data.Substring(4, 4));
                    EnumItemDefinition enumItem = GetEnumItem(ubByte4Enum, value, device);
                    if (enumItem != null)
                    {
                        infoString = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return infoString;
        }

        /// <summary>
        /// Reads the low 13 bits of info[1] (low byte) and info[2] (high byte) as a raw count. It
        /// scales the count to a percentage of 4095, caps it at 100, and produces setpoint text
        /// only when the result is above zero.
        /// </summary>
        private string GetEnumerationAdditionalInfo(byte[] info, IDevice device)
        {
            string infoString = string.Empty;
            byte[] data = new byte[2];
            Array.Copy(info, 1, data, 0, 2);
            string Data = GetBitString(data);

            try
            {

                if (!string.IsNullOrEmpty(Data))
                {
                    int value = PercentConverter(GetValue(Data.Substring(0, 13)));
                    value = value > 100 ? 100 : value;
                    string valueInfo = device.ResourceProvider.GetString("res_SetPoint") + " - " + value.ToString() + " " + device.ResourceProvider.GetString("res_Percentage");

                    if (value > 0)
                    {
                        infoString = valueInfo;
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return AdditionalInformation(infoString);
        }

        /// <summary>
        /// Combines info[1] shifted left five bits with the low five bits of info[2]. For info[1] =
        /// 3 and info[2] = 0x2A, the value is 96 + 10 = 106, returned as "106 {0x006A}"; the braces
        /// are literal text in the result.
        /// </summary>
        private string GetByte67SetpointValue(byte[] info)
        {
            string infoString = string.Empty;
            int LowByteValue = Convert.ToInt32(info[2]);
            int HighByteValue = Convert.ToInt32(info[1]) << 5;

            LowByteValue &= 31;
            int SetpointValue = HighByteValue + LowByteValue;

            return SetpointValue.ToString() + " {0x" + SetpointValue.ToString("X4") + "}";
        }

        /// <summary>
        /// Returns info[0] as 0–255.
        /// </summary>
        private int GetByte4RawValue(byte[] info)
        {
            byte[] data = new byte[1];
            Array.Copy(info, 0, data, 0, 1);
            string Data = GetBitString(data);

            return GetValue(Data);
        }

        /// <summary>
        /// Returns info[1] as 0–255.
        /// </summary>
        private int GetByte7RawValue(byte[] info)
        {
            byte[] data = new byte[1];
            Array.Copy(info, 1, data, 0, 1);
            string Data = GetBitString(data);

            return GetValue(Data);
        }

        /// <summary>
        /// Returns the low nibble of info[2], or 0 when the bit string is empty.
        /// </summary>
        private int GetLBByte6RawValue(byte[] info)
        {
            int value = 0;
            string infoString = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 2, data, 0, 1);
            string Data = GetBitString(data);

            if (!string.IsNullOrEmpty(Data))
            {
                value = GetValue(Data.Substring(0, 4));
            }

            return value;
        }

        /// <summary>
        /// info[0] is the low byte and info[1] the high byte, so 0x34 followed by 0x12 gives "4660
        /// {0x1234}".
        /// </summary>
        private string GetByte47RawValue(byte[] info)
        {
            string infoString = string.Empty;
            byte[] data = new byte[2];
            Array.Copy(info, 0, data, 0, 2);
            string Data = GetBitString(data);

            int value = GetValue(Data);

            return value.ToString() + " {0x" + value.ToString("X4") + "}";
        }

        /// <summary>
        /// Writes bit 0 first, because a BitArray built from bytes orders each byte from its least
        /// significant bit; 0x01 becomes "10000000". With more than one byte, the string continues
        /// with the next byte's bit 0.
        /// </summary>
        private string BitString(BitArray bits)
        {
            char[] bitChar = new char[bits.Length];
            StringBuilder test = new StringBuilder();
            for (int i = 0; i < bits.Count; i++)
            {
                char c = bits[i] ? '1' : '0';
                test.Append(c);
            }
            test.CopyTo(0, bitChar, 0, test.Length);
            return new string(bitChar);
        }

        /// <summary>
        /// Produces the same characters as BitString but reversed, so the whole array reads most
        /// significant bit first.
        /// </summary>
        private string ReverseBitString(BitArray bits)
        {
           
            char[] bitChar = new char[bits.Length];            
            StringBuilder test = new StringBuilder();
            for (int i = 0; i < bits.Count; i++)
            {
                char c = bits[i] ? '1' : '0';
                test.Append(c);
            }
            test.CopyTo(0, bitChar, 0, test.Length);
            Array.Reverse(bitChar);
            return new string(bitChar);
        }

        /// <summary>
        /// Reverses a bit string. GetValue uses it to turn least-significant-first text into the
        /// usual order that Convert.ToInt32 expects.
        /// </summary>
        private string ReverseBitString(string bits)
        {          
            char[] bitChar = new char[bits.Length];
            bits.CopyTo(0, bitChar, 0, bits.Length);
            Array.Reverse(bitChar);
            return new string(bitChar);
        }

        /// <summary>
        /// Null input yields an empty string, which most callers check before taking substrings.
        /// </summary>
        private string GetBitString(byte[] data)
        {
            string Data = string.Empty;
            if (data != null)
            {
                BitArray bits = new BitArray(data);
                Data = BitString(bits);
            }
          
            return Data;
        }

        /// <summary>
        /// Scans the named enumeration of the device configuration and returns the first item whose
        /// Value string equals the decimal text of value. Values are compared as strings, so an
        /// item stored as "05" would not match 5. Returns null when the enumeration is missing,
        /// empty or has no match.
        /// </summary>
        private EnumItemDefinition GetEnumItem(string enumName, int value, IDevice device)
        {
            EnumerationDefinition enums = device.FDADeviceConfiguration.GetEnumeration(enumName);
            if (enums != null && enums.Children != null && enums.Children.Count > 0)
            {
                foreach (EnumItemDefinition definition in enums.Children)
                {
                    if (definition.Value == value.ToString())
                    {
                        return definition;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a least-significant-first bit string as an unsigned number: "1010" reverses to
        /// "0101", which is 5. Callers pass substrings to pull out fields at any bit offset and
        /// width.
        /// </summary>
        private int GetValue(string bits)
        {
            return Convert.ToInt32(ReverseBitString(bits), 2);
        }

        /// <summary>
        /// Reads reversed index 6 (original byte 7) and returns its most significant bit, since
        /// position 7 of the least-significant-first string is bit 7. A zero byte returns false
        /// immediately.
        /// </summary>
        private bool CheckCacheBit(byte[] info)
        {
            if (info[6] > 0)
            {
                byte[] data = new byte[1];
                Array.Copy(info, 6, data, 0, 1);
                string Data = GetBitString(data);

                if (!string.IsNullOrEmpty(Data))
                {
                    return (Data.Substring(7, 1).Equals("1")) ? true : false;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the low 3 bits of info[1] in VA_ActuatorFailDetails_Enumeration. A miss is
        /// logged at info level and returns an empty string.
        /// </summary>
        private string GetEnumAdditionalInfo(byte[] info, IDevice device)
        {
            string infoString = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 1, data, 0, 1);
            string Data = GetBitString(data);

            try
            {
                if (!string.IsNullOrEmpty(Data))
                {
                    int value = GetValue(Data.Substring(0, 3));

                    EnumItemDefinition enumItem = GetEnumItem("VA_ActuatorFailDetails_Enumeration", value, device);
                    if (enumItem != null)
                    {
                        infoString = device.ResourceProvider.GetString(enumItem.Label);
                    }
                    else
                    {
                        DPI.Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "VA_ActuatorFailDetails_Enumeration enum item not found for value = " + value);
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return infoString;
        }

        /// <summary>
        /// Takes the second value from the low secondBits bits of info[0]; callers pass 6 or 7.
        /// </summary>
        private string GetSecondAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem, int secondBits)
        {
            string infoString = string.Empty;
            try
            {
                byte[] secondByte = new byte[1];
                Array.Copy(info, 0, secondByte, 0, 1);

                int value = GetBitsValue(secondByte, 0, secondBits);

                infoString = value.ToString();
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception occurred while reading second value in event log", ex);
            }
            return infoString;
        }

        /// <summary>
        /// Takes the minute value from the low minuteBits bits of info[1].
        /// </summary>
        private string GetMinuteAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem, int minuteBits)
        {
            string infoString = string.Empty;
            try
            {
                byte[] minuteByte = new byte[1];
                Array.Copy(info, 1, minuteByte, 0, 1);

                int value = GetBitsValue(minuteByte, 0, minuteBits);

                infoString = value.ToString();
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception occurred while reading minute value in event log", ex);
            }
            return infoString;
        }

        /// <summary>
        /// Takes the hour from the low hourBits bits of info[2]: 5 for HMS, 8 for S7M8H8.
        /// </summary>
        private string GetHourAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem, int hourBits)
        {
            string infoString = string.Empty;
            try
            {
                byte[] hourByte = new byte[1];
                Array.Copy(info, 2, hourByte, 0, 1);

                int value = GetBitsValue(hourByte, 0, hourBits);

                infoString = value.ToString();
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception occurred while reading hours value in event log", ex);
            }
            return infoString;
        }

        private string GetYMDAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem)
        {
            string infoString = string.Empty;
            try
            {
                byte[] dateByte = new byte[1];
                Array.Copy(info, 0, dateByte, 0, 1);
                int Day = GetBitsValue(dateByte, 0, 5);
                Array.Copy(info, 1, dateByte, 0, 1);
                int Month = GetBitsValue(info, 0, 4);
                Array.Copy(info, 2, dateByte, 0, 1);
                int Year = 2000 + GetBitsValue(info, 0, 7);

                infoString = string.Format("{0}/{1}/{2}", Year, DateTimeFormatInfo.CurrentInfo.GetMonthName(Month), Day);
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception occurred while formating datetime in event log", ex);
            }
            return AdditionalInformation(infoString);
        }

        /// <summary>
        /// Returns the low 5 bits of info[0], so 0–31.
        /// </summary>
        private string GetDayAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem)
        {
            string infoString = string.Empty;
            try
            {
                byte[] dayByte = new byte[1];
                Array.Copy(info, 0, dayByte, 0, 1);

                int value = GetBitsValue(dayByte, 0, 5);

                infoString = value.ToString();
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception occurred while reading Day in event log", ex);
            }
            return infoString;
        }

        /// <summary>
        /// Returns the low 4 bits of info[1], so 0–15.
        /// </summary>
        private string GetMonthAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem)
        {
            string infoString = string.Empty;
            try
            {
                byte[] monthByte = new byte[1];
                Array.Copy(info, 1, monthByte, 0, 1);

                int value = GetBitsValue(monthByte, 0, 4);

                infoString = value.ToString();
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception occurred while reading Month in event log", ex);
            }
            return infoString;
        }

        /// <summary>
        /// Returns 2000 plus the low 7 bits of info[2].
        /// </summary>
        private string GetYearAdditionalInfo(byte[] info, IDevice device, EnumItemDefinition enumItem)
        {
            string infoString = string.Empty;
            try
            {
                byte[] yearByte = new byte[1];
                Array.Copy(info, 2, yearByte, 0, 1);

                int value = (2000 + GetBitsValue(yearByte, 0, 7));

                infoString = value.ToString();
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception occurred while reading Year in event log", ex);
            }
            return infoString;
        }

        /// <summary>
        /// Extracts length bits starting at startIndex, least significant first, through GetValue.
        /// Returns 0 only when data is null. A range past the available bits makes Substring throw,
        /// and each caller catches that.
        /// </summary>
        private int GetBitsValue(byte[] data, int startIndex, int length)
        {
            string value = GetBitString(data);

            if (!string.IsNullOrEmpty(value))
            {
                return GetValue(value.Substring(startIndex, length));
            }
            return 0;
        }

        /// <summary>
        /// bitNumber is 1-based, with bit 1 the least significant, so GetBitValue(0x20, 6) is 1.
        /// </summary>
        private int GetBitValue(byte data, int bitNumber)
        {
            return (((data & (1 << (bitNumber - 1))) != 0) == true) ? 1 : 0;
        }

        /// <summary>
        /// Scales a count to a percentage of 4095: 2048 gives 50.01, converted to 50, and 4095
        /// gives 100. Convert.ToInt16 rounds halves to even.
        /// </summary>
        private int PercentConverter(int count)
        {
            return Convert.ToInt16((Convert.ToDouble((Convert.ToSingle(count) / Convert.ToSingle(4095)) * Convert.ToDouble(100))));
        }

        /// <summary>
        /// Joins new text onto any detail already in _AdditionalInfo with ", ". If only one side
        /// has text, that side is returned; if both are empty, the argument comes back.
        /// </summary>
        private string AdditionalInformation(string additionalInfo)
        {
            if (!string.IsNullOrEmpty(additionalInfo) && !string.IsNullOrEmpty(_AdditionalInfo))
            {
                return additionalInfo = _AdditionalInfo + ", " + additionalInfo;

            }
            else if (!string.IsNullOrEmpty(_AdditionalInfo))
            {
                return _AdditionalInfo;
            }

            return additionalInfo;
        }

        /// <summary>
        /// Looks up the whole info[0] byte, the setting address, in
        /// VA_ConfigurationChangeEventType_Enumeration. The label becomes the new EventType.
        /// </summary>
        private string GetEnumerationEventTypeInfo(byte[] info, IDevice device)
        {
            string infoString = string.Empty;
            byte[] data = new byte[1];
            Array.Copy(info, 0, data, 0, 1);
            string Data = GetBitString(data);


            try
            {
                if (!string.IsNullOrEmpty(Data))
                {
                    int value = GetValue(Data);
                    EnumItemDefinition enumItem = GetEnumItem("VA_ConfigurationChangeEventType_Enumeration", value, device);

                    if (enumItem != null)
                    {
                        infoString = device.ResourceProvider.GetString(enumItem.Label);
                    }

                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return infoString;
        }

        /// <summary>
        /// Decodes info[1] as the new value of the setting whose address is info[0]. Each address
        /// either maps the value through its own enumeration, scales it to a number with a unit, or
        /// decodes bit groups. Addresses without a case give an empty string.
        /// </summary>
        private string GetEnumerationEventAdditionalInfo(byte[] info, IDevice device)
        {
            string infoString = string.Empty;
            byte[] data = new byte[1];

            // The one-byte buffer is reused, so the value bits must be turned into a string before
            // the address byte is copied over it.
            Array.Copy(info, 1, data, 0, 1);
            string valueBits = GetBitString(data);

            Array.Copy(info, 0, data, 0, 1);
            string addressBits = GetBitString(data);

            try
            {
                if (!string.IsNullOrEmpty(valueBits))
                {
                    int Address = GetValue(addressBits);
                    int Value = GetValue(valueBits);
 
                    EnumItemDefinition enumItem = null;
                    EnumItemDefinition valueItem = null;

                   switch (Address)
                    {
                        case 1:
                            // Address 1 also prefixes EventType with Remote; GetAdditionalInfo
                            // uses that prefixed text after this call returns.
                            valueItem = GetEnumItem("VA_ControlMode_Enumeration", Value, device);

                            if (valueItem != null)
                            {
                                infoString = device.ResourceProvider.GetString(valueItem.Label);
                                _EventType = device.ResourceProvider.GetString("res_Remote") + " " + _EventType;
                            }
                            break;
                        case 2:
                            enumItem = GetEnumItem("VA_DriveSleeve_Enumeration", Value, device);
                            break;
                        case 3:
                            enumItem = GetEnumItem("VA_TorqueSeating_Enumeration", Value, device);
                            break;
                        case 4:
                            enumItem = GetEnumItem("VA_TorqueBackseat_Enumeration", Value, device);
                            break;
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
                            // Percentage settings show the raw value followed by the percent text.
                            infoString = Value.ToString() + " " + device.ResourceProvider.GetString("res_Percentage");
                            break;
                        case 7:
                            // Address 7 prefixes EventType with Local, while address 8 below
                            // prefixes the value text instead.
                            valueItem = GetEnumItem("VA_RemoteControlSignal_Enumeration", Value, device);
                            if (valueItem != null)
                            {
                                infoString = device.ResourceProvider.GetString(valueItem.Label);
                                _EventType = device.ResourceProvider.GetString("res_Local") + " " + _EventType;
                            }
                            break;
                        case 8:
                            valueItem = GetEnumItem("VA_RemoteControlSignal_Enumeration", Value, device);
                            if (valueItem != null)
                            {
                                infoString = device.ResourceProvider.GetString("res_Remote") + " " + device.ResourceProvider.GetString(valueItem.Label);
                            }
                            break;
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
                            enumItem = GetEnumItem("VA_EnabledDisabled_Enumeration", Value, device);
                            break;
                        case 12:
                            enumItem = GetEnumItem("VA_LEDColor_Enumeration", Value, device);
                            break;
                        case 17:
                            enumItem = GetEnumItem("VA_Bluetooth_Discovery_Enumeration", Value, device);
                            break;
                        case 18:
                            enumItem = GetEnumItem("VA_BluetoothName_Enumeration", Value, device);
                            break;
                        case 19:
                            // Tenths of a percent: 125 shows as 12.5, using the current culture's
                            // decimal separator.
                            infoString = Convert.ToSingle((Value * .1)).ToString() + " " + device.ResourceProvider.GetString("res_Percentage");
                            break;
                        case 20:
                            // Bits 1 to 6 each describe one discrete input, so 0x05 marks inputs 1
                            // and 3. Every input with a matching enumeration item is appended,
                            // with no separator between entries.
                            byte DiscreteValue = Convert.ToByte(Value & 255);
                            int bitValue = 0;
                            for (int Count = 1; Count < 7; Count++)
                            {
                                bitValue = GetBitValue(DiscreteValue, Count);

                                EnumItemDefinition discreteItem = GetEnumItem("VA_DiscreteInputSetting_Enumeration", bitValue, device);
                                if (discreteItem != null)
                                {
                                    infoString = infoString + device.ResourceProvider.GetString("res_DiscreteInput") + " " + Count.ToString() +
                                                              ":::" + device.ResourceProvider.GetString(discreteItem.Label);
                                }
                            }
                            break;
                        case 22:
                        case 23:
                        case 24:
                        case 25:
                        case 26:
                        case 27:
                        case 28:
                        case 29:
                        case 30:
                            // Bit 6 (mask 0x20) and bit 7 (mask 0x40) select two relay options,
                            // and the low five bits select the relay function. Functions 24, 25
                            // and 26 each have their own enumeration. For 0x38 the options are 1
                            // and 0 and the function is 24.
                            DiscreteValue = Convert.ToByte(Value & 255);
                            int RelaySetting1 = GetBitValue(DiscreteValue, 6);
                            int RelaySetting2 = GetBitValue(DiscreteValue, 7);
                            valueItem = GetEnumItem("VA_Relay5Setting_Enumeration", RelaySetting1, device);
                            if (valueItem != null)
                            {
                                infoString = device.ResourceProvider.GetString(valueItem.Label);
                            }
                            valueItem = GetEnumItem("VA_RelaySetting2_Enumeration", RelaySetting2, device);
                            if (valueItem != null)
                            {
                                infoString = infoString + "," + device.ResourceProvider.GetString(valueItem.Label);
                            }

                            Value &= 31;
                            if (Value == 24)
                            {
                                valueItem = GetEnumItem("VA_Relay3Function_Enumeration", Value, device);
                            }
                            else if (Value == 25)
                            {
                                valueItem = GetEnumItem("VA_Relay4Function_Enumeration", Value, device);
                            }
                            else if (Value == 26)
                            {
                                valueItem = GetEnumItem("VA_Relay5Function_Enumeration", Value, device);
                            }
                            else
                            {
                                valueItem = GetEnumItem("VA_RelayFunction_Enumeration", Value, device);
                            }

                            if (valueItem != null)
                            {
                                infoString = infoString + "," + device.ResourceProvider.GetString(valueItem.Label);
                            }
                            break;
                        case 38:
                            enumItem = GetEnumItem("VA_ESDAction_Enumeration", Value, device);
                            break;
                        case 47:
                        case 52:
                        case 56:
                            // Half-second steps: 7 shows as 3.5 seconds.
                            infoString = Convert.ToSingle(Value * 0.5).ToString() + " " + device.ResourceProvider.GetString("res_Seconds");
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
                            // Whole seconds, shown as the raw value.
                            infoString = Value.ToString() + " " + device.ResourceProvider.GetString("res_Seconds");
                            break;
                        case 59:
                            enumItem = GetEnumItem("VA_LanguageSelection_Enumeration", Value, device);
                            break;
                        case 60:
                            enumItem = GetEnumItem("VA_InputCharacterizationType_Enumeration", Value, device);
                            break;
                        case 63:
                        case 85:
                            infoString = Value.ToString();
                            break;
                        case 66:
                            enumItem = GetEnumItem("VA_COM1Parity_Enumeration", Value, device);
                            break;
                        case 70:
                            // Quarter-second steps: 10 shows as 2.5 seconds.
                            infoString = Convert.ToSingle(Value * 0.25).ToString() + " " + device.ResourceProvider.GetString("res_Seconds");
                            break;
                        case 77:
                            enumItem = GetEnumItem("VA_WormGear_Enumeration", Value, device);
                            break;
                        case 79:
                            enumItem = GetEnumItem("VA_NetworkAdaptor_Enumeration", Value, device);
                            break;
                        case 81:
                            enumItem = GetEnumItem("VA_Starter_Enumeration", Value, device);
                            break;
                        case 86:
                            enumItem = GetEnumItem("VA_ActuatorHousingType_Enumeration", Value, device);
                            break;
                        default:
                            break;
                    }
                    // Cases that only chose an enumeration get its label here. Cases that built
                    // text directly leave enumItem null and keep their text.
                    if (enumItem != null)
                    {
                        infoString = device.ResourceProvider.GetString(enumItem.Label);
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return infoString;
        }

        #endregion Private Methods

        #region Overrides

        /// <summary>
        ///  Overrides Dispose method
        /// </summary>
        /// <param name="isDisposable">isDisposable</param>
        protected override void Dispose(bool isDisposable)
        {
            // Adds nothing to the base disposal.
            base.Dispose(isDisposable);
        }

        #endregion Overrides

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // MemberwiseClone copies every field, including those of DPIBase. The assignments
            // below then go through the setters, so the clone raises a change notification for
            // each property.
            VAEventLogItem eventLogItem = (VAEventLogItem)base.MemberwiseClone();
            eventLogItem.SlNo = _SlNo;
            eventLogItem.EventCode = _EventCode;
            eventLogItem.TimeStamp = _TimeStamp;
            // Recomputed from the timestamp rather than copied from the source's text.
            eventLogItem.StringTimeStamp = _TimeStamp?.ToString("dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);

            // Empty strings are skipped, since the memberwise copy already holds the same value.
            if (!string.IsNullOrEmpty(_EventType))
            {
                eventLogItem.EventType = string.Copy(_EventType);
            }
            if (!string.IsNullOrEmpty(_EventCategory))
            {
                eventLogItem.EventCategory = string.Copy(_EventCategory);
            }
            if (!string.IsNullOrEmpty(_AdditionalInfo))
            {
                eventLogItem.AdditionalInfo = string.Copy(_AdditionalInfo);
            }
            eventLogItem.IsSelected = _IsSelected;

            eventLogItem.CacheBit = _CacheBit;

            if (!string.IsNullOrEmpty(_EventForecolor))
            {
                // Setting "Red" here makes the setter force bold, but the weight copied next
                // overrides that with the source's own weight.
                eventLogItem.EventForecolor = string.Copy(_EventForecolor);
            }

            if (!string.IsNullOrEmpty(_EventTextWeight))
            {
                eventLogItem.EventTextWeight = string.Copy(_EventTextWeight);
            }

            return eventLogItem;
        }

        #endregion
    }
}
