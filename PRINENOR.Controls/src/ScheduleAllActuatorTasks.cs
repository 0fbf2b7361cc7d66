/*
 * Reads per-actuator scheduler task settings from the framework configuration file once and serves
 * them as one shared list. GetTaskList creates the private instance under a lock and then calls
 * LoadSchedulerTasks. LoadSchedulerTasks walks the SchedulerTasksSection tree and builds one
 * ScheduleSingleActuatorTask per actuator element, holding its task indexes and per-task protocol
 * lists. GetListOfProtocols turns a comma-separated protocol string into ProtocolType values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PRINENOR.Controls
{
   /// <summary>
   /// Scheduler data for one actuator; LoadSchedulerTasks fills it and GetTaskList hands it out.
   /// </summary>
   public class ScheduleSingleActuatorTask
    {
        private string _actuatorName;
        /// <summary>
        /// Actuator name that task will be scheduled
        /// </summary>
        public string ActuatorName
        { get { return _actuatorName; } set { _actuatorName = value; } }

        /// <summary>
        /// Gets one entry per protocol element read, so the same index appears more than once when
        /// several elements under an actuator carry it.
        /// </summary>
        private List<int> _schedulerTaskIndex = new List<int>();
        /// <summary>
        /// List of Task index
        /// </summary>
        public List<int> SchedulerTaskIndex
        { get { return _schedulerTaskIndex; } set { _schedulerTaskIndex = value; } }

        /// <summary>
        /// Keyed by task index; only the first element with a non-empty protocol string for an
        /// index is stored.
        /// </summary>
        private Dictionary<int, List<int>> _TaskProtocolKeyValue = new Dictionary<int, List<int>>();
        /// <summary>
        /// // Dictionary containing <TaskID, List of Protocols Added for that Task>
        /// </summary>
        public Dictionary<int, List<int>> TaskProtocolKeyVaue
        {
            get { return _TaskProtocolKeyValue; }
            set { _TaskProtocolKeyValue = value; }
        }
    }
    public class ScheduleAllActuatorTasks
    {
        private static ScheduleAllActuatorTasks _instance = null;
        private static object _syncRoot = new object();
        /// <summary>
        /// Volatile so that a thread seeing true on the unlocked check also sees the list filled in
        /// under the lock.
        /// </summary>
        private static volatile bool _loaded = false;

        private static List<ScheduleSingleActuatorTask> _taskList = new List<ScheduleSingleActuatorTask>();

        private ScheduleAllActuatorTasks()
        {
        }

        /// <summary>
        /// Double-checked: the unlocked flag test skips the lock once loading is done, and the
        /// instance test inside the lock keeps loading from running twice. If loading throws,
        /// _instance is already set. A later call then skips loading, sets the flag and returns
        /// whatever had been added. Every caller receives the same list object.
        /// </summary>
        public static List<ScheduleSingleActuatorTask> GetTaskList()
        {
            if (!_loaded)
            {
                lock (_syncRoot)
                {
                    if (_instance == null)
                    {
                        // Created before loading because LoadSchedulerTasks does nothing while
                        // _instance is null.
                        _instance = new ScheduleAllActuatorTasks();
                        LoadSchedulerTasks();
                    }
                    _loaded = true;
                }
            }
            return _taskList;
        }

        public static void LoadSchedulerTasks()
        {
            // Entries are appended to the static list without clearing it first.
            if (_instance != null)
            {
                DPI.Configuration.Configuration config = new DPI.Configuration.Configuration();
                config.Load(DPI.Application.App.GetAbsoultePath(@"Repositories\FrameworkConfiguration.xml"));

                // Expected shape: section, then scheduler groups, then one element per actuator,
                // then task elements, then protocol elements. The actuator and protocol elements
                // must cast to SchedulerTaskDefinition.
                foreach (DPI.Configuration.ConfigurationElement schedulerSection in config.GetSection("SchedulerTasksSection").Children.ToList())
                {
                    foreach (DPI.Configuration.ConfigurationElement singleActuatorSchedulerTaskSection in schedulerSection.Children.ToList())
                    {
                        DPI.Common.SchedulerTaskDefinition taskDef = (DPI.Common.SchedulerTaskDefinition)singleActuatorSchedulerTaskSection;
                        ScheduleSingleActuatorTask single = new ScheduleSingleActuatorTask();
                        single.ActuatorName = taskDef.Name;
                        foreach (DPI.Configuration.ConfigurationElement taskIndex in taskDef.Children.ToList())
                        {
                            foreach (DPI.Configuration.ConfigurationElement protocol in taskIndex.Children.ToList())
                            {
                                DPI.Common.SchedulerTaskDefinition taskIndexdef = (DPI.Common.SchedulerTaskDefinition)protocol;
                                single.SchedulerTaskIndex.Add(taskIndexdef.TaskIndex);
                                if (!string.IsNullOrEmpty(taskIndexdef.Protocols) && (!single.TaskProtocolKeyVaue.ContainsKey(taskIndexdef.TaskIndex)))
                                {
                                    single.TaskProtocolKeyVaue.Add(taskIndexdef.TaskIndex, GetListOfProtocols(taskIndexdef.Protocols));
                                }
                            }
                        }
                        _taskList.Add(single);
                    }
                }
            }
        }

        /// <summary>
        /// Splits on commas and keeps only the items that Enum.TryParse accepts, which are
        /// case-sensitive names or numeric text. For example, "2,,7" gives [2, 7] because the empty
        /// item fails to parse. Null or empty input gives an empty list.
        /// </summary>
        private static List<int> GetListOfProtocols(string Protocols)
        {
            List<int> protocolList = new List<int>();
            if (!string.IsNullOrEmpty(Protocols))
            {
                PRINENOR.Database.ProtocolType result;
                foreach (var item in Protocols.Split(','))
                {
                    if (Enum.TryParse<PRINENOR.Database.ProtocolType>(item, out result))
                    {
                        protocolList.Add((int)result);
                    }
                }
            }
            return protocolList;
        }
    }
}
