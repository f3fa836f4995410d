/*
 * Typed list of ITaskSet over the untyped IList; unlike ITaskSet it has no lookup by name.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Tasks
{
    /// <summary>
    /// Interface for TaskSetCollection
    /// </summary>
    public interface ITaskSetCollection : IList, ICollection
    {
        ITaskSet this[int index] { get; set; }
        void Insert(int index, ITaskSet value);
        void Remove(ITaskSet value);
        bool Contains(ITaskSet value);
        int IndexOf(ITaskSet value);
        int Add(ITaskSet value);
    }
}
