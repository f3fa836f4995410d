namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Interface that represents something that has a dirty concept.
	/// </summary>
	/// <example>
	/// Projects and custom assemblies can use this interface to implement
	/// the dirty property which is responsible for controlling certain state.
	/// 
	/// If a project is dirty, the app will ask to save, the toolbar button will be enabled.
	/// </example>
	public interface IDirtyable
	{
		/// <summary>
		/// Gets a value indicating whether this instance is dirty.
		/// </summary>
		/// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
		bool IsDirty
		{
			// The project prompts to save and enables its toolbar button while this is true.
			get;
		}
		
		/// <summary>
		/// Indicates that an data change has taken place, dirty is now true.
		/// </summary>
		void MakeDirty();
		
		/// <summary>
		/// Indicates that the data has been persisted or is clean, dirty is now false.
		/// </summary>
		void MakeClean();
	}
}
