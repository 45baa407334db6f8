/*
 * Keeps a process-wide list of named background actions. Registering a name starts its action at
 * once. Running that name later waits for a run still in progress, then starts the action again as
 * a fresh task. The single instance is created lazily the first time GetInstance is called.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iCareFone.Manager
{
    public class TaskInfo
    {
        public string TaskName { get; set; }
        public Task T { get; set; }
        public Action Action { get; set; }
    }

    public class TaskManager
    {
        private static readonly object _lock = new object();
        private static TaskManager Instance = null;
        private List<TaskInfo> taskList;

        private TaskManager()
        {
            taskList = new List<TaskInfo>();
        }

        /// <summary>
        /// Only the first registration of a name counts. A later call with the same name is ignored
        /// and its action dropped, so Run keeps using the first action.
        /// </summary>
        public void Register(string name, Action action)
        {
            if (taskList != null)
            {
                TaskInfo t = taskList.Find(p => p.TaskName.Equals(name));
                if (t == null)
                {
                    TaskInfo newTask = new TaskInfo();
                    newTask.TaskName = name;
                    newTask.Action = action;
                    newTask.T = Task.Factory.StartNew(action);
                    taskList.Add(newTask);
                }
            }
        }

        public void Run(string name)
        {
            if (taskList != null)
            {
                TaskInfo t = taskList.Find(p => p.TaskName.Equals(name));
                if (t != null)
                {
                    // A running task is waited on first, so Run blocks the caller until it
                    // finishes. A task that StartNew made cannot be started again, so the action
                    // runs as a new task.
                    if (t.T.Status == TaskStatus.Running) { t.T.Wait(); }
                    // If the awaited task faulted, the Wait above throws, so Run ends without
                    // restarting it. A canceled task matches none of these states and is left as
                    // it is.
                    if (t.T.Status == TaskStatus.Faulted ||t.T.Status == TaskStatus.RanToCompletion || t.T.Status == TaskStatus.WaitingToRun) { t.T = Task.Factory.StartNew(t.Action); }
                }
            }
        }

        /// <summary>
        /// Double-checked creation: the lock is taken only while no instance exists. The second
        /// check keeps two first callers that race each other from both creating one.
        /// </summary>
        public static TaskManager GetInstance()
        {
            if (Instance == null)
            {
                lock (_lock)
                {
                    if (Instance == null) { Instance = new TaskManager(); }
                }
            }

            return Instance;
        }
    }
}
