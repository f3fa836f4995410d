/*
 * A unit of work with two events, a description and an output folder. Initialize receives the
 * parent task set, project, database schema and settings, while Execute takes no arguments at all.
 */
using Zalnomex.NextGeneration.Interfaces.Schema;

namespace Zalnomex.NextGeneration.Interfaces.Tasks
{
    /// <summary>
    /// Interface for Task
    /// </summary>
    public interface ITask
    {
        event StatusMessageEventHandler StatusMessage;
        event FileWriteActionEventHandler FileWriteAction;
        string Description { get; set; }
        string OutputFolder { get; }
        TaskParameterCollection GetParameters();
        void Initialize(ITaskSet parentTaskSet, IProject project, IDatabase database, TaskSettingCollection settings);
        void Execute();
    }
}
