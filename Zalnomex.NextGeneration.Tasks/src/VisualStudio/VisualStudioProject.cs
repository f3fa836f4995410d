/*
 * Reads and edits Visual Studio project XML of the form /VisualStudioProject/<element>. Create
 * picks a subclass by file extension. Each subclass constructor sets its type GUID and element
 * name and then calls LoadOrCreateProject, which either loads the file or builds one from a
 * template. The edit methods change m_ProjectXmlDoc in memory and set m_IsDirty, and Save writes
 * the file only when it is dirty. m_ProjectElementName must be set before LoadOrCreateProject,
 * because Load and every XPath depend on it.
 */
using System;
using System.IO;
using System.Xml;

namespace Zalnomex.NextGeneration.Tasks.VisualStudio
{
	abstract class VisualStudioProject
	{
		/// <summary>
		/// The project GUID in uppercase with braces, taken from the file or generated.
		/// </summary>
		protected string m_Guid = string.Empty;
		protected string m_FileName = string.Empty;
		protected string m_ProjectTypeGuid = string.Empty;
		/// <summary>
		/// Set by every edit and by Load when it adds a GUID; cleared by Save.
		/// </summary>
		protected bool m_IsDirty = false;
		protected XmlDocument m_ProjectXmlDoc = new XmlDocument();
		/// <summary>
		/// The child element under the root; when it is empty, Load skips parsing.
		/// </summary>
		protected string m_ProjectElementName = string.Empty;

		#region Public Properties
		public string Name
		{
			// For "Data\Orders.csproj" the name is "Orders".
			get{	return Path.GetFileNameWithoutExtension(this.m_FileName);	}
		}

		public string Guid
		{
			get{	return this.m_Guid;	}
			set{	this.m_Guid = value;	}
		}

		public string FileName
		{
			get{	return this.m_FileName;	}
			set{	this.m_FileName = value;	}
		}

		public string ProjectTypeGuid
		{
			get{	return this.m_ProjectTypeGuid;	}
			set{	this.m_ProjectTypeGuid = value;	}
		}

		public string RootNamespace
		{
			// Returns an empty string when the project has no RootNamespace attribute.
			get{	return this.GetAttribute("Build/Settings", "RootNamespace", string.Empty);	}
			set{ this.SetAttribute("Build/Settings", "RootNamespace", value); }
		}

		public string AssemblyName
		{
			get{	return this.GetAttribute("Build/Settings", "AssemblyName", string.Empty);	}
			set{ this.SetAttribute("Build/Settings", "AssemblyName", value); }
		}
		#endregion

		public VisualStudioProject()
		{
		}
		
		#region XPath and Xml Helper functions
		protected string ProjectXPath
		{
			get
			{
				// For C# this gives "/VisualStudioProject/CSHARP".
				return "/VisualStudioProject/" + this.m_ProjectElementName;
			}
		}

		protected void LoadOrCreateProject(string filename)
		{
			this.FileName = filename;
			// The existence check uses the name as given, so a relative name depends on the
			// current folder, which the tasks set to the output folder first.
			if(System.IO.File.Exists(filename))
				this.Load();
			else
				this.CreateNew();
		}

		protected string CreateGuid()
		{
			// Guid.ToString() gives the hyphenated 36-character form; braces and uppercase match
			// the GUIDs written to project and solution files.
			return "{" + System.Guid.NewGuid().ToString().ToUpper() + "}";
		}

		private XmlNodeList GetReferenceNodeList()
		{
			if (this.ProjectXPath == string.Empty)
				return null;
			return m_ProjectXmlDoc.SelectNodes(this.ProjectXPath + "/Build/References/Reference");
		}

		private XmlNode GetReferenceByName(string referenceName)
		{
			// XPath has no escape inside a literal, so a name containing an apostrophe is placed
			// inside double quotes instead.
			string quote = referenceName.IndexOf('\'') == -1 ? "'" : "\"";
			return m_ProjectXmlDoc.SelectSingleNode(this.ProjectXPath + "/Build/References/Reference[@Name=" + quote + referenceName + quote + "]");
		}

		private XmlNode GetReferenceParentNode()
		{
			// Returns null when the project has no References element.
			return m_ProjectXmlDoc.SelectSingleNode(this.ProjectXPath + "/Build/References");
		}

		private XmlAttribute CreateAttribute(string name, string value)
		{
			XmlAttribute attr = this.m_ProjectXmlDoc.CreateAttribute(name);
			attr.Value = value;
			return attr;
		}
		#endregion

