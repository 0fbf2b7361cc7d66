namespace PRINENOR.Controls.ViewModels.CardReport
{
    using System.Windows;
    using DPI.Localization;

    /// <summary>
    /// Card Report Class
    /// </summary>
    public class CardReport : BaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Report Name
        /// </summary>
        private string _ReportName;

        /// <summary>
        ///  Report FDA variable Name
        /// </summary>
        private string _ReportFDAVariableName;

        /// <summary>
        /// Whether or not report information if editable
        /// </summary>
        private bool _IsReportInfoEditable = true;

        /// <summary>
        /// Code
        /// </summary>
        private string _Code;

        /// <summary>
        /// True is code is editable
        /// </summary>
        private bool _IsCodeEditable = true;

        /// <summary>
        /// Make code visible
        /// </summary>
        private Visibility _IsCodeVisible;

        /// <summary>
        /// Product Week
        /// </summary>
        private string _ProdWeek;

        /// <summary>
        /// True is product week is editable
        /// </summary>
        private bool _IsProdWeekEditable = true;

        /// <summary>
        /// Make Product week time visible
        /// </summary>
        private Visibility _IsProdWeekVisible;

        /// <summary>
        /// Product Year
        /// </summary>
        private string _ProdYear;

        /// <summary>
        /// True is product year is editable
        /// </summary>
        private bool _IsProdYearEditable = true;

        /// <summary>
        /// Make product year time visible
        /// </summary>
        private Visibility _IsProdYearVisible;

        /// <summary>
        /// Serial number
        /// </summary>
        private string _SerialNumber;

        /// <summary>
        /// True is serial number is editable
        /// </summary>
        private bool _IsSerialNumberEditable = true;

        /// <summary>
        /// Make serial number visible
        /// </summary>
        private Visibility _IsSerialNumberVisible;

        /// <summary>
        /// Hardware Revision
        /// </summary>
        private string _HardwareRev;

        /// <summary>
        /// is Hardware rev editable
        /// </summary>
        private bool _IsHardwareRevEditable;

        /// <summary>
        /// Is Hardwarerev visible
        /// </summary>
        private Visibility _IsHarwareRevVisible;

        /// <summary>
        /// Firmware Revision
        /// </summary>
        private string _FirmwareRev;

        /// <summary>
        /// is Firmware rev editable
        /// </summary>
        private bool _IsFirmwareRevEditable;

        /// <summary>
        /// Is FirmwareRev visible
        /// </summary>
        private Visibility _IsFirmwareRevVisible;

        /// <summary>
        /// Text
        /// </summary>
        private string _Text;

        /// <summary>
        /// True is text is editable
        /// </summary>
        private bool _IsTextEditable = true;

        /// <summary>
        /// Make text visible
        /// </summary>
        private Visibility _IsTextVisible;

        /// <summary>
        /// Notes
        /// </summary>
        private string _Note;

        /// <summary>
        /// Make notes visible
        /// </summary>
        private Visibility _NotesVisibility;
        #endregion

        /// <summary>
        /// Initializes a new instance of the CardReport class
        /// </summary>
        /// <param name="resourceProvider">Resource provider</param>
        public CardReport(IResourceProvider resourceProvider)
        {
            // Labels are resolved once here, so a later language change does not update them.
            this.ReportName = string.Empty;
            this.ReportFDAVariableName = string.Empty;
            this.CodeLabel = resourceProvider.GetString("res_Code");
            this.ProdWeekLabel = resourceProvider.GetString("res_ProdWeek");
            this.ProdYearLabel = resourceProvider.GetString("res_ProdYear");
            this.SerialNumberLabel = resourceProvider.GetString("res_CardSerialNumber");
            this.HardwareRevLabel = resourceProvider.GetString("res_CardHardwareRevision");
            this.FirmwareRevLabel = resourceProvider.GetString("res_CardFirmwareRevision");
            this.TextLabel = resourceProvider.GetString("res_Text");
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets report name
        /// </summary>
        public string ReportName
        {
            get
            {
                return this._ReportName;
            }
            set
            {
                if (this._ReportName != value)
                {
                    this._ReportName = value;
                    this.OnPropertyChanged("ReportName");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not report information if editable
        /// </summary>
        public bool IsReportInfoEditable
        {
            get
            {
                return this._IsReportInfoEditable;
            }
            set
            {
                if (this._IsReportInfoEditable != value)
                {
                    this._IsReportInfoEditable = value;
                    this.OnPropertyChanged("IsReportInfoEditable");
                }
            }
        }

        /// <summary>
        /// Gets or sets report FDA variable name
        /// </summary>
        public string ReportFDAVariableName
        {
            get
            {
                return this._ReportFDAVariableName;
            }
            set
            {
                if (this._ReportFDAVariableName != value)
                {
                    this._ReportFDAVariableName = value;
                    this.OnPropertyChanged("ReportFDAVariableName");
                }
            }
        }

        /// <summary>
        /// Gets code label
        /// </summary>
        public string CodeLabel { get; private set; }

        /// <summary>
        /// Gets or sets code
        /// </summary>
        public string Code
        {
            get
            {
                return this._Code;
            }
            set
            {
                if (this._Code != value)
                {
                    this._Code = value;
                    this.OnPropertyChanged("Code");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not code is editable
        /// </summary>
        public bool IsCodeEditable
        {
            get
            {
                return this._IsCodeEditable;
            }
            set
            {
                if (this._IsCodeEditable != value)
                {
                    this._IsCodeEditable = value;
                    this.OnPropertyChanged("IsCodeEditable");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not code is  visible
        /// </summary>
        public Visibility IsCodeVisible
        {
            get
            {
                return this._IsCodeVisible;
            }
            set
            {
                if (this._IsCodeVisible != value)
                {
                    this._IsCodeVisible = value;
                    this.OnPropertyChanged("IsCodeVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets product week label
        /// </summary>
        public string ProdWeekLabel { get; set; }

        /// <summary>
        /// Gets or sets product week
        /// </summary>
        public string ProdWeek
        {
            get
            {
                return this._ProdWeek;
            }
            set
            {
                if (this._ProdWeek != value)
                {
                    this._ProdWeek = value;
                    this.OnPropertyChanged("ProdWeek");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not product week is editable
        /// </summary>
        public bool IsProdWeekEditable
        {
            get
            {
                return this._IsProdWeekEditable;
            }
            set
            {
                if (this._IsProdWeekEditable != value)
                {
                    this._IsProdWeekEditable = value;
                    this.OnPropertyChanged("IsProdWeekEditable");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not product week is visible
        /// </summary>
        public Visibility IsProdWeekVisible
        {
            get
            {
                return this._IsProdWeekVisible;
            }
            set
            {
                if (this._IsProdWeekVisible != value)
                {
                    this._IsProdWeekVisible = value;
                    this.OnPropertyChanged("IsProdWeekVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets product year label
        /// </summary>
        public string ProdYearLabel { get; set; }

        /// <summary>
        /// Gets or sets product year
        /// </summary>
        public string ProdYear
        {
            get
            {
                return this._ProdYear;
            }
            set
            {
                if (this._ProdYear != value)
                {
                    this._ProdYear = value;
                    this.OnPropertyChanged("ProdYear");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not product year editable
        /// </summary>
        public bool IsProdYearEditable
        {
            get
            {
                return this._IsProdYearEditable;
            }
            set
            {
                if (this._IsProdYearEditable != value)
                {
                    this._IsProdYearEditable = value;
                    this.OnPropertyChanged("IsProdYearEditable");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not product year visible
        /// </summary>
        public Visibility IsProdYearVisible
        {
            get
            {
                return this._IsProdYearVisible;
            }
            set
            {
                if (this._IsProdYearVisible != value)
                {
                    this._IsProdYearVisible = value;
                    this.OnPropertyChanged("IsProdYearVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets serial number label
        /// </summary>
        public string SerialNumberLabel { get; set; }

        /// <summary>
        /// Gets or sets serial number
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return this._SerialNumber;
            }
            set
            {
                if (this._SerialNumber != value)
                {
                    this._SerialNumber = value;
                    this.OnPropertyChanged("SerialNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not serial number is editable
        /// </summary>
        public bool IsSerialNumberEditable
        {
            get
            {
                return this._IsSerialNumberEditable;
            }
            set
            {
                if (this._IsSerialNumberEditable != value)
                {
                    this._IsSerialNumberEditable = value;
                    this.OnPropertyChanged("IsSerialNumberEditable");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not serial number is visible
        /// </summary>
        public Visibility IsSerialNumberVisible
        {
            get
            {
                return this._IsSerialNumberVisible;
            }
            set
            {
                if (this._IsSerialNumberVisible != value)
                {
                    this._IsSerialNumberVisible = value;
                    this.OnPropertyChanged("IsSerialNumberVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets hardware revision label
        /// </summary>
        public string HardwareRevLabel { get; set; }

        /// <summary>
        /// Gets or sets hardware revision
        /// </summary>
        public string HardwareRev
        {
            get
            {
                return this._HardwareRev;
            }
            set
            {
                if (this._HardwareRev != value)
                {
                    this._HardwareRev = value;
                    this.OnPropertyChanged("HardwareRev");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not hardware revision is editable
        /// </summary>
        public bool IsHardwareRevEditable
        {
            get
            {
                return this._IsHardwareRevEditable;
            }
            set
            {
                if (this._IsHardwareRevEditable != value)
                {
                    this._IsHardwareRevEditable = value;
                    this.OnPropertyChanged("IsHardwareRevEditable");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not hardware revision is visible
        /// </summary>
        public Visibility IsHarwareRevVisible
        {
            get
            {
                return this._IsHarwareRevVisible;
            }
            set
            {
                if (this._IsHarwareRevVisible != value)
                {
                    this._IsHarwareRevVisible = value;
                    this.OnPropertyChanged("IsHarwareRevVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets firmware revision label
        /// </summary>
        public string FirmwareRevLabel { get; set; }

        /// <summary>
        /// Gets or sets firmware revision
        /// </summary>
        public string FirmwareRev
        {
            get
            {
                return this._FirmwareRev;
            }
            set
            {
                if (this._FirmwareRev != value)
                {
                    this._FirmwareRev = value;
                    this.OnPropertyChanged("FirmwareRev");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not firmware revision is editable
        /// </summary>
        public bool IsFirmwareRevEditable
        {
            get
            {
                return this._IsFirmwareRevEditable;
            }
            set
            {
                if (this._IsFirmwareRevEditable != value)
                {
                    this._IsFirmwareRevEditable = value;
                    this.OnPropertyChanged("IsFirmwareRevEditable");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not firmware revision is visible
        /// </summary>
        public Visibility IsFirmwareRevVisible
        {
            get
            {
                return this._IsFirmwareRevVisible;
            }
            set
            {
                if (this._IsFirmwareRevVisible != value)
                {
                    this._IsFirmwareRevVisible = value;
                    this.OnPropertyChanged("IsFirmwareRevVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets text label
        /// </summary>
        public string TextLabel { get; set; }

        /// <summary>
        /// Gets or sets text
        /// </summary>
        public string Text
        {
            get
            {
                return this._Text;
            }
            set
            {
                if (this._Text != value)
                {
                    this._Text = value;
                    this.OnPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not text is editable
        /// </summary>
        public bool IsTextEditable
        {
            get
            {
                return this._IsTextEditable;
            }
            set
            {
                if (this._IsTextEditable != value)
                {
                    this._IsTextEditable = value;
                    this.OnPropertyChanged("IsTextEditable");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not text is visible
        /// </summary>
        public Visibility IsTextVisible
        {
            get
            {
                return this._IsTextVisible;
            }
            set
            {
                if (this._IsTextVisible != value)
                {
                    this._IsTextVisible = value;
                    this.OnPropertyChanged("IsTextVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets notes
        /// </summary>
        public string Note
        {
            get
            {
                return this._Note;
            }
            set
            {
                if (this._Note != value)
                {
                    this._Note = value;
                    this.OnPropertyChanged("Note");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not notes is visible
        /// </summary>
        public Visibility NotesVisibility
        {
            get
            {
                return this._NotesVisibility;
            }
            set
            {
                if (this._NotesVisibility != value)
                {
                    this._NotesVisibility = value;
                    this.OnPropertyChanged("NotesVisibility");
                }
            }
        }
        #endregion
    }
}
