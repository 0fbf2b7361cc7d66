namespace PRINENOR.Controls
{
    /// <summary>
    /// List of Valvelink icon names.
    /// </summary>
    public static class IconNames
    {

        //Bluetooth icon 
        public const string BluetoothIcon = "BluetoothIcon";

        // For proper icon handling, use the following icons to represent a Computer. 
        public const string ComputerIcon = "ComputerIcon";

        ///Modbus Com icon
        public const string ModbusComPortIcon = "ModbusComPortIcon";

        ///Modbus icon
        public const string ModbusIcon = "ModbusIcon";

        //XTERS232 protocol icon 
        public const string XTERS232ProtcolIcon = "XTERS232ProtcolIcon";
        // Irda protocol icon
        public const string IrdaProtcolIcon = "IrdaProtcolIcon";
        //Hart icon and others are in Valve(VA) project
        public const string HartIcon = "HartIcon";

        /// <summary>
        /// Each value repeats its member name exactly, odd spellings included. The string is what
        /// matches, so a renamed member can keep working only while its text stays the same, and an
        /// edited text stops matching any key written the old way.
        /// </summary>
        public const string DeviceTagIcon = "DeviceTagIcon";

        // For proper icon handling, use the following icons to represent a tag. 

        public const string PlaceHolderIcon = "PlaceHolderIcon";

        // For proper icon handling, use the following icons to represent a search tag. 

        public const string MagnifireTagIcon = "MagnifireTagIcon";

        // For proper icon handling, use the following icons to represent X SPY device. 

        public const string GhostBusterIcon = "GhostBusterIcon";

        // For proper icon handling, use the following icons to represent Emerson SPY device. 

        public const string EmersonIcon = "EmersonIcon";

        // For proper icon handling, use the following icons to represent ValveLink device. 

        public const string ApplicationIcon = "ApplicationIcon";

        //Database Icon
        public const string DatabaseIcon = "DatabaseIcon";

        // For proper icon handling, use the following icons to represent a directory. 

        public const string DirectoryIcon = "DirectoryIcon";

        // For proper icon handling, use the following icons to represent a field bus. 

        public const string FieldBusIcon = "FieldBusIcon";

        // For proper icon handling, use the following icons to represent a HART using a hart modem
        // communications port. 

        public const string HartModemComportIcon = "HartModemComportIcon";

        // For proper icon handling, use the following icons to represent a HART using a hart mux
        // communications port. 

        public const string HartMuxComportIcon = "HartMuxComportIcon";

        // For proper icon handling, use the following icons to represent a HART Gateway

        public const string WirelessGatewayIcon = "WirelessGatewayIcon";

        // For proper icon handling, use the following icons to represent a DeltaV Network. 

        public const string DeltaVNetworkIcon = "DeltaVNetworkIcon";

        // For proper icon handling, use the following icons to represent AMS. 

        public const string AMSIcon = "AMSIcon";

        // For proper icon handling, use the following icons to represent an AMS Field Bus Device. 

        public const string AMSFieldBusIcon = "AMSFieldBusIcon";

        // For proper icon handling, use the following icons to represent an FF NIF Device 

        public const string FFNIFIcon = "FFNIFIcon";

        // For proper icon handling, use the following icons to represent an FF HSE 

        public const string FFHSEIcon = "FFHSEIcon";

        // For proper icon handling, use the following icons to represent a AMS Fieldbus Dtm. 

        public const string FieldbusIcon = "FieldbusIcon";

        // For proper icon handling, use the following icons to represent an AMS Field Bus Device. 

        public const string AMSUNKNOWNIcon = "AMSUNKNOWNIcon";

        // For proper icon handling, use the following icons to represent an AMS Field Bus Device. 

        public const string AMSUNKNOWNCAM16Icon = "AMSUNKNOWNCAM16Icon";

        // For proper icon handling, use the following icons to represent an AMS Field Bus Device.

        public const string AMSUNKNOWNCAM216Icon = "AMSUNKNOWNCAM216Icon";

        // For proper icon handling, use the following icons to represent an AMS Field Bus Device.

        public const string AMSUNKNOWNCAM228_28Icon = "AMSUNKNOWNCAM228_28Icon";
        
        //For biffi data collector
        public const string BiffiAssistantIcon = "BiffiAssistantIcon";
        #region valve images

        /// <summary>
        /// These valve image names carry a size suffix, and each size is its own separate name. Not
        /// every model has every size: TEC2000, EHO, MPA, M2CP and Model500 appear here only in the
        /// Large form.
        /// </summary>
        public const string TEC2000LargeIcon = "TEC2000LargeIcon";
        public const string EHOLargeIcon = "EHOLargeIcon";
        public const string MPALargeIcon = "MPALargeIcon"; 
        public const string M2CPLargeIcon = "M2CPLargeIcon";
        public const string Model500LargeIcon = "Model500LargeIcon";
        /// <summary>
        /// The Small names sit apart from the Large ones. A request for a small image of a model
        /// that has only a Large name has no entry of its own.
        /// </summary>
        public const string XTE3000SmallIcon = "XTE3000SmallIcon";
        public const string ICON3000SmallIcon = "ICON3000SmallIcon";
        public const string EFSSmallIcon = "EFSSmallIcon";
        public const string F01SmallIcon = "F01SmallIcon";
        /// <summary>
        /// These two names have no size suffix. They are distinct from the Small and Large names of
        /// the same models, so a match must use the exact text.
        /// </summary>
        public const string XTE3000Icon = "XTE3000Icon";
        public const string ICON3000Icon = "ICON3000Icon";
        /// <summary>
        /// The two HQDCM names differ by one digit only, so a typo still gives a valid but
        /// different name.
        /// </summary>
        public const string HQDCM33LargeIcon = "HQDCM33LargeIcon";
        public const string HQDCM32LargeIcon = "HQDCM32LargeIcon";
        /// <summary>
        /// RTS has both a Large and a Small name, and neither can stand in for the other.
        /// </summary>
        public const string RTSLargeIcon = "RTSLargeIcon";
        public const string RTSSmallIcon = "RTSSmallIcon";
        public const string XTE3000LargeIcon = "XTE3000LargeIcon";
        public const string ICON3000LargeIcon = "ICON3000LargeIcon";
        /// <summary>
        /// ICON2000 has only a Large name here, while ICON3000 has Small, plain and Large names.
        /// </summary>
        public const string ICON2000LargeIcon = "ICON2000LargeIcon";
        public const string EFSLargeIcon = "EFSLargeIcon";
        public const string F01LargeIcon = "F01LargeIcon";
        #endregion valve images
    }
}
