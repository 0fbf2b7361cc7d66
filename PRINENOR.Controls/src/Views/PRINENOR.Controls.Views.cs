// Views of part 002 (PRINENOR.Controls.Views) that its files open and none of them declares: the scheduler's task
// properties and add-task dialogs. Each builds its view model, closes when the view model asks, and is shown modally.
using System;
using System.Collections.ObjectModel;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// The properties of one scheduled task (read-only for history tasks).
    /// </summary>
    public partial class PropertiesView : VAWindowControl
    {
        public PropertiesViewModel ViewModel
        {
            get { return this.DataContext as PropertiesViewModel; }
            set { this.DataContext = value; }
        }

        public PropertiesView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, int tagKey,
            int taskType, bool isHistory, DateTime taskDateTime, ObservableCollection<SchedulerTask> currentTaskList, bool isTaskRunning = false)
        {
            ViewModel = new PropertiesViewModel(unityContainer, eventAggregator, resourceProvider, tagKey, taskType, isHistory, taskDateTime, currentTaskList, isTaskRunning);
            ViewModel.Close += OnClose;
            base.ShowDialog();
        }

        private void OnClose()
        {
            this.Close();
        }
    }

    /// <summary>
    /// Adds scheduled tasks; the view model's TaskListToInsert holds the tasks chosen.
    /// </summary>
    public partial class AddScheduledTaskView : VAWindowControl
    {
        public AddScheduledTaskViewModel ViewModel
        {
            get { return this.DataContext as AddScheduledTaskViewModel; }
            set { this.DataContext = value; }
        }

        public AddScheduledTaskView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, ObservableCollection<SchedulerTask> currentTaskList)
        {
            ViewModel = new AddScheduledTaskViewModel(unityContainer, eventAggregator, resourceProvider, currentTaskList);
            ViewModel.Close += OnClose;
            base.ShowDialog();
        }

        private void OnClose()
        {
            this.Close();
        }
    }
}
