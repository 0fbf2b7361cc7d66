/*
 * A bindable data holder for a test view. It keeps relay, LED, motor, DIP switch, mode, fault,
 * port and analog readings in backing fields, and after each assignment it raises PropertyChanged
 * with the property's name so that bound listeners re-read the value. No method here reads a
 * device; other code assigns the properties, and each setter stores the value before it notifies.
 * Frequency is the only property whose setter touches another one: it also updates
 * FrequencyStatus.
 */
using System.ComponentModel;

namespace PRINENOR.Controls.Views.EOLTesting
{
    /// <summary>
    /// There is no constructor, so each field starts at its type's default: false for the bools, 0
    /// for the numeric readings and null for the Port strings. The view sees these defaults until
    /// something assigns them.
    /// </summary>
    public class ICONECTestData : INotifyPropertyChanged
    {
        private bool _OpenTorqueRelay1Value;

        public bool OpenTorqueRelay1Value
        {
            get { return _OpenTorqueRelay1Value; }
            // The setter does not compare the new value with the old one. Assigning the same value
            // again still raises PropertyChanged, so listeners may refresh more often than the
            // data actually changes.
            set 
            { 
                _OpenTorqueRelay1Value = value;
                // The name is passed as a string literal, which the compiler does not check
                // against the property. If the property is renamed without changing this text,
                // bound views stop updating for it and no error is reported.
                OnPropertyRaised("OpenTorqueRelay1Value");
            }
        }

        private bool _CloseTorqueRelay1Value;

        public bool CloseTorqueRelay1Value
        {
            get { return _CloseTorqueRelay1Value; }
            set 
            { 
                _CloseTorqueRelay1Value = value;
                OnPropertyRaised("CloseTorqueRelay1Value");
            }
        }

        private bool _BlinkerRelayValue;

        public bool BlinkerRelayValue
        {
            get { return _BlinkerRelayValue; }
            set 
            { 
                _BlinkerRelayValue = value;
                OnPropertyRaised("BlinkerRelayValue");
            }
        }

        private bool _OpenTorqueRelay2Value;

        public bool OpenTorqueRelay2Value
        {
            get { return _OpenTorqueRelay2Value; }
            set 
            { 
                _OpenTorqueRelay2Value = value;
                OnPropertyRaised("OpenTorqueRelay2Value");
            }
        }

        private bool _CloseTorqueRelay2Value;

        public bool CloseTorqueRelay2Value
        {
            get { return _CloseTorqueRelay2Value; }
            set 
            { 
                _CloseTorqueRelay2Value = value;
                OnPropertyRaised("CloseTorqueRelay2Value");
            }
        }

        private bool _GreenLEDValue;

        public bool GreenLEDValue
        {
            get { return _GreenLEDValue; }
            set 
            { 
                _GreenLEDValue = value;
                OnPropertyRaised("GreenLEDValue");
            }
        }

        private bool _RedLEDValue;

        public bool RedLEDValue
        {
            get { return _RedLEDValue; }
            set 
            { 
                _RedLEDValue = value;
                OnPropertyRaised("RedLEDValue");
            }
        }

        /// <summary>
        /// A ushort holds 0 to 65535 and cannot go negative. The value is stored exactly as given,
        /// with no scaling or unit conversion here, and the same holds for Torque, Voltage and
        /// CalibrationSteps.
        /// </summary>
        private ushort _MotorSpeed;

        public ushort MotorSpeed
        {
            get { return _MotorSpeed; }
            set 
            { 
                _MotorSpeed = value;
                OnPropertyRaised("MotorSpeed");
            }
        }

        private ushort _Torque;

        public ushort Torque
        {
            get { return _Torque; }
            set 
            { 
                _Torque = value;
                OnPropertyRaised("Torque");
            }
        }

        private ushort _Voltage;

        public ushort Voltage
        {
            get { return _Voltage; }
            set 
            { 
                _Voltage = value;
                OnPropertyRaised("Voltage");
            }
        }

        /// <summary>
        /// Temperature is an sbyte, so unlike the other numeric readings it can hold negative
        /// values. Its range is -128 to 127, and any conversion into that range happens in the code
        /// that assigns it.
        /// </summary>
        private sbyte _Temperature;

