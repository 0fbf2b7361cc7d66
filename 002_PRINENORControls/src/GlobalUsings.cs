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
// The controls on SOLRELIO's or DPI's bases read DPI.Network's communication status and DPI.Controls' control style
// (their DataControl's properties have those types), also where the file imports neither namespace.
global using CommunicationStatus = DPI.Network.CommunicationStatus;
global using ControlStyle = DPI.Controls.ControlStyle;
// Likewise their GlobalSetting (DPI.Core's settings store).
global using GlobalSetting = DPI.Core.GlobalSetting;
// DPI.Core's constant classes, read by name (case labels, dictionary keys) in files that do not import DPI.Core.
global using AppCommands = DPI.Core.AppCommands;
global using DeviceConstants = DPI.Core.DeviceConstants;
// VA.Database and PRINENOR.Database name the same data set value (files name PRINENOR.Database.DataSetValue outright and
// pass it both ways): VA's copy is gone.
global using DataSetValue = PRINENOR.Database.DataSetValue;
// The audit-log event categories are DPI.Common's, also in files that don't import it.
global using EventCategories = DPI.Common.EventCategories;
