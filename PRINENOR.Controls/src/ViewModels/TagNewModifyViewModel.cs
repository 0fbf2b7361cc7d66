/*
 * Runs the dialog that creates a new tag or edits an existing one. Every edited field is held in
 * one DataRow taken from the Tag table. The constructor works out the protocol from the numeric
 * mode, loads either a blank row or the selected tag's row, and reads the existing tag names and
 * four group labels. Most bound properties read and write that row directly, while the subgroup
 * labels and the numeric text fields also keep a private copy that Save checks. Save validates,
 * remaps the actuator model for the protocol, writes the row and any note, publishes an add or
 * update event with a freshly built DeviceNode, and closes.
 */
#region Using Directives

using SOLRELIO.Controls;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using SOLRELIO.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SOLRELIO.Common;
using PRINENOR.Controls.Events;
using VA.Database;
using System.IO;
using PRINENOR.Controls.Views;
using System.Text.RegularExpressions;

#endregion Using Directives

namespace PRINENOR.Controls.ViewModels
{
    public class TagNewModifyViewModel : BaseViewModel
    {
        /// <summary>
        /// Numeric mode passed to the constructor; Initialize maps it to Protocol, Save writes it
        /// to the Mode column, and UpdateNodeInformation copies it to the node and passes it to
        /// GetConnectionType.
        /// </summary>
        private int _Mode;
        #region Private Members

        /// <summary>
        /// Shared out-parameter for byte.TryParse in the MuxAddress setter and in Save's range
        /// checks.
        /// </summary>
        private byte _Num;
        /// <summary>
        /// Tree node the dialog was opened for; in edit mode it supplies the tag name and Guid, and
        /// Save compares it with the rebuilt node to set _IsDataBaseNodeModified.
        /// </summary>
        private INode _NodeItem;
        /// <summary>
        /// Row that all edits go into; Save inserts or updates its ItemArray. A new tag starts from
        /// the row fetched with an empty key, an edit from the row of SelectedTagNode.
        /// </summary>
        private DataRow _DataRow;
        /// <summary>
        /// Chooses between the insert path and the update path in Initialize, Save and
        /// UpdateNodeInformation.
        /// </summary>
        private bool _IsNewTag;
        /// <summary>
        /// Names of all existing tags, read once at construction and used for the case-insensitive
        /// duplicate check in Save.
        /// </summary>
        private List<string> _TagList;
        /// <summary>
        /// Set true in Save when the rebuilt node differs from _NodeItem in name, protocol tag,
        /// actuator type, model or address; sent as text in the event's ObjectInfo and never reset
        /// back to false.
        /// </summary>
        private bool _IsDataBaseNodeModified;
        /// <summary>
        /// Path of the image file last loaded; the image bytes themselves go to the
        /// CustomIconNumber column.
        /// </summary>
        private String _CustomIconNumber;
        /// <summary>
        /// Copies of the four subgroup columns, refreshed on every get and set; UpdateSubGroup
        /// clears the columns first and restores them from these copies, so the copies must hold
        /// the user's choice at that moment.
        /// </summary>
        private string _SubgroupLabel1 = string.Empty;
        private string _SubgroupLabel2 = string.Empty;
        private string _SubgroupLabel3 = string.Empty;
        private string _SubgroupLabel4 = string.Empty;
        /// <summary>
        /// Kept apart from the row because notes are stored as separate rows in the Notes table.
        /// </summary>
        private String _Notes;
        private ObservableCollection<String> _ActuatorModelList;
        private ObservableCollection<String> _ActuatorTypeList;
        /// <summary>
        /// Raw text last entered for the numeric fields, kept even when it did not parse, so that
        /// Save can reject it; the row receives only values that parse as a byte.
        /// </summary>
        private string _MuxAddress;
        private string _LoopNum;
        private string _DCSLoop;
        private string _Node;
        private ProtocolType _Protocol;
        private ImageSource _CustomIcon;

        #endregion Private Members

        #region Delegate Methods

        /// <summary>
        /// Called when close.
        /// </summary>

        public event BaseViewModel.OnClosedDelegate Close;

        #endregion Delegate Methods

        #region Public Properties

        /// <summary>
        /// Name of the tag being edited; it is the key for GetRow and UpdateRow, so renaming Tag
        /// still updates the original row.
        /// </summary>
        public string SelectedTagNode
        {
            get;
            set;
        }

        /// <summary>
        /// Write-only; the assigned value is ignored and the call only rebuilds ActuatorTypeList
        /// from the current ActuatorModel.
        /// </summary>
        public String DeviceRevisionNumber
        {
            set
            {
                UpdateActuatorTypeList();
            }
        }

        /// <summary>
        /// Gets or sets the sub group 1.
        /// </summary>
        /// <value>
        /// The sub group 1.
        /// </value>

        public String SubgroupLabel1
        {
            get
            {
                // Re-reads the column on every get and refreshes the cached copy, so the cache
                // follows what the row holds when the binding last read it; DBNull becomes an
                // empty string.
                return _SubgroupLabel1 = _DataRow["SubgroupLabel1"].ToString();
            }

            set
            {
                // Writes both the row and the cache so that UpdateSubGroup and GetSubGroup see the
                // new label.
                _DataRow["SubgroupLabel1"] = value;
                _SubgroupLabel1 = value;

                base.OnPropertyChanged("SubgroupLabel1");
            }
        }

        /// <summary>
        /// Gets or sets the sub group 2.
        /// </summary>
        /// <value>
        /// The sub group 2.
        /// </value>

        public String SubgroupLabel2
        {
            get
            {
                return _SubgroupLabel2 = _DataRow["SubgroupLabel2"].ToString();
            }

            set
            {
                _DataRow["SubgroupLabel2"] = value;
                _SubgroupLabel2 = value;

                base.OnPropertyChanged("SubgroupLabel2");
            }
        }

        /// <summary>
        /// Gets or sets the sub group 3.
        /// </summary>
        /// <value>
        /// The sub group 3.
        /// </value>

