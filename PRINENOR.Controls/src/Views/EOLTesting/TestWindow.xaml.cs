/*
 * Shows live end-of-line test data read from a device and lets the user send start and stop test
 * commands. The constructor labels the controls from the device's resource provider, binds a fresh
 * ICONECTestData object as the DataContext, and starts a BackgroundWorker. The worker reads a
 * custom byte-array frame (object -100) over and over and decodes fixed byte offsets into that
 * object's properties. Polling ends when a read fails or when the window starts closing, both
 * through the shared _cancelPollingThread flag. The completion handler then clears the device's
 * monitoring flag and, unless the user closed the window, reports a disconnection and closes it.
 */
#region Using Directives

using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using PRINENOR.Controls;
using DPI.DE;
using DPI.OP;
using DPI.Common;
using DPI.Network;
using DPI.FF;
using DPI.Data;
using System.Windows.Threading;

using System.Data;

#endregion

namespace PRINENOR.Controls.Views.EOLTesting
{
    /// <summary>
    /// Interaction logic for TestWindow.xaml
    /// </summary>
    public partial class TestWindow
    {
        /// <summary>
        /// The object bound as DataContext; the polling worker writes decoded frame values into its
        /// properties, and the bound controls read from it.
        /// </summary>
        private ICONECTestData _iconECTestObj;
        private DeviceUI _device;

        /// <summary>
        /// Shared stop flag, set by the Closing handler or by the worker itself after a failed
        /// read. The worker checks it at the top of each loop pass, and the completion handler
        /// reads it to decide whether to report a disconnection.
        /// </summary>
        private bool _cancelPollingThread = false;
        private BackgroundWorker _bgThread;
        /// <summary>
        /// Set only in the Closing handler. It lets the completion handler tell a window the user
        /// closed from a device that stopped answering, so no error box appears during a normal
        /// close.
        /// </summary>
        private bool IsWindowClosing = false;
        public TestWindow(DeviceUI device)
        {
            // The order matters: _device must be set before Applylabels, which reads its
            // ResourceProvider. The DataContext must also be set before polling starts, so the
            // first decoded values land on the object the controls bind to.
            InitializeComponent();
            _device = device;
            Applylabels();

            _iconECTestObj = new ICONECTestData();
            this.DataContext = _iconECTestObj;
            StartBGThreadPolling();
        }
        #region Private Methods

