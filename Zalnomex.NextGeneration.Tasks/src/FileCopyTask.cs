/*
 * Copies one file from a source path to a destination path. OnInitialize stores the non-empty
 * "source" and "destination" settings as written and builds the task description from the source
 * file name. OnExecute resolves both paths through VariableResolver and creates the destination
 * folder when it is missing. It then uses the inherited overwrite mode to decide whether to
 * overwrite, skip, or ask through OnFileWriteAction. The destination's read-only flag is read
 * once, before anything is written, so the prompt and the MakeWritable calls both refer to the
 * file as it was found.
 */
using System;
using System.IO;

using Zalnomex.NextGeneration.Interfaces;
using Zalnomex.NextGeneration.Interfaces.Schema;
using Zalnomex.NextGeneration.Interfaces.Tasks;

namespace Zalnomex.NextGeneration.Tasks
{
	public class FileCopyTask : BaseTask
	{
		private string m_SourcePath = string.Empty;
		private string m_DestinationPath = string.Empty;

		public FileCopyTask()
		{
		}

		protected override void OnInitialize(IProject project, IDatabase database, TaskSettingCollection settings)
		{
			base.OnInitialize (project, database, settings);
			foreach (TaskSetting setting in settings)
			{
				// Empty values are skipped, so an empty setting never clears a path set earlier;
				// when a name repeats, the last non-empty value wins.
				if (setting.Value.Length == 0)
					continue;
				// Setting names are matched case-insensitively by lowercasing, and unknown names
				// are ignored.
				switch(setting.Name.ToLower())
				{
					case "source":
						this.m_SourcePath = setting.Value;
						break;
					case "destination":
						this.m_DestinationPath = setting.Value;
						break;
				}
			}
			// The description uses the unresolved source path; for "C:\out\a.txt" it reads "Copy
			// file a.txt".
			this.m_Description = string.Format("Copy file {0}",
				Path.GetFileName(this.m_SourcePath));
		}

		protected override void OnExecute()
		{
			// Resolve file paths (could include global settings, etc.)
			string sourcePath = VariableResolver.Resolve(m_SourcePath);
			string destPath = VariableResolver.Resolve(m_DestinationPath);

			// See if the file currently exists
			FileInfo fileInfo = new FileInfo(destPath);
			// Stays false when the destination does not exist, so only a file that is already on
			// disk can trigger the read-only handling.
			bool existedWasReadOnly = false;
			if (fileInfo.Exists)
				existedWasReadOnly = ((fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);

			// Create directory if needed
			string destFolder = Path.GetDirectoryName(destPath);
			// For a bare file name GetDirectoryName returns an empty string: the file goes to the
			// current folder, and no folder is created.
			if (destFolder.Length > 0 && !Directory.Exists(destFolder))
			{
				Directory.CreateDirectory(destFolder);
			}

			// Overwrite based on settings
			switch (m_OverwritePromptAction)
			{
				// A writable or missing destination is overwritten without asking; only a
				// read-only one prompts, because File.Copy with overwrite fails on a read-only
				// target.
				case FileOverwritePromptAction.OverwriteWhenWriteProtected:
					if (existedWasReadOnly)
					{
						FileWriteActionEventArgs e = this.OnFileWriteAction(destPath,
							"FileCopyTask: Copying from" + Environment.NewLine + sourcePath + 
							Environment.NewLine + "to" + Environment.NewLine + destPath + 
							Environment.NewLine + Environment.NewLine +
							"The destination file is read-only, do you want to make the file writable and overwrite the file?",
							this.m_ParentTaskSet.FileName.ResolvedValue, string.Empty);
						// Any answer other than Overwrite leaves the destination unchanged.
						if (e.ActionToTake == FileAction.Overwrite)
						{
							// Clearing the read-only flag must come before the copy, or the
							// overwrite would be refused.
							FileHelper.MakeWritable(destPath);
							File.Copy(sourcePath, destPath, true);
						}
					}
					else
					{
						File.Copy(sourcePath, destPath, true);
					}
					break;
				
				case FileOverwritePromptAction.IfNotExists:
					// An existing destination is left untouched and no prompt is shown.
					if (!File.Exists(destPath))
					{
						File.Copy(sourcePath, destPath);
					}
					break;

				// Only an existing destination prompts; a missing one is copied directly.
				case FileOverwritePromptAction.Prompt:
					if (File.Exists(destPath))
					{
						FileWriteActionEventArgs e = this.OnFileWriteAction(destPath,
							"FileCopyTask: Copying from" + Environment.NewLine + sourcePath + 
							Environment.NewLine + "to" + Environment.NewLine + destPath + 
							Environment.NewLine + Environment.NewLine +
							"The destination file exists, do you want to overwrite this file?",
							this.m_ParentTaskSet.FileName.ResolvedValue, string.Empty);
						if (e.ActionToTake == FileAction.Overwrite)
						{
							// The read-only flag is cleared only when it was set, then the copy
							// overwrites the file.
							if (existedWasReadOnly)
								FileHelper.MakeWritable(destPath);
							File.Copy(sourcePath, destPath, true);
						}
					}
					else
					{
						File.Copy(sourcePath, destPath);
					}
					break;
			}
		}
	}
}
