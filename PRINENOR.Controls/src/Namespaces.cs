// Namespaces of part 002 that its files import but that hold none of the types they use.
namespace PRINENOR.Controls.Interfaces
{
    /// <summary>
    /// An empty internal static class gives the namespace a member, so using directives that import
    /// it compile; being internal and static, it adds no public type and cannot be instantiated.
    /// </summary>
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Reports.DisplayReport
{
    /// <summary>
    /// Every holder class is named NamespaceDoc, which is allowed because each one is declared in a
    /// different namespace.
    /// </summary>
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Graphs
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Graphs.Util
{
    /// <summary>
    /// Graphs.Util is declared apart from Graphs because a using for the outer namespace does not
    /// import the types of a nested one.
    /// </summary>
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Wizards.StepAdd.GridHost
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.CustomControls
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Core
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ViewModels.DiagnosticTest
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Lib
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.LocalHistorian
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ViewModels.RestoreParameters_ViewModel
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.BarGraphWindow
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ScopeWindow
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.UploaderWindow
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.DeviceAndHistory2ndPanel
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Persistence
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ViewModels.DisplayFlyoutMenu
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ViewModels.ReportPrintAndSave
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Components
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.UserMaintenance
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Helpers
{
    /// <summary>
    /// Helpers and Helper further down are two distinct namespaces; importing one does not bring in
    /// the other.
    /// </summary>
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.CommonDataBuilder
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ExcelExports
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Providers
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.View
{
    /// <summary>
    /// View and the Views.* namespaces below differ by one letter and are separate roots, each with
    /// its own holder.
    /// </summary>
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ViewModels.DTM
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ViewModels.TransmitterTag
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Dialogs
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Utilities
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Commands
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ViewModels.Dialog
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Cache
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Views.HART
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Pendant
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Command
{
    /// <summary>
    /// Command and Commands above are distinct namespaces, each kept in existence by its own holder
    /// class.
    /// </summary>
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Compare
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.HART
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ServiceToolWidget
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.GuidedTest
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Helper
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.RemoteAssist
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Plate
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.MenuTabContentModule
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ModbusViewModels
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ModbusViews
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.LogViewer
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.FFViewModels
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.FFViews
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Native
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ResetPassword
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Shell
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Models
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.XTAlert
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.View.XTAlert
{
    /// <summary>
    /// View.XTAlert is nested under View and is not the same namespace as XTAlert above; a using
    /// for one does not import the other.
    /// </summary>
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Tables
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ViewModels.DisplayBuffer
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.DataExchange
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Views.Platforms
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Views.Platforms.H201
{
    /// <summary>
    /// H201 is nested inside Views.Platforms, so it needs its own declaration even though the outer
    /// namespace already has one.
    /// </summary>
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ViewPorts
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Utils
{
    /// <summary>
    /// Utils, Utilities and Graphs.Util are three separate namespaces.
    /// </summary>
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Validations
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ReportGenerator
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.WidgetControllers
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ActionService
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ViewModels.RTSFirmwareUpgrade
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.UIServices
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ViewModels.RTSActuatorType
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Converters
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.ViewModels.Common.Reusables
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.PrismEventAggregator
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Views.Dialogs
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Windows.Devices.WiFi
{
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Events.Navigation
{
    /// <summary>
    /// Navigation and HardwareCommunication sit under PRINENOR.Controls.Events, which declares the
    /// event types, so a file that imports only PRINENOR.Controls.Events still needs its own using
    /// for these.
    /// </summary>
    internal static class NamespaceDoc { }
}
namespace PRINENOR.Controls.Events.HardwareCommunication
{
    internal static class NamespaceDoc { }
}
