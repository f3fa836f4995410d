/*
 * A Visual Basic project type that uses the VisualBasic element. After the base template is built,
 * OnCreateNew empties the DefineConstants of the Debug and Release configurations. It then marks
 * the project dirty so that Save writes the new file.
 */
using System.Xml;

namespace Zalnomex.NextGeneration.Tasks.VisualStudio
{
	class VisualBasicProject : VisualStudioProject
	{
		public VisualBasicProject(string filename)
		{
			base.ProjectTypeGuid = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
			this.m_ProjectElementName = "VisualBasic";
			LoadOrCreateProject(filename);
		}

		protected override void OnCreateNew()
		{
			string debugConstantsXPath = "/VisualStudioProject/VisualBasic/Build/Settings/Config[@Name='Debug']/@DefineConstants";
			XmlAttribute attr = m_ProjectXmlDoc.SelectSingleNode(debugConstantsXPath) as XmlAttribute;
			// A missing attribute is left as it is.
			if (attr != null)
				attr.Value = string.Empty;
			string releaseConstantsXPath = "/VisualStudioProject/VisualBasic/Build/Settings/Config[@Name='Release']/@DefineConstants";
			attr = m_ProjectXmlDoc.SelectSingleNode(releaseConstantsXPath) as XmlAttribute;
			if (attr != null)
				attr.Value = string.Empty;

			this.m_IsDirty = true;
		}
	}
}
