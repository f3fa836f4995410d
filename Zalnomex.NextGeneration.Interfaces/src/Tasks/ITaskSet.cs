/*
 * Typed list of ITask over the untyped IList, carrying its own name, enabled flag, parameters,
 * parent project and file name.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Tasks
{
    /// <summary>
    /// Interface for TaskSet
    /// </summary>
    public interface ITaskSet : IList, ICollection
    {
        /// <summary>
        /// FileName is a VariableString rather than a plain string, and has no setter.
        /// </summary>
        VariableString FileName { get; }
        string Name { get; set; }
        bool IsEnabled { get; set; }
        TaskParameterCollection ParameterCollection { get; }
        IProject ProjectParent { get; }
        void Insert(int index, ITask value);
        void Remove(ITask value);
        bool Contains(ITask value);
        int IndexOf(ITask value);
        int Add(ITask value);
        ITask this[int index] { get; }
        /// <summary>
        /// Tasks can also be found by their Description, the same string ITask exposes with a
        /// setter.
        /// </summary>
        ITask this[string description] { get; }
    }
}
