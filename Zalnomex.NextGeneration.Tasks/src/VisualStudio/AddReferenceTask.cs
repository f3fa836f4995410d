/*
 * Adds references to a Visual Studio project file. Settings give the project file name and any
 * number of reference paths. OnExecute switches to the output folder so that relative paths
 * resolve there, and it loads the project or creates it. It adds a project reference for
 * project-file extensions and a binary reference for anything else, then saves and returns to the
 * previous folder.
 */
using System;
using System.Collections;
using System.IO;

using Zalnomex.NextGeneration.Interfaces;
using Zalnomex.NextGeneration.Interfaces.Schema;
using Zalnomex.NextGeneration.Interfaces.Tasks;
using Zalnomex.NextGeneration.Tasks.VisualStudio;

namespace Zalnomex.NextGeneration.Tasks.VisualStudio
{
	public class AddReferenceTask : BaseTask
	{
		private string m_ProjectFileName = string.Empty;
		private ArrayList m_ReferenceFilePathList = new ArrayList();

		public AddReferenceTask()
		{
		}

		protected override void OnInitialize(IProject project, IDatabase database, TaskSettingCollection settings)
		{
			base.OnInitialize (project, database, settings);
			foreach (TaskSetting setting in settings)
			{
				if (setting.Value.Length == 0)
					continue;
				switch(setting.Name.ToLower())
				{
					case "filename":
						this.m_ProjectFileName = setting.Value;
						// The description is replaced each time a filename setting is read.
						this.m_Description = "Add references to " + Path.GetFileName(this.m_ProjectFileName);
						break;
					case "reference":
						this.m_ReferenceFilePathList.Add(setting.Value);
						break;
				}
			}
		}

		protected override void OnExecute()
		{
			FolderHelper.SetCurrentFolder(this.m_Project.OutputFolder.ResolvedValue);
			VisualStudioProject vsproject = VisualStudioProject.Create(this.m_ProjectFileName);
			VisualStudioProject referencedProject;
			foreach (string referenceFilePath in this.m_ReferenceFilePathList)
			{
				// Extensions are matched case-sensitively, so "Lib.CSPROJ" is treated as a binary
				// reference.
				switch( Path.GetExtension(referenceFilePath) )
				{
					case ".csproj":
					case ".vbproj":
					case ".vjsproj":
						referencedProject = VisualStudioProject.Create(referenceFilePath);
						vsproject.AddProjectReference(referencedProject);
						// The referenced project is saved because loading it may have just
						// assigned the ProjectGuid that the new reference points to.
						referencedProject.Save();
						break;
					default:
						// The reference name is the file name without its extension, e.g.
						// "bin\Util.dll" gives "Util", and the path becomes the HintPath.
						vsproject.AddBinaryReference(Path.GetFileNameWithoutExtension(referenceFilePath), referenceFilePath);
						break;
				}
			}
			vsproject.Save();
			FolderHelper.ChangeToPreviousFolder();
		}
	}
}
