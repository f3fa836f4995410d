using System;
using System.Configuration;
using System.Xml;
using System.Collections;
using System.CodeDom.Compiler;

namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Class that represents configured CodeDom providers.
	/// </summary>
	public class CodeDomProviderCollection : CollectionBase, IConfigurationSectionHandler
	{
        /// <summary>
        /// Filled only by the section handler below, which replaces it each time the section is
        /// read; stays null if the section is absent.
        /// </summary>
        static private CodeDomProviderCollection m_Instance;

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeDomProviderCollection"/> class.
		/// </summary>
		/// <remarks>This class will be instantiated when the application domain is configured.</remarks>
		public CodeDomProviderCollection()
		{}

		/// <summary>
		/// Initializes the <see cref="CodeDomProviderCollection"/> class.
		/// </summary>
		static CodeDomProviderCollection()
		{
			// Reading the section makes the configuration system run Create on a fresh instance,
			// which stores the parsed list in the static field; the return value is not used.
			ConfigurationSettings.GetConfig("CodeDomProviders");
		}

		/// <summary>
		/// Gets or sets the <see cref="CodeDomProviderInfo"/> at the specified index.
		/// </summary>
		/// <value></value>
		public CodeDomProviderInfo this[ int index ]
		{
			get
			{
				return ((CodeDomProviderInfo)(this.List[index]));
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="CodeDomProviderInfo"/> with the specified key name.
		/// </summary>
		/// <value></value>
		public CodeDomProviderInfo this[ string keyName ]
		{
			get
			{
				// Linear, case-sensitive scan; the first match wins when keys repeat, and null
				// comes back when none match.
				foreach(CodeDomProviderInfo p in this.List)
				{
					if(p.Key == keyName)
					{
						return p;
					}
				}
				return null;
			}
		}
		#region IConfigurationSectionHandler Members

		/// <summary>
		/// Creates the specified configuration data.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="configContext">The config context.</param>
		/// <param name="section">The section.</param>
		/// <returns></returns>
		object IConfigurationSectionHandler.Create(object parent, object configContext, XmlNode section)
		{
			// A new collection replaces any earlier one, so providers never pile up across
			// repeated reads.
			m_Instance = new CodeDomProviderCollection();
			
			// Only direct Provider children are read; a missing key, name or type attribute throws
			// a NullReferenceException here.
			XmlNodeList providerNodes = section.SelectNodes("Provider");
			foreach(XmlElement providerElement in providerNodes)
			{
				CodeDomProviderInfo info = new CodeDomProviderInfo(
					providerElement.Attributes["key"].Value,
					providerElement.Attributes["name"].Value,
					providerElement.Attributes["type"].Value);

				m_Instance.Add(info);
			}
			// The collection is published through Instance rather than through the returned value.
			return null;
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		static public CodeDomProviderCollection Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// Adds the specified <see cref="CodeDomProviderInfo"/> to the end of the collection.
		/// </summary>
		/// <param name="value">The <see cref="CodeDomProviderInfo"/> item to add.</param>
		/// <returns></returns>
		public int Add(CodeDomProviderInfo value)
		{
			return this.List.Add(value);
		}

		/// <summary>
		/// Determines whether the collection contains the specified instance.
		/// </summary>
		/// <param name="value">The <see cref="CodeDomProviderInfo"/>to locate in the collection.</param>
		/// <returns>
		/// 	<c>true</c> if the list contains the specified instance; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(CodeDomProviderInfo value)
		{
			return this.List.Contains(value);
		}

		/// <summary>
		/// Searches for the specified <see cref="CodeDomProviderInfo"/> and returns the zero-based index of the first occurrence within the collection.
		/// </summary>
		/// <param name="value">The <see cref="CodeDomProviderInfo"/>to locate in the collection.</param>
		/// <returns></returns>
		public int IndexOf( CodeDomProviderInfo value )
		{
			return this.List.IndexOf( value );
		}

		/// <summary>
		/// Inserts the specified <see cref="CodeDomProviderInfo"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index where item should be inserted.</param>
		/// <param name="value">The <see cref="CodeDomProviderInfo"/>to insert.</param>
		public void Insert( int index, CodeDomProviderInfo value )
		{
			this.List.Insert( index, value );
		}

		/// <summary>
		/// Removes the specified <see cref="CodeDomProviderInfo"/> instance from the collection.
		/// </summary>
		/// <param name="value">The <see cref="CodeDomProviderInfo"/>to remove from the collection.</param>
		public void Remove( CodeDomProviderInfo value )
		{
			this.List.Remove( value );
		}

		#endregion
	}

	/// <summary>
	/// Class that represents a <see cref="CodeDomProviderCollection"/> item.
	/// </summary>
	public class CodeDomProviderInfo
	{
		private string m_Key;
		private string m_Name;
		private string m_TypeName;

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeDomProviderInfo"/> class.
		/// </summary>
		public CodeDomProviderInfo()
		{}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CodeDomProviderInfo"/> class.
		/// </summary>
		/// <param name="key">A unique key.</param>
		/// <param name="name">The display name.</param>
		/// <param name="typeName">The .NET type as a string.</param>
		public CodeDomProviderInfo(string key, string name, string typeName)
		{
			this.m_Key = key;
			this.m_Name = name;
			this.m_TypeName = typeName;
		}

		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		/// <value>The key.</value>
		public string Key
		{
			get
			{
				return this.m_Key;
			}
			set
			{
				this.m_Key = value;
			}
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get
			{
				return this.m_Name;
			}
			set
			{
				this.m_Name = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the type.
		/// </summary>
		/// <value>The name of the type.</value>
		public string TypeName
		{
			get
			{
				return this.m_TypeName;
			}
			set
			{
				this.m_TypeName = value;
			}
		}

		/// <summary>
		/// Creates an instance of the <see cref="CodeDomProvider"/>.
		/// </summary>
		/// <returns></returns>
		public CodeDomProvider CreateProviderInstance()
		{
			// Throws if the type cannot be found, with case ignored in the name; an instance of a
			// type that is not a CodeDomProvider comes back as null.
			Type t = Type.GetType(this.m_TypeName, true, true);
			return Activator.CreateInstance(t) as CodeDomProvider;
		}
	}
}