        public string SubgroupLabel3
        {
            get
            {
                return _SubgroupLabel3 = _DataRow["SubgroupLabel3"].ToString();
            }

            set
            {
                _DataRow["SubgroupLabel3"] = value;
                _SubgroupLabel3 = value;

                base.OnPropertyChanged("SubgroupLabel3");
            }
        }

        /// <summary>
        /// Gets or sets the sub group 4.
        /// </summary>
        /// <value>
        /// The sub group 4.
        /// </value>

        public string SubgroupLabel4
        {
            get
            {
                return _SubgroupLabel4 = _DataRow["SubgroupLabel4"].ToString();
            }

            set
            {
                _DataRow["SubgroupLabel4"] = value;
                _SubgroupLabel4 = value;

                base.OnPropertyChanged("SubgroupLabel4");
            }
        }

        /// <summary>
        /// Gets or sets the tag description.
        /// </summary>
        /// <value>
        /// The tag description.
        /// </value>

        public string TagDescription
        {
            // A DBNull column reads as an empty string, so the Contains checks in Save cannot fail
            // on a missing description.
            get
            { return _DataRow["TagDescription"].ToString(); }

            set
            {
                _DataRow["TagDescription"] = value;
                base.OnPropertyChanged("TagDescription");
            }
        }

        /// <summary>
        /// Gets or sets the acutuator serial number.
        /// </summary>
        /// <value>
        /// The acutuator serial number.
        /// </value>

        public string ActuatorSerialNumber
        {
            // Trimmed on read only; the setter stores the text as given.
            get
            { return _DataRow["ActuatorSerialNumber"].ToString().Trim(); }

            set
            {
                _DataRow["ActuatorSerialNumber"] = value;
                base.OnPropertyChanged("ActuatorSerialNumber");
            }
        }

        /// <summary>
        /// Gets or sets the use default acutuator icon.
        /// </summary>
        /// <value>
        /// The use default acutuator icon.
        /// </value>

        public bool UseDefaultActuatorIcon
        {
            get
            {
                // True only when the column is non-null and holds 1; null, 0 or any other number
                // reads as false.
                return ((_DataRow["UseDefaultActuatorIcon"] != DBNull.Value) && (Convert.ToInt32(_DataRow["UseDefaultActuatorIcon"]) == 1));
            }

            set
            {
                if (value)
                {
                    _DataRow["UseDefaultActuatorIcon"] = 1;
                }
                else
                {
                    // Turning the flag off also erases the stored image bytes and the preview, so
                    // turning it back on does not bring the old image back.
                    _DataRow["UseDefaultActuatorIcon"] = 0;
                    _DataRow["CustomIconNumber"] = null;
                    CustomIcon = null;
                }

                base.OnPropertyChanged("UseDefaultActuatorIcon");
            }
        }

        /// <summary>
        /// Gets or sets the custom acutuator icon.
        /// </summary>
        /// <value>
        /// The custom acutuator icon.
        /// </value>

        public String CustomIconNumber
        {
            get =>
                _CustomIconNumber;
            set
            {
                // A path that does not exist stores nothing, but the change notification is still
                // raised.
                if (File.Exists(value))
                {
                    try
                    {
                        // The file is decoded and saved again in its own format into memory, so
                        // the column receives the bytes of a decodable image; if decoding fails,
                        // the error message is shown and the earlier image and path stay as they
                        // were.
                        var image = System.Drawing.Image.FromFile(value);
                        using (MemoryStream ms = new MemoryStream())
                        {
                            image.Save(ms, image.RawFormat);
                            _DataRow["CustomIconNumber"] = ms.ToArray();
                            // The preview is built from the same bytes that were just stored, so
                            // the dialog shows exactly what will be saved.
                            CustomIcon = GetIconFromByteArray(ms.ToArray());
                        }
                        _CustomIconNumber = value;
                    }
                    catch
                    {
                        VAMessageBox.Show(ResourceProvider, "res_CorrectImageFile",
                                        "res_ApplicationTitle",
                                         MessageIcon.ErrorIcon, true);
                    }
                }
                base.OnPropertyChanged("CustomIconNumber");
            }
        }

        /// <summary>
        /// Gets or sets the Tag On which protocol communication
        /// </summary>
        /// <value>
        /// The Protocol tag.
        /// </value>

        public string ProtocolTag
        {
            get
            {
                // Picks the column by protocol: HART, Modbus, XTERS232 and RTSACP each have their
                // own column, and every other protocol, including FF and Profibus, uses FFTag.
                return (Protocol.Equals(ProtocolType.HART) ? _DataRow["HARTTag"].ToString() :
                        Protocol.Equals(ProtocolType.Modbus) ? _DataRow["ModbusTag"].ToString() :
                        Protocol.Equals(ProtocolType.XTERS232) ? _DataRow["XTERS232Tag"].ToString() :
                        Protocol.Equals(ProtocolType.RTSACP) ? _DataRow["RTSACPTag"].ToString() : _DataRow["FFTag"].ToString());
            }
            set
            {
                // Writes to the column chosen in the same way as the getter; for example, with
                // Protocol Modbus, setting " PT1 " stores "PT1" in ModbusTag.
                _DataRow[(Protocol.Equals(ProtocolType.HART) ? "HARTTag" :
                        Protocol.Equals(ProtocolType.Modbus) ? "ModbusTag" :
                        Protocol.Equals(ProtocolType.XTERS232) ? "XTERS232Tag" :
                        Protocol.Equals(ProtocolType.RTSACP) ? "RTSACPTag" : "FFTag")] = value.Trim();
                base.OnPropertyChanged("ProtocolTag");
            }
        }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>
        /// The tag.
        /// </value>

        public string Tag
        {
            get
            {
                return _DataRow["Tag"].ToString();
            }
            set
            {
                // Trimmed so that the duplicate check, the regex and the node labels all see the
                // same text.
                _DataRow["Tag"] = value.Trim();
                base.OnPropertyChanged("Tag");
            }
        }

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        /// <value>
        /// The notes.
        /// </value>

