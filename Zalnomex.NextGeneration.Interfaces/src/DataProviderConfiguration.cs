using System.Configuration;
using System.Xml;

namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Class that represents the DataProvider configuration elements.
	/// </summary>
	public class DataProviderConfiguration : IConfigurationSectionHandler
	{
		private static XmlDocument m_Document;
		private static object m_Parent;
		private static object m_ConfigContext;
		private static XmlNode m_Section;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataProviderConfiguration"/> class.
		/// </summary>
		/// <remarks>This class is instansiated when the application domain is configured.</remarks>
		public DataProviderConfiguration()
		{}

		/// <summary>
		/// Initializes the <see cref="DataProviderConfiguration"/> class.
		/// </summary>
		static DataProviderConfiguration()
		{
			// Created before the section is read, because Create loads its XML into this document.
			m_Document = new XmlDocument();
			// Triggers Create, which copies the DataProviders section into Document.
			ConfigurationSettings.GetConfig("DataProviders");
		}

		/// <summary>
		/// Gets the document.
		/// </summary>
		/// <value>The document.</value>
		static public XmlDocument Document
		{
			get
			{
				return m_Document;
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
		object IConfigurationSectionHandler.Create(object parent, object configContext, System.Xml.XmlNode section)
		{
			m_Parent = parent;
			m_ConfigContext = configContext;
			m_Section = section;
			
			// Loads the whole section element, including its own tag, replacing anything loaded
			// before; a missing section means section is null and this throws.
			Document.LoadXml(m_Section.OuterXml);
			return this;
		}
		#endregion
	}
}
