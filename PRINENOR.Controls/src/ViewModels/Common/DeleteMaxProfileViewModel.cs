using DPI.Common;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using DPI.Network;

namespace PRINENOR.Controls.ViewModels.Common
{
    /// <summary>
    /// DeleteMaxProfile view model class.
    /// </summary>
    public class DeleteMaxProfileViewModel : BaseViewModel
    {
        private bool _IsDeleteEnable;

        private DeviceUI _Device;

        private bool _IsClearOpenProfile = true;

        private bool _IsClearCloseProfile = true;
        /// <summary>
        /// Gets or sets the Delete command.
        /// </summary>
        public DelegateCommand<object> DeleteCommand { get; set; }

        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        /// <value>The close command.</value>
        public DelegateCommand<object> CloseCommand { get; set; }


        public event OnClosedDelegate Close;

        /// <summary>
        /// Gets or sets a value indicating whether delete is enabled.
        /// </summary>
        public bool IsDeleteEnable
        {
            get
            {
                return _IsDeleteEnable;
            }
            set
            {
                _IsDeleteEnable = value;
                OnPropertyChanged("IsDeleteEnable");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether open profile is checked.
        /// </summary>
        public bool IsClearOpenProfile
        {
            get
            {
                return _IsClearOpenProfile;
            }
            set
            {
                _IsClearOpenProfile = value;
                OnPropertyChanged("IsClearOpenProfile");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether close profile is checked.
        /// </summary>
        public bool IsClearCloseProfile
        {
            get
            {
                return _IsClearCloseProfile;
            }
            set
            {
                _IsClearCloseProfile = value;
                OnPropertyChanged("IsClearCloseProfile");
            }
        }

        /// <summary>
        /// Initializes a new instance of the class <see cref="DeleteMaxProfileViewModel" />.
        /// </summary>
        /// <param name="unityContainer">Parameter to hold an instance of UnityContainer</param>
        /// <param name="eventAggregator">Parameter to hold an instance of EventAggregator</param>
        /// <param name="device">Parameter to hold an instance of Device</param>
        public DeleteMaxProfileViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device) : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
            _Device = device;
            // Resets the shared communication status when this dialog opens, as the stroke-test
            // dialog does.
            _Device.SetCommunicationStatus(0);
            IsDeleteEnable = true;
            DeleteCommand = new DelegateCommand<object>(Delete);
            CloseCommand = new DelegateCommand<object>(Cancel);
            HelpCommand = new DelegateCommand<object>(Help);
            _TaskList = new ObservableCollection<string>();
        }

        /// <summary>
        /// Delete delete max profile value.
        /// </summary>
        /// <param name="parameter">The command parameter</param>
        public void Delete(object parameter)
        {
            string strResult = string.Empty;
            // Starts as Bad so that an unchecked profile never counts as a successful clear in the
            // mode change below.
            StatusCode openResult = StatusCode.Bad;
            if (_IsClearOpenProfile)
            {
                // Each selected profile is cleared with its own write; a failure on one does not
                // stop the other.
                openResult = _Device.Write(Constants.VA_CommandToClearMaxTorqueOpenProfile, true);               
                if (openResult == StatusCode.Good.Code)
                {
                    // A line break separates the open-profile result from the close-profile result
                    // in the single message.
                    strResult = ResourceProvider.GetString("res_DeleteOpenTorqueProfileSeccess") + System.Environment.NewLine;
                }
                else
                {
                    strResult = ResourceProvider.GetString("res_DeleteOpenTorqueProfileFail") + System.Environment.NewLine;
                }
            }
            StatusCode closeResult = StatusCode.Bad;
            if (_IsClearCloseProfile)
            {
                closeResult = _Device.Write(Constants.VA_CommandToClearMaxTorqueCloseProfile, true);              
                if (closeResult == StatusCode.Good.Code)
                {
                    strResult = strResult + ResourceProvider.GetString("res_DeleteCloseTorqueProfileSuccess");
                }
                else
                {
                    strResult = strResult + ResourceProvider.GetString("res_DeleteCloseTorqueProfileFail");
                }
            }

            // The mode change runs if at least one clear succeeded, even if the other one failed.
            if (openResult == StatusCode.Good.Code || closeResult == StatusCode.Good.Code)
            {
                // Pave to setup mode
                _Device.Write(Constants.VA_SetupMode, false);
                // Allow paver to shift err mode to setup mode
                Thread.Sleep(5000);
                // The five-second wait blocks the UI thread, giving the device time to change mode
                // before it is read back.
                _Device.UpdateActuatorMode(_Device.GetActutorMode());
            }
            // When both boxes are unchecked, no write is made and no message is shown.
            if (!string.IsNullOrWhiteSpace(strResult))
            {
                VAMessageBox.Show(ResourceProvider, strResult, Constants.Res_ApplicationTitle, MessageIcon.InformationIcon);
                
            }

        }

        /// <summary>
        /// Cancel method.
        /// </summary>
        /// <param name="parameter">The command parameter</param>
        public override void Cancel(object parameter)
        {
            CloseView();
            Dispose(true);
        }

        /// <summary>
        /// Closes the view.
        /// </summary>
        private void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }
    }
}
