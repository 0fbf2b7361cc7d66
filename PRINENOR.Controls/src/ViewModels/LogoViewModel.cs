/*
 * Supplies the header data of a logo view for the selected tree node: the user and security group
 * on the left, and the licensed company, site and serial number on the right. It also supplies the
 * node's icon, a title and two localized captions. The constructor creates both row lists,
 * subscribes to language changes and loads everything once; the handler later re-reads labels, and
 * data text for rows with a data key, from the same resource provider. Any exception during
 * loading is logged and shown in a message box rather than leaving the constructor. Dispose
 * detaches the handler and empties both lists.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

using DPI;
using DPI.Core;
using DPI.UI;
using DPI.Windows;
using DPI.Util;
using DPI.Localization;
using VALicenseWiz;
using VA.FF;
using DPI.FF;
using VA.Database;
using DPI.Configuration;
using DPI.Hart;
using VA.HART;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Class contains properties needed for displaying Node Informations in LogoView. It's a ViewModel in MVVM Pattern.
    /// </summary>
    public class LogoViewModel : DPIBase
    {
        #region Declaration

        #region Private Properties

        /// <summary>
        /// Left column rows. The loader adds the user ID and then the security group, in that
        /// order.
        /// </summary>
        private List<LogoViewData> _LeftLogoViewDataCollection;

        /// <summary>
        /// Right column rows for company, site and serial number. They are added in that order
        /// whether or not a license user exists.
        /// </summary>
        private List<LogoViewData> _RightLogoViewDataCollection;

        private string _UserID = string.Empty;

        private string _SecurityGroup = string.Empty;

        private string _Site = string.Empty;

        private string _SerialNumber = string.Empty;

        private string _Company = string.Empty;

        private string _Title = string.Empty;

        private ImageSource _VelledexIcon;

        private ImageSource _DeviceIcon;

        /// <summary>
        /// Caption texts. They are loaded from resources at start and again on every language
        /// change.
        /// </summary>
        private string _DCMlinkSoloLabel = string.Empty;

        private string _VersionLabel = string.Empty;

        #endregion Private Properties

        #region Public Properties

        /// <summary>
        /// Gets or sets list of information data like serial number, mac id etc. specific to each node.
        /// </summary>
        public List<LogoViewData> LeftLogoViewDataCollection
        {
            get { return _LeftLogoViewDataCollection; }
            set
            {
                _LeftLogoViewDataCollection = value;
                OnPropertyChanged("LeftLogoViewDataCollection");
            }
        }

        /// <summary>
        /// Gets or sets list of information data like serial number, mac id etc. specific to each node.
        /// </summary>
        public List<LogoViewData> RightLogoViewDataCollection
        {
            get { return _RightLogoViewDataCollection; }
            set
            {
                _RightLogoViewDataCollection = value;
                OnPropertyChanged("RightLogoViewDataCollection");
            }
        }

        /// <summary>
        /// Velledex SoloLink Icon.
        /// </summary>
        public ImageSource VelledexIcon
        {
            get { return _VelledexIcon; }
            // Unlike the other properties, this setter raises no change notification. The loader
            // sets it once, during construction.
            set { _VelledexIcon = value; }
        }

        /// <summary>
        /// Gets UserID.
        /// </summary>
        public string UserID
        {
            get { return _UserID; }
            set 
            {
                _UserID = value;
                OnPropertyChanged("UserID");
            }
        }

        /// <summary>
        /// Gets Security Group.
        /// </summary>
        public string SecurityGroup
        {
            get { return _SecurityGroup; }
            set 
            {
                _SecurityGroup = value;
                OnPropertyChanged("SecurityGroup");
            }
        }

        /// <summary>
        /// Gets Site.
        /// </summary>
        public string Site
        {
            get { return _Site; }
            set 
            {
                _Site = value;
                OnPropertyChanged("Site");
            }
        }

        /// <summary>
        /// Gets Serial Number.
        /// </summary>
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set 
            {
                _SerialNumber = value;
                OnPropertyChanged("SerialNumber");
            }
        }

        /// <summary>
        /// Gets Company.
        /// </summary>
        public string Company
        {
            get { return _Company; }
            set 
            {
                _Company = value;
                OnPropertyChanged("Company");
            }
        }

        /// <summary>
        /// Gets Title.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set 
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Icon for device.
        /// </summary>
        public ImageSource DeviceIcon
        {
            get { return _DeviceIcon; }
            set 
            {
                _DeviceIcon = value;
                OnPropertyChanged("DeviceIcon");
            }
        }

        /// <summary>
        /// DCMlinkSolo Pane label value.
        /// </summary>
        public string DCMlinkSoloLabel
        {
            get { return _DCMlinkSoloLabel; }
            set
            {
                _DCMlinkSoloLabel = value;
                OnPropertyChanged("DCMlinkSoloLabel");
            }
        }

        /// <summary>
        /// DCMlinkSolo VersionLabel label value.
        /// </summary>
        public string VersionLabel
        {
            get { return _VersionLabel; }
            set
            {
                _VersionLabel = value;
                OnPropertyChanged("VersionLabel");
            }
        }
        #endregion Public Properties

        #endregion Declaration

        #region Constructor

        /// <summary>
        /// Parameterized Constructor.
        /// </summary>
        /// <param name="unityContainer">Instance of IDPIContainer.</param>
        /// <param name="resourceProvider">Instance of ResourceProvider.</param>
        /// <param name="selectedNode">Selected tree node.</param>
        public LogoViewModel(IDPIContainer unityContainer, IResourceProvider resourceProvider, INode selectedNode)
        : base(unityContainer, resourceProvider)
        {
            // Both lists must exist before the handler is attached and before loading, since the
            // handler iterates them and the loader appends to them.
            LeftLogoViewDataCollection = new List<LogoViewData>();
            RightLogoViewDataCollection = new List<LogoViewData>();
            ResourceProvider.LanguageChanged += OnLanguageChanged;
            LoadDefaultProperties(selectedNode);
        }

        #endregion Constructor

        #region Private Events

        /// <summary>
        /// VA Language Change Event.
        /// </summary>
        /// <param name="culture">Language culture.</param>
        private void OnLanguageChanged(string culture)
        {
            // The captions are looked up again under the same keys the loader used.
            DCMlinkSoloLabel = ResourceProvider.GetString("res_DCMlinkSolo");
            VersionLabel = ResourceProvider.GetString("res_LatestVersion");

            //change the value with labelid
            _LeftLogoViewDataCollection.ForEach(delegate(LogoViewData LLVD)
            {
                LLVD.Label = LLVD.ResourceProvider.GetString(LLVD.LabelID);
                // Rows built with a data key also get their value re-translated. Rows without one
                // keep their value as given.
                if (!String.IsNullOrEmpty(LLVD.DataID))
                {
                    LLVD.Data = LLVD.ResourceProvider.GetString(LLVD.DataID);
                }
            });

            _RightLogoViewDataCollection.ForEach(delegate (LogoViewData RLVD)
            {
                RLVD.Label = RLVD.ResourceProvider.GetString(RLVD.LabelID);
                if (!String.IsNullOrEmpty(RLVD.DataID))
                {
                    RLVD.Data = RLVD.ResourceProvider.GetString(RLVD.DataID);
                }
            });
        }

        #endregion PrivateEvents

        #region Helper Methods

        /// <summary>
        /// Load device and serial comm/tcp to default properties.
        /// </summary>
        /// <param name="selectedNode">selected tree node.</param>
        private void LoadDefaultProperties(INode selectedNode)
        {   
            try
            {
                // With no node, nothing is loaded: the lists stay empty, and the captions stay
                // empty until a language change sets them.
                if (selectedNode == null)
                {
                    return;
                }
                // The as cast gives null if the resource found under this key is not an
                // ImageSource.
                VelledexIcon = Application.Current.FindResource("VelledexIcon") as ImageSource;
                DCMlinkSoloLabel = ResourceProvider.GetString("res_DCMlinkSolo");
                VersionLabel = ResourceProvider.GetString("res_LatestVersion");

                // The user ID comes from the node, while the security group comes from the shared
                // UserGroupModel user info.
                LeftLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_UserID", selectedNode.UserName));
                LeftLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_SecurityGroup", UserGroupModel.UserInfo.SecurityGroup, true));

                // Without a current license user, the three fields are set to empty text. Their
                // rows below are still added.
                if (LicenseManager.CurrentUser != null)
                {
                    Company = LicenseManager.CurrentUser.CustomerCompany;
                    Site = LicenseManager.CurrentUser.CustomerSite;
                    SerialNumber = LicenseManager.CurrentUser.CustomerSerialNo;
                }
                else
                {
                    Company = string.Empty;
                    Site = string.Empty;
                    SerialNumber = string.Empty;
                }
                // Each row receives the text held at this moment. Later changes to Company, Site
                // or SerialNumber do not reach the rows.
                RightLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Company", Company, true));
                RightLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Site", Site, true));
                RightLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_SerialNumber", SerialNumber, true));

                DeviceIcon = selectedNode.Icon;

                // First pass at the title, by node type. Computer nodes use Name, and
                // database-directory nodes are left unchanged.
                if (selectedNode is ComputerNode)
                {
                    Title = selectedNode.Name;
                }
                else if (!(selectedNode is DatabaseDirectoryNode))
                {
                    if (selectedNode is ProtocolNode)
                    {
                        // The order of preference is Label2, then DisplayString, then Name. For
                        // example, a protocol node with an empty Label2 and a DisplayString of
                        // COM1 gets COM1, and with both empty it gets Name.
                        Title = !string.IsNullOrEmpty((selectedNode as ProtocolNode).Label2) ? (selectedNode as ProtocolNode).Label2 : (!string.IsNullOrEmpty(selectedNode.DisplayString) ? selectedNode.DisplayString : selectedNode.Name);
                    }
                    else if (selectedNode is IOPeriPheralNode)
                    {
                        Title = !string.IsNullOrEmpty((selectedNode as IOPeriPheralNode).Label2) ? (selectedNode as IOPeriPheralNode).Label2 : (!string.IsNullOrEmpty(selectedNode.DisplayString) ? selectedNode.DisplayString : selectedNode.Name);
                    }                    
                    else
                    {
                        Title = !string.IsNullOrEmpty(selectedNode.DisplayString) ? selectedNode.DisplayString : selectedNode.Name;
                    }
                }
				// This block assigns Title on every path, so it replaces the choice made above.
				// Any node other than a device node with a non-empty Name gets a fixed title by
				// connection mode, or else its Name.
				if (!(selectedNode is DeviceNode) && !string.IsNullOrEmpty(selectedNode.Name))   
                {
                    // For example, a node whose Mode is MODBUSSERIALRTU is titled Modbus. The
                    // three Bluetooth modes all map to Bluetooth.
                    if (selectedNode.Mode == (int)NodeMode.MODBUSSERIALRTU)
                    {
                        Title = "Modbus";
                    }
                    else if (selectedNode.Mode == (int)NodeMode.BLUETOOTHSERIAL || selectedNode.Mode == (int)NodeMode.BLUETOOTHSERIALRTUSLAVE || selectedNode.Mode == (int)NodeMode.RTSACPSERIALBLUETOOTH)
                    {
                        Title = "Bluetooth";
                    }
                    else if (selectedNode.Mode == (int)NodeMode.RS232SERIAL)
                    {
                        Title = "RS232";
                    }
                    else if (selectedNode.Mode == (int)NodeMode.RTSACPSERIAL)
                    {
                        Title = "RTSACP";
                    }
                    else if (selectedNode.Mode == (int)NodeMode.MODBUSSERIALRTUSLAVE)
                    {
                        Title = "RDM Slave";
                    }
                    else
                    {
                        Title = selectedNode.Name;
                    }
                }
                else
                {
                    // Device nodes, and nodes with an empty Name, use DisplayString.
                    Title = selectedNode.DisplayString;
                }
            }            
            catch (Exception ex)
            {
                // The log source is the assembly name, declaring type and method name joined by
                // dots, plus the current managed thread ID. Rows added before the failure stay in
                // the lists.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception caused during LoadDefaultProperties", ex);

                StringBuilder ErrorWhileLoadingLogoViewMessage = new StringBuilder();
                // The message joins two localized texts with a blank line between them.
                ErrorWhileLoadingLogoViewMessage.Append(ResourceProvider.GetString("res_ErrorWhileLoadingLogoView") + "\n\n" + ResourceProvider.GetString("res_PleaseTryAgain"));
                VAMessageBox.Show(ResourceProvider, ErrorWhileLoadingLogoViewMessage.ToString(), "res_ApplicationTitle",
                    MessageIcon.ErrorIcon, true);
            }
        }
        /// <summary>
        /// Releases all resources associated with this object.
        /// </summary>
        /// <param name="isDisposable">True if the is called from Dipose method</param>
        protected override void Dispose(bool isDisposable)
        {
            // Managed cleanup runs only when disposing: icon references are dropped, the language
            // handler is detached, and then both lists are emptied and released.
            if (isDisposable)
            {
                _DeviceIcon = null;
                _VelledexIcon = null;
                if (ResourceProvider != null)
                {
                    // Detached before the lists are nulled, because the handler iterates both
                    // lists through their fields and would fail on null.
                    ResourceProvider.LanguageChanged -= OnLanguageChanged;
                }
                if (_LeftLogoViewDataCollection != null)
                {
                    _LeftLogoViewDataCollection.Clear();
                    _LeftLogoViewDataCollection = null;
                }
                if (_RightLogoViewDataCollection != null)
                {
                    _RightLogoViewDataCollection.Clear();
                    _RightLogoViewDataCollection = null;
                }
            }
            base.Dispose(isDisposable);
        }
        #endregion Helper Methods
    }
}
