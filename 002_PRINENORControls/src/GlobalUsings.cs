// The split pieces (*.N.cs) and several controls name DPI.Data's DataItem without its using; every file of the
// part sits in namespace PRINENOR, so this alias gives them the one DataItem the DPI interfaces take.
global using DataItem = DPI.Data.DataItem;
// SOLRELIO.UI / SOLRELIO.Localization name the same container and string provider as DPI.UI / DPI.Localization
// (values pass between the two names both ways).
global using IDPIContainer = DPI.UI.IDPIContainer;
global using IResourceProvider = DPI.Localization.IResourceProvider;
// Likewise SOLRELIO.Windows' DeviceNode and INode are DPI.Windows' (the same nodes pass between both names).
global using DeviceNode = DPI.Windows.DeviceNode;
global using INode = DPI.Windows.INode;
// DPI.Core's constant classes, read by name (case labels, dictionary keys) in files that do not import DPI.Core.
global using AppCommands = DPI.Core.AppCommands;
global using DeviceConstants = DPI.Core.DeviceConstants;
// The operations read DPI.Network's communication status codes through their base's CommunicationStatus member
// without importing DPI.Network.
global using CommunicationStatus = DPI.Network.CommunicationStatus;
// One DataSetValue: the files name PRINENOR.Database's (some by its full name) and pass it to members typed with
// VA.Database's namesake.
global using DataSetValue = PRINENOR.Database.DataSetValue;
