/*
 * Edits one device value named "VA_SetPointRevolutionSpeed", which holds a speed in its low seven
 * bits and a direction flag in bit 7. ReadSetPointRevolutionSpeed splits a value read from the
 * device into SetpointRevolutionSpeed, OpenDirection and CloseDirection.
 * WriteSetPointRevolutionSpeed packs SetpointRevolutionSpeed and OpenDirection back into one
 * value. CloseCommand raises Close and then disposes the view model. Both device calls log any
 * exception instead of throwing it.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using DPI;
using DPI.Common;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace PRINENOR.Controls.ViewModels.SetpointRevolutionSpeed
{
    public class SetpointRevolutionSpeedViewModel : BaseViewModel
    {
        /// <summary>
        /// All reads and writes go through this device, which also supplies the resource provider
        /// handed to the base class.
        /// </summary>
        private DeviceUI _Device;

        public DelegateCommand<Object> CloseCommand { get; set; }


        /// <summary>
        /// Raised by CloseView; if nothing is subscribed, closing only disposes.
        /// </summary>
        public event OnClosedDelegate Close;

        private Boolean _OpenDirection;

        public Boolean OpenDirection
        {
            get { return _OpenDirection; }
            set { _OpenDirection = value; OnPropertyChanged("OpenDirection"); }
        }

        private Boolean _CloseDirection;

        public Boolean CloseDirection
        {
            get { return _CloseDirection; }
            set { _CloseDirection = value; OnPropertyChanged("CloseDirection"); }
        }

        private int _SetpointRevolutionSpeed;

        public int SetpointRevolutionSpeed
        {
            get { return _SetpointRevolutionSpeed; }
            set { _SetpointRevolutionSpeed = value; OnPropertyChanged("SetpointRevolutionSpeed"); }
        }

        

        public SetpointRevolutionSpeedViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device) :
            base(unityContainer, eventAggregator, device.ResourceProvider)
        {
            _Device = device;
            CloseCommand = new DelegateCommand<Object>(Cancel);
            HelpCommand = new DelegateCommand<Object>(Help);
        }

        /// <summary>
        /// Subscribers to Close are notified before Dispose runs, so they still see an undisposed
        /// view model.
        /// </summary>
        public override void Cancel(object parameter)
        {
            CloseView();
            Dispose(true);
        }

        private void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// Returns true only when the device reports a good status. A bad status or a logged
        /// exception gives false. CloseDirection is not read here: a false OpenDirection writes the
        /// bare speed.
        /// </summary>
        public Boolean WriteSetPointRevolutionSpeed()
        {
            try
            {
                int data = SetpointRevolutionSpeed;

                if (OpenDirection)
                {
                    // For example, speed 50 in the open direction writes 178.
                    data += 128; //Setting the 8th Bit to 1
                }

                if ((Boolean)StatusCode.IsGood(_Device.Write("VA_SetPointRevolutionSpeed", data)))
                {
                    return true;

                }
                return false;
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, @"Exception raised",
                    ex);
            }
            return false;
        }

        /// <summary>
        /// Properties change only on a good read with a non-null output. Otherwise, or if the
        /// unboxing cast throws, they keep their previous values.
        /// </summary>
        public void ReadSetPointRevolutionSpeed()
        {
            try
            {
                Object output = null;
                if ((Boolean)StatusCode.IsGood(_Device.Read("VA_SetPointRevolutionSpeed", out output)) && output != null)
                {
                    // Masking keeps the speed in 0–127. For example, 178 & 0x7F gives 50.
                    SetpointRevolutionSpeed = (int)output & 0x7F;

                    // Bit 7 set (above 127) means the open direction, clear means close. Only one
                    // flag is set here; the other is cleared.
                    if ((int)output > 127)
                    {
                        OpenDirection = true;
                        CloseDirection = false;
                    }
                    else
                    {
                        OpenDirection = false;
                        CloseDirection = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, @"Exception raised",
                    ex);
            }
        }

    }
}
