/*
 * Holds the bindable data objects, the XAML value converters and the scheduled-task progress logic
 * used by these controls. Most classes are property bags whose setters store a field and then call
 * OnPropertyChanged from DPIBase; the rest are plain auto-property records with no change
 * notification. DateTimeConverterUtility unpacks a four-byte packed timestamp in three steps: it
 * reorders the bytes, expands them into a bit string and reads fixed-width bit fields from it.
 * SchedulerTask maps TaskTypeNO to a preset duration, progress step and category, keeps a
 * PrintConfigData that its Tag and Parameters setters fill in, and moves ProgressValue forward
 * from a timer that StartProgress creates and StopProgress or Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using DPI;
using DPI.Core;
using DPI.Localization;

namespace PRINENOR.Controls
{
    /// <summary>
    /// String constants whose values equal their own identifiers, so device-type strings can be
    /// compared against named constants instead of repeated literals.
    /// </summary>
    public class DeviceName
    {
        public const String TEC2000 = "TEC2000";
        public const String MPA = "MPA";
        public const String M2CP = "M2CP";
        public const String HQDCM33 = "HQDCM33";
        public const String HQDCM32 = "HQDCM32";
        public const String TEC2 = "TEC2";
        public const String Model500 = "Model500";
        public const String EHO = "EHO";
        public const String RTS = "RTS";
        public const String XTE3000 = "XTE3000";
        public const String ICON3000 = "ICON3000";
        public const String ICON2000 = "ICON2000";
        public const String EFS = "EFS";
        public const String F01 = "F01";
        public const String AMSUNKNOWN = "AMSUNKNOWN";
        public const String TEC2M500 = "TEC2M500";
        public const string BIFFIEOL = "BIFFIEOL";
    }

    public static class DateTimeConverterUtility
    {
        /// <summary>
        /// Returns the two bytes of a 16-bit value in the machine's byte order. On a little-endian
        /// machine 0x0102 gives {0x02, 0x01}.
        /// </summary>
        public static byte[] ConvertIntToByteArray(Int16 I16)
        {
            return BitConverter.GetBytes(I16);
        }

        /// <summary>
        /// Swaps each pair of bytes (input order 1 0 3 2). BitArray then expands the bits
        /// least-significant first, so bits 0-15 of the bit string are bits 0-15 of the word b1 |
        /// b0 &lt;&lt; 8, and bits 16-31 are the word b3 | b2 &lt;&lt; 8. The caller guarantees
        /// exactly four bytes.
        /// </summary>
        private static byte[] GetByteForTime(byte[] data)
        {
            //           1 0 3 2
            byte[] timeBytes = new byte[4];


            Array.Copy(data, 1, timeBytes, 0, 1);
            Array.Copy(data, 0, timeBytes, 1, 1);
            Array.Copy(data, 3, timeBytes, 2, 1);
            Array.Copy(data, 2, timeBytes, 3, 1);

            return timeBytes;
        }

        /// <summary>
        /// Decodes a packed timestamp. In the word built from bytes 0 and 1 (byte 0 high), bits 0-4
        /// hold seconds halved, bits 5-10 minutes and bits 11-15 hours. In the word built from
        /// bytes 2 and 3 (byte 2 high), bits 0-4 hold the day, bits 5-8 the month and bits 9-15 the
        /// years after 2000. Example: bytes 0x5A, 0x21 form 0x5A21, which gives seconds 1*2=2,
        /// minutes 17 and hour 11.
        /// </summary>
        public static DateTime GetTimeFormat(byte[] data)
        {
            // Fallback result, the current local time. It is returned for null input, a length
            // other than four, out-of-range fields or any exception.
            DateTime time = DateTime.Now;
            try
            {
                if (data != null && data.Length == 4)
                {
                    string sBits = GetBitString(GetByteForTime(data));

                    if (string.IsNullOrEmpty(sBits) == false && sBits.Length == 32)
                    {
                        // Each Substring takes one field from the LSB-first bit string, and
                        // GetValue reverses it before parsing. Seconds are stored at two-second
                        // resolution, so the 0-31 field is doubled to 0-62.
                        int seconds = GetValue(sBits.Substring(0, 5)) * 2;
                        int minutes = GetValue(sBits.Substring(5, 6));
                        int hour = GetValue(sBits.Substring(11, 5));
                        int day = GetValue(sBits.Substring(16, 5));
                        int month = GetValue(sBits.Substring(21, 4));
                        int year = 2000 + GetValue(sBits.Substring(25, 7));

                        // Doubled seconds of 60 or 62 and months 13-15 are rejected here and the
                        // fallback is kept. Values the DateTime constructor still refuses, such as
                        // a day past the end of its month, throw and end up in the catch below.
                        if (year > 0 && month > 0 && month <= 12 && day > 0 && day <= 31 && hour >= 0 && hour <= 24 && minutes >= 0 && minutes <= 59 && seconds >= 0 && seconds <= 59)
                        {
                            time = new DateTime(year, month, day, hour, minutes, seconds);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logs under an "assembly.class.method" name built by reflection, then falls
                // through to return the fallback time.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                        + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception occurred while formating datetime profile.", e);
            }

            return time;
        }

        private static int GetValue(string bits)
        {
            // Reverses a field read in BitArray order into most-significant-first form for base-2
            // parsing. Example: "10100" becomes "00101", which parses as 5.
            return Convert.ToInt32(ReverseBitString(bits), 2);
        }

        /// <summary>
        /// Copies the characters out before reversing because strings are immutable.
        /// </summary>
        private static string ReverseBitString(string bits)
        {
            char[] charArray = new char[bits.Length];
            bits.CopyTo(0, charArray, 0, bits.Length);
            Array.Reverse(charArray);

            return new string(charArray);
        }

        /// <summary>
        /// Expands bytes into a '0'/'1' string with bit 0 of byte 0 first, so {0x01} gives
        /// "10000000". Null yields an empty string, which GetTimeFormat treats as undecodable.
        /// </summary>
        public static string GetBitString(byte[] data)
        {
            string bitString = string.Empty;
            if (data != null)
            {
                bitString = BitString(new System.Collections.BitArray(data));
            }

            return bitString;
        }
        /// <summary>
        /// Writes one character per BitArray index in index order, so the result is always
        /// bits.Length characters long.
        /// </summary>
        private static string BitString(System.Collections.BitArray bits)
        {
            char[] charArray = new char[bits.Length];

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            for (int i = 0; i < bits.Count; ++i)
            {
                char c = bits[i] ? '1' : '0';
                sb.Append(c);
            }

            sb.CopyTo(0, charArray, 0, sb.Length);

            return new string(charArray);
        }
    }

    /// <summary>
    /// Each setter stores the value first and then calls OnPropertyChanged with the property's own
    /// name, so a listener that reads the property sees the new value.
    /// </summary>
    public class DatabaseData : DPIBase
    {
        private int _PrimaryKey;

        public int PrimaryKey
        {
            get { return _PrimaryKey; }
            set { _PrimaryKey = value; OnPropertyChanged("PrimaryKey"); }
        }

        private string _FieldName;

        public string FieldName
        {
            get { return _FieldName; }
            set { _FieldName = value; OnPropertyChanged("FieldName"); }
        }

        private int _GroupNumber;

        public int GroupNumber
        {
            get { return _GroupNumber; }
            set { _GroupNumber = value; OnPropertyChanged("GroupNumber"); }
        }

        private string _SubGroupName1;

        public string SubGroupName1
        {
            get { return _SubGroupName1; }
            set { _SubGroupName1 = value; OnPropertyChanged("SubGroupName1"); }
        }

        private string _SubGroupName2;

        public string SubGroupName2
        {
            get { return _SubGroupName2; }
            set { _SubGroupName2 = value; OnPropertyChanged("SubGroupName2"); }
        }

        private string _SubGroupName3;

        public string SubGroupName3
        {
            get { return _SubGroupName3; }
            set { _SubGroupName3 = value; OnPropertyChanged("SubGroupName3"); }
        }

        private string _SubGroupName4;

        public string SubGroupName4
        {
            get { return _SubGroupName4; }
            set { _SubGroupName4 = value; OnPropertyChanged("SubGroupName4"); }
        }

        private System.Collections.ObjectModel.ObservableCollection<PRINENOR.Database.DataSetValue> _DataSetCollection;

        public System.Collections.ObjectModel.ObservableCollection<PRINENOR.Database.DataSetValue> DataSetCollection
        {
            get { return _DataSetCollection; }
            set { _DataSetCollection = value; OnPropertyChanged("DataSetCollection"); }
        }

        private PRINENOR.Database.DataSetValue _SelectedDataSetID;

        public PRINENOR.Database.DataSetValue SelectedDataSetID
        {
            get { return _SelectedDataSetID; }
            set { _SelectedDataSetID = value; OnPropertyChanged("SelectedDataSetID"); }
        }
        private int _ProtocolType;

        public int ProtocolType
        {
            get { return _ProtocolType; }
            set { _ProtocolType = value; OnPropertyChanged("ProtocolType"); }
        }

        private int _ActuatorModel;

        public int ActuatorModel
        {
            get { return _ActuatorModel; }
            set { _ActuatorModel = value; OnPropertyChanged("ActuatorModel"); }
        }

        public DatabaseData()
        {
            // Starts with an empty collection, so bindings and Add calls have an object before any
            // assignment. A later assignment of null replaces it.
            _DataSetCollection = new System.Collections.ObjectModel.ObservableCollection<PRINENOR.Database.DataSetValue>();
        }
    }

    public class TorqueProfileData : DPIBase
    {
        public string DataSetName { get; set; }
        public string _ActuatorModel = string.Empty;
        public string ActuatorModel
        {
            get { return _ActuatorModel; }
            set { _ActuatorModel = value; OnPropertyChanged("ActuatorModel"); }
        }

        /// <summary>
        /// The backing fields here are public, and writing one directly skips OnPropertyChanged.
        /// The PSTStartPosition, PSTEndPosition, ProfileType and IsCloseToOpen setters only store
        /// the value and raise no change notification.
        /// </summary>
        public int _PSTStartPosition;

        public int PSTStartPosition
        {
            get { return _PSTStartPosition; }
            set { _PSTStartPosition = value; }
        }
        public int _PSTEndPosition;

        public int PSTEndPosition
        {
            get { return _PSTEndPosition; }
            set { _PSTEndPosition = value; }
        }

        public int _ProfileType;

        public int ProfileType
        {
            get { return _ProfileType; }
            set { _ProfileType = value; }
        }

        public string[] _OpenTorque;

        public string[] OpenTorque
        {
            get { return _OpenTorque; }
            set { _OpenTorque = value; OnPropertyChanged("OpenTorque"); }
        }
        public string[] _CloseTorque;

        public string[] CloseTorque
        {
            get { return _CloseTorque; }
            set { _CloseTorque = value; OnPropertyChanged("CloseTorque"); }
        }

        private bool _IsCloseToOpen;

        public bool IsCloseToOpen
        {
            get { return _IsCloseToOpen; }
            set { _IsCloseToOpen = value; }
        }

        /// <summary>
        /// SortedDictionary enumerates by ascending integer key, whatever order the entries were
        /// added in.
        /// </summary>
        private System.Collections.Generic.SortedDictionary<int, string> _Part1DataBytes;

        public System.Collections.Generic.SortedDictionary<int, string> Part1DataBytes
        {
            get { return _Part1DataBytes; }
            set { _Part1DataBytes = value; OnPropertyChanged("Part1DataBytes"); }
        }

        public System.Collections.Generic.SortedDictionary<int, string> _Part2DataBytes;

        public System.Collections.Generic.SortedDictionary<int, string> Part2DataBytes
        {
            get { return _Part2DataBytes; }
            set { _Part2DataBytes = value; OnPropertyChanged("Part2DataBytes"); }
        }

    }

    /// <summary>
    /// Plain auto-properties with no change notification. Nothing in this class keeps XValues and
    /// YValues the same length.
    /// </summary>
    public class TrendAnalysisData : DPIBase
    {
        public string DataSetName { get; set; }
        public string ActuatorModel { get; set; }
        public string ParameterType { get; set; }

        public double[] XValues { get; set; }
        public double[] YValues { get; set; }
    }

    public class TagInformationData : DPIBase
    {
        private string _DataBaseTage;
        public string DataBaseTag
        {
            get { return _DataBaseTage; }
            set { _DataBaseTage = value; OnPropertyChanged("DataBaseTag"); }
        }

        private string _TagType;
        public string TagType
        {
            get { return _TagType; }
            set { _TagType = value; OnPropertyChanged("TagType"); }
        }

        private string _DeviceTag;
        public string DeviceTag
        {
            get { return _DeviceTag; }
            set { _DeviceTag = value; OnPropertyChanged("DeviceTag"); }
        }
    }

    /// <summary>
    /// Not derived from DPIBase, so it has no change notification. The value and both limits are
    /// held as strings, not numbers.
    /// </summary>
    public class CurrentDatasetData
    {
        public string Name { get; set; }
        public string Unit { get; set; }
        public string Value { get; set; }
        public string Minvalue { get; set; }
        public string MaxValue { get; set; }
    }

    public class DataPoint : DPIBase
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public Double XAxisValue { get; set; }
    }

    public class ListBoxItemData : DPIBase
    {
        private String _Content;

        public String Content
        {
            get { return _Content; }
            set { _Content = value; OnPropertyChanged("Content"); }
        }

        private int _dummyAddressForXTE;

        public int DummyAddressForXTE
        {
            get { return _dummyAddressForXTE; }
            set { _dummyAddressForXTE = value; OnPropertyChanged("DummyAddressForXTE"); }
        }

        private int _dummyAddressForRTS;
        public int DummyAddressForRTS
        {
            get { return _dummyAddressForRTS; }
            set { _dummyAddressForRTS = value; OnPropertyChanged("DummyAddressForRTS"); }
        }

        /// <summary>
        /// Starts as Transparent rather than null, so a bound brush always has something to draw
        /// until it is replaced.
        /// </summary>
        private System.Windows.Media.Brush _Background = System.Windows.Media.Brushes.Transparent;

        public System.Windows.Media.Brush Background
        {
            get { return _Background; }
            set { _Background = value; OnPropertyChanged("Background"); }
        }
        private string _Tag;

        public string Tag
        {
            get { return _Tag; }
            set { _Tag = value; OnPropertyChanged("Tag"); }
        }

    }

    /// <summary>
    /// LabelID and DataID hold resource keys. Setting a key looks up the text through
    /// ResourceProvider and writes it to Label or Data, and those setters raise the notification;
    /// the key setters raise none themselves.
    /// </summary>
    public class LogoViewData : DPIBase
    {
        private string _LabelID = string.Empty;

        public string LabelID
        {
            get { return _LabelID; }
            set { _LabelID = value; Label = ResourceProvider.GetString(_LabelID); }
        }

        private string _Label = string.Empty;

        public string Label
        {
            get { return _Label; }
            set { _Label = value; OnPropertyChanged("Label"); }
        }

        private string _Data = string.Empty;

        public string Data
        {
            get { return _Data; }
            set { _Data = value; OnPropertyChanged("Data"); }
        }

        private string _DataID = string.Empty;

        public string DataID
        {
            get { return _DataID; }
            set { _DataID = value; Data = ResourceProvider.GetString(_DataID); }
        }

        public bool IsTabIndex { get; set; }

        /// <summary>
        /// ResourceProvider must be assigned before LabelID, because the LabelID setter uses it for
        /// the lookup. Here the data argument is literal text, stored as-is.
        /// </summary>
        public LogoViewData(IResourceProvider resourceProvider, string stringID, string data)
        {
            ResourceProvider = resourceProvider;
            this.LabelID = stringID;
            this.Data = data;
        }

        /// <summary>
        /// Here the third argument is a resource key, so both the label and the data are looked up
        /// through ResourceProvider instead of taken literally.
        /// </summary>
        public LogoViewData(IResourceProvider resourceProvider, string stringID, string dataID, bool isCompleteString)
        {
            ResourceProvider = resourceProvider;
            this.LabelID = stringID;
            this.DataID = dataID;
        }
    }

    public class MasterTagData
    {
        public int PrimaryKey { get; set; }
        public Guid UniqueID { get; set; }
        public string TableValue { get; set; }
        public string TagKey { get; set; }
        public string NewTagName { get; set; }
        public bool IsTagExist { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsCancelled { get; set; }
        public DateTime DatasetID { get; set; }
        public DBOperation DBOperation { get; set; }
        public List<ImportTagData> TagCollection { get; set; }

        /// <summary>
        /// Each instance gets its own new Guid, DBOperation.NONE and an empty TagCollection, so
        /// callers can add tags immediately.
        /// </summary>
        public MasterTagData()
        {
            UniqueID = Guid.NewGuid();
            DBOperation = DBOperation.NONE;
            TagCollection = new List<ImportTagData>();
        }

    }

    public class ImportTagData
    {

        public string TableName { get; set; }
        public string TableValue { get; set; }
        public string TagKey { get; set; }
        public DateTime DatasetID { get; set; }
        public List<string> Values { get; set; }

        /// <summary>
        /// Keeps the caller's list by reference, so the removal in Initialize also changes the
        /// caller's list. The list needs at least two items, or three when the table name is "Tag";
        /// shorter lists throw ArgumentOutOfRangeException.
        /// </summary>
        public ImportTagData(List<string> list)
        {
            Values = list;
            TableName = Values[0];
            TagKey = Values[1];
            Initialize();
        }

        /// <summary>
        /// TableValue has to be read before RemoveAt, because removing the first item shifts every
        /// index down by one. Example: ["Tag","K1","V1"] sets TableValue "V1" and leaves Values as
        /// ["K1","V1"]. For "TagCustomIcon" nothing is removed, so Values[0] is still the table
        /// name.
        /// </summary>
        private void Initialize()
        {
            if (TableName == "Tag") { TableValue = Values[2]; }
            if (TableName != "TagCustomIcon") { Values.RemoveAt(0); }
        }
    }

    public class PercentageConverter : System.Windows.Markup.MarkupExtension, System.Windows.Data.IValueConverter
    {
        private static PercentageConverter _Instance;

        /// <summary>
        /// Multiplies the bound value by the converter parameter. The value is converted with the
        /// current culture, but the parameter is parsed as en-US, so "0.25" means a quarter under
        /// any UI culture. Example: value 200 with parameter "0.25" gives 50. The decimal separator
        /// and culture LCID are logged on every call.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Log.Info("Decimal Seperator: " + System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + ", Current Culture Info: " + System.Globalization.CultureInfo.CurrentCulture.LCID);
            return System.Convert.ToDouble(value) * System.Convert.ToDouble(parameter, new System.Globalization.CultureInfo("en-US"));
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: every value written back becomes NaN.
            return Double.NaN;
        }

        /// <summary>
        /// Creates one shared instance on first use and returns it to every XAML reference after
        /// that. No lock guards the creation.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _Instance ?? (_Instance = new PercentageConverter());
        }
    }

    public class PrintConfigData
    {
        public string Tag { get; set; }
        public bool IsSaveAs { get; set; }
        public bool IsPrintTo { get; set; }
        public string Printer { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
        public bool IsConcurrentTag { get; set; }
        public bool IsBackgroundTask { get; set; }
        public bool IsTagHeaderRequired { get; set; }
        public bool IsQuickReport { get; set; }

        public Dictionary<string, List<ReportData>> TagViewCollection { get; set; }

        /// <summary>
        /// IsSaveAs defaults to true, so a new configuration counts as save-to-file until changed.
        /// </summary>
        public PrintConfigData(string tag)
        {
            this.Tag = tag;
            IsSaveAs = true;
            TagViewCollection = new Dictionary<string, List<ReportData>>();
        }

        /// <summary>
        /// Reads a comma list. A "Print" token sets IsPrintTo and a "Save" token sets IsSaveAs;
        /// neither flag is ever cleared here. With exactly three tokens, the second and third
        /// become FileName and FilePath. Example: "Save, Weekly, reports" sets IsSaveAs, FileName
        /// "Weekly" and FilePath "reports". Any other token count leaves the name and path
        /// unchanged. An empty string returns at once, but parameter must not be null.
        /// </summary>
        public void InitilizeData(string parameter)
        {
            if (string.IsNullOrEmpty(parameter.ToString())) { return; }

            string[] param = parameter.Split(',');

            if (param != null && param.Count() > 0)
            {
                foreach (var item in param)
                {
                    if (item.Trim().Equals("Print"))
                    {
                        this.IsPrintTo = true;
                    }
                    else if (item.Trim().Equals("Save"))
                    {
                        this.IsSaveAs = true;
                    }

                    if (param.Count() == 3)
                    {
                        this.FileName = param[1].Trim();
                        this.FilePath = param[2].Trim();
                    }
                }
            }
        }
        /// <summary>
        /// Builds "[prefix_]yyyyMMdd_HHmm_REPORT" from the current local time. The prefix is the
        /// tag itself, "Group" when the tag contains a comma, or nothing when the tag is empty.
        /// Example: tag "TV1" at 14:05 gives "TV1_&lt;yyyyMMdd&gt;_1405_REPORT", and "A,B" gives
        /// "Group_…". Batch reports use "BATCH_" and ignore the tag.
        /// </summary>
        public void UpdateFileName(string tag = "", bool isBatchReport = false)
        {
            DateTime station = DateTime.Now;
            if (isBatchReport == false)
            {
                FileName = (string.IsNullOrEmpty(tag) ? string.Empty : (tag.Contains(',') ? "Group" : tag) + "_")
                            + station.Date.Year + station.Date.ToString("MM") + station.Date.ToString("dd")
                            + "_" + station.ToString("HH") + station.ToString("mm") + "_REPORT";
            }
            else
            {
                FileName = "BATCH_" + station.Date.Year + station.Date.ToString("MM") + station.Date.ToString("dd")
                            + "_" + station.ToString("HH") + station.ToString("mm") + "_REPORT";
            }
        }
    }

    public class ReportData
    {
        public string DatasetID { get; set; }
        public string WidgetName { get; set; }
        public string Label { get; set; }
    }

    public class RowToIndexConvertor : System.Windows.Markup.MarkupExtension, System.Windows.Data.IValueConverter
    {
        private static RowToIndexConvertor converter;

        /// <summary>
        /// Shows a 1-based row number: row index 0 displays as 1. Anything that is not a
        /// DataGridRow, null included, gives -1.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            System.Windows.Controls.DataGridRow row = value as System.Windows.Controls.DataGridRow;

            if (row != null)
            {
                return row.GetIndex() + 1;
            }

            return -1;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -1;
        }

        /// <summary>
        /// Creates one shared instance lazily and hands it to every XAML use.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (converter == null)
            {
                converter = new RowToIndexConvertor();
            }
            return converter;
        }
    }

    public class SchedulerTask : DPIBase
    {
        /// <summary>
        /// Created by each UpdateProgress run. StopProgress and Dispose release only the timer
        /// currently held here, so StartProgress should not be called again before StopProgress.
        /// </summary>
        private System.Timers.Timer _Timer;

        private System.Threading.Thread _ProgressThread;
        private int _TagKey;

        public int TagKey
        {
            get { return _TagKey; }
            set { _TagKey = value; OnPropertyChanged("TagKey"); }
        }

        private string _Tag = string.Empty;

        /// <summary>
        /// Creates a PrintConfigData if none exists, then regenerates its FileName from the new tag
        /// on every set. This overwrites any file name the configuration already had.
        /// </summary>
        public string Tag
        {
            get { return _Tag; }
            set
            {
                _Tag = value;
                if (_PrintConfigData == null)
                {
                    this.PrintConfigData = new PrintConfigData(_Tag);
                }
                _PrintConfigData.UpdateFileName(_Tag);
                OnPropertyChanged("Tag");
            }
        }

        private string _TaskType = string.Empty;

        public string TaskType
        {
            get { return _TaskType; }
            set { _TaskType = value; OnPropertyChanged("TaskType"); }
        }

        private int _TaskTypeNO;
        public int TaskTypeNO
        {
            get { return _TaskTypeNO; }
            // Applies the type's Duration, Interval and Category presets before notifying, so
            // listeners see them already updated.
            set { _TaskTypeNO = value; UpdateDurationandInterval(); OnPropertyChanged("TaskTypeNO"); }
        }

        private string _Description = string.Empty;

        public string Description
        {
            get { return _Description; }
            set { _Description = value; OnPropertyChanged("Description"); }
        }

        private string _Parameters = string.Empty;

        /// <summary>
        /// Parsed only when TaskTypeNO is already Reports, so TaskTypeNO must be set first. Format:
        /// "printFlag, saveFlag, name, path, printer". A non-empty first item sets IsPrintTo and
        /// skips the rest. Otherwise at least five items are required. Example: ", yes, Weekly,
        /// reports, " sets IsSaveAs true, FileName "Weekly", FilePath "reports" and Printer "".
        /// FileType keeps its existing value, or gets the PDF label if empty.
        /// </summary>
        public string Parameters
        {
            get { return _Parameters; }
            set
            {
                _Parameters = value;
                if (string.IsNullOrEmpty(_Parameters) == false && _TaskTypeNO == (int)TaskTypes.Reports)
                {
                    string[] parameters = _Parameters.Split(',');
                    _PrintConfigData.IsPrintTo = !string.IsNullOrEmpty(parameters[0].Trim());
                    if (_PrintConfigData.IsPrintTo == false)
                    {
                        _PrintConfigData.IsSaveAs = !string.IsNullOrEmpty(parameters[1].Trim());
                        _PrintConfigData.FileName = parameters[2].Trim();
                        _PrintConfigData.FilePath = parameters[3].Trim();
                        _PrintConfigData.Printer = parameters[4].Trim();
                        _PrintConfigData.FileType = (string.IsNullOrEmpty(_PrintConfigData.FileType)) ? "PDF Document (*.pdf)" : _PrintConfigData.FileType;
                    }
                }
                OnPropertyChanged("Parameters");
            }
        }

        private string _Status;

        /// <summary>
        /// Null or empty values are ignored without notification, so the last non-empty status
        /// stays visible.
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        private string _Frequency;

        public string Frequency
        {
            get { return _Frequency; }
            set { _Frequency = value; OnPropertyChanged("Frequency"); }
        }

        private string _Time;

        public string Time
        {
            get { return _Time; }
            set { _Time = value; OnPropertyChanged("Time"); }
        }

        private int _Interval;
        public int Interval
        {
            get { return _Interval; }
            set { _Interval = value; OnPropertyChanged("Interval"); }
        }

        private string _Duration;

        public string Duration
        {
            get { return _Duration; }
            set { _Duration = value; OnPropertyChanged("Duration"); }
        }

        private DateTime _TaskDateTime;

        /// <summary>
        /// Also rewrites Time as e.g. "Mon, Jan 05, yyyy 14:30", using the current culture's day
        /// and month names.
        /// </summary>
        public DateTime TaskDateTime
        {
            get { return _TaskDateTime; }
            set { _TaskDateTime = value; Time = TaskDateTime.ToString("ddd, MMM dd, yyyy HH:mm"); OnPropertyChanged("TaskDateTime"); }
        }

        private int _ProgressValue;

        public int ProgressValue
        {
            get { return _ProgressValue; }
            set { _ProgressValue = value; OnPropertyChanged("ProgressValue"); }
        }

        private bool _IsRetryForever;

        public bool IsRetryForever
        {
            get { return _IsRetryForever; }
            set { _IsRetryForever = value; OnPropertyChanged("IsRetryForever"); }
        }

        /// <summary>
        /// Defaults to 2. Being a byte, it can never go below 0.
        /// </summary>
        private byte _MinutesToRetry = 2;

        public byte MinutesToRetry
        {
            get { return _MinutesToRetry; }
            // Values above 20 re-enter this setter with 20, which passes the check, and a message
            // box is then shown. In that case OnPropertyChanged fires twice, once from the inner
            // call and once here.
            set
            {
                _MinutesToRetry = value;
                if (value > 20)
                {
                    MinutesToRetry = 20;
                    VAMessageBox.Show(ResourceProvider, "res_PleaseEnterValueBetween0and20", "res_ApplicationTitle", MessageIcon.None, true);
                }
                OnPropertyChanged("MinutesToRetry");
            }
        }

        private bool _IsCancelled;

        public bool IsCancelled
        {
            get { return _IsCancelled; }
            set { _IsCancelled = value; OnPropertyChanged("IsCancelled"); }
        }
        /// <summary>
        /// Only some presets in UpdateDurationandInterval assign this, so the other task types keep
        /// whatever category was set before.
        /// </summary>
        public TaskCategory Category { get; set; }

        private bool _IsTaskRetried;

        public bool IsTaskRetried
        {
            get { return _IsTaskRetried; }
            set { _IsTaskRetried = value; OnPropertyChanged("IsTaskRetried"); }
        }

        private PrintConfigData _PrintConfigData;

        public PrintConfigData PrintConfigData
        {
            get { return _PrintConfigData; }
            set { _PrintConfigData = value; }
        }

        /// <summary>
        /// Gives Parameters and IsValidPrintConfig a configuration object before Tag is ever set;
        /// its tag starts empty.
        /// </summary>
        public SchedulerTask()
        {
            _PrintConfigData = new PrintConfigData(_Tag);
        }

        /// <summary>
        /// Duration is the expected run time as "m:ss", and Interval is the percentage added to
        /// progress on each timer tick. A value of -1 leaves all three fields unchanged. Example:
        /// ExtractDeviceInfo gives "75:00" and 300, so the very first tick already reports 100.
        /// </summary>
        private void UpdateDurationandInterval()
        {
            if (_TaskTypeNO == -1) { return; }

            switch (_TaskTypeNO)
            {
                case (int)TaskTypes.StatusMonitor:
                    Duration = "0:30";
                    Category = TaskCategory.Diagnostic;
                    Interval = 30;
                    break;
                case (int)TaskTypes.Reports:
                    Duration = "1:30";
                    Interval = 10;
                    break;
                case (int)TaskTypes.ClearESD:
                    Duration = "0:10";
                    Interval = 30;
                    break;
                case (int)TaskTypes.ExitFromSetupMode:
                    Duration = "0:05";
                    Category = TaskCategory.Configuration;
                    Interval = 30;
                    break;
                case (int)TaskTypes.ExtractDeviceInfo:
                    Duration = "75:00";
                    Category = TaskCategory.Diagnostic;
                    Interval = 300;
                    break;
                case (int)TaskTypes.ReadMaxTorque:
                case (int)TaskTypes.PST:
                case (int)TaskTypes.FST:
                    Duration = "0:30";
                    Category = TaskCategory.Diagnostic;
                    Interval = 80;
                    break;
                default:
                    Duration = "0:00";
                    Interval = 10;
                    break;
            }
        }

        /// <summary>
        /// Resets progress and runs UpdateProgress on a background STA thread. That thread only
        /// sets up the timer and returns; the ticks then arrive on thread-pool threads, so
        /// ProgressValue changes come from those threads. Duration must already be set through
        /// TaskTypeNO, or the Split in UpdateProgress fails.
        /// </summary>
        public void StartProgress()
        {
            ProgressValue = 0;
            _ProgressThread = new Thread(new ThreadStart(UpdateProgress))
            {
                IsBackground = true
            };

            _ProgressThread.SetApartmentState(ApartmentState.STA);

            _ProgressThread.Start();
        }

        /// <summary>
        /// Example for StatusMonitor ("0:30", Interval 30): each tick lasts 9 s. The ticks report
        /// 30, 60 and 90, with 21, 12 and then 3 seconds left. The fourth tick caps progress at
        /// 100, finds 3 s under one tick and stops, about 36 s in all.
        /// </summary>
        private void UpdateProgress()
        {
            _Timer = new System.Timers.Timer();

            int taskMin = Convert.ToInt16(_Duration.Split(':')[0]);
            int taskSec = Convert.ToInt16(_Duration.Split(':')[1]);

            string intrTimes = GetIntervalTime(taskMin, taskSec);

            int intrMin = Convert.ToInt16(intrTimes.Split(':')[0]);
            int intrSec = Convert.ToInt16(intrTimes.Split(':')[1]);

            // A zero tick length stops here, leaving ProgressValue at 0 until StopProgress sets it
            // to 100. This happens when Duration is "0:00" or when total seconds times Interval is
            // below 100.
            if (intrMin == 0 && intrSec == 0)
            {
                _Timer.Enabled = false;
                _Timer.Stop();
                return;
            }

            _Timer.Interval = (intrMin * 60 + intrSec) * 1000;
            _Timer.AutoReset = true;
            _Timer.Enabled = true;
            _Timer.Start();

            // The closure captures progressValue and adds Interval after every tick. The value
            // shown to bindings is capped at 100.
            int progressValue = _Interval;
            _Timer.Elapsed += (e, o) =>
            {
                if (progressValue > 100)
                {
                    ProgressValue = 100;
                }
                else
                {
                    ProgressValue = progressValue;
                }

                // Stops once less than one tick of time remains. Otherwise 60 seconds are borrowed
                // from the minutes when the seconds alone are too few.
                if (taskMin == 0 && taskSec < intrSec)
                {
                    _Timer.Enabled = false;
                    _Timer.Stop();
                    ProgressValue = 100;
                    return;
                }
                else if (taskSec < intrSec)
                {
                    taskMin--;
                    taskSec += 60;
                }

                taskSec -= intrSec;
                taskMin -= intrMin;
                progressValue += _Interval;
            };
        }

        /// <summary>
        /// Can be called repeatedly, because both the timer and the thread are null-checked and
        /// cleared. Progress is always forced to 100.
        /// </summary>
        public void StopProgress()
        {
            ProgressValue = 100;
            if (_Timer != null)
            {
                _Timer.Enabled = false;
                _Timer.Stop();
                _Timer.Dispose();
                _Timer = null;
            }

            if (_ProgressThread != null)
            {
                if (_ProgressThread.IsAlive)
                {
                    _ProgressThread.Interrupt();
                    _ProgressThread.Abort();
                }
                _ProgressThread = null;
            }
        }


        /// <summary>
        /// Only sets the flag; it does not stop the progress timer.
        /// </summary>
        public void CancelTask()
        {
            IsCancelled = true;
        }

        /// <summary>
        /// Returns Interval percent of the total duration as "m:ss", with the integer division
        /// truncating. Example: 30 s * 30 / 100 = 9, giving "0:09"; 4500 s * 300 / 100 = 13500,
        /// giving "225:00".
        /// </summary>
        private string GetIntervalTime(int taskMin, int taskSec)
        {
            int intr = ((taskMin * 60) + taskSec) * _Interval / 100;

            int min = 0, sec = 0;

            min = intr / 60;
            sec = intr - (min * 60);

            return string.Format("{0}:{1:00}", min, sec);
        }

        /// <summary>
        /// At least one of print or save must be on. Printing needs a printer name; saving needs a
        /// file name, path and type. When printing is on with a printer set, the save fields are
        /// not checked at all.
        /// </summary>
        internal bool IsValidPrintConfig()
        {
            if (_PrintConfigData == null || (!_PrintConfigData.IsPrintTo && !_PrintConfigData.IsSaveAs))
                return false;
            if (_PrintConfigData.IsPrintTo && string.IsNullOrWhiteSpace(_PrintConfigData.Printer))
                return false;
            else if (_PrintConfigData.IsSaveAs && (string.IsNullOrWhiteSpace(_PrintConfigData.FileName) ||
                string.IsNullOrWhiteSpace(_PrintConfigData.FilePath) ||
                string.IsNullOrWhiteSpace(_PrintConfigData.FileType)))
                return false;
            return true;
        }

        #region Dispose Method

        /// <summary>
        /// Releases the timer and thread the same way StopProgress does, but leaves ProgressValue
        /// unchanged. The base cleanup runs last.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Dispose Managed objects
                if (_Timer != null)
                {
                    _Timer.Stop();
                    _Timer.Dispose();
                    _Timer = null;
                }

                if (_ProgressThread != null)
                {
                    if (_ProgressThread.IsAlive)
                    {
                        _ProgressThread.Interrupt();
                        _ProgressThread.Abort();
                    }
                    _ProgressThread = null;
                }
            }
            base.Dispose(isDisposable);
        }
        #endregion Dispose Method
    }

    /// <summary>
    /// Permission flags. Each setter calls OnPropertyChanged, so a bound view refreshes after any
    /// single change.
    /// </summary>
    public class SecurityGroup : DPIBase
    {
        private string _GroupName;

        public string GroupName
        {
            get { return _GroupName; }
            set { _GroupName = value; OnPropertyChanged("GroupName"); }
        }

        private bool _IsChangeProtocolMode;

        public bool IsChangeProtocolMode
        {
            get { return _IsChangeProtocolMode; }
            set { _IsChangeProtocolMode = value; OnPropertyChanged("IsChangeProtocolMode"); }
        }

        private bool _IsRunValveSignatureTest;

        public bool IsRunValveSignatureTest
        {
            get { return _IsRunValveSignatureTest; }
            set { _IsRunValveSignatureTest = value; OnPropertyChanged("IsRunValveSignatureTest"); }
        }

        private bool _IsCalibrateDevice;

        public bool IsCalibrateDevice
        {
            get { return _IsCalibrateDevice; }
            set { _IsCalibrateDevice = value; OnPropertyChanged("IsCalibrateDevice"); }
        }

        private bool _IsConfigureDevice;

        public bool IsConfigureDevice
        {
            get { return _IsConfigureDevice; }
            set { _IsConfigureDevice = value; OnPropertyChanged("IsConfigureDevice"); }
        }

        private bool _IsChangeDeviceProtection;

        public bool IsChangeDeviceProtection
        {
            get { return _IsChangeDeviceProtection; }
            set { _IsChangeDeviceProtection = value; OnPropertyChanged("IsChangeDeviceProtection"); }
        }

        private bool _IsAddDeleteModifyTag;

        public bool IsAddDeleteModifyTag
        {
            get { return _IsAddDeleteModifyTag; }
            set { _IsAddDeleteModifyTag = value; OnPropertyChanged("IsAddDeleteModifyTag"); }
        }
        private bool _IsUserandSystemAdministration;

        public bool IsUserandSystemAdministration
        {
            get { return _IsUserandSystemAdministration; }
            set { _IsUserandSystemAdministration = value; OnPropertyChanged("IsUserandSystemAdministration"); }
        }
        private bool _IsAppSetup;

        public bool IsAppSetup
        {
            get { return _IsAppSetup; }
            set { _IsAppSetup = value; OnPropertyChanged("IsAppSetup"); }
        }

        private bool _IsUpdated;

        public bool IsUpdated
        {
            get { return _IsUpdated; }
            set { _IsUpdated = value; OnPropertyChanged("IsUpdated"); }
        }
    }

    /// <summary>
    /// Plain string columns with no change notification. Values are set once when the report row is
    /// built.
    /// </summary>
    public class TagReport
    {
        public string Tag { get; set; }
        public string HART { get; set; }
        public string FF { get; set; }
        public string Group1 { get; set; }
        public string ActModel { get; set; }
        public string ActType { get; set; }
        public string ActSN { get; set; }
        public string FWR { get; set; }
        public string RefHUR { get; set; }
    }
}
