// The split pieces (*.N.cs) and several controls name DPI.Data's DataItem without its using; every file of the
// part sits in namespace PRINENOR, so this alias gives them the one DataItem the DPI interfaces take.
global using DataItem = DPI.Data.DataItem;
// SOLRELIO.UI / SOLRELIO.Localization name the same container and string provider as DPI.UI / DPI.Localization
// (values pass between the two names both ways).
global using IDPIContainer = DPI.UI.IDPIContainer;
global using IResourceProvider = DPI.Localization.IResourceProvider;
// Likewise SOLRELIO.Windows' DeviceNode and INode are DPI.Windows' (the same nodes pass between both names).
global using DeviceNode = DPI.Windows.DeviceNode;
// SOLRELIO.Common / .Data / .Windows name the same device-call types as DPI (the SOLRELIO view models pass them to
// the DPI device: out and ref arguments need the one type), and the communication states that DPIBase's
// CommunicationStatus property holds.
global using ItemValue = DPI.Common.ItemValue;
global using ItemResult = DPI.Common.ItemResult;
global using DiagnosticInfo = DPI.Common.DiagnosticInfo;
global using ItemValueResult = DPI.Data.ItemValueResult;
global using ReadResponse = DPI.Client.ReadResponse;
global using DeviceReadCallback = DPI.Client.DeviceReadCallback;
global using LanguageChangedDelegate = DPI.Controls.LanguageChangedDelegate;
global using INode = DPI.Windows.INode;
global using IDataSourceConnector = DPI.Common.IDataSourceConnector;
global using EventCategories = DPI.Common.EventCategories;
// The controls on SOLRELIO's or DPI's bases read DPI.Network's communication status and DPI.Controls' control style
// (their DataControl's properties have those types), also where the file imports neither namespace.
global using CommunicationStatus = DPI.Network.CommunicationStatus;
global using ControlStyle = DPI.Controls.ControlStyle;
// Likewise their GlobalSetting (DPI.Core's settings store).
global using GlobalSetting = DPI.Core.GlobalSetting;
// DPI.Core's constant classes, read by name (case labels, dictionary keys) in files that do not import DPI.Core.
global using AppCommands = DPI.Core.AppCommands;
global using DeviceConstants = DPI.Core.DeviceConstants;
global using ConnectionString = DPI.Core.ConnectionString;
// VA.Database and PRINENOR.Database name the same data set value (files name PRINENOR.Database.DataSetValue outright and
// pass it both ways): VA's copy is gone.
global using DataSetValue = PRINENOR.Database.DataSetValue;
// SOLRELIO.Common's DeviceTag is DPI.Common's (node tags are compared across both names).
global using DeviceTag = DPI.Common.DeviceTag;
// DPIBase's NetworkTopologyModel property and the static CreateNode calls name the same DPI.Windows type; SOLRELIO.Controls'
// DeviceIdentity is DPI.Common's (a node's DeviceInfo takes it).
global using NetworkTopologyModel = DPI.Windows.NetworkTopologyModel;
global using DeviceIdentity = DPI.Common.DeviceIdentity;
// The machine's COM ports: the part's PRINENOR.Controls.Events.COMPortInfo, also where a file imports SOLRELIO.Windows instead.
global using COMPortInfo = PRINENOR.Controls.Events.COMPortInfo;
// SOLRELIO.UI's IOPeriPheralNode is DPI.Windows' (SOLRELIO.Windows' Node is its base).
global using IOPeriPheralNode = DPI.Windows.IOPeriPheralNode;
