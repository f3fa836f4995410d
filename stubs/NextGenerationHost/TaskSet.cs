// Stand-in for the host program: its task sets, loaded from a task set file.
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Zalnomex.NextGeneration.Interfaces;
using Zalnomex.NextGeneration.Interfaces.Tasks;

namespace NextGenerationHost
{
	/// <summary>
	/// A typed list behind the host's collection interfaces.
	/// </summary>
	public class StandInList<T> : CollectionBase
	{
		public T this[int index]
		{
			get { return (T)this.List[index]; }
			set { this.List[index] = value; }
		}

		public int Add(T value) { return this.List.Add(value); }
		public bool Contains(T value) { return this.List.Contains(value); }
		public int IndexOf(T value) { return this.List.IndexOf(value); }
		public void Insert(int index, T value) { this.List.Insert(index, value); }
		public void Remove(T value) { this.List.Remove(value); }
	}

	/// <summary>
	/// The task sets of a project.
	/// </summary>
	public class TaskSetCollection : StandInList<ITaskSet>, ITaskSetCollection
	{
	}

	/// <summary>
	/// A named list of tasks with the settings each task is initialized with.
	/// </summary>
	public class TaskSet : StandInList<ITask>, ITaskSet
	{
		private string m_FileName;
		private Hashtable m_Settings = new Hashtable();

		/// <summary>
		/// Loads the task set file: a TaskSet element with Task elements that name their type and
		/// hold Setting elements.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <param name="fileName">The absolute path of the task set file.</param>
		public TaskSet(IProject project, string fileName)
		{
			this.ProjectParent = project;
			this.m_FileName = fileName;
			this.FileName = new VariableString("FileName");
			this.FileName.GetValue += delegate(object sender, VariableStringUpdateEventArgs e) { e.Value = this.m_FileName; };
			this.FileName.SetValue += delegate(object sender, VariableStringUpdateEventArgs e) { this.m_FileName = e.Value; };
			this.IsEnabled = true;
			this.ParameterCollection = new TaskParameterCollection();

			XmlDocument doc = new XmlDocument();
			doc.Load(this.FileName.ResolvedValue);
			this.Name = doc.DocumentElement.GetAttribute("Name");
			foreach(XmlElement taskElement in doc.DocumentElement.SelectNodes("Task"))
			{
				ITask task = (ITask)Activator.CreateInstance(Type.GetType(taskElement.GetAttribute("Type"), true));
				TaskSettingCollection settings = new TaskSettingCollection();
				foreach(XmlElement settingElement in taskElement.SelectNodes("Setting"))
				{
					settings.Add(new TaskSetting(settingElement.GetAttribute("Name"), settingElement.GetAttribute("Value")));
				}
				this.m_Settings[task] = settings;
				this.Add(task);
			}
		}

		public VariableString FileName { get; private set; }
		public string Name { get; set; }
		public bool IsEnabled { get; set; }
		public TaskParameterCollection ParameterCollection { get; private set; }
		public IProject ProjectParent { get; private set; }

		/// <summary>
		/// Gets the first task with the specified description.
		/// </summary>
		public ITask this[string description]
		{
			get
			{
				foreach(ITask task in this.List)
				{
					if(task.Description == description)
					{
						return task;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the settings of the specified task, as its Setting elements give them.
		/// </summary>
		/// <param name="task">The task.</param>
		/// <returns></returns>
		public TaskSettingCollection GetSettings(ITask task)
		{
			return (TaskSettingCollection)this.m_Settings[task];
		}
	}
}
