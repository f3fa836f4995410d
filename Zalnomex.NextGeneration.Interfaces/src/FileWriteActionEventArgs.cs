namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Class that represents event args for a write event on a file system.
	/// </summary>
	public class FileWriteActionEventArgs
	{
		private string m_TemplateFileName;
		private string m_TaskSetName;
		private FileAction m_ActionToTake;
		private string m_FileName = string.Empty;
		private string m_Message = string.Empty;
		/// <summary>
		/// Defaults to the current file only, so one answer does not spread to other files unless
		/// the handler says so.
		/// </summary>
		private FileActionAppliesTo m_AppliesTo = FileActionAppliesTo.CurrentFileOnly;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FileWriteActionEventArgs"/> class.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="message">The message.</param>
		/// <param name="templateFileName">Name of the template file.</param>
		/// <param name="taskSetName">Name of the task set.</param>
		public FileWriteActionEventArgs(string fileName, string message,
			string templateFileName, string taskSetName )
		{
			this.m_FileName = fileName;
			this.m_Message = message;
			this.m_TemplateFileName = templateFileName;
			this.m_TaskSetName = taskSetName;
		}

		/// <summary>
		/// Gets or sets the name of the template file.
		/// </summary>
		/// <value>The name of the template file.</value>
		public string TemplateFileName
		{
			get
			{
				return this.m_TemplateFileName;
			}
			set
			{
				this.m_TemplateFileName = value;
			}
		}
			
		/// <summary>
		/// Gets or sets the name of the task set.
		/// </summary>
		/// <value>The name of the task set.</value>
		public string TaskSetName
		{
			get
			{
				return this.m_TaskSetName;
			}
			set
			{
				this.m_TaskSetName = value;
			}
		}

		/// <summary>
		/// Gets the name of the file to write.
		/// </summary>
		/// <value>The name of the file.</value>
		public string FileName
		{
			get
			{
				return this.m_FileName;
			}
		}

		/// <summary>
		/// Gets or sets the action to take.
		/// </summary>
		/// <value>The action to take.</value>
		public FileAction ActionToTake
		{
			get
			{
				return this.m_ActionToTake;
			}
			set
			{
				this.m_ActionToTake = value;
			}
		}

		/// <summary>
		/// Gets or sets the applies to the current file, all in task or all in task set.
		/// </summary>
		/// <value>The applies to.</value>
		public FileActionAppliesTo AppliesTo
		{
			get
			{
				return this.m_AppliesTo;
			}
			set
			{
				this.m_AppliesTo = value;
			}
		}

		/// <summary>
		/// Gets or sets the message to be written out.
		/// </summary>
		/// <value>The message.</value>
		public string Message
		{
			get
			{
				return this.m_Message;
			}
			set
			{
				this.m_Message = value;
			}
		}
	}
}
