/*
 * Reads a device's encoder information block once, during construction, and exposes its fields as
 * change-notifying properties for a view. ReadEncoderInformation asks the device for
 * "VA_EncoderInformation" and gets back a byte array. It cuts that array at fixed offsets and
 * passes each slice to ConvertByteArrayToWord, which decodes it as a big-endian signed integer.
 * CloseCommand routes to Cancel, which raises Close for listeners and then disposes the view
 * model.
 */
using DPI;
using DPI.Common;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Windows;
using System.Reflection;
using System.Threading;
using PRINENOR.Controls.Views;

namespace PRINENOR.Controls.ViewModels
{
    public class EncoderInfoViewModel : BaseViewModel
    {
        #region public Members

        public DelegateCommand<object> CloseCommand { get; set; }

        #endregion

        #region Private Members

        /// <summary>
        /// Device used for the single read; the constructor sets its communication status to
        /// Disconnected before reading.
        /// </summary>
        private DeviceUI _Device;
        private int _AbsolutePosition;
        private short _Status;
        private short _Wheel1;
        private short _Wheel2;
        private short _Wheel3;
        private int _Limit0Percent;
        private int _Limit100Percent;
        private short _Errors;

        #endregion

        #region Constant

        /// <summary>
        /// Byte offsets in the encoder block. The 4-byte fields sit at 0, 12 and 16 and the 2-byte
        /// fields at 4, 6, 8, 10 and 20, so a complete block needs at least 22 bytes.
        /// </summary>
        private const int EncoderAbsolutePos_StartIndex = 0;
        private const int EncoderStatus_StartIndex = 4;
        private const int EncoderWheel1_StartIndex = 6;
        private const int EncoderWheel2_StartIndex = 8;
        private const int EncoderWheel3_StartIndex = 10;
        private const int EncoderLimit0Percent_StartIndex = 12;
        private const int EncoderLimit100Percent_StartIndex = 16;
        private const int EncoderErrors_StartIndex = 20;

        /// <summary>
        /// Field widths in bytes; ConvertByteArrayToWord decodes only these two sizes.
        /// </summary>
        private const int ConstantValueFour = 4;
        private const int ConstantValueTwo = 2;
        #endregion

        #region Constructor

        public EncoderInfoViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
            _Device = device;
            _Device.SetCommunicationStatus(MeasurementModeStatus.Disconnected);
            CloseCommand = new DelegateCommand<object>(Cancel);
            HelpCommand = new DelegateCommand<object>(Help);
            // The read runs synchronously inside the constructor, so the properties hold their
            // decoded values as soon as the object exists, or zero if the read fails.
            ReadEncoderInformation();
        }

        #endregion

        public int AbsolutePosition
        {
            get { return _AbsolutePosition; }

            set
            {
                _AbsolutePosition = value; OnPropertyChanged("AbsolutePosition");
            }
        }

        public short Status
        {
            get { return _Status; }

            set
            {
                _Status = value; OnPropertyChanged("Status");
            }
        }

        public short Wheel1
        {
            get { return _Wheel1; }

            set
            {
                _Wheel1 = value; OnPropertyChanged("Wheel1");
            }
        }

        public short Wheel2
        {
            get { return _Wheel2; }

            set
            {
                _Wheel2 = value; OnPropertyChanged("Wheel2");
            }
        }

        public short Wheel3
        {
            get { return _Wheel3; }

            set
            {
                _Wheel3 = value; OnPropertyChanged("Wheel3");
            }
        }

        public int Limit0Percent
        {
            get { return _Limit0Percent; }

            set
            {
                _Limit0Percent = value; OnPropertyChanged("Limit0Percent");
            }
        }

        public int Limit100Percent
        {
            get { return _Limit100Percent; }

            set
            {
                _Limit100Percent = value; OnPropertyChanged("Limit100Percent");
            }
        }

        public short Errors
        {
            get { return _Errors; }

            set
            {
                _Errors = value; OnPropertyChanged("Errors");
            }
        }

        #region Overridden Implementation

        public void ReadEncoderInformation()
        {
            object objValue = null;
            int nStatus = StatusCode.Bad;
            try
            {

                // Read returns a status code and delivers the raw block through objValue; on a bad
                // status or a null value every property stays unchanged.
                nStatus = _Device.Read("VA_EncoderInformation", out objValue);

                if (StatusCode.IsGood(nStatus) && objValue != null)
                {
                    // Each field is decoded on its own. If a later one throws, the fields already
                    // assigned keep their new values and the rest keep their old ones.
                    AbsolutePosition = ConvertByteArrayToWord(EncoderAbsolutePos_StartIndex, ConstantValueFour, objValue);
                    // A 2-byte decode returns a value already in the short range, sign-extended to
                    // int, so Convert.ToInt16 does not overflow here.
                    Status = Convert.ToInt16(ConvertByteArrayToWord(EncoderStatus_StartIndex, ConstantValueTwo, objValue));
                    Wheel1 = Convert.ToInt16(ConvertByteArrayToWord(EncoderWheel1_StartIndex, ConstantValueTwo, objValue));
                    Wheel2 = Convert.ToInt16(ConvertByteArrayToWord(EncoderWheel2_StartIndex, ConstantValueTwo, objValue));
                    Wheel3 = Convert.ToInt16(ConvertByteArrayToWord(EncoderWheel3_StartIndex, ConstantValueTwo, objValue));
                    Limit0Percent = ConvertByteArrayToWord(EncoderLimit0Percent_StartIndex, ConstantValueFour, objValue);
                    Limit100Percent = ConvertByteArrayToWord(EncoderLimit100Percent_StartIndex, ConstantValueFour, objValue);
                    Errors = Convert.ToInt16(ConvertByteArrayToWord(EncoderErrors_StartIndex, ConstantValueTwo, objValue));
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                Log.ErrorException("res_IndexOutOfRangeException", ex);
            }
            catch (Exception ex)
            {
                // Other failures land here and are only logged, such as a value that is not a byte
                // array or a block shorter than the offsets need (Array.Copy raises
                // ArgumentException).
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while reading Encoder Information parameters", ex);
            }
        }

        /// <summary>
        /// Copies sizeOfDestinationArray bytes starting at sourceIndex and reads them as a
        /// big-endian signed integer. Example: bytes 00 00 01 02 with size 4 become 02 01 00 00 on
        /// a little-endian machine, and ToInt32 gives 258; bytes FF FE with size 2 give -2. Any
        /// size other than 2 or 4 yields -1.
        /// </summary>
        public int ConvertByteArrayToWord(int sourceIndex, int sizeOfDestinationArray, object ValueToConvert)
        {
            int value = 0;
            byte[] bySourceArray = (byte[])ValueToConvert;
            byte[] byDestinationArray = new byte[sizeOfDestinationArray];
            Array.Copy(bySourceArray, sourceIndex, byDestinationArray, 0, sizeOfDestinationArray);

            // BitConverter follows the machine's byte order, so reversing on little-endian hosts
            // makes the first source byte the most significant one.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(byDestinationArray);

            switch (sizeOfDestinationArray)
            {
                case ConstantValueTwo:
                    value = BitConverter.ToInt16(byDestinationArray, 0);
                    break;
                case ConstantValueFour:
                    value = BitConverter.ToInt32(byDestinationArray, 0);
                    break;
                default:
                    value = -1;//not a valid input
                    break;
            }
            return value;
        }

        /// <summary>
        /// Close handlers run before disposal, so they still see a live view model.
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

        public event OnClosedDelegate Close;

        #endregion
    }
}