        public string Notes
        {
            get => _Notes;
            set
            {
                _Notes = value;
                base.OnPropertyChanged("Notes");
            }
        }

        /// <summary>
        /// Never returns null: a DBNull column reads as 0. Save relies on this when it reads
        /// ActuatorModel.Value.
        /// </summary>
        public byte? ActuatorModel
        {
            get
            {
                if (_DataRow["ActuatorModel"] != DBNull.Value)
                    return Convert.ToByte(_DataRow["ActuatorModel"]);

                return 0;
            }
            set
            {
                _DataRow["ActuatorModel"] = value;

                base.OnPropertyChanged("ActuatorModel");
            }
        }

        public ObservableCollection<String> ActuatorModelList {
            get =>
                _ActuatorModelList;
            set
            {
                _ActuatorModelList = value;
                base.OnPropertyChanged("ActuatorModelList");
            }
        }

        /// <summary>
        /// Same rule as ActuatorModel; a DBNull column reads as 0.
        /// </summary>
        public byte? ActuatorType
        {
            get
            {
                if (_DataRow["ActuatorType"] != DBNull.Value)
                    return Convert.ToByte(_DataRow["ActuatorType"]);

                return 0;
            }
            set
            {
                _DataRow["ActuatorType"] = value;

                base.OnPropertyChanged("ActuatorType");
            }
        }

        public ObservableCollection<String> ActuatorTypeList
        {
            get
            {
                return _ActuatorTypeList;
            }
            set
            {
                _ActuatorTypeList = value;
                base.OnPropertyChanged("ActuatorTypeList");
            }
        }

