// Stand-in for the host program: loads a project and runs its task sets on the console.
using System;
using System.Text;
using Zalnomex.NextGeneration.Interfaces;
using Zalnomex.NextGeneration.Interfaces.Tasks;

namespace NextGenerationHost
{
	/// <summary>
	/// Runs every task of every enabled task set of a project: NextGenerationHost.exe PROJECTFILE
	/// </summary>
	public class Program
	{
		/// <summary>
		/// Loads the project and runs its tasks; returns 1 when a task or the project fails.
		/// </summary>
		/// <param name="args">The project file.</param>
		/// <returns></returns>
		public static int Main(string[] args)
		{
			try
			{
				if(args.Length != 1)
				{
					throw new ArgumentException("Usage: NextGenerationHost.exe PROJECTFILE");
				}
				Project project = new Project();
				project.FilePath = args[0];
				project.Load();
				project.CreateOutputFolder();
				foreach(TaskSet taskSet in project.TaskSets)
				{
					if(!taskSet.IsEnabled)
					{
						continue;
					}
					foreach(ITask task in taskSet)
					{
						RunTask(project, taskSet, task);
					}
				}
				return 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		/// <summary>
		/// Initializes the task, settles its parameters in the project settings, and executes it.
		/// </summary>
		private static void RunTask(Project project, TaskSet taskSet, ITask task)
		{
			task.StatusMessage += delegate(object sender, StatusMessageEventArgs e)
			{
				Console.WriteLine("[" + e.Category + "] " + e.Message);
			};
			task.FileWriteAction += delegate(object sender, FileWriteActionEventArgs e)
			{
				Console.WriteLine(e.Message);
				Console.Write("Overwrite? (y/n) ");
				string answer = Console.ReadLine();
				e.ActionToTake = answer != null && answer.Trim().ToLower() == "y" ? FileAction.Overwrite : FileAction.Skip;
			};

			task.Initialize(taskSet, project, project.DatabaseModel, taskSet.GetSettings(task));
			Console.WriteLine("Task: " + task.Description);
			foreach(TaskParameter parameter in task.GetParameters())
			{
				StringBuilder choices = new StringBuilder();
				foreach(TaskParameterListItem item in parameter.List)
				{
					choices.Append(" " + item.ParameterValue + " (" + item.DisplayText + ")");
				}
				Console.WriteLine("  Parameter " + parameter.DisplayName + " [" + parameter.KeyName + "] = " + parameter.Value + (choices.Length > 0 ? ", choices:" + choices : string.Empty));
				if(!project.Settings.ContainsKey(parameter.KeyName))
				{
					project.Settings[parameter.KeyName] = Convert.ToString(parameter.Value);
				}
				if(parameter.IsRequired && project.Settings[parameter.KeyName].Length == 0)
				{
					throw new ArgumentException("The parameter " + parameter.KeyName + " needs a value in the project's settings" + (choices.Length > 0 ? ", one of:" + choices : "."));
				}
			}
			task.Execute();
		}
	}
}
