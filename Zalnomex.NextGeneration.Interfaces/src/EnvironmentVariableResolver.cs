using System;
using System.Collections;
using System.Runtime;
using System.Windows.Forms;

namespace Zalnomex.NextGeneration.Interfaces
{
	using Zalnomex.NextGeneration.Interfaces;
	using Zalnomex.NextGeneration.Interfaces.Tasks;

	/// <summary>
	/// Class that resolves environment variables.
	/// </summary>
	internal class EnvironmentVariableResolver : IVariableProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EnvironmentVariableResolver"/> class.
		/// </summary>
		public EnvironmentVariableResolver()
		{}
		#region IVariableProvider Members

		/// <summary>
		/// Gets the name of the provider.
		/// </summary>
		/// <value>The name of the provider.</value>
		public string ProviderName
		{
			get
			{
				return "EnvironmentVariableResolver";
			}
		}

		/// <summary>
		/// Gets the value for the specified variable.
		/// </summary>
		/// <value></value>
		public string this[ string variableName ]
		{
			get
			{
                // Names come in lower-cased from VariableResolver, so this case must stay
                // lower-case.
                switch(variableName)
                {
                    case "applicationfolder":
                        // The trailing separator lets templates append a file name straight after
                        // the variable.
                        return FolderHelper.AddTrailingBackslash(Application.StartupPath);
                }

                //strip off the env:
                string name = variableName;
                if(variableName.StartsWith("env:"))
                {
                     // "env:path" looks up PATH; without the prefix the whole name is looked up,
                     // and an unset variable returns null so the resolver leaves the text as it
                     // was.
                     name = variableName.Remove(0, 4);
                }
                // Names arrive lower-cased, and variable names are case-sensitive on some systems,
                // so the variable is matched ignoring case.
                foreach(DictionaryEntry variable in System.Environment.GetEnvironmentVariables())
                {
                    if(string.Compare((string)variable.Key, name, true) == 0)
                    {
                        return (string)variable.Value;
                    }
                }
                return null;
			}
		}
		#endregion
	}
}
