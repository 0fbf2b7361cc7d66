using DPI.Common;
using DPI.Data;
using DPI.Localization;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.Linq;
using PRINENOR.Controls.Events;
using DPI.UI;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// ViewModel of FieldbusSetting.
    /// </summary>
    public class FieldbusSettingViewModel : BaseViewModel
    {
        #region [ Members ]
        bool _IsNew;
        /// <summary>
        /// Default address text for a new setting.
        /// </summary>
        string _Address = "254";
        bool _IsEnable = true, _NICardEnabled = true;
        INode _SelectedNode;
        bool _VelledexfieldbusEnabled;
        bool _AllowPoweredMode;
        #endregion

        #region [ Public Event ]
        /// <summary>
        /// To close FieldbusSetting view.
        /// </summary>
        public event OnClosedDelegate Close;
        #endregion

        #region [ Properties ]
        /// <summary>
        /// Gets or sets Address.
        /// </summary>
        public string Address
        {
            get
            {
                return _Address;
            }
            set
            {
                _Address = value;
                OnPropertyChanged("Address");
            }
        }

        /// <summary>
        /// Gets or sets value of IsEnable.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }
            set
            {
                _IsEnable = value;
                OnPropertyChanged("IsEnable");
            }
        }
        /// <summary>
        /// Gets or sets whether NICard is enabled.
        /// </summary>
        public bool NICardEnabled
        {
            get
            {
                return _NICardEnabled;
            }
            set
            {
                _NICardEnabled = value;
                OnPropertyChanged("NICardEnabled");
            }
        }
        /// <summary>
        /// Gets or sets whether Velledex fieldbus enabled.
        /// </summary>
        public bool VelledexfieldbusEnabled
        {
            get
            {
                return _VelledexfieldbusEnabled;
            }
            set
            {
                _VelledexfieldbusEnabled = value;
                OnPropertyChanged("VelledexfieldbusEnabled");
            }
        }

        /// <summary>
        /// Gets or sets whether Velledex fieldbus power mode is enabled.
        /// </summary>
        public bool AllowPoweredMode
        {
            get
            {
                return _AllowPoweredMode;
            }
            set
            {
                _AllowPoweredMode = value;
                OnPropertyChanged("AllowPoweredMode");
            }
        }

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Initializes a new instance of the FieldbusSettingViewModel class.
        /// </summary>
        /// <param name="unityContainer">Container to resolve services.</param>
        /// <param name="eventAggregator">To notify event.</param>
        /// <param name="resourceProvider">To get resource of given key.</param>
        /// <param name="isNew">To check whether given FieldbusSetting is new.</param>
        /// <param name="selectedNode">Instance of the INode interface.</param>
        public FieldbusSettingViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, bool isNew, INode selectedNode, ref bool isFFLicensed)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // isFFLicensed is accepted by reference but never read.
            _IsNew = isNew;
            _SelectedNode = selectedNode;
        }

        #endregion

        #region [ Public Methods ]
        /// <summary>
        /// Saves the data in FieldbusSetting.
        /// </summary>
        /// <param name="parameter"></param>
        public override void Save(object parameter)
        {
            VelledexFieldbusInterfaceSetting tempVelledexFieldbus = null;
            FieldBusNICardSetting newNICardSetting = null;
            DiagnosticInfo DI = null;

            // An NI card setting is only created when none exist yet. An empty list counts, but a
            // null list skips creation.
            if (NICardEnabled && Preference != null && Preference.CommunicationSetting.FieldBusNIcardSettings != null && Preference.CommunicationSetting.FieldBusNIcardSettings.Count <= 0)
            {
                newNICardSetting = CreateFieldbusNICardSetting();
            }
            if (VelledexfieldbusEnabled)
            {
                // The null check is on the NI card list, while the Velledex list is what gets
                // counted. The first existing Velledex setting is updated in place and no second
                // one is created.
                if (Preference != null && Preference.CommunicationSetting.FieldBusNIcardSettings != null && Preference.CommunicationSetting.VelledexFieldbusInterfacesettings.Count > 0)
                {
                    string ID = Preference.CommunicationSetting.VelledexFieldbusInterfacesettings.ToList().FirstOrDefault().ID;
                    tempVelledexFieldbus = UpdateVelledexFieldbusSetting(ID);
                }
                else
                {
                    tempVelledexFieldbus = CreateVelledexFieldbusSetting();
                }
            }

            if (PreferenceSettingModel != null)
            {
                if (VelledexfieldbusEnabled)
                {
                    // When both kinds are saved, the NI card is saved only after the Velledex save
                    // succeeds, and DI holds the result that decides what happens next.
                    DI = PreferenceSettingModel.SaveVelledexFieldbusCommunicationSetting(tempVelledexFieldbus);
                }
                if (NICardEnabled && newNICardSetting != null && (!VelledexfieldbusEnabled || (DI != null && StatusCode.IsGood(DI.StatusCode))))
                {
                    DI = PreferenceSettingModel.SaveNICardCommunicationSetting(newNICardSetting);
                }
            }

            // A failed or missing save result skips the collection updates and tree events, yet
            // the view is still marked saved and closed below.
            if (DI != null && StatusCode.IsGood(DI.StatusCode))
            {
                if (_IsNew)
                {
                    if (VelledexfieldbusEnabled)
                    {
                        // New settings go into the preferences only after a successful save, and
                        // each addition is published as Online.
                        Preference.CommunicationSetting.VelledexFieldbusInterfacesettings.Add(tempVelledexFieldbus);
                        if (_UpdateControlEvent != null)
                        {
                            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnRefreshTreeEvent", ObjectInfo = "Comport", ObjectNode = tempVelledexFieldbus, WidgetName = State.Online.ToString() });

                        }
                    }
                    if (NICardEnabled && newNICardSetting != null)
                    {
                        Preference.CommunicationSetting.FieldBusNIcardSettings.Add(newNICardSetting);
                        if (_UpdateControlEvent != null)
                        {
                            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnRefreshTreeEvent", ObjectInfo = "Comport", ObjectNode = newNICardSetting, WidgetName = State.Online.ToString() });
                        }
                    }
                }
                else
                {
                    if (_UpdateControlEvent != null)
                    {
                        if (VelledexfieldbusEnabled)
                        {
                            // For an existing setting, the refresh is keyed by the selected node's
                            // display text and published as Offline.
                            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnRefreshTreeEvent", ObjectInfo = _SelectedNode.DisplayString, ObjectNode = tempVelledexFieldbus, WidgetName = State.Offline.ToString() });
                        }
                        else
                        {
                            // newNICardSetting can be null here when NI card settings already
                            // existed.
                            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnRefreshTreeEvent", ObjectInfo = _SelectedNode.DisplayString, ObjectNode = newNICardSetting, WidgetName = State.Offline.ToString() });
                        }
                    }
                }
            }
            IsSaved = true;
            CloseView();
        }

        /// <summary>
        /// Closes the FieldbusSetting.
        /// </summary>
        /// <param name="parameter"></param>
        public override void Cancel(object parameter)
        {
            CloseView();
        }
        /// <summary>
        /// Closes FieldbusSetting view.
        /// </summary>
        private void CloseView()
        {
            if (Close != null)
                Close();
        }


        #endregion

        #region [ Private Methods ]
        /// <summary>
        /// To update modified VelledexFieldbus Setting.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private VelledexFieldbusInterfaceSetting UpdateVelledexFieldbusSetting(string id)
        {
            VelledexFieldbusInterfaceSetting FieldbusSetting = GetVelledexFieldbusSetting(id);
            if (FieldbusSetting != null)
            {
                // Runs over a copy of the list but changes the shared setting objects, so the
                // preferences hold the new values.
                Preference.CommunicationSetting.VelledexFieldbusInterfacesettings.ToList().ForEach(delegate(VelledexFieldbusInterfaceSetting M)
                {
                    if (M.ID == FieldbusSetting.ID)
                    {
                        M.VelledexFieldbusInterfaceEnabled = VelledexfieldbusEnabled;
                        M.AllowPoweredMode = AllowPoweredMode;
                        // An edited interface is marked Offline, the same state the tree event
                        // uses for edits.
                        M.State = State.Offline;
                    }
                });
            }
            return FieldbusSetting;
        }
        /// <summary>
        /// To create new VelledexFieldbus Setting.
        /// </summary>
        /// <returns></returns>
        private VelledexFieldbusInterfaceSetting CreateVelledexFieldbusSetting()
        {
            return new VelledexFieldbusInterfaceSetting
                    {
                        ID = Guid.NewGuid().ToString(),
                        AllowPoweredMode = AllowPoweredMode,
                        VelledexFieldbusInterfaceEnabled = true,
                        State = State.Online
                    };
        }

        /// <summary>
        /// To create new NIcard Setting.
        /// </summary>
        /// <returns></returns>
        private FieldBusNICardSetting CreateFieldbusNICardSetting()
        {
            return new FieldBusNICardSetting
                {
                    ID = Guid.NewGuid().ToString(),
                    NICardEnabled = true,
                    State = State.Online
                };
        }

        /// <summary>
        /// To get selected VelledexFieldbus Setting.
        /// </summary>
        /// <param name="id">ID of the VelledexFieldbus.</param>
        /// <returns>Instnace of the VelledexFieldbusInterfaceSetting class.</returns>
        private VelledexFieldbusInterfaceSetting GetVelledexFieldbusSetting(string id)
        {
            VelledexFieldbusInterfaceSetting Fieldbussetting = null;
            if (!string.IsNullOrEmpty(id))
            {
                if (Preference == null || Preference.CommunicationSetting == null || Preference.CommunicationSetting.VelledexFieldbusInterfacesettings == null)
                    return null;

                Fieldbussetting = Preference.CommunicationSetting.VelledexFieldbusInterfacesettings.Where(M => M.ID == id).FirstOrDefault();
            }
            return Fieldbussetting;
        }

        /// <summary>
        /// To get selected NICard Setting.
        /// </summary>
        /// <param name="id">ID of the NICardSetting.</param>
        /// <returns>Instnace of the FieldBusNICardSetting class.</returns>
        private FieldBusNICardSetting GetNICardSetting(string id)
        {
            FieldBusNICardSetting NICardSetting = null;
            if (!string.IsNullOrEmpty(id))
            {
                if (Preference == null || Preference.CommunicationSetting == null || Preference.CommunicationSetting.FieldBusNIcardSettings == null)
                    return null;

                NICardSetting = Preference.CommunicationSetting.FieldBusNIcardSettings.Where(M => M.ID == id).FirstOrDefault();
                // Throws when no setting has this id, because FirstOrDefault returns null.
                NICardSetting.State = State.Offline;
            }
            return NICardSetting;
        }
        /// <summary>
        /// perform dispose operation to release all managed and unmanaged resources.
        /// </summary>
        /// <param name="isDisposable">checks if isDisposable is true.</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_SelectedNode != null)
                {
                    // The selected node was passed in by the caller but is disposed by this view
                    // model.
                    _SelectedNode.Dispose();
                    _SelectedNode = null;
                }
                if (Preference != null)
                {
                    ClerePreferenceValue(Preference);
                    Preference = null;
                }

                Close = null;
                PreferenceSettingModel = null;
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
