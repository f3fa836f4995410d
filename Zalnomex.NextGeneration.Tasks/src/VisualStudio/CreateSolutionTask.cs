/*
 * Writes a new solution file in the output folder that lists the configured projects. If the
 * solution file already exists, the task writes nothing. Each project file is opened through
 * VisualStudioProject.Create, and only projects that exist on disk are saved and written as a
 * Project/EndProject pair. Each pair holds the project's type GUID, name, path and GUID.
 */
using System;
using System.Collections;

using Zalnomex.NextGeneration.Interfaces;
using Zalnomex.NextGeneration.Interfaces.Schema;
using Zalnomex.NextGeneration.Interfaces.Tasks;

using Zalnomex.NextGeneration.Tasks.VisualStudio;

namespace Zalnomex.NextGeneration.Tasks.VisualStudio
{
	public class CreateSolutionTask : BaseTask
	{
		/// <summary>
		/// This default name is used when no filename setting is given.
		/// </summary>
		private string m_SolutionFileName = "Solution.sln";
		private ArrayList m_ProjectFileNameList = new ArrayList();

		public CreateSolutionTask()
		{
		}

		protected override void OnInitialize(IProject project, IDatabase database, TaskSettingCollection settings)
		{
			this.m_Description = "Create Visual Studio Solution";
			base.OnInitialize (project, database, settings);
			foreach (TaskSetting setting in settings)
			{
				if (setting.Value.Length == 0)
					continue;
				switch(setting.Name.ToLower())
				{
					case "filename":
						this.m_SolutionFileName = setting.Value;
						break;
					case "project":
						if (setting.Value.Length > 0)
						{
							this.m_ProjectFileNameList.Add(setting.Value);
						}
						break;
				}
			}
		}

		protected override void OnExecute()
		{
			FolderHelper.SetCurrentFolder(this.m_Project.OutputFolder.ResolvedValue);
			if (System.IO.File.Exists(this.m_SolutionFileName))
			{
				// The previous folder is restored before the early return so that SetCurrentFolder
				// and ChangeToPreviousFolder stay paired.
				FolderHelper.ChangeToPreviousFolder();
				return;
			}

			System.IO.StreamWriter writer;
			// The file is written in ASCII and replaces any file that appeared since the existence
			// check.
			writer = new System.IO.StreamWriter(this.m_SolutionFileName, false, System.Text.Encoding.ASCII);
			try
			{
				writer.WriteLine("Microsoft Visual Studio Solution File, Format Version 7.00");

				foreach (string filename in this.m_ProjectFileNameList)
				{
					VisualStudioProject vsproject = VisualStudioProject.Create(filename);
					// Create builds an in-memory project when the file is missing, so this check
					// keeps projects that are not on disk out of the solution; an unknown
					// extension throws from Create.
					if (System.IO.File.Exists(vsproject.FileName))
					{
						// Saving first writes any newly assigned ProjectGuid, so the project file
						// matches the GUID written to the solution.
						vsproject.Save();

						writer.WriteLine("Project(\"{0}\") = \"{1}\", \"{2}\", \"{3}\"",
							vsproject.ProjectTypeGuid, vsproject.Name, vsproject.FileName, vsproject.Guid);
						writer.WriteLine("EndProject");
					}
				}
			}
			finally
			{
				writer.Close();
				FolderHelper.ChangeToPreviousFolder();
			}
		}
	}
}
