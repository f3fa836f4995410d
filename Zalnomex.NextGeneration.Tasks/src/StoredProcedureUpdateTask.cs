/*
 * Runs generated SQL batch files, depending on a per-task-set choice. OnGetParameters declares a
 * parameter with the choices Automatic, Prompt and Manual and records its key in m_KeyName.
 * OnExecute reads the chosen value from the project settings under that key, so it relies on
 * OnGetParameters having run first. Each configured batch file is resolved against the output
 * folder and started through ShellExecTask.ExecuteCommand without waiting.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Zalnomex.NextGeneration.Interfaces;
using Zalnomex.NextGeneration.Interfaces.Schema;
using Zalnomex.NextGeneration.Interfaces.Tasks;
using Zalnomex.Diagnostics;

namespace Zalnomex.NextGeneration.Tasks
{
	public class StoredProcedureUpdateTask : BaseTask
	{
		private ArrayList m_BatchFileList = new ArrayList();
		private const string MethodAutomatic = "Automatic";
		private const string MethodPrompt = "Prompt";
		private const string MethodManual = "Manual";

		private string m_KeyName = string.Empty;

		public StoredProcedureUpdateTask()
		{
			Description = "Update Stored Procedures";
		}

		#region Task Overrides
		protected override void OnInitialize(IProject project, IDatabase database, TaskSettingCollection settings)
		{
			foreach (TaskSetting setting in settings)
			{
				if (setting.Value.Length == 0)
					continue;
				switch(setting.Name.ToLower())
				{
					case "batchfilename":
						// Each batchfilename setting is added, so several batch files run in the
						// order they are listed.
						this.m_BatchFileList.Add(setting.Value);
						break;
				}
			}
			base.OnInitialize (project, database, settings);
		}

		protected override TaskParameterCollection OnGetParameters()
		{
			TaskParameter param = new TaskParameter("Procedure Update Method",
				typeof(string));
			// The key is prefixed with the task set name so that each task set keeps its own
			// choice, e.g. "Main-ProcedureUpdateMethod".
			param.KeyName = m_ParentTaskSet.Name + "-ProcedureUpdateMethod";
			m_KeyName = param.KeyName;
			param.Description= "Controls how the updates to generated stored procedures and views occur.";
			param.List.Add(new TaskParameterListItem(MethodAutomatic, MethodAutomatic));
			param.List.Add(new TaskParameterListItem(MethodPrompt, "Prompt first"));
			param.List.Add(new TaskParameterListItem(MethodManual, MethodManual));
			param.ListType = ListType.FixedList;
			// Prompt is the preselected choice.
			param.Value = MethodPrompt;
			return new TaskParameterCollection(new TaskParameter[] { param });
		}

		protected override void OnExecute()
		{
			if (m_BatchFileList.Count == 0)
				return;

			// Manual stops here and Prompt stops on No; Automatic and any other value fall through
			// and run every batch file.
			switch (this.m_Project.Settings[m_KeyName])
			{
				case MethodManual:
					return;
				case MethodPrompt:
					// The second button (No) is the default, so pressing Enter skips the update.
					DialogResult result = MessageBox.Show(
						"Do you want to update the stored procedures and views using the generated scripts?",
						Application.ProductName,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button2);
					if (result == DialogResult.No)
						return;
					break;
			}

			foreach (string batchfilename in m_BatchFileList)
			{
				// Relative names are placed under the output folder; an absolute name replaces it,
				// as Path.Combine does.
				string batchfile = Path.Combine( this.OutputFolder, batchfilename);
				batchfile = Path.GetFullPath(batchfile);
				string workingdir = Path.GetDirectoryName(batchfile);
				TraceWriter.Verbose("StoredProcedureUpdateTask", "OnExecute", "Exec SQL Batch: '" + batchfile + "'");
				// The call does not wait, so the batch files run at the same time and the task
				// returns at once.
				ShellExecTask.ExecuteCommand(batchfile, string.Empty, workingdir, ProcessWindowStyle.Normal, false);
			}
		}
		#endregion
	}
}
