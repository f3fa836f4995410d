using Zalnomex.NextGeneration.Interfaces.Tasks;
using Zalnomex.NextGeneration.Interfaces.Schema;

namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// This interface is implemented by all custom Projects in the Next Generation system.
	/// </summary>
	public interface IProject : IDirtyable
	{
		/// <summary>
		/// Gets the task sets.
		/// </summary>
		/// <value>The task sets.</value>
		ITaskSetCollection TaskSets
		{
			get;
		}

		/// <summary>
		/// Gets or sets the file path.
		/// </summary>
		/// <value>The file path.</value>
		string FilePath
		{
			// Load sets this path and Save writes to it.
			get; 
			set;
		}

		/// <summary>
		/// Gets the output folder.
		/// </summary>
		/// <value>The output folder.</value>
		VariableString OutputFolder
		{
			// May contain ${...} variables; use ResolvedValue for the real folder.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether [output folder exists].
		/// </summary>
		/// <value><c>true</c> if [output folder exists]; otherwise, <c>false</c>.</value>
		bool OutputFolderExists
		{
			get;
		}
		
		/// <summary>
		/// Gets or sets the connection string.
		/// </summary>
		/// <value>The connection string.</value>
		string ConnectionString
		{
			get; 
			set;
		}

		/// <summary>
		/// Gets or sets the name of the schema owner or (all tables if ommitted)
		/// </summary>
		/// <value>The name of the schema owner</value>
		string SchemaOwner
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the namespace.
		/// </summary>
		/// <value>The namespace.</value>
		string Namespace
		{
			get; 
			set;
		}

		/// <summary>
		/// Gets the schema file path.
		/// </summary>
		/// <value>The schema file path.</value>
		VariableString SchemaFilePath
		{
			// May contain ${...} variables; use ResolvedValue for the real path.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether [schema file exists].
		/// </summary>
		/// <value><c>true</c> if [schema file exists]; otherwise, <c>false</c>.</value>
		bool SchemaFileExists
		{
			get;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [perform code generation].
		/// </summary>
		/// <value><c>true</c> if [perform code generation]; otherwise, <c>false</c>.</value>
		bool GenerateCode
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [update database schema].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [update database schema]; otherwise, <c>false</c>.
		/// </value>
		bool UpdateDatabaseSchema
		{
			get; 
			set;
		}

        /// <summary>
        ///  Gets the setting collection.
        /// </summary>
        ProjectSettingCollection Settings
        {
            get;
        }

		/// <summary>
		/// Gets the name of the database.
		/// </summary>
		/// <value>The name of the database.</value>
		string DatabaseName
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating whether [has been saved to disk].
		/// </summary>
		/// <value><c>true</c> if [has been saved to disk]; otherwise, <c>false</c>.</value>
		bool HasBeenSavedToDisk
		{
			get;
		}

		/// <summary>
		/// Gets the database model.
		/// </summary>
		/// <value>The database model.</value>
		IDatabase DatabaseModel
		{
			get;
		}

		/// <summary>
		/// Loads this instance.
		/// </summary>
		/// <remarks>The implementation of this method should also set the FilePath property with the path from which the custom assembly was loaded</remarks>
		void Load();
		
		/// <summary>
		/// Saves this instance.
		/// </summary>
		/// <remarks>The implementation of this method should use the FilePath property to save the custom assembly to.</remarks>
		void Save();

		/// <summary>
		/// Adds the set of tasks to the project.
		/// </summary>
		/// <param name="fileName">The fully qualified path and file.</param>
		/// <remarks>The fileName can contain ${} variables.</remarks>
		void AddTaskSet(string fileName);

		/// <summary>
		/// Creates the output folder if it does not exist.
		/// </summary>
		/// <returns><c>true</c> if the output directory was created, <c>false</c> otherwise.</returns>
		bool CreateOutputFolder();

		/// <summary>
		/// Creates the schema file path directory if it does not exist.
		/// </summary>
		void CreateSchemaFilePath();

		/// <summary>
		/// Refreshes the schema model.
		/// </summary>
		void RefreshSchema();
	}
}