        public sbyte Temperature
        {
            get { return _Temperature; }
            set 
            { 
                _Temperature = value;
                OnPropertyRaised("Temperature");
            }
        }

        private ushort _CalibrationSteps;

        public ushort CalibrationSteps
        {
            get { return _CalibrationSteps; }
            set 
            { 
                _CalibrationSteps = value;
                OnPropertyRaised("CalibrationSteps");
            }
        }

        /// <summary>
        /// DipStatus1 to DipStatus4 are four independent flags, each with its own backing field.
        /// Nothing here ties them together or derives one from another.
        /// </summary>
        private bool _DipStatus1;

        public bool DipStatus1
        {
            get { return _DipStatus1; }
            set 
            { 
                _DipStatus1 = value;
                OnPropertyRaised("DipStatus1");
            }
        }

        private bool _DipStatus2;

        public bool DipStatus2
        {
            get { return _DipStatus2; }
            set 
            { 
                _DipStatus2 = value;
                OnPropertyRaised("DipStatus2");
            }
        }

        private bool _DipStatus3;

        public bool DipStatus3
        {
            get { return _DipStatus3; }
            set 
            { 
                _DipStatus3 = value;
                OnPropertyRaised("DipStatus3");
            }
        }
        private bool _DipStatus4;

        public bool DipStatus4
        {
            get { return _DipStatus4; }
            set 
            { 
                _DipStatus4 = value;
                OnPropertyRaised("DipStatus4");
            }
        }

        /// <summary>
        /// CHA and CHB are plain flags with independent setters. Nothing in this class links them
        /// to each other or to any other value.
        /// </summary>
        private bool _CHA;

        public bool CHA
        {
            get { return _CHA; }
            set 
            { 
                _CHA = value;
                OnPropertyRaised("CHA");
            }
        }

        private bool _CHB;

        public bool CHB
        {
            get { return _CHB; }
            set 
            { 
                _CHB = value;
                OnPropertyRaised("CHB");
            }
        }

        /// <summary>
        /// The two torque limits are ints, while Torque itself is a ushort. A limit can therefore
        /// be negative or above 65535, and no range check is made against Torque here.
        /// </summary>
        private int _OpenTorqueLimit;

        public int OpenTorqueLimit
        {
            get { return _OpenTorqueLimit; }
            set 
            { 
                _OpenTorqueLimit = value;
                OnPropertyRaised("OpenTorqueLimit");
            }
        }

        private int _CloseTorqueLimit;

        public int CloseTorqueLimit
        {
            get { return _CloseTorqueLimit; }
            set 
            { 
                _CloseTorqueLimit = value;
                OnPropertyRaised("CloseTorqueLimit");
            }
        }

        /// <summary>
        /// LocalMode, RemoteMode and OffMode are separate bools. Nothing in this class enforces
        /// that only one is true at a time, so any combination can be stored and shown. Open, Close
        /// and Stop behave the same way.
        /// </summary>
        private bool _LocalMode;

        public bool LocalMode
        {
            get { return _LocalMode; }
            set 
            { 
                _LocalMode = value;
                OnPropertyRaised("LocalMode");
            }
        }

        private bool _RemoteMode;

        public bool RemoteMode
        {
            get { return _RemoteMode; }
            set 
            { 
                _RemoteMode = value;
                OnPropertyRaised("RemoteMode");
            }
        }

        private bool _OffMode;

        public bool OffMode
        {
            get { return _OffMode; }
            set 
            { 
                _OffMode = value;
                OnPropertyRaised("OffMode");
            }
        }

        private bool _Open;

        public bool Open
        {
            get { return _Open; }
            set 
            { 
                _Open = value;
                OnPropertyRaised("Open");
            }
        }

        private bool _Close;

        public bool Close
        {
            get { return _Close; }
            set 
            { 
                _Close = value;
                OnPropertyRaised("Close");
            }
        }

        private bool _Stop;

        public bool Stop
        {
            get { return _Stop; }
            set 
            { 
                _Stop = value;
                OnPropertyRaised("Stop");
            }
        }

        /// <summary>
        /// The fault flags EpromMemoryFailure, SpeedSensor and MainSupply are stored as given.
        /// Whether true means a fault or a healthy state is decided by the code that sets them and
        /// by the view that binds them.
        /// </summary>
        private bool _EpromMemoryFailure;

