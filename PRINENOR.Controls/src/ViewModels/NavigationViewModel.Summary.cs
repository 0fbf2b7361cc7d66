using DPI.Localization;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Views;
using PRINENOR.Controls.Views.HART;
using System.Windows;
using DPI.Database.Models;
using PRINENOR.Controls.Core;
using PRINENOR.Controls.Helpers;
using VA.HART.Commands;
using DPI.Hart.Dialogs;
using DPI.Modbus;
using DPI.Hart.Helpers;
using DPI.XTERS232;
using DPI.XTERS232.Dialogs;
using PRINENOR.Controls.Pendant;
using DPI.FF;
using PRINENOR.Controls.Common;
using PRINENOR.Controls.Command;
using VA.Database.Models;
using VA.FF.Commands;
using VA.HART.Configs;
using VA.Databases;
using Microsoft.Practices.Composite;
using DPI.Controls.Core;
using PRINENOR.Controls.Compare;
using PRINENOR.Controls.HART;
using PRINENOR.Controls.ServiceToolWidget;
using VA.HART.Dialogs;
using DPI.Windows.Converters;
using DPI.Hart.Commands;
using PRINENOR.Controls.GuidedTest;
using PRINENOR.Controls.Helper;
using PRINENOR.Controls.RemoteAssist;
using PRINENOR.Controls.Plate;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Navigation view model.
    /// </summary>
    public partial class NavigationViewModel : BaseViewModel
    {
    }
}