        /// <summary>
        /// Returns null rather than an empty string when the column is DBNull.
        /// </summary>
        public string MuxAddress
        {
            get
            {
                if (_DataRow["MuxAddress"] != DBNull.Value)
                    return _DataRow["MuxAddress"].ToString();
                return null;
            }
            set
            {
                // Blank text clears the column to DBNull; text that parses as a byte (0 to 255) is
                // stored; other text such as "300" or "abc" leaves the row unchanged. The raw text
                // is still cached, and Save later rejects it.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if (byte.TryParse(value.ToString(), out _Num))
                    {
                        if (_Num >= 0)
                            _DataRow["MuxAddress"] = value;
                    }
                }
                else
                    _DataRow["MuxAddress"] = DBNull.Value;
                // Cached whether or not it parsed; Save validates this copy, not the row.
                _MuxAddress = value;
                base.OnPropertyChanged("MuxAddress");
            }
        }
        /// <summary>
        /// Same rule as MuxAddress; Save then accepts 0 to 255.
        /// </summary>
        public string LoopNum
        {
            get
            {
                if (_DataRow["LoopNum"] != DBNull.Value)
                    return _DataRow["LoopNum"].ToString();
                return null;
            }
            set
            {
                byte loopnum = 0;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if (byte.TryParse(value.ToString(), out loopnum))
                    {
                        if (loopnum >= 0)
                            _DataRow["LoopNum"] = value;
                    }
                }
                else
                    _DataRow["LoopNum"] = DBNull.Value;
                _LoopNum = value;
                base.OnPropertyChanged("LoopNum");
            }
        }
        /// <summary>
        /// Same rule as MuxAddress; Save then accepts 0 to 255.
        /// </summary>
        public string DCSLoop
        {
            get
            {
                if (_DataRow["DCSLoop"] != DBNull.Value)
                    return _DataRow["DCSLoop"].ToString();
                return null;
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    byte loop;
                    if (Byte.TryParse(value.ToString(), out loop))
                    {
                        if (loop >= 0)
                            _DataRow["DCSLoop"] = value;
                    }
                }
                else
                    _DataRow["DCSLoop"] = DBNull.Value;
                _DCSLoop = value;
                base.OnPropertyChanged("DCSLoop");
            }
        }
        /// <summary>
        /// Same rule as MuxAddress, but Save allows only 0 to 16, so "20" reaches the row through
        /// this setter and Save then refuses the whole tag.
        /// </summary>
        public string Node
        {
            get
            {
                if (_DataRow["Node"] != DBNull.Value)
                    return _DataRow["Node"].ToString();
                return null;
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    byte nodenum;
                    if (byte.TryParse(value.ToString(), out nodenum))
                    {
                        if (nodenum >= 0)
                            _DataRow["Node"] = value;
                    }
                }
                else
                    _DataRow["Node"] = DBNull.Value;
                _Node = value;
                base.OnPropertyChanged("Node");
            }
        }

        /// <summary>
        /// Set only in Initialize from the mode; it drives the column chosen by ProtocolTag, the
        /// model remapping in Save and the icon name in UpdateNodeInformation.
        /// </summary>
        public ProtocolType Protocol
        {
            get
            {
                return _Protocol;
            }
            set
            {
                _Protocol = value;

                base.OnPropertyChanged("Protocol");
            }
        }

        /// <summary>
        /// Preview image, also copied onto the DeviceNode that Save publishes.
        /// </summary>
        public ImageSource CustomIcon
        {
            get
            {
                return _CustomIcon;
            }
            set
            {
                _CustomIcon = value;

                base.OnPropertyChanged("CustomIcon");
            }
        }

        /// <summary>
        /// A stored -1 or DBNull reads as null, and any other value is converted to a byte; for
        /// example, 5 reads as 5 and -1 reads as null.
        /// </summary>
        public int? PollingAddress
        {
            get
            {
                if (_DataRow["ActuatorPollingAddress"] != DBNull.Value && Convert.ToInt16(_DataRow["ActuatorPollingAddress"]) != -1)
                    return Convert.ToByte(_DataRow["ActuatorPollingAddress"]);
                return null;
            }
            set
            {
                // A null value formats as empty text and fails the parse, as does 300, so in both
                // cases the row keeps its earlier address.
                byte address;
                if (byte.TryParse(value.ToString(), out address))
                {
                    _DataRow["ActuatorPollingAddress"] = value;
                }
                base.OnPropertyChanged("PollingAddress");
            }
        }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TagNewModifyViewModel"/> class.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="resourceProvider">The resource provider.</param>
        /// <param name="isNewTag">if set to <c>true</c> [is new tag].</param>
        /// <param name="tagName">Name of the tag.</param>
        /// <param name="mode">The device mode.</param>
        /// <param name="node">The node.</param>

        public TagNewModifyViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, bool isNewTag, string tagName, int mode, INode node) : base(unityContainer, eventAggregator, resourceProvider)
        {
            // These fields are all read by Initialize, so they must be assigned before it runs.
            _Mode = mode;
            _NodeItem = node;
            _IsNewTag = isNewTag;
            SelectedTagNode = tagName;
            Initialize();
            // Read after Initialize; Save compares Tag against this list without regard to case.
            _TagList = Database.ReadSingleColumnValues("Tag", "Tag");
            // Fills TagGroup1 to TagGroup4, which GetSubGroup and UpdateSubGroup match against the
            // user's default group.
            ReadGroupFromDatabase();
            ReadFromDatabase();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>

        private void Initialize()
        {
            if (_IsNewTag)
            {
                // Modes 4, 8, 15 and 5 give HART, 1 gives Modbus, 11 XTERS232, 12 RFOST, 10
                // RFOptions, 14 RTSACP, 13 FF, and any other mode gives Profibus.
                Protocol = (_Mode == 4 || _Mode == 8 || _Mode == 15 || _Mode == 5) ? ProtocolType.HART :
                           _Mode == 1 ? ProtocolType.Modbus :
                           _Mode == 11 ? ProtocolType.XTERS232 :
                           _Mode == 12 ? ProtocolType.RFOST :
                           _Mode == 10 ? ProtocolType.RFOptions : (_Mode == 14 ? ProtocolType.RTSACP :
              (_Mode == 13 ? ProtocolType.FF : ProtocolType.Profibus));
                // The row fetched with an empty tag name serves as the blank template for the new
                // tag.
                _DataRow = Database.GetRow("Tag", "Tag", string.Empty);
                // Mode 14 leaves ActuatorType as the template holds it; every other mode starts at
                // 0.
                if (_Mode != 14)
                    ActuatorType = 0;

                ActuatorModel = 0;
            }
            else
            {
                // Same mapping as for a new tag except that modes 2 and 3 also give Modbus; for
                // example, mode 3 gives Modbus here but Profibus when creating a tag.
                Protocol = (_Mode == 4 || _Mode == 8 || _Mode == 15 || _Mode == 5) ? ProtocolType.HART :
                (_Mode == 1 || _Mode == 3 || _Mode == 2) ? ProtocolType.Modbus :
                _Mode == 11 ? ProtocolType.XTERS232 :
                _Mode == 12 ? ProtocolType.RFOST :
                _Mode == 10 ? ProtocolType.RFOptions : (_Mode == 14 ? ProtocolType.RTSACP :
                (_Mode == 13 ? ProtocolType.FF : ProtocolType.Profibus));
                _DataRow = Database.GetRow("Tag", "Tag", SelectedTagNode);
                // Takes the name from the tree node, so the row's Tag column follows the node's
                // display text.
                Tag = _NodeItem.DisplayString;
                // Shows only the newest note for this TagKey; with no notes, LastOrDefault gives
                // null.
                Notes = Database.ReadColumnbyValue("Notes", "Notes", "TagKey", _DataRow["TagKey"].ToString()).LastOrDefault();
                // Blank type or model columns default to 1; the direct casts require the columns
                // to hold byte values.
                ActuatorType = !string.IsNullOrEmpty(_DataRow["ActuatorType"].ToString()) ?
                        ((byte)_DataRow["ActuatorType"]) : (byte)1;
                ActuatorModel = !string.IsNullOrEmpty(_DataRow["ActuatorModel"].ToString()) ?
                    ((byte)_DataRow["ActuatorModel"]) : (byte)1;
                // The stored image is loaded for preview only when the flag column is 1.
                if (UseDefaultActuatorIcon)
                    CustomIcon = GetIconFromByteArray(_DataRow["CustomIconNumber"]);
            }
        }

        /// <summary>
        /// Replaces the list on each call. PPIU gets only NA, D6200, F22 and F23 get only
        /// QuarterTurn, and any other model gets every ActuatorTypeEnum member except NA. The first
        /// two branches add the enum name, while the default branch adds the description text.
        /// </summary>
        private void UpdateActuatorTypeList()
        {
            ActuatorTypeList = new ObservableCollection<string>();
            switch (((ActuatorModelType)ActuatorModel))
            {
                case ActuatorModelType.PPIU:
                    ActuatorTypeList.Add(ActuatorTypeEnum.NA.ToString());
                    break;
                case ActuatorModelType.D6200:
                case ActuatorModelType.F22:
                case ActuatorModelType.F23:
                    ActuatorTypeList.Add(ActuatorTypeEnum.QuarterTurn.ToString());
                    break;

                default:
                    foreach (var item in Enum.GetValues(typeof(ActuatorTypeEnum)))
                    {
                        if (!item.ToString().Equals(ActuatorTypeEnum.NA.ToString())) {
                            ActuatorTypeList.Add(GetEnumDescription(item as Enum));
                        }
                    }
                    break;
            }
        }

        public void ReadGroupFromDatabase()
        {
            // Assigns the first four GroupLabel values in the order returned; fewer than four rows
            // would make the indexing throw.
            var tagGroups = Database.ReadSingleColumnValues("TagGroup", "GroupLabel");
            TagGroup1 = tagGroups[0];
            TagGroup2 = tagGroups[1];
            TagGroup3 = tagGroups[2];
            TagGroup4 = tagGroups[3];
        }

        #endregion Methods

        #region Base Methods

        /// <summary>
        /// Browses the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>

        public override void Browse(object parameter)
        {
            // All files are offered; a file that is not an image is caught by the CustomIconNumber
            // setter, and cancelling the dialog changes nothing.
            var openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "Image Files (*.*)|*.*";
            if (openFileDialog.ShowDialog().GetValueOrDefault())
            {
                CustomIconNumber = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Saves the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>

        public override void Save(object parameter)
        {
            //The Null validation
            if (string.IsNullOrEmpty(Tag) || string.IsNullOrEmpty(ProtocolTag))
            {
                // Either an empty Tag or an empty tag for the active protocol stops Save before
                // anything is written.
                VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_MandatoryFields"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return;
            }
            //The format validation
            var specialNameFormat = new Regex(@"^[\]a-zA-Z0-9\@\!\@\#\$\%\^\&\*\(\)_\`\+\=\;\:\""\.\/\\\<\>\[\?\'-]*$");
            // The message appears only when neither value matches; for example, Tag "A B" passes
            // when ProtocolTag is "AB".
            if (!specialNameFormat.IsMatch(Tag) && !specialNameFormat.IsMatch(ProtocolTag))
            {
                VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_MandatoryFields"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return;
            }

            #region Validation

            // Checks the HARTTag column whatever the protocol; nine or more characters, such as
            // "VALVE0001", stop the save.
            if (_DataRow["HARTTag"].ToString().Length > 8)
            {
                VAMessageBox.Show(ResourceProvider, "res_OfflineHARTTagNameErrorMsg", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return;
            }

            // The checks below use the raw cached text, so input the setters refused to store is
            // caught here; byte.TryParse alone limits the value to 0 to 255.
            if (!string.IsNullOrWhiteSpace(_LoopNum))
            {
                if (!byte.TryParse(_LoopNum.ToString(), out _Num) || (Convert.ToInt16(_LoopNum) < 0 || Convert.ToInt16(_LoopNum) > 255))
                {
                    VAMessageBox.Show(ResourceProvider, @"res_MandatoryFields", @"res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }
            }
            if (!string.IsNullOrWhiteSpace(_Node))
            {
                // Node must be at most 16.
                if (!byte.TryParse(_Node.ToString(), out _Num) || (Convert.ToInt32(_Node) < 0 || Convert.ToInt32(_Node) > 16))
                {
                    VAMessageBox.Show(ResourceProvider, @"res_MandatoryFields", @"res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }
            }
            if (!string.IsNullOrWhiteSpace(_MuxAddress))
            {
                // MuxAddress must be at most 31, so "32" is rejected.
                if (!byte.TryParse(_MuxAddress.ToString(), out _Num) || (Convert.ToInt32(_MuxAddress) < 0 || Convert.ToInt32(_MuxAddress) > 31))
                {
                    VAMessageBox.Show(ResourceProvider, @"res_MandatoryFields", @"res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }
            }
            if (!string.IsNullOrWhiteSpace(_DCSLoop))
            {
                if (!byte.TryParse(_DCSLoop.ToString(), out _Num) || (Convert.ToInt32(_DCSLoop) < 0 || Convert.ToInt32(_DCSLoop) > 255))
                {
                    VAMessageBox.Show(ResourceProvider, @"res_MandatoryFields", @"res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }
            }
            // A tilde is refused in any of the five text fields; Notes may be null, the others
            // read as strings from the row.
            if (Tag.Contains(@"~") || ProtocolTag.Contains(@"~") || TagDescription.Contains(@"~") || ActuatorSerialNumber.Contains(@"~") || (Notes != null && Notes.Contains(@"~")))
            {
                VAMessageBox.Show(ResourceProvider, @"res_TildeRestrictedMessage",
                                @"res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return;
            }
            // Commas are refused only in Tag.
            if (Tag.Contains(@","))
            {
                VAMessageBox.Show(ResourceProvider, @"res_CommaRestrictedMessage",
                                @"res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return;
            }

            #region Group Check and Validation

            // UpdateSubGroup also rewrites the subgroup columns, so the row changes even when this
            // check fails.
            if (!UpdateSubGroup())
            {
                var message = string.Format(ResourceProvider.GetString("res_GroupIsNotAssigned"), Tag);
                VAMessageBox.Show(ResourceProvider, message,
                                  "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return;
            }

            #endregion Group Check and Validation

            #endregion Validation

            // Stays 0 for an edit; for a new tag it is read back after the insert.
            var tagKey = 0;

                // These columns are set before the duplicate check, so a save stopped later still
                // leaves them changed in the in-memory row.
                _DataRow["Creator"] = Environment.UserName;
                _DataRow["ProtocolType"] = (byte)Protocol;
                _DataRow["LastUpdated"] = System.DateTime.Now;
                _DataRow["Mode"] = _Mode;

                // ActuatorModel never reads as null, so .Value is always available here.
                ActuatorModelType actuatorModelType = (ActuatorModelType)ActuatorModel.Value;
                ProtocolType protocolType = Protocol;
                // Every branch tests the model captured above, so a model moves at most one step
                // per call; for example, under Modbus D6200 becomes XTE3000, not F22. RFOST and
                // RFOptions are not remapped.
                if (protocolType.Equals(ProtocolType.XTERS232))
                {
                    // Under XTERS232, ICON2000, ICON3000, D6200 and XTE3000 become F02 to F05 in
                    // that order, and any other model becomes F01.
                    if (ActuatorModel == (int)(ActuatorModelType.ICON2000))
                    {
                        actuatorModelType = ActuatorModelType.F02;
                        ActuatorModel = (byte)ActuatorModelType.F02;
                    }
                    else if (ActuatorModel == (int)(ActuatorModelType.ICON3000))
                    {
                        actuatorModelType = ActuatorModelType.F03;
                        ActuatorModel = (byte)ActuatorModelType.F03;
                    }
                    else if (ActuatorModel == (int)(ActuatorModelType.D6200))
                    {
                        actuatorModelType = ActuatorModelType.F04;
                        ActuatorModel = (byte)ActuatorModelType.F04;
                    }
                    else if (ActuatorModel == (int)(ActuatorModelType.XTE3000))
                    {
                        actuatorModelType = ActuatorModelType.F05;
                        ActuatorModel = (byte)ActuatorModelType.F05;
                    }
                    else
                    {
                        actuatorModelType = ActuatorModelType.F01;
                        ActuatorModel = (byte)ActuatorModelType.F01;
                    }
                }
                else if (protocolType.Equals(ProtocolType.RTSACP) || protocolType.Equals(ProtocolType.FF))
                {
                    actuatorModelType = ActuatorModelType.EFS;
                    ActuatorModel = (byte)ActuatorModelType.EFS;
                }
                else if (protocolType.Equals(ProtocolType.Profibus))
                {
                    if (actuatorModelType.Equals(ActuatorModelType.M2CP))
                    {
                        actuatorModelType = ActuatorModelType.D6200;
                        ActuatorModel = (byte)ActuatorModelType.D6200;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.ICON2000))
                    {
                        actuatorModelType = ActuatorModelType.XTE3000;
                        ActuatorModel = (byte)ActuatorModelType.XTE3000;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.ICON3000))
                    {
                        actuatorModelType = ActuatorModelType.F01;
                        ActuatorModel = (byte)ActuatorModelType.F01;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.D6200))
                    {
                        actuatorModelType = ActuatorModelType.F02;
                        ActuatorModel = (byte)ActuatorModelType.F02;
                    }
                }
                else if (protocolType.Equals(ProtocolType.HART))
                {
                    if (actuatorModelType.Equals(ActuatorModelType.ICON3000))
                    {
                        actuatorModelType = ActuatorModelType.D6200;
                        ActuatorModel = (byte)ActuatorModelType.D6200;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.D6200))
                    {
                        actuatorModelType = ActuatorModelType.XTE3000;
                        ActuatorModel = (byte)ActuatorModelType.XTE3000;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.XTE3000))
                    {
                        actuatorModelType = ActuatorModelType.EFS;
                        ActuatorModel = (byte)ActuatorModelType.EFS;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.F22))
                    {
                        actuatorModelType = ActuatorModelType.F01;
                        ActuatorModel = (byte)ActuatorModelType.F01;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.F23))
                    {
                        actuatorModelType = ActuatorModelType.F02;
                        ActuatorModel = (byte)ActuatorModelType.F02;
                    }
                }
                else if (protocolType.Equals(ProtocolType.Modbus))
                {
                    if (actuatorModelType.Equals(ActuatorModelType.ICON3000))
                    {
                        actuatorModelType = ActuatorModelType.D6200;
                        ActuatorModel = (byte)ActuatorModelType.D6200;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.D6200))
                    {
                        actuatorModelType = ActuatorModelType.XTE3000;
                        ActuatorModel = (byte)ActuatorModelType.XTE3000;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.XTE3000))
                    {
                        actuatorModelType = ActuatorModelType.F22;
                        ActuatorModel = (byte)ActuatorModelType.F22;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.F22))
                    {
                        actuatorModelType = ActuatorModelType.F23;
                        ActuatorModel = (byte)ActuatorModelType.F23;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.F23))
                    {
                        actuatorModelType = ActuatorModelType.PPIU;
                        ActuatorModel = (byte)ActuatorModelType.PPIU;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.PPIU))
                    {
                        actuatorModelType = ActuatorModelType.EFS;
                        ActuatorModel = (byte)ActuatorModelType.EFS;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.EFS))
                    {
                        actuatorModelType = ActuatorModelType.F01;
                        ActuatorModel = (byte)ActuatorModelType.F01;
                    }
                    else if (actuatorModelType.Equals(ActuatorModelType.F01))
                    {
                        actuatorModelType = ActuatorModelType.F02;
                        ActuatorModel = (byte)ActuatorModelType.F02;
                    }
                }
                // The revision defaults to the enum description of the final model, and six model
                // names then get fixed values instead.
                clsActuatorModel actuator = new clsActuatorModel
                {
                    ActuatorModel = Convert.ToString(actuatorModelType),
                    DeviceRevisionNumber = GetEnumDescription(actuatorModelType),
                };
                if(actuator.ActuatorModel.Equals("M2CP"))
                {
                    actuator.DeviceRevisionNumber = "361";
                }
                else if(actuator.ActuatorModel.Equals("ICON3000"))
                {
                    actuator.DeviceRevisionNumber = 36867.ToString();
                }
                else if (actuator.ActuatorModel.Equals("XTE3000"))
                {
                    actuator.DeviceRevisionNumber = 36866.ToString();
                }
                else if (actuator.ActuatorModel.Equals("ICON2000"))
                {
                    actuator.DeviceRevisionNumber = 36863.ToString();
                }
                else if (actuator.ActuatorModel.Equals("EFS"))
                {
                    actuator.DeviceRevisionNumber = 36869.ToString();
                }
                else if (actuator.ActuatorModel.Equals("F01"))
                {
                    actuator.DeviceRevisionNumber = 36871.ToString();
                }
                // Stored as text; UpdateNodeInformation later parses it with Convert.ToInt32, so a
                // non-blank value must be integer text.
                _DataRow["DeviceRevision"] = actuator.DeviceRevisionNumber;

                if (_IsNewTag)
                {
                    // Compared without regard to case, so "pump1" counts as a duplicate of
                    // "PUMP1".
                    if (_TagList != null && _TagList.Count > 0 && _TagList.Any(tag => tag.ToLower() == Tag.ToLower()))
                    {
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_DuplicateTagFound"), Tag), "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                        return;
                    }
                    // After inserting, the row is fetched again by name to learn the TagKey the
                    // stored row received.
                    Database.AddRows("Tag", new List<object[]> { _DataRow.ItemArray });

                    var tagRow = Database.GetRow("Tag", "Tag", Tag);
                    tagKey = Convert.ToInt32(tagRow["TagKey"] ?? 0);

                    // A note row holds the TagKey, the current time and the text.
                    if (!string.IsNullOrEmpty(Notes))
                        Database.AddRows("Notes", new List<object[]> { new object[] { tagRow["TagKey"], System.DateTime.Now, Notes } });
                }
                else
                {
                    // A clash counts only when the name was actually changed, so a change of case
                    // alone, such as "Pump" to "PUMP", passes.
                    if (SelectedTagNode.ToLower() != Tag.ToLower() && _TagList.Any(tag => tag.ToLower() == Tag.ToLower()))
                    {
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_DuplicateTagFound"), Tag), "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                        return;
                    }
                    // Located by the original name, so a rename rewrites the same record.
                    Database.UpdateRow("Tag", "Tag", SelectedTagNode, _DataRow.ItemArray);
                    // Each save with non-empty notes appends another note row, even when the text
                    // is unchanged; Initialize shows only the newest.
                    if (!string.IsNullOrEmpty(Notes))
                        Database.AddRows("Notes", new List<object[]> { new object[] { _DataRow["TagKey"], System.DateTime.Now, Notes } });
                }
                // Without the event, Save only writes to the database and closes.
                if (_UpdateControlEvent != null)
                {
                    // A fresh node is built rather than changing _NodeItem; receivers get it
                    // through the event.
                    DeviceNode deviceNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DeviceNode), "3", Tag, Tag, "DeviceTagIcon", DeviceTag.None) as DeviceNode;
                    UpdateNodeInformation(deviceNode);

                    // The comparison runs only when the original node is a DeviceNode; otherwise
                    // the flag keeps its earlier value.
                    if (_NodeItem is DeviceNode)
                    {
                        if (deviceNode.Name != (_NodeItem as DeviceNode).Name ||
                            deviceNode.ProtocolTag != (_NodeItem as DeviceNode).ProtocolTag ||
                            deviceNode.DeviceInfo.ActuatorType != (_NodeItem as DeviceNode).DeviceInfo.ActuatorType ||
                            deviceNode.DeviceInfo.DeviceModel != (_NodeItem as DeviceNode).DeviceInfo.DeviceModel ||
                            deviceNode.DeviceInfo.Address != (_NodeItem as DeviceNode).DeviceInfo.Address)
                        {
                            _IsDataBaseNodeModified = true;
                        }
                    }
                    // A new tag uses the key read back after the insert; an edit uses the row's
                    // own TagKey.
                    deviceNode.PrimaryKey = _IsNewTag ? tagKey : Convert.ToInt16(_DataRow["TagKey"]);
                    _UpdateControlEvent.Publish(new WidgetInfo() { EventName = _IsNewTag ? "OnAddNewTagEvent" : "OnUpdateTagEvent", ObjectNode = deviceNode, ObjectInfo = _IsDataBaseNodeModified.ToString() });
                }

                // Reached only when every check passed; each early return above keeps the dialog
                // open.
                CloseView();
            
        }

        /// <summary>
        /// Cancels the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>

        public override void Cancel(object parameter)
        {
            // Closes without calling any Database write.
            CloseView();
        }

        /// <summary>
        /// Closes the view.
        /// </summary>

        public void CloseView()
        {
            // Does nothing when no handler is attached, including after Dispose has cleared Close.
            if (Close != null)
            {
                Close();
            }
        }

        private void UpdateNodeInformation(DeviceNode deviceNode)
        {
            // An edited tag keeps the original node's Guid; a new tag gets a new one.
            deviceNode.Guid = _IsNewTag ? Guid.NewGuid() : _NodeItem.Guid;
            string tagIcon = GetIconNameByProtocol(Protocol.ToString());

            // The icon resource key comes from the protocol name; WPF's FindResource throws when
            // the key is missing.
            deviceNode.Icon2 = Application.Current.FindResource((tagIcon)) as ImageSource;
            deviceNode.Mode = _Mode;
            deviceNode.IsSupported = true;
            deviceNode.CustomIcon = CustomIcon;
            deviceNode.DisplayString = Tag;
            deviceNode.Label = Tag;
            deviceNode.Name = Tag;
            deviceNode.SubGroupName = GetSubGroup();
            if (deviceNode.DeviceInfo == null)
            { deviceNode.DeviceInfo = new DeviceIdentity(); }
            // Type 1 gives the multi-turn text; any other value, including 0, gives the
            // quarter-turn text.
            deviceNode.DeviceInfo.ActuatorType = ActuatorType == 1 ? ResourceProvider.GetString("res_MultiTurn") : ResourceProvider.GetString("res_QuarterTurn");
            // Address is assigned again a few lines below from PollingAddress, and that later
            // value, or -1 when there is none, is the one left on the node.
            deviceNode.DeviceInfo.Address = string.IsNullOrWhiteSpace(MuxAddress) ? 0 : Convert.ToInt32(MuxAddress);
            deviceNode.DeviceInfo.SerialNumber = ActuatorSerialNumber;
            deviceNode.DeviceInfo.ProtocolType = Protocol.ToString();
            deviceNode.DeviceInfo.Address = PollingAddress ?? -1;
            deviceNode.DeviceInfo.ConnectionType = GetConnectionType(_Mode);
            SetActuatorModel(deviceNode, ActuatorModel);
            // GetDeviceCode takes DeviceInfo.DeviceModel as it stands after SetActuatorModel, so
            // these two calls must stay in this order.
            deviceNode.DeviceInfo.DeviceCode = GetDeviceCode(deviceNode.DeviceInfo.DeviceModel);
            deviceNode.DeviceInfo.DeviceTag = Tag;
            deviceNode.ProtocolTag = ProtocolTag;
            // A blank DeviceRevision column gives -1.
            deviceNode.DeviceInfo.SoftwareRevision = string.IsNullOrEmpty(_DataRow["DeviceRevision"].ToString()) ? -1 : Convert.ToInt32(_DataRow["DeviceRevision"].ToString());

            // The HART unique id is copied only for these three connection types.
            if (deviceNode.DeviceInfo.ConnectionType.Equals("solrelio.SnapOn.Hart")
                       || (deviceNode.DeviceInfo.ConnectionType.Equals("solrelio.hart.serial.bel202"))
                       || (deviceNode.DeviceInfo.ConnectionType.Equals("solrelio.multiplexer.rs485")))
            {
                deviceNode.DeviceInfo.HARTUNIQUEID = _DataRow["HARTUniqueID"].ToString();
            }
        }

        private string GetSubGroup()
        {
            // Without user data or a default group, the node is shown as "Unassigned".
            if (UserData == null || string.IsNullOrEmpty(UserData.DefaultGroup))
            {
                return "Unassigned";
            }

            // Picks the label of the group whose name equals the default group. For example, if
            // the default group equals TagGroup2 and _SubgroupLabel2 is "North", the result is
            // "North"; if that label is empty, the result is "Unassigned".
            if (UserData.DefaultGroup.Equals(TagGroup1) && !string.IsNullOrEmpty(_SubgroupLabel1))
            {
                return _SubgroupLabel1;
            }
            else if (UserData.DefaultGroup.Equals(TagGroup2) && !string.IsNullOrEmpty(_SubgroupLabel2))
            {
                return _SubgroupLabel2;
            }
            else if (UserData.DefaultGroup.Equals(TagGroup3) && !string.IsNullOrEmpty(_SubgroupLabel3))
            {
                return _SubgroupLabel3;
            }
            else if ((UserData.DefaultGroup.Equals(TagGroup4) && !string.IsNullOrEmpty(_SubgroupLabel4)))
            {
                return _SubgroupLabel4;
            }

            return "Unassigned";
        }

        private bool UpdateSubGroup()
        {
            // Returns true when the tag has no subgroup at all, or when the label under the user's
            // default group is filled in.
            bool isGroupMatched = false;
            //cleared the earlier group assigned
            _DataRow["SubgroupLabel1"] = DBNull.Value;
            _DataRow["SubgroupLabel2"] = DBNull.Value;
            _DataRow["SubgroupLabel3"] = DBNull.Value;
            _DataRow["SubgroupLabel4"] = DBNull.Value;

            // With all four labels empty, the columns stay cleared and the tag is accepted with no
            // subgroup.
            if (string.IsNullOrEmpty(_SubgroupLabel1) && string.IsNullOrEmpty(_SubgroupLabel2) && string.IsNullOrEmpty(_SubgroupLabel3) && string.IsNullOrEmpty(_SubgroupLabel4))
            {
                return isGroupMatched = true;
            }

            // With labels chosen but no default group, the columns stay cleared and Save refuses
            // the tag.
            if (string.IsNullOrEmpty(UserData.DefaultGroup))
            {
                return isGroupMatched;
            }

            // Filled labels are written back before matching, so the row holds them even when the
            // match below fails.
            if (!string.IsNullOrEmpty(_SubgroupLabel1))
            {
                _DataRow["SubgroupLabel1"] = _SubgroupLabel1;
            }
            if (!string.IsNullOrEmpty(_SubgroupLabel2))
            {
                _DataRow["SubgroupLabel2"] = _SubgroupLabel2;
            }
            if (!string.IsNullOrEmpty(_SubgroupLabel3))
            {
                _DataRow["SubgroupLabel3"] = _SubgroupLabel3;
            }
            if (!string.IsNullOrEmpty(_SubgroupLabel4))
            {
                _DataRow["SubgroupLabel4"] = _SubgroupLabel4;
            }

            // For example, with labels 1 and 3 set and the default group equal to TagGroup2, this
            // returns false and Save reports that the group is not assigned.
            if (UserData.DefaultGroup.Equals(TagGroup1) && !string.IsNullOrEmpty(_SubgroupLabel1))
            {
                return isGroupMatched = true;
            }
            else if (UserData.DefaultGroup.Equals(TagGroup2) && !string.IsNullOrEmpty(_SubgroupLabel2))
            {
                return isGroupMatched = true;
            }
            else if (UserData.DefaultGroup.Equals(TagGroup3) && !string.IsNullOrEmpty(_SubgroupLabel3))
            {
                return isGroupMatched = true;
            }
            else if (UserData.DefaultGroup.Equals(TagGroup4) && !string.IsNullOrEmpty(_SubgroupLabel4))
            {
                return isGroupMatched = true;
            }
            return isGroupMatched;
        }

        /// <summary>
        /// Method to Dispose all the resources that are used within the Widget.
        /// If subclasses need to clean up resources, they should override this method and call the base method.
        ///This method is invoked when application is exited and by window onClosed by the container.
        ///This method should be overriden wherever your class has subscribed any events which should be unsubscribed before disposing the object.
        /// </summary>
        /// <param name="isDisposable">if set to <c>true</c> [is disposable].</param>

        protected override void Dispose(bool isDisposable)
        {
            // Unsubscribes the update handler, empties the lists and drops the row and the Close
            // handlers, so a later CloseView raises nothing.
            if (isDisposable)
            {
                if (_UpdateControlEvent != null)
                {
                    _UpdateControlEvent.Unsubscribe(UpdateEvent);
                    _UpdateControlEvent = null;
                }
                if (_ActuatorModelList != null)
                {
                    _ActuatorModelList.Clear();
                    _ActuatorModelList = null;
                }
                if (_ActuatorTypeList != null)
                {
                    _ActuatorTypeList.Clear();
                    _ActuatorTypeList = null;
                }

                if (_TagList != null)
                {
                    _TagList.Clear();
                    _TagList = null;
                }
                _DataRow = null;
                Close = null;
            }
            // Called whether or not isDisposable is true, so the base class runs its own cleanup
            // in both cases.
            base.Dispose(isDisposable);
        }

        #endregion Base Methods
    }
}