		#region Virtual Methods
		public static VisualStudioProject Create(string filename)
		{
			string extension = Path.GetExtension(filename);
			switch( extension )
			{
				case ".vbproj":
					return new VisualBasicProject(filename);
				case ".csproj":
					return new CSharpProject(filename);
				case ".vjsproj":
					return new JSharpProject(filename);
				case ".dbp":
					return new DatabaseProject(filename);
			}
			// Extensions are compared case-sensitively; any other extension throws, carrying the
			// extension as the actual value.
			throw new ArgumentOutOfRangeException("extension", extension, "Unknown project type");
		}

		protected virtual void Load()
		{
			// A subclass without an element name never reads the file.
			if (m_ProjectElementName == string.Empty)
				return;
			m_ProjectXmlDoc.Load(FileName);

			// If the project element is absent, Guid stays empty.
			XmlNode projectElement = m_ProjectXmlDoc.SelectSingleNode(ProjectXPath);
			if (projectElement != null)
			{
				// See if we have a Project Guid, update or create one
				XmlAttribute guidAttr = projectElement.Attributes["ProjectGuid"];
				if (guidAttr == null)
				{
					// A missing GUID is generated and the project is marked dirty, so Save writes
					// the GUID back and projects that reference it see a stable value.
					guidAttr = m_ProjectXmlDoc.CreateAttribute("ProjectGuid");
					this.Guid = CreateGuid();
					guidAttr.Value = this.Guid;
					projectElement.Attributes.Append(guidAttr);
					this.m_IsDirty = true;
				}
				else
				{
					this.Guid = guidAttr.Value;
				}
			}
		}

		public virtual void Save()
		{
			// A project that was not changed is not rewritten.
			if (m_IsDirty == false)
				return;

			if (File.Exists(FileName))
				Zalnomex.NextGeneration.Interfaces.FileHelper.MakeWritable(FileName);
			m_ProjectXmlDoc.Save(FileName);
			m_IsDirty = false;
		}

		protected string GetAttribute(string xpath, string attributeName, string defaultValue)
		{
			// With "Build/Settings" and "RootNamespace" under CSHARP, this gives
			// "/VisualStudioProject/CSHARP/Build/Settings/@RootNamespace".
			string attributeXPath = string.Format("/VisualStudioProject/{0}/{1}/@{2}", this.m_ProjectElementName, xpath, attributeName);
			XmlAttribute attr = m_ProjectXmlDoc.SelectSingleNode(attributeXPath) as XmlAttribute;
			if (attr == null)
				return defaultValue;
			else
				return attr.Value;
		}

		protected void SetAttribute(string xpath, string attributeName, string value)
		{
			string attributeXPath = string.Format("/VisualStudioProject/{0}/{1}/@{2}", this.m_ProjectElementName, xpath, attributeName);
			XmlAttribute attr = m_ProjectXmlDoc.SelectSingleNode(attributeXPath) as XmlAttribute;
			if (attr == null)
			{
				// A missing attribute is appended to its parent element, which must already exist
				// or the Append call fails.
				attr = m_ProjectXmlDoc.CreateAttribute(attributeName);
				string parentxpath = string.Format("/VisualStudioProject/{0}/{1}", this.m_ProjectElementName, xpath);
				XmlNode node = m_ProjectXmlDoc.SelectSingleNode(parentxpath);
				node.Attributes.Append(attr);
			}
			attr.Value = value;
			// The project is marked dirty even when the value is unchanged.
			this.m_IsDirty = true;
		}
		#endregion

