/*
 * Reads the device's VA_FaultState item when the view model is built and lets the user toggle it.
 * The constructor starts an asynchronous read whose callback fills the FaultState and ResourceMsg
 * labels, stores the raw value in _FaultStateValue and enables the command. Save branches on that
 * stored value: "1" writes VA_SetFaultState after a yes/no prompt, and any other value writes
 * VA_ClearFaultState. A good write flips the labels and sets the stored value to 2 or 1. The
 * device's communication status is set to not connected before each device operation and back to
 * connected after it.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.CustomControls;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// This class provides the properties and methods to interact with Fault INTERACTION widget
    /// </summary>
    public class FaultStateViewModel : BaseViewModel
    {
        #region Event

        /// <summary>
        /// Close event For Widget is Closed
        /// </summary>
        public event OnClosedDelegate Close;

        #endregion Event

        #region Member variables

        /// <summary>
        /// _FaultStateValue stays null until a read succeeds, and Save does nothing while it is
        /// null.
        /// </summary>
        DeviceUI _Device;
        /// <summary>
        /// _DiagnosticInfo receives the diagnostic output of each write.
        /// </summary>
        DiagnosticInfo _DiagnosticInfo;
        object _FaultStateValue;
        #endregion

        #region Properties

        /// <summary>
        /// FaultState and ResourceMsg are the label texts for the dialog, and each setter raises
        /// PropertyChanged.
        /// </summary>
        private string _FaultState = string.Empty;
        public string FaultState
        {
            get { return _FaultState; }
            set
            {
                _FaultState = value;
                OnPropertyChanged("FaultState");
            }
        }
        private string _ResourceMsg = string.Empty;
        public string ResourceMsg
        {
            get { return _ResourceMsg; }
            set
            {
                _ResourceMsg = value;
                OnPropertyChanged("ResourceMsg");
            }
        }
        /// <summary>
        /// EnableOrDisable is false after a failed read and true after a good one.
        /// </summary>
        private bool _EnableOrDisable;
        public bool EnableOrDisable
        {
            get { return _EnableOrDisable; }
            set
            {
                _EnableOrDisable = value;
                OnPropertyChanged("EnableOrDisable");
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FaultStateViewModel"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public FaultStateViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
            _Device = device;
            // The read is only started here, so the labels and _FaultStateValue are filled in
            // later by the callback. The device must not be null, because its ResourceProvider is
            // read for the base constructor.
            ReadFaultState();
        }

        #endregion Constructors

        #region Interface Methods

        /// <summary>
        /// Reads the fault state
        /// </summary>
        private void ReadFaultState()
        {
            // The device shows as busy until the read callback resets it.
            _Device.SetCommunicationStatus(CommunicationStatus.DeviceNotConnected);
            // The activate label is shown before the read result arrives.
            FaultState = ResourceProvider.GetString("res_ActivateFaultState");
            ItemCollection items = new ItemCollection();
            items.Add(new Item("VA_FaultState"));

            #region DEF 500

            _Device.ReadAsync(new OperationContext(), items, new DeviceReadCallback((ReadResponse readResponse) =>
            {
                // The status is reset first, so the device shows as connected whether the read
                // succeeds or fails.
                _Device.SetCommunicationStatus(CommunicationStatus.DeviceConnected);
                // A null response, null collection, null value or error status disables the
                // command and leaves _FaultStateValue unchanged.
                if (readResponse == null || readResponse.ResultCollection == null || readResponse.ResultCollection["VA_FaultState"].Value == null
                    || StatusCode.IsError(readResponse.Status))
                {
                    EnableOrDisable = false;
                    return;
                }
                // A good status code, at least one result and a resource provider are all needed
                // before the labels are updated.
                if (StatusCode.IsGood(readResponse.Status.Code) && readResponse.ResultCollection.FirstOrDefault() != null && ResourceProvider != null)
                {
                    _FaultStateValue = readResponse.ResultCollection["VA_FaultState"].Value;
                    // The value is compared as a string. "1" gives the activate label and the
                    // Clear message; any other value gives the clear label and the Active message.
                    // For example, a read value of 2 shows res_ClearFaultState with res_Active.
                    FaultState = readResponse.ResultCollection["VA_FaultState"].Value.ToString().Equals("1")
                        ? ResourceProvider.GetString("res_ActivateFaultState") : ResourceProvider.GetString("res_ClearFaultState");
                    ResourceMsg = readResponse.ResultCollection["VA_FaultState"].Value.ToString().Equals("1")
                        ? ResourceProvider.GetString("res_Clear") : ResourceProvider.GetString("res_Active");
                    EnableOrDisable = true;
                }
            }));
            #endregion
        }
        #endregion Interface Methods

        #region Commands

        /// <summary>
        /// Save event used for Set Actuator Fault State
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Save(object parameter)
        {
            // Save does nothing when there is no device or no read has succeeded yet.
            if (_Device == null || _FaultStateValue == null)
            {
                return;
            }
            #region "Code"
            _Device.SetCommunicationStatus(CommunicationStatus.DeviceNotConnected);
            ItemValue itemValue = null;
            ItemResult itemResult = null;
            string msg = ResourceProvider.GetString("res_ActivateFaultStateMsg");
            // Stored value "1": the write happens only if the user answers Yes. On success, the
            // labels switch and the stored value becomes 2. This branch resets the status but
            // leaves the dialog open.
            if (_FaultStateValue.ToString().Equals("1"))
            {
                itemValue = new ItemValue("VA_SetFaultState", 2);
                if (VAMessageBox.Show_YesNo(ResourceProvider, msg, "res_ApplicationTitle", MessageIcon.QuestionIcon, true)
                    == MessageBoxResult.Yes)
                {
                    if (StatusCode.IsGood(_Device.Write(new OperationContext(), itemValue, out itemResult, out _DiagnosticInfo)))
                    {
                        VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_FaultStateSuccessMsg"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        FaultState = ResourceProvider.GetString("res_ClearFaultState");
                        ResourceMsg = ResourceProvider.GetString("res_Active");
                        _FaultStateValue = 2;
                    }
                    else
                    {
                        VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_FaultStateFailMsg"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                }
                _Device.SetCommunicationStatus(CommunicationStatus.DeviceConnected);
            }
            else
            {
                // Any other stored value: VA_ClearFaultState is written without a prompt. On
                // success, the stored value becomes 1.
                itemValue = new ItemValue("VA_ClearFaultState", 2);
                if (StatusCode.IsGood(_Device.Write(new OperationContext(), itemValue, out itemResult, out _DiagnosticInfo)))
                {
                    VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_FaultStateSuccessMsg"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    FaultState = ResourceProvider.GetString("res_ActivateFaultState");
                    ResourceMsg = ResourceProvider.GetString("res_Clear");
                    _FaultStateValue = 1;
                }
                else
                {
                    VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_FaultStateFailMsg"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }

                _Device.SetCommunicationStatus(CommunicationStatus.DeviceConnected);

                // The dialog closes after this write whether it succeeded or failed.
                Cancel(null);
            }
            #endregion
        }
        /// <summary>
        /// Cancel event used to close Fault dialog box
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Cancel(object parameter)
        {
            CloseView();
        }

        /// <summary>
        /// Perform Close
        /// </summary>
        public void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        #endregion Commands

        #region Dispose

        /// <summary>
        /// Dispose the Unmanaged resource
        /// </summary>
        /// <param name="isDisposable">if set to <c>true if needed to release all resources;otherwise </c> false.</param>
        protected override void Dispose(bool isDisposable)
        {
            // Close is cleared in every case, but _Device is cleared only when disposing managed
            // state.
            if (isDisposable)
            {
                _Device = null;
            }
            Close = null;
            base.Dispose(isDisposable);
        }
        #endregion Dispose
    }
}
