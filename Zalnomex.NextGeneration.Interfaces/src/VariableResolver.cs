using System;
using System.Text.RegularExpressions;
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces
{
	using Zalnomex.NextGeneration.Interfaces;
	using Zalnomex.NextGeneration.Interfaces.Tasks;
	/// <summary>
	/// Class that resolves variable strings using a registered variable provider.
	/// </summary>
	public class VariableResolver
	{
		#region Data Members
		private static Hashtable m_VariableProviderList;
		private static Regex m_VariableRegex;
		private static MatchEvaluator m_VariableMatchEvaluator;
		#endregion
		#region Constructors
		private VariableResolver()
		{}

		static VariableResolver()
		{
			m_VariableProviderList = new Hashtable(4);
			
			// Matches ${name}, where the name has no closing brace, so "${a}${b}" gives two
			// separate matches and an unclosed "${a" is left alone.
			m_VariableRegex = new Regex(@"\$\{(?<variablename>[^\}]+)\}");
			m_VariableMatchEvaluator = new MatchEvaluator(VariableMatchEvaluator);

			// Registered by default, so environment and application folder lookups always work.
			AddResolver(new EnvironmentVariableResolver());
		}
		#endregion
		#region Operations
		/// <summary>
		/// Gets the <see cref="IVariableProvider"/> with the specified provider name.
		/// </summary>
		/// <value></value>
		public IVariableProvider this[ string providerName ]
		{
			get
			{
				return m_VariableProviderList[providerName] as IVariableProvider;
			}
		}

		/// <summary>
		/// Variables the match evaluator.
		/// </summary>
		/// <param name="m">The Match.</param>
		/// <returns></returns>
		private static string VariableMatchEvaluator(Match m)
		{
			string retVal = null;
			foreach(IVariableProvider vr in m_VariableProviderList.Values)
			{
				// Names are lower-cased before lookup, so providers must match lower-case names.
				// The Hashtable gives no order, so which provider answers first is not fixed.
				retVal = vr[m.Groups["variablename"].Value.ToLower()];
				if(retVal != null)
				{
					break;
				}
			}
			// Unknown variables stay in the text as written, so a result may still contain ${...}.
			return retVal == null? m.Value : retVal;
		}

		/// <summary>
		/// Adds the resolver.
		/// </summary>
		/// <param name="provider">The provider.</param>
		static public void AddResolver(IVariableProvider provider)
		{
			// Removing first lets a provider with the same name replace the old one instead of
			// making Add throw.
			DeleteResolver(provider);
			m_VariableProviderList.Add(provider.ProviderName, provider);
		}

		/// <summary>
		/// Deletes the resolver.
		/// </summary>
		/// <param name="provider">The provider.</param>
		static public void DeleteResolver(IVariableProvider provider)
		{
			if(m_VariableProviderList.Contains(provider.ProviderName) == true)
			{
				m_VariableProviderList.Remove(provider.ProviderName);
			}
		}

		/// <summary>
		/// Resolves the specifed string to the full path.
		/// </summary>
		/// <param name="path">The path variable string.</param>
		/// <returns></returns>
		static public string Resolve(string path)
		{
			// Throws on a null path. Replacements are not scanned again, so a value that itself
			// holds ${...} is left as it is.
			return m_VariableRegex.Replace(path, m_VariableMatchEvaluator); 
		}

		/// <summary>
		/// Contains variables.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		static public bool ContainsVariable(string path)
		{
			MatchCollection mc = m_VariableRegex.Matches(path); 
			return mc.Count > 0;
		}
		#endregion
	}

	/// <summary>
	/// Class that represents the event args required to update a variableString object.
	/// </summary>
	public class VariableStringUpdateEventArgs : EventArgs
	{
		private string m_Value = string.Empty;
		private string m_PropertyName = string.Empty;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="VariableStringUpdateEventArgs"/> class.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="value">The value.</param>
		public VariableStringUpdateEventArgs(string propertyName, string value)
		{
			this.m_PropertyName = propertyName;
			this.m_Value = value;
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public string Value
		{
			get
			{
				return this.m_Value;
			}
			set
			{
				this.m_Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the property.
		/// </summary>
		/// <value>The name of the property.</value>
		public string PropertyName
		{
			get
			{
				return this.m_PropertyName;
			}
			set
			{
				this.m_PropertyName = value;
			}
		}
	}

	/// <summary>
	/// Class that represents a string that can contain variables.
	/// </summary>
	public class VariableString
	{
		private string m_PropertyName = string.Empty;
				
		#region Events
		/// <summary>
		/// Occurs when [get value].
		/// </summary>
		public event GetVariableValueEventHandler GetValue;
		/// <summary>
		/// Occurs when [set value].
		/// </summary>
		public event SetVariableValueEventHandler SetValue; 
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="VariableString"/> class.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		public VariableString(string propertyName)
		{
			this.m_PropertyName = propertyName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VariableString"/> class.
		/// </summary>
		public VariableString() : this(string.Empty)
		{}

		/// <summary>
		/// Gets or sets the name of the property.
		/// </summary>
		/// <value>The name of the property.</value>
		public string PropertyName
		{
			get
			{
				return this.m_PropertyName;
			}
			set
			{
				this.m_PropertyName = value;
			}
		}

		/// <summary>
		/// Gets the resolved value.
		/// </summary>
		/// <value>The resolved value.</value>
		public string ResolvedValue
		{
			get
			{
				// The value comes from the GetValue handler, which must fill e.Value; the empty
				// string is only the starting value.
				VariableStringUpdateEventArgs e = new VariableStringUpdateEventArgs(this.m_PropertyName, string.Empty);
				this.OnGetValue(e);
				// A null from the handler makes Resolve throw.
				return VariableResolver.Resolve(e.Value);
			}
		}

		/// <summary>
		/// Gets or sets the unresolved value.
		/// </summary>
		/// <value>The unresolved value.</value>
		public string UnresolvedValue
		{
			get
			{
				VariableStringUpdateEventArgs e = new VariableStringUpdateEventArgs(this.m_PropertyName, string.Empty);
				this.OnGetValue(e);
				return e.Value;
			}
			set
			{
				VariableStringUpdateEventArgs e = new VariableStringUpdateEventArgs(this.m_PropertyName, value);
				this.OnSetValue(e);
			}
		}

		/// <summary>
		/// Raises the <see cref="E:GetValue"/> event.
		/// </summary>
		/// <param name="e">The <see cref="Zalnomex.NextGeneration.Interfaces.VariableStringUpdateEventArgs"/> instance containing the event data.</param>
		private void OnGetValue(VariableStringUpdateEventArgs e)
		{
			if(this.GetValue == null)
			{
				// Both value properties depend on an owner handling storage; without one they fail
				// at once rather than returning empty.
				throw new Exception("There is no subscriber for the GetValue event");
			}
			GetValue(this, e);
		}
		
		/// <summary>
		/// Raises the <see cref="E:SetValue"/> event.
		/// </summary>
		/// <param name="e">The <see cref="Zalnomex.NextGeneration.Interfaces.VariableStringUpdateEventArgs"/> instance containing the event data.</param>
		private void OnSetValue(VariableStringUpdateEventArgs e)
		{
			if(this.SetValue == null)
			{
				throw new Exception("There is no subscriber for the SetValue event");
			}
			SetValue(this, e);
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
		/// </returns>
		public override string ToString()
		{
			// Resolving raises GetValue, so ToString throws when no handler is attached.
			return this.ResolvedValue;
		}
	}
}