		protected virtual void CreateNew()
		{
			// Any previously loaded document is discarded.
			this.m_ProjectXmlDoc = new XmlDocument();
			this.Guid = CreateGuid();

			string template = "<VisualStudioProject>\r\n" +
				"<{0} ProjectType=\"Local\" ProductVersion=\"7.10.3077\" SchemaVersion=\"2.0\" ProjectGuid=\"{1}\">\r\n" +
				"<Build>\r\n" +
				"<Settings OutputType=\"Library\" AssemblyName=\"\" RootNamespace=\"\" OptionExplicit=\"On\" OptionStrict=\"On\" >\r\n" +
				"<Config Name=\"Debug\"\t\tWarningLevel=\"4\" DefineConstants=\"DEBUG;TRACE\" DefineDebug=\"true\" DefineTrace=\"true\" />\r\n" +
				"<Config Name=\"Release\"\tWarningLevel=\"4\" DefineConstants=\"TRACE\" DefineDebug=\"false\" DefineTrace=\"true\" DebugSymbols=\"false\" Optimize=\"true\" IncrementalBuild=\"false\" />\r\n" +
				"</Settings>\r\n" +
				"<References>\r\n" +
				"<Reference Name=\"System\" AssemblyName=\"System\" />\r\n" +
				"<Reference Name=\"System.Data\" AssemblyName=\"System.Data\" />\r\n" +
				"<Reference Name=\"System.XML\" AssemblyName=\"System.Xml\" />\r\n" +
				"</References>\r\n" +
				"</Build>\r\n" +
				"<Files>\r\n" +
				"<Include/>\r\n" +
				"</Files>\r\n" +
				"</{2}>\r\n" +
				"</VisualStudioProject>";

			// {0} and {2} are both the element name, and {1} is the GUID just generated.
			string xml = string.Format(template, this.m_ProjectElementName, this.Guid, this.m_ProjectElementName);
			this.m_ProjectXmlDoc.LoadXml(xml);
			// Subclasses adjust the template here; this base method does not mark the project
			// dirty.
			OnCreateNew();
		}

		protected virtual void OnCreateNew()
		{
		}

		public void AddProjectReference(VisualStudioProject vsproject)
		{
			XmlNode node = this.GetReferenceByName(vsproject.Name);
			XmlNode refRoot = this.GetReferenceParentNode();
			// A reference with the same Name leaves the document unchanged, so repeated runs add
			// no duplicates.
			if (node != null)
				return;
			node = this.m_ProjectXmlDoc.CreateElement("Reference");
			node.Attributes.Append(this.CreateAttribute("Name", vsproject.Name));
			// The link uses the referenced project's GUID, which is why callers save that project
			// too.
			node.Attributes.Append(this.CreateAttribute("Project", vsproject.Guid));
			node.Attributes.Append(this.CreateAttribute("Package", vsproject.ProjectTypeGuid));
			refRoot.AppendChild(node);
			this.m_IsDirty = true;
		}

		public void AddBinaryReference(string referenceName, string hintPath)
		{
			XmlNode node = this.GetReferenceByName(referenceName);
			XmlNode refRoot = this.GetReferenceParentNode();
			if (node != null)
				return;
			node = this.m_ProjectXmlDoc.CreateElement("Reference");
			node.Attributes.Append(this.CreateAttribute("Name", referenceName));
			// HintPath is added only for a non-empty path.
			if (hintPath != null && hintPath != string.Empty)
				node.Attributes.Append(this.CreateAttribute("HintPath", hintPath));
			refRoot.AppendChild(node);
			this.m_IsDirty = true;
		}

		public void AddFile(string relativePath)
		{
			// The file is added as compiled code with the Code subtype.
			AddFile(relativePath, "Code", "Compile", null, null, null, null, null);
		}

		public void AddFile(string relativePath, string subType, string buildAction, string dependentUpon, string designTime, string autoGen, string generator, string lastGenOutput)
		{
			// Duplicates are not checked, so every call appends a new File element.
			XmlElement file = this.m_ProjectXmlDoc.CreateElement("File");
			// RelativePath is required, all others are optional
			file.Attributes.Append(this.CreateAttribute("RelPath", relativePath));
			if (buildAction != null && buildAction.Length > 0)
				file.Attributes.Append(this.CreateAttribute("BuildAction", buildAction));
			if (subType != null && subType.Length > 0)
				file.Attributes.Append(this.CreateAttribute("SubType", subType));
			if (dependentUpon != null && dependentUpon.Length > 0)
				file.Attributes.Append(this.CreateAttribute("DependentUpon", dependentUpon));
			if (designTime != null && designTime.Length > 0)
				file.Attributes.Append(this.CreateAttribute("DesignTime", designTime));
			if (autoGen != null && autoGen.Length > 0)
				file.Attributes.Append(this.CreateAttribute("AutoGen", autoGen));
			if (generator != null && generator.Length > 0)
				file.Attributes.Append(this.CreateAttribute("Generator", generator));
			if (lastGenOutput != null && lastGenOutput.Length > 0)
				file.Attributes.Append(this.CreateAttribute("LastGenOutput", lastGenOutput));

			string xpath = this.ProjectXPath + "/Files/Include";
			// Files/Include must exist, as it does in the creation template.
			XmlElement fileNode = this.m_ProjectXmlDoc.SelectSingleNode(xpath) as XmlElement;
			fileNode.AppendChild(file);
			this.m_IsDirty = true;
		}
	}

}
