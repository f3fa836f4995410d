/*
 * Runs an external command as a task. The command, its arguments, the window style and whether to
 * wait are read from settings. The Command and Arguments properties resolve variables on every
 * read, so OnExecute passes resolved values to the static ExecuteCommand. ExecuteCommand starts
 * the process without the shell, in the given working directory, and optionally blocks until it
 * exits. StoredProcedureUpdateTask also calls ExecuteCommand to run its batch files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Timers;

using Zalnomex.NextGeneration.Interfaces;
using Zalnomex.NextGeneration.Interfaces.Schema;
using Zalnomex.NextGeneration.Interfaces.Tasks;
using Zalnomex.Diagnostics;

namespace Zalnomex.NextGeneration.Tasks
{
	public class ShellExecTask : BaseTask
	{
		private string m_Command = string.Empty;
		/// <summary>
		/// Defaults to waiting, so a task without this setting blocks until the process ends.
		/// </summary>
		private bool m_WaitForProcessToFinish = true;
		private ProcessWindowStyle m_ProcessWindowStyle = ProcessWindowStyle.Normal;
		private string m_Arguments = string.Empty;

		public ShellExecTask()
		{
		}

		private string Command
		{
			// Resolved on each read, so the value reflects the variables current at that moment.
			get{ return VariableResolver.Resolve(m_Command); }
		}

		private string Arguments
		{
			get{ return VariableResolver.Resolve(m_Arguments); }
			set{ m_Arguments = value; }
		}

		#region Task Overrides
		protected override void OnInitialize(IProject project, IDatabase database, TaskSettingCollection settings)
		{
			base.OnInitialize (project, database, settings);
			foreach (TaskSetting setting in settings)
			{
				if (setting.Value.Length == 0)
					continue;
				switch(setting.Name.ToLower())
				{
					case "command":
						this.m_Command = setting.Value;
						break;
					case "waitforprocesstofinish":
						// Lowercased first because XmlConvert accepts only "true", "false", "1"
						// or "0" and throws on anything else.
						this.m_WaitForProcessToFinish = System.Xml.XmlConvert.ToBoolean(setting.Value.ToLower());
						break;
					case "windowstyle":
						try
						{
							// Parsing ignores case, so "minimized" gives
							// ProcessWindowStyle.Minimized; on a bad value the error is logged and
							// the earlier style is kept.
							this.m_ProcessWindowStyle = (ProcessWindowStyle)Enum.Parse(typeof(ProcessWindowStyle), setting.Value, true);
						}
						catch(Exception ex)
						{
							TraceWriter.Error("ShellExecTask", "OnInitialize", "Could not parse WindowStyle: " + ex.Message);
						}
						break;
					case "arguments":
						this.m_Arguments = setting.Value;
						break;
				}
			}
			// The description shows the resolved command but the raw, unresolved arguments.
			this.m_Description = "Run: " + this.Command + " " + this.m_Arguments;
		}

		protected override void OnExecute()
		{
			FolderHelper.AddTrailingBackslash(System.IO.Path.GetDirectoryName(this.m_ParentTaskSet.FileName.ResolvedValue));
			TraceWriter.Verbose("TransformExecItem", "Transform", "Command='" + this.Command + "' Arguments='" + this.Arguments + "' OutputFolder='" + this.OutputFolder + "'");
			// The process runs with the inherited OutputFolder as its working directory.
			ShellExecTask.ExecuteCommand(this.Command, this.Arguments, this.OutputFolder, this.m_ProcessWindowStyle, this.m_WaitForProcessToFinish);
		}
		#endregion

		internal static void ExecuteCommand(string command, string arguments, string workingDirectory, ProcessWindowStyle windowStyle, bool waitForFinish)
		{
			ProcessStartInfo info = new ProcessStartInfo();
			// With the shell turned off, the command is started directly as an executable rather
			// than opened by file association.
			info.UseShellExecute = false;
			info.FileName = command;
			// Empty arguments leave Arguments unset; otherwise a leading space is added, so "-v"
			// becomes " -v".
			if (arguments.Length > 0)
				info.Arguments = " " + arguments;
			info.WorkingDirectory = workingDirectory;
			info.WindowStyle = windowStyle;
			// If the command can't be started, Process.Start throws and the exception reaches the
			// task's caller.
			System.Diagnostics.Process process = System.Diagnostics.Process.Start(info);
			if (waitForFinish)
				process.WaitForExit();
			// Closing frees the process handle; a process that was not waited for keeps running.
			process.Close();
		}
	}
}
