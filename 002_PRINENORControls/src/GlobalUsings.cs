// The split pieces (*.N.cs) and several controls name DPI.Data's DataItem without its using; every file of the
// part sits in namespace PRINENOR, so this alias gives them the one DataItem the DPI interfaces take.
global using DataItem = DPI.Data.DataItem;
// SOLRELIO.UI / SOLRELIO.Localization name the same container and string provider as DPI.UI / DPI.Localization
// (values pass between the two names both ways).
global using IDPIContainer = DPI.UI.IDPIContainer;
global using IResourceProvider = DPI.Localization.IResourceProvider;
// Likewise SOLRELIO.Windows' DeviceNode is DPI.Windows' (the same nodes pass between both names).
global using DeviceNode = DPI.Windows.DeviceNode;
// VA.Database names the same data set values as PRINENOR.Database (the part passes them between both names).
global using DataSetValue = PRINENOR.Database.DataSetValue;
// Likewise SOLRELIO.Windows' INode is DPI.Windows' (the same nodes pass between both names).
global using INode = DPI.Windows.INode;
// The audit-log event categories are DPI.Common's, also in files that don't import it.
global using EventCategories = DPI.Common.EventCategories;
