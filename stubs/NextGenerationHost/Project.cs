// Stand-in for the host program: a project read from the stand-in's own plain project file.
using System;
using System.IO;
using System.Xml;
using Zalnomex.NextGeneration.Interfaces;
using Zalnomex.NextGeneration.Interfaces.Schema;
using Zalnomex.NextGeneration.Interfaces.Tasks;

namespace NextGenerationHost
{
	/// <summary>
	/// A project: its namespace, output folder, schema file, settings and task sets.
	/// </summary>
	public class Project : IProject
	{
		private string m_OutputFolder = string.Empty;
		private string m_SchemaFilePath = string.Empty;
		private TaskSetCollection m_TaskSets = new TaskSetCollection();
		private ProjectSettingCollection m_Settings = new ProjectSettingCollection();

		/// <summary>
		/// Initializes a new instance of the <see cref="Project"/> class.
		/// </summary>
		public Project()
		{
			this.OutputFolder = new VariableString("OutputFolder");
			this.OutputFolder.GetValue += delegate(object sender, VariableStringUpdateEventArgs e) { e.Value = this.m_OutputFolder; };
			this.OutputFolder.SetValue += delegate(object sender, VariableStringUpdateEventArgs e) { this.m_OutputFolder = e.Value; };
			this.SchemaFilePath = new VariableString("SchemaFilePath");
			this.SchemaFilePath.GetValue += delegate(object sender, VariableStringUpdateEventArgs e) { e.Value = this.m_SchemaFilePath; };
			this.SchemaFilePath.SetValue += delegate(object sender, VariableStringUpdateEventArgs e) { this.m_SchemaFilePath = e.Value; };
		}

		public ITaskSetCollection TaskSets { get { return this.m_TaskSets; } }
		public string FilePath { get; set; }
		public VariableString OutputFolder { get; private set; }
		public bool OutputFolderExists { get { return Directory.Exists(this.OutputFolder.ResolvedValue); } }
		public string ConnectionString { get; set; }
		public string SchemaOwner { get; set; }
		public string Namespace { get; set; }
		public VariableString SchemaFilePath { get; private set; }
		public bool SchemaFileExists { get { return File.Exists(this.SchemaFilePath.ResolvedValue); } }
		public bool GenerateCode { get; set; }
		public bool UpdateDatabaseSchema { get; set; }
		public ProjectSettingCollection Settings { get { return this.m_Settings; } }
		public string DatabaseName { get; set; }
		public bool HasBeenSavedToDisk { get { return true; } }
		public IDatabase DatabaseModel { get; private set; }
		public bool IsDirty { get; private set; }
		public void MakeDirty() { this.IsDirty = true; }
		public void MakeClean() { this.IsDirty = false; }

		/// <summary>
		/// Reads the project file at <see cref="FilePath"/>, its settings and task sets, and the
		/// schema when the schema file exists.
		/// </summary>
		public void Load()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(this.FilePath);
			XmlElement root = doc.DocumentElement;
			this.Namespace = root.GetAttribute("Namespace");
			this.OutputFolder.UnresolvedValue = this.MakeAbsolute(root.GetAttribute("OutputFolder"));
			this.SchemaFilePath.UnresolvedValue = this.MakeAbsolute(root.GetAttribute("SchemaFilePath"));
			foreach(XmlElement setting in root.SelectNodes("Setting"))
			{
				this.Settings[setting.GetAttribute("Key")] = setting.GetAttribute("Value");
			}
			foreach(XmlElement taskSet in root.SelectNodes("TaskSet"))
			{
				this.AddTaskSet(taskSet.GetAttribute("FileName"));
			}
			if(this.SchemaFileExists)
			{
				this.RefreshSchema();
			}
		}

		/// <summary>
		/// The stand-in does not write project files.
		/// </summary>
		public void Save()
		{
			throw new NotSupportedException("The stand-in host does not save projects.");
		}

		/// <summary>
		/// Loads a task set file and adds it to the project.
		/// </summary>
		/// <param name="fileName">The file name; relative to the project file's folder, and may hold ${} variables.</param>
		public void AddTaskSet(string fileName)
		{
			this.m_TaskSets.Add(new TaskSet(this, VariableResolver.Resolve(this.MakeAbsolute(fileName))));
		}

		public bool CreateOutputFolder()
		{
			if(this.OutputFolderExists)
			{
				return false;
			}
			Directory.CreateDirectory(this.OutputFolder.ResolvedValue);
			return true;
		}

		public void CreateSchemaFilePath()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(this.SchemaFilePath.ResolvedValue));
		}

		/// <summary>
		/// Builds the database model from the schema file.
		/// </summary>
		public void RefreshSchema()
		{
			this.DatabaseModel = Database.Load(this.SchemaFilePath.ResolvedValue);
		}

		/// <summary>
		/// Takes a relative path against the project file's folder, since tasks change the current
		/// folder; a path that holds variables is left for the resolver.
		/// </summary>
		private string MakeAbsolute(string path)
		{
			if(VariableResolver.ContainsVariable(path))
			{
				return path;
			}
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(this.FilePath)), path));
		}
	}
}