        /// <summary>
        /// Applies the UI Labels
        /// </summary>
        private void Applylabels()
        {
            // Without a device or a resource provider, every label keeps the text the XAML gives
            // it.
            if (_device == null || _device.ResourceProvider == null)
            {
                return;
            }

            this.Title = _device.ResourceProvider.GetString("res_TestWindow");
            //Relay & LED

            this.Txt_OpenTorqueRelay1.Text = _device.ResourceProvider.GetString("res_OpenTorqueRelay1");
            Txt_CloseTorqueRelay1.Text = _device.ResourceProvider.GetString("res_CloseTorqueRelay1");
            Txt_BlinkerRelay.Text = _device.ResourceProvider.GetString("res_BlinkerRelay");
            Txt_OpenTorqueRelay2.Text = _device.ResourceProvider.GetString("res_OpenTorqueRelay2");
            Txt_CloseTorqueRelay2.Text = _device.ResourceProvider.GetString("res_CloseTorqueRelay2");
            Txt_GreenLED.Text = _device.ResourceProvider.GetString("res_GreenLED");
            Txt_RedLED.Text = _device.ResourceProvider.GetString("res_RedLEDAlarm");

            Btn_StartTest.Content = _device.ResourceProvider.GetString("res_STARTTEST");
            Btn_StopTest.Content = _device.ResourceProvider.GetString("res_STOPTEST");
            btnClose.Content = _device.ResourceProvider.GetString("res_Close");

            //Group headers
            GrpBx_RuntimeData.Header = _device.ResourceProvider.GetString("res_RuntimeData");
            GrpBx_SpeedSensor.Header = _device.ResourceProvider.GetString("res_SpeedSensor");
            GrpBx_TorqueLimits.Header = _device.ResourceProvider.GetString("res_TorqueLimits");
            GrpBx_InputOutput.Header = _device.ResourceProvider.GetString("res_InputOutput");
            GrpBx_CalibrationSteps.Header = _device.ResourceProvider.GetString("res_CalibrationSteps");
            GrpBx_LocalSwitch.Header = _device.ResourceProvider.GetString("res_LocalSwitch");
            GrpBx_DipSwitch.Header = _device.ResourceProvider.GetString("res_DipSwitch");
            GrpBx_Alarms.Header = _device.ResourceProvider.GetString("res_Alarms");
            GrpBx_RelayAndLED.Header = _device.ResourceProvider.GetString("res_RelayAndLED");
            GrpBx_Frequency.Header = _device.ResourceProvider.GetString("res_Frequency");

            //Runtime Data
            Lbl_MotorSpeed.Text = _device.ResourceProvider.GetString("res_MotorSpeed");
            TxtBlk_MotorSpeedUnit.Text = _device.ResourceProvider.GetString("res_RPM");
            Lbl_Torque.Text = _device.ResourceProvider.GetString("res_Torque");
            TxtBlk_TorqueUnit.Text = _device.ResourceProvider.GetString("res_PercentageSign");
            Lbl_Voltage.Text = _device.ResourceProvider.GetString("res_Voltage");
            TxtBlk_VoltageUnit.Text = _device.ResourceProvider.GetString("res_VoltageUnit");
            Lbl_Temperature.Text = _device.ResourceProvider.GetString("res_Temperature");
            TxtBlk_TemperatureUnit.Text = _device.ResourceProvider.GetString("res_DegreeCelcius");

            //Speed Sensor
            Txt_CHA.Text = _device.ResourceProvider.GetString("res_CHA");
            Txt_CHB.Text = _device.ResourceProvider.GetString("res_CHB");

            //Torque Limits
            Lbl_Closing.Text = _device.ResourceProvider.GetString("res_Closing");
            Lbl_Opening.Text = _device.ResourceProvider.GetString("res_Opening");

            //Input Output
            Lbl_Port1.Text = _device.ResourceProvider.GetString("res_Port1");
            Lbl_Port2.Text = _device.ResourceProvider.GetString("res_Port2");
            Lbl_Port3.Text = _device.ResourceProvider.GetString("res_Port3");
            Lbl_Port4.Text = _device.ResourceProvider.GetString("res_Port4");
            Lbl_Port5.Text = _device.ResourceProvider.GetString("res_Port5");
            Lbl_Port6.Text = _device.ResourceProvider.GetString("res_Port6");
            Lbl_Port9.Text = _device.ResourceProvider.GetString("res_Port9");
            Lbl_AIN1.Text = _device.ResourceProvider.GetString("res_AIN1");
            Lbl_AIN2.Text = _device.ResourceProvider.GetString("res_AIN2");

            //Calibration Steps
            Lbl_CalibrationSteps.Text = _device.ResourceProvider.GetString("res_CalibrationSteps");

            //Local Switch
            TxtBlk_Stop.Text = _device.ResourceProvider.GetString("res_Stop");
            TxtBlk_Open.Text = _device.ResourceProvider.GetString("res_Open");
            TxtBlk_Close.Text = _device.ResourceProvider.GetString("res_CloseCAPS");
            TxtBlk_Off.Text = _device.ResourceProvider.GetString("res_Off");
            TxtBlk_Loc.Text = _device.ResourceProvider.GetString("res_Loc");
            TxtBlk_Rem.Text = _device.ResourceProvider.GetString("res_Rem");

            //Dip Switch
            Lbl_ON.Text = _device.ResourceProvider.GetString("res_ON");

            //Alarms
            Lbl_EepromMemoryfailureAlarm.Text = _device.ResourceProvider.GetString("res_EepromMemoryfailure");
            Lbl_SpeedSensorAlarm.Text = _device.ResourceProvider.GetString("res_SpeedSensor");
            Lbl_MainSupplyAlarm.Text = _device.ResourceProvider.GetString("res_MainSupply");

            //Frequency
            Lbl_InputFrequency.Text = _device.ResourceProvider.GetString("res_InputFrequency");
            TxtBlk_InputFrequencyUnit.Text = _device.ResourceProvider.GetString("res_Hz");
        }
        /// <summary>
        /// Runs the polling loop on a pool thread. Cancellation support is turned on, but the loop
        /// stops through _cancelPollingThread rather than CancellationPending. Because the worker
        /// is started from the UI thread, RunWorkerCompleted is raised back on that thread, so the
        /// completion handler can show a message box and close the window.
        /// </summary>
        private void StartBGThreadPolling()
        {
            _bgThread = new BackgroundWorker();
            _bgThread.WorkerSupportsCancellation = true;
            _bgThread.DoWork += new DoWorkEventHandler(OnDoWork_Polling);
            _bgThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted_Polling);
            _bgThread.RunWorkerAsync();
        }
        private void OnDoWork_Polling(Object sender, DoWorkEventArgs e)
        {
            // IsDataMonitoring stays true for the whole loop and is cleared only in
            // OnWorkCompleted_Polling.
            if (_device != null)
            {
                _device.IsDataMonitoring = true;
            }
            // Reads back to back with no pause between passes, and each pass builds a fresh
            // request.
            while (!_cancelPollingThread)
            {
                ObjectItemCollection objList = new ObjectItemCollection();
                // A single custom-frame request: object -100 read as a raw byte array, which is
                // decoded below by fixed byte offsets.
                objList.Add(new ObjectItem()
                {
                    ObjectID = -100,
                    DataType = EOL_SupportedDataTypes.BYTEARRAY.ToString(),
                    IsCustomFrame = true,
                    IsFreeFrame = false,
                });
                ItemValueResultCollection valueCollection;
                DiagnosticInfoCollection diagNosticCollection = null;
                // A bad status, a null result or an empty result all fall to the else branch and
                // end the loop, and the completion handler then treats this as a disconnection.
                if ((StatusCode.IsGood(_device.Read(new OperationContext(),
                                                           objList,
                                                           out valueCollection,
                                                           out diagNosticCollection)))
                                                            && valueCollection != null && valueCollection.Count() > 0)
                {
                    var firstVal = valueCollection[0];
                    byte[] responseByteArr = (firstVal != null) ? ((ItemValue)firstVal).Value as byte[] : null;

                    // Frames of 49 bytes or fewer are skipped without stopping the loop, so the
                    // view keeps its last values. The highest offset read below is 47, so every
                    // accepted frame covers all the indexes used.
                    if (responseByteArr != null && responseByteArr.Length > 49)
                    {
                        // Two-byte fields are big-endian pairs. For example, bytes 0x01 and 0x2C
                        // at offsets 39 and 40 give a MotorSpeed of 300.
                        _iconECTestObj.MotorSpeed = GetUInt16Value(responseByteArr, 39);
                        _iconECTestObj.Torque = GetUInt16Value(responseByteArr, 33);
                        _iconECTestObj.Voltage = GetUInt16Value(responseByteArr, 37);
                        // Temperature is one signed byte, so 0xF6 decodes as -10.
                        _iconECTestObj.Temperature = GetInt8Value(responseByteArr, 43);
                        _iconECTestObj.CalibrationSteps = GetUInt16Value(responseByteArr, 44);
                        //DIP Switches
                        BitArray DipStatus = new BitArray(new byte[] { responseByteArr[46] });
                        if (DipStatus != null && DipStatus.Count > 3)
                        {
                            _iconECTestObj.DipStatus1 = DipStatus[0];
                            _iconECTestObj.DipStatus2 = DipStatus[1];
                            _iconECTestObj.DipStatus3 = DipStatus[2];
                            _iconECTestObj.DipStatus4 = DipStatus[3];
                        }
                        //Local Switch
                        BitArray LocalSwitch = new BitArray(new byte[] { responseByteArr[47] });
                        if (LocalSwitch != null && LocalSwitch.Count > 7)
                        {
                            // Exactly one of the three modes ends up true. All are cleared first,
                            // then bit 6 selects local, else bit 7 selects remote, else off; if
                            // both bits are set, local wins. For example, byte 0x41 gives
                            // LocalMode true and Open true.
                            _iconECTestObj.LocalMode = _iconECTestObj.OffMode = _iconECTestObj.RemoteMode = false;
                            if (LocalSwitch[6])
                            {
                                _iconECTestObj.LocalMode = true;
                            }
                            else if (LocalSwitch[7])
                            {
                                _iconECTestObj.RemoteMode = true;
                            }
                            else
                            {
                                _iconECTestObj.OffMode = true;
                            }
                            _iconECTestObj.Open = LocalSwitch[0];
                            _iconECTestObj.Close = LocalSwitch[1];
                            _iconECTestObj.Stop = LocalSwitch[2];
                        }

                        //Speed Sensor
                        BitArray speedStatus = new BitArray(new byte[] { responseByteArr[6] });
                        if (speedStatus != null && speedStatus.Length > 3)
                        {
                            _iconECTestObj.CHA = speedStatus[2];
                            _iconECTestObj.CHB = speedStatus[3];
                        }

                        //Alarms
                        BitArray AlarmDisplay = new BitArray(new byte[] { responseByteArr[28] });
                        if (AlarmDisplay != null && AlarmDisplay.Length > 4)
                        {
                            _iconECTestObj.SpeedSensor = AlarmDisplay[4];
                            _iconECTestObj.EpromMemoryFailure = AlarmDisplay[3];
                            _iconECTestObj.MainSupply = AlarmDisplay[2];

                        }

                        //Frequency
                        _iconECTestObj.Frequency = responseByteArr[15];

                        //Relay 
                        BitArray relayLEDStatus = new BitArray(new byte[] { responseByteArr[20] });
                        // Bit 6 drives the first open-torque relay and the bits run down to bit 0
                        // for the red LED; bit 7 is not read. Byte 20 is also shown raw as Port4.
                        if (relayLEDStatus != null && relayLEDStatus.Length > 6)
                        {
                            _iconECTestObj.OpenTorqueRelay1Value = relayLEDStatus[6];
                            _iconECTestObj.CloseTorqueRelay1Value = relayLEDStatus[5];
                            _iconECTestObj.BlinkerRelayValue = relayLEDStatus[4];
                            _iconECTestObj.OpenTorqueRelay2Value = relayLEDStatus[3];
                            _iconECTestObj.CloseTorqueRelay2Value = relayLEDStatus[2];
                            _iconECTestObj.GreenLEDValue = relayLEDStatus[1];
                            _iconECTestObj.RedLEDValue = relayLEDStatus[0];
                        }

                        //Input Output
                        _iconECTestObj.Port1 = Convert.ToString(responseByteArr[17], 2).PadLeft(8, '0');
                        _iconECTestObj.Port2 = Convert.ToString(responseByteArr[18], 2).PadLeft(8, '0');
                        _iconECTestObj.Port3 = Convert.ToString(responseByteArr[19], 2).PadLeft(8, '0');
                        _iconECTestObj.Port4 = Convert.ToString(responseByteArr[20], 2).PadLeft(8, '0');
                        _iconECTestObj.Port5 = Convert.ToString(responseByteArr[21], 2).PadLeft(8, '0');
                        _iconECTestObj.Port6 = Convert.ToString(responseByteArr[6], 2).PadLeft(8, '0');
                        _iconECTestObj.Port9 = Convert.ToString(responseByteArr[22], 2).PadLeft(8, '0');

                        _iconECTestObj.ANI1 = GetUInt16Value(responseByteArr, 9);
                        _iconECTestObj.ANI2 = GetUInt16Value(responseByteArr, 11);

                        //Torque Limits

                        int closeAndOpenTorque = GetInt8Value(responseByteArr, 18);
                        _iconECTestObj.OpenTorqueLimit = 15 - (closeAndOpenTorque & 0x0F);
                        _iconECTestObj.CloseTorqueLimit = 15 - ((closeAndOpenTorque >> 4) & 0x0f);

                    }
                }
                else
                {
                    // Ends the loop and marks the stop as a device failure rather than a user
                    // close.
                    _cancelPollingThread = true;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread once the loop exits or throws; e.Error carries any exception from
        /// OnDoWork_Polling.
        /// </summary>
        private void OnWorkCompleted_Polling(Object sender, RunWorkerCompletedEventArgs e)
        {
            if (_device != null)
            {
                _device.IsDataMonitoring = false;
            }
            // Detaches both handlers from this worker. Removing them with new delegate instances
            // works because delegates compare equal by target and method.
            _bgThread.DoWork -= new DoWorkEventHandler(OnDoWork_Polling);
            _bgThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkCompleted_Polling);

            // Windows is not closed by user
            if ((_cancelPollingThread || e.Error != null) && this.IsWindowClosing == false)
            {
                VAMessageBox.Show(_device.ResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle",
                               MessageIcon.ErrorIcon, true);
                // Close window - Device disconnected.
                this.Close();
            }
        }

        /// <summary>
        /// Builds the value most significant byte first. For bytes 0x12 and 0x34, the first pass
        /// gives 0x0012 and the second gives 0x1234. Array.Copy throws if fewer than two bytes
        /// remain from startByteIndex; the length check in the polling loop rules this out for the
        /// offsets used there.
        /// </summary>
        private UInt16 GetUInt16Value(byte[] responsebyteArray, int startByteIndex)
        {
            UInt16 finalValue = 0;
            byte[] bytArr = new byte[2];
            Array.Copy(responsebyteArray, startByteIndex, bytArr, 0, 2);
            MemoryStream ms = new MemoryStream(bytArr);
            for (int count = 0; count < 2; count++)
            {
                finalValue <<= 8;
                finalValue |= (byte)ms.ReadByte();
            }
            return finalValue;
        }

        /// <summary>
        /// Reinterprets the byte as two's complement. Values 0 to 127 stay the same and 128 to 255
        /// become -128 to -1; for example, 0x9C gives -100.
        /// </summary>
        private sbyte GetInt8Value(byte[] responsebyteArray, int byteIndex)
        {
            return (sbyte)(responsebyteArray[byteIndex]);

        }

        #endregion

        #region Event Handler
        /// <summary>
        /// Start Test button Click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_StartTest_Click(object sender, RoutedEventArgs e)
        {
            // Writes the 16-bit value 0xA55A as object -101 at byte index 20, and the Stop handler
            // writes 0 to the same place. Only a bad status is reported; the returned value
            // results are not inspected.
            ObjectItemCollection objList = new ObjectItemCollection();
            objList.Add(new ObjectItem()
            {
                ObjectID = -101,
                IsMultiParamObject = false,
                DataType = "UINT16",
                ByteIndex = 20,
                Mask = 0,
                Length = 2,
                Value = 0xA55A,
            });
            ItemValueResultCollection valueCollectionWritten;
            DiagnosticInfoCollection diagNosticCollection;

            if (!StatusCode.IsGood(_device.Write(new OperationContext(),
                                       objList,
                                       out valueCollectionWritten,
                                       out diagNosticCollection)))
            {
                VAMessageBox.Show(_device.ResourceProvider, "Failed to send start test command.", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
        }

        /// <summary>
        /// Stop Test button Click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_StopTest_Click(object sender, RoutedEventArgs e)
        {
            // Same request as the Start handler, but with value 0.
            ObjectItemCollection objList = new ObjectItemCollection();
            objList.Add(new ObjectItem()
            {
                ObjectID = -101,
                IsMultiParamObject = false,
                DataType = "UINT16",
                ByteIndex = 20,
                Mask = 0,
                Length = 2,
                Value = 0x0,
            });
            ItemValueResultCollection valueCollectionWritten;
            DiagnosticInfoCollection diagNosticCollection;

            if (!StatusCode.IsGood(_device.Write(new OperationContext(),
                                       objList,
                                       out valueCollectionWritten,
                                       out diagNosticCollection)))
            {
                VAMessageBox.Show(_device.ResourceProvider, "Failed to send stop test command.", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
        }
       

        /// <summary>
        /// Close button click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Sets the stop flag so the worker exits after its current pass, and marks the close as
        /// user-driven so the completion handler shows no disconnection message. The window does
        /// not wait for the worker to finish before it closes.
        /// </summary>
        private void VAWindowControl_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _cancelPollingThread = true;
            this.IsWindowClosing = true;
        }
        #endregion
    }
}
