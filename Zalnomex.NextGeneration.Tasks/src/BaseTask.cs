using System;
using System.IO;

using Zalnomex.NextGeneration.Interfaces;
using Zalnomex.NextGeneration.Interfaces.Schema;
using Zalnomex.NextGeneration.Interfaces.Tasks;

namespace Zalnomex.NextGeneration.Tasks
{
	/// <summary>
	/// Base class of the standard tasks: keeps what the host hands in and raises the task events.
	/// </summary>
	public abstract class BaseTask : ITask
	{
		/// <summary>
		/// The description shown by the host.
		/// </summary>
		protected string m_Description = string.Empty;
		/// <summary>
		/// The folder below the project's output folder that the task writes to.
		/// </summary>
		protected string m_SubFolder = string.Empty;
		/// <summary>
		/// The task set this task belongs to.
		/// </summary>
		protected ITaskSet m_ParentTaskSet;
		/// <summary>
		/// The project the task runs against.
		/// </summary>
		protected IProject m_Project;
		/// <summary>
		/// The database schema model of the project.
		/// </summary>
		protected IDatabase m_Database;
		/// <summary>
		/// How existing files are handled; set by the OverwritePromptAction task setting.
		/// </summary>
		protected FileOverwritePromptAction m_OverwritePromptAction = FileOverwritePromptAction.Prompt;

		#region Events
		/// <summary>
		/// Occurs when the task has a status message to show.
		/// </summary>
		public event StatusMessageEventHandler StatusMessage;
		/// <summary>
		/// Occurs when the task needs to know what to do with a file it writes.
		/// </summary>
		public event FileWriteActionEventHandler FileWriteAction;
		#endregion

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get
			{
				return this.m_Description;
			}
			set
			{
				this.m_Description = value;
			}
		}

		/// <summary>
		/// Gets the output folder of the task, with a trailing separator.
		/// </summary>
		/// <value>The output folder.</value>
		public string OutputFolder
		{
			get
			{
				return FolderHelper.AddTrailingBackslash(Path.Combine(this.m_Project.OutputFolder.ResolvedValue, this.m_SubFolder));
			}
		}

		/// <summary>
		/// Initializes the task.
		/// </summary>
		/// <param name="parentTaskSet">The parent task set.</param>
		/// <param name="project">The project.</param>
		/// <param name="database">The database.</param>
		/// <param name="settings">The task settings.</param>
		public void Initialize(ITaskSet parentTaskSet, IProject project, IDatabase database, TaskSettingCollection settings)
		{
			this.m_ParentTaskSet = parentTaskSet;
			this.OnInitialize(project, database, settings);
		}

		/// <summary>
		/// Gets the parameters of the task.
		/// </summary>
		/// <returns></returns>
		public TaskParameterCollection GetParameters()
		{
			return this.OnGetParameters();
		}

		/// <summary>
		/// Executes the task.
		/// </summary>
		public void Execute()
		{
			this.OnExecute();
		}

		/// <summary>
		/// Stores the project and database and reads the OverwritePromptAction setting.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <param name="database">The database.</param>
		/// <param name="settings">The task settings.</param>
		protected virtual void OnInitialize(IProject project, IDatabase database, TaskSettingCollection settings)
		{
			this.m_Project = project;
			this.m_Database = database;
			foreach(TaskSetting setting in settings)
			{
				if(setting.Name.ToLower() == "overwritepromptaction")
				{
					this.m_OverwritePromptAction = (FileOverwritePromptAction)Enum.Parse(typeof(FileOverwritePromptAction), setting.Value, true);
				}
			}
		}

		/// <summary>
		/// Returns the parameters of the task; none by default.
		/// </summary>
		/// <returns></returns>
		protected virtual TaskParameterCollection OnGetParameters()
		{
			return new TaskParameterCollection();
		}

		/// <summary>
		/// Does the work of the task.
		/// </summary>
		protected abstract void OnExecute();

		/// <summary>
		/// Raises the <see cref="E:FileWriteAction"/> event.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="message">The message.</param>
		/// <param name="templateFileName">Name of the template file.</param>
		/// <param name="taskSetName">Name of the task set.</param>
		/// <returns>The event args holding the action to take.</returns>
		protected FileWriteActionEventArgs OnFileWriteAction(string fileName, string message, string templateFileName, string taskSetName)
		{
			FileWriteActionEventArgs e = new FileWriteActionEventArgs(fileName, message, templateFileName, taskSetName);
			if(this.FileWriteAction != null)
			{
				this.FileWriteAction(this, e);
			}
			return e;
		}

		/// <summary>
		/// Raises the <see cref="E:StatusMessage"/> event.
		/// </summary>
		/// <param name="e">The <see cref="Zalnomex.NextGeneration.Interfaces.StatusMessageEventArgs"/> instance containing the event data.</param>
		protected void OnStatusMessage(StatusMessageEventArgs e)
		{
			if(this.StatusMessage != null)
			{
				this.StatusMessage(this, e);
			}
		}
	}
}