        public bool EpromMemoryFailure
        {
            get { return _EpromMemoryFailure; }
            set 
            { 
                _EpromMemoryFailure = value;
                OnPropertyRaised("EpromMemoryFailure");
            }
        }

        private bool _SpeedSensor;

        public bool SpeedSensor
        {
            get { return _SpeedSensor; }
            set 
            { 
                _SpeedSensor = value;
                OnPropertyRaised("SpeedSensor");
            }
        }

        private bool _MainSupply;

        public bool MainSupply
        {
            get { return _MainSupply; }
            set 
            { 
                _MainSupply = value;
                OnPropertyRaised("MainSupply");
            }
        }

        /// <summary>
        /// A byte holds 0 to 255. Its setter is the only one in the class that also derives another
        /// property from the new value.
        /// </summary>
        private byte _Frequency;

        public byte Frequency
        {
            get { return _Frequency; }
            set 
            { 
                _Frequency = value;
                
                // FrequencyStatus is a nonzero test on the new value. For example, Frequency = 0
                // gives FrequencyStatus false, and Frequency = 50 gives true. Because this runs
                // before the Frequency notification, FrequencyStatus raises its own event first,
                // and a listener for it already sees the new Frequency stored.
                if (value == 0)
                {
                    FrequencyStatus = false;
                }
                else
                {
                    FrequencyStatus = true;
                }
                OnPropertyRaised("Frequency");
            }
        }

        /// <summary>
        /// FrequencyStatus can also be set directly. It then may disagree with Frequency until
        /// Frequency is assigned again, which overwrites it.
        /// </summary>
        private bool _FrequencyStatus;

        public bool FrequencyStatus
        {
            get { return _FrequencyStatus; }
            set 
            { 
                _FrequencyStatus = value;
                OnPropertyRaised("FrequencyStatus");
            }
        }

        /// <summary>
        /// The Port strings are stored without trimming or validation and stay null until assigned,
        /// so a binding shows nothing for an unset port.
        /// </summary>
        private string _Port1;

        public string Port1
        {
            get { return _Port1; }
            set 
            { 
                _Port1 = value;
                OnPropertyRaised("Port1");
            }
        }

        private string _Port2;

        public string Port2
        {
            get { return _Port2; }
            set 
            { 
                _Port2 = value;
                OnPropertyRaised("Port2");
            }
        }

        private string _Port3;

        public string Port3
        {
            get { return _Port3; }
            set 
            { 
                _Port3 = value;
                OnPropertyRaised("Port3");
            }
        }

        private string _Port4;

        public string Port4
        {
            get { return _Port4; }
            set 
            { 
                _Port4 = value;
                OnPropertyRaised("Port4");
            }
        }

        private string _Port5;

        public string Port5
        {
            get { return _Port5; }
            set 
            { 
                _Port5 = value;
                OnPropertyRaised("Port5");
            }
        }

        private string _Port6;

        public string Port6
        {
            get { return _Port6; }
            set 
            { 
                _Port6 = value;
                OnPropertyRaised("Port6");
            }
        }

        private string _Port9;

        public string Port9
        {
            get { return _Port9; }
            set 
            { 
                _Port9 = value;
                OnPropertyRaised("Port9");
            }
        }

        /// <summary>
        /// ANI1 and ANI2 are ushort values stored unchanged, following the same store-then-notify
        /// pattern as the other numeric readings.
        /// </summary>
        private ushort _ANI1;

        public ushort ANI1
        {
            get { return _ANI1; }
            set 
            { 
                _ANI1 = value;
                OnPropertyRaised("ANI1");
            }
        }

        private ushort _ANI2;

        public ushort ANI2
        {
            get { return _ANI2; }
            set 
            { 
                _ANI2 = value;
                OnPropertyRaised("ANI2");
            }
        }
        /// <summary>
        /// This event stays null while nothing is subscribed. Data bindings subscribe to it when
        /// they attach to an instance of this class.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyRaised(string propertyname)
        {
            // The null check skips notification when there are no subscribers. Without it,
            // invoking the event would throw a NullReferenceException on the first assignment to
            // any property.
            if (PropertyChanged != null)
            {
                // The sender is this instance, and the argument carries only the property name,
                // not the old or new value. Listeners must read the property back to get the
                // current value.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }
    }
}
