namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// An interface that represents a variable resolver.
	/// </summary>
	public interface IVariableProvider
	{
		/// <summary>
		/// Gets the name of the provider.
		/// </summary>
		/// <value>The name of the provider.</value>
		string ProviderName
		{
			// Used as the registration key, so providers with the same name replace one another.
			get;
		}

		/// <summary>
		/// Gets the value for the specified variable.
		/// </summary>
		/// <value></value>
		string this[ string variableName ]
		{
			// Return null for unknown names so other providers get a chance and the text stays
			// unresolved; names arrive lower-cased.
			get;
		}
	}
}
