/*
 * Runs an XSLT stylesheet over the project's schema XML once for each node matched by an XPath
 * expression, and writes one output file per node. OnInitialize takes the stylesheet path and the
 * XPath from the task settings. OnExecute reads name=value comments at the top of the stylesheet
 * for the folder, file name template and encoding, then transforms and writes each file, calling
 * OnFileWriteAction when a target file exists or cannot be opened. OnGetParameters separately
 * reads an xsl:template with mode "parameters" to build the task's parameter list. Both
 * OnGetParameters and OnExecute switch the current folder to the parent task set's folder, so
 * relative stylesheet paths resolve there, and switch back in a finally block.
 */
namespace Zalnomex.NextGeneration.Tasks
{
	using System;
	using System.Xml;
	using System.Xml.XPath;
	using System.Xml.Xsl;
	using System.Text;
	using System.IO;
	using System.Collections;
	using System.ComponentModel;
	using Zalnomex.Diagnostics;
	using Zalnomex.NextGeneration;
	using Zalnomex.NextGeneration.Interfaces;
	using Zalnomex.NextGeneration.Interfaces.Schema;
	using Zalnomex.NextGeneration.Interfaces.Tasks;

	public class XslTransformTask : BaseTask
	{
		/// <summary>
		/// Stays ASCII unless an Encoding comment in the stylesheet names one of the recognised
		/// encodings.
		/// </summary>
		private Encoding m_FileEncoding = Encoding.ASCII; 
		private string m_XPathExpression = String.Empty;
		/// <summary>
		/// Format string whose {0} receives the selected node's value, e.g. "{0}.cs" with node
		/// value "Customer" gives "Customer.cs"; set from the stylesheet's FileName comment.
		/// </summary>
		private string m_FileNameTemplate = String.Empty;
		private string m_StylesheetFileName = String.Empty;
		

		public XslTransformTask()
		{}

		/// <summary>
		/// Turns the inner XML of the parameters template into TaskParameter objects, one per
		/// Parameter element that has a KeyName attribute; elements without KeyName are skipped.
		/// </summary>
		private TaskParameterCollection GetPropertyDescriptorsFromParameterXML (string paramXML)
		{
			// Read all the values
			TaskParameterCollection propertyDescriptors = new TaskParameterCollection();
			XmlDocument doc = new XmlDocument();
			// Wrapping in a root element lets a fragment with several sibling Parameter elements
			// load as one document.
			doc.LoadXml ("<root>" + paramXML + "</root>");
			XmlNodeList parameterList = doc.SelectNodes ("/root/Parameter");
			foreach(XmlNode parameterNode in parameterList)
			{
			    if(parameterNode.Attributes != null && parameterNode.Attributes["KeyName"] != null)
			    {
				      string keyName = parameterNode.Attributes["KeyName"].Value;
				      string displayName = this.GetParameterValue(parameterNode, "DisplayName", keyName);
				      Type type = null;
				      try
				      {
				      	string typeString = GetParameterValue(parameterNode, "Type", "System.String");
				      	// If we don't specify a namespace (i.e. System.String),
				      	// then put the System namespace in by default
				      	if(typeString.IndexOf('.') == -1)
				      	{
				      		// A bare type name such as "Int32" becomes "System.Int32"; any dotted
				      		// name is used as given.
				      		typeString = "System." + typeString;
				      	}
				      	type = Type.GetType(typeString, true);
				      }
				      catch(TypeLoadException)
				      {
				          // A type name that cannot be loaded falls back to string rather than
				          // failing the whole list.
				          type = typeof(string);
				      }
				      string description = GetParameterValue(parameterNode, "Description", string.Empty);
				      string defaultValue = GetParameterValue(parameterNode, "DefaultValue", string.Empty);
				      ListType listType = ListType.None;
				      try
				      {
				      	// Parsed case-insensitively; a missing or unrecognised value leaves
				      	// ListType.None.
				      	listType = (ListType) Enum.Parse(
				      		typeof(ListType), 
				      		GetParameterValue(parameterNode, "ListType", ListType.None.ToString()),
				      		true);
				      }
				      catch(Exception)
				      {}
				
				      TaskParameter propDescriptor = new TaskParameter(displayName, type);
				      propDescriptor.KeyName = keyName;
				      propDescriptor.Description = description;
				      propDescriptor.ListType = listType;
				      propDescriptor.Value = defaultValue;
				      try
				      {
								// XmlConvert accepts only "true", "false", "1" or "0", hence the
								// lowercasing; anything else throws FormatException and IsRequired
								// keeps its default.
								propDescriptor.IsRequired 
										= XmlConvert.ToBoolean(GetParameterValue(parameterNode, "IsRequired", "false").ToLower()); 
							}
				      catch(FormatException) {}
				      propertyDescriptors.Add(propDescriptor);
				
				      // Each ListItem child with a Value attribute becomes a list entry whose
				      // display text defaults to that value.
				      XmlNodeList listNodeList = parameterNode.SelectNodes("ListItem");
				      foreach(XmlNode listNode in listNodeList)
				      {
				      	if(listNode.Attributes != null)
				      	{
					      	XmlAttribute attribute = listNode.Attributes["Value"];
					      	if(attribute != null)
					      	{
					      		string	displayText = GetParameterValue(listNode, "DisplayText", attribute.Value);
					      		propDescriptor.List.Add(new TaskParameterListItem(attribute.Value, displayText));
					      	}
					      }
				      }
			   	}
			}
			return propertyDescriptors;
		}

		/// <summary>
		/// Treats an empty attribute the same as a missing one, so DisplayName="" still falls back
		/// to the key name.
		/// </summary>
		private string GetParameterValue(XmlNode nodeCurrent, string attributeName, string defaultValue)
		{
			if(nodeCurrent.Attributes == null)
			{
				return defaultValue;
			}
			XmlAttribute	attribute =  nodeCurrent.Attributes[attributeName];
			if(attribute == null || attribute.Value.Length == 0)
			{
				return defaultValue;
			}
			
			return attribute.Value;
		}

		/// <summary>
		/// Reads comments at the start of the stylesheet, each of the form name=value, until the
		/// first xsl:template element is reached.
		/// </summary>
		private void LoadStylesheetVariables()
		{
			bool lookingForVariables = true;
			XmlTextReader variableReader = new XmlTextReader(m_StylesheetFileName);
			variableReader.XmlResolver = null;
			try
			{
				string variableName;
				string variableValue;
			
				//skip ahead to the first comment
				while(variableReader.NodeType != XmlNodeType.Comment && !variableReader.EOF)
				{
					variableReader.Read();
				}

				// The flag is true while scanning continues and becomes false once a template element
				// is reached.
				while(lookingForVariables && !variableReader.EOF)
				{
					string commentValue = variableReader.Value;
					// Only the text between the first and second '=' is kept as the value; a
					// comment with no '=' is ignored.
					string[] arrVariable = commentValue.Split('=');
					variableName = arrVariable[0].Trim();
					if(arrVariable.GetUpperBound(0) > 0)
					{
						variableValue = arrVariable[1].Trim();
						// Strips one surrounding quote from each end, so FileName="{0}.cs" yields
						// {0}.cs.
						if(variableValue.StartsWith("\""))
						{
							variableValue = variableValue.Remove(0, 1);
						}
						if(variableValue.EndsWith("\""))
						{
							variableValue = variableValue.Remove(variableValue.Length - 1, 1);
						}
						switch(variableName)
						{
							case "Folder":
								// Folder and FileName are taken only while still empty, so the
								// first comment that sets each one wins.
								if(m_SubFolder.Length == 0)
								{
									m_SubFolder = variableValue;
								}
								break;
							case "FileName":
								if(m_FileNameTemplate.Length == 0)
								{
									m_FileNameTemplate = variableValue;
								}
								break;
							case "Encoding":
								// Names are matched case-insensitively; an unrecognised name
								// leaves the encoding unchanged.
								switch(variableValue.ToLower())
								{
									case "ascii":
										m_FileEncoding = Encoding.ASCII;
										break;
									case "bigendianunicode":
	                   m_FileEncoding = Encoding.BigEndianUnicode;
	                   break;
								  case "default":
										m_FileEncoding = Encoding.Default;
										break;
									case "unicode":
	                   m_FileEncoding = Encoding.Unicode;
	                   break;
									case "utf-7":
										m_FileEncoding = Encoding.UTF7;
										break;
									case "utf-8":
										m_FileEncoding = Encoding.UTF8;
										break;
								} 
								break;
						}
					}
				
					//keep parsing until we get to the next comment or the first template
					variableReader.Read();
					// Advances to the next comment; meeting an xsl:template element stops the
					// scan, so comments after the first template are never read as variables.
					while(lookingForVariables && variableReader.NodeType != XmlNodeType.Comment && !variableReader.EOF)
					{
						if(variableReader.Name == "xsl:template"
							&& variableReader.NodeType == XmlNodeType.Element
							&& !variableReader.EOF)
						{
							lookingForVariables = false;
						}
						variableReader.Read();
					}
				}
			}
			finally
			{
				variableReader.Close();
			}
		}

		/// <summary>
		/// Placeholders are filled in argument order except {5}, the directory, which the layout
		/// shows after the options text and before the template and task set names.
		/// </summary>
		private string CreateFileActionMessage(string fileName, string status, string usersOptions, string templateFileName, string taskSetName) 
		{			
			string message = "The file {0}, {1}.\r\n\r\n{2}\r\n\r\nThe file is located at\r\n{5}\r\n\r\nTemplate:\t{3}\r\nTemplate Set:\t{4}";
			return String.Format(message, Path.GetFileName(fileName), status, usersOptions, Path.GetFileName(templateFileName), taskSetName, Path.GetDirectoryName(fileName));
		}

		/// <summary>
		/// Settings with empty values are skipped; names are compared case-insensitively and only
		/// "command" and "xpath" are used.
		/// </summary>
		protected override void OnInitialize(IProject project, IDatabase database, TaskSettingCollection settings) 
		{
			base.OnInitialize (project, database, settings);
			foreach(TaskSetting setting in settings)
			{
				if(setting.Value.Length > 0)
				{
					switch(setting.Name.ToLower())
					{
						case "command":
							m_StylesheetFileName = setting.Value;
							m_Description = "Transform " + m_StylesheetFileName;
							break;
						case "xpath":
							m_XPathExpression = setting.Value;
							break;
					}
				}
			}   
		}

		protected override TaskParameterCollection OnGetParameters() 
		{
			// The stylesheet path may be relative to the task set file, so the current folder is
			// switched before opening it.
			FolderHelper.SetCurrentFolder(Path.GetDirectoryName(base.m_ParentTaskSet.FileName.ResolvedValue));
			XmlTextReader variableReader = new XmlTextReader(m_StylesheetFileName);
			variableReader.XmlResolver = null;
			
			try 
			{
				while(!variableReader.EOF)
				{
					while(variableReader.NodeType != XmlNodeType.Element && !variableReader.EOF)
					{
						variableReader.Read();
					}
					// Scans element by element for an xsl:template whose mode attribute equals
					// "parameters" in any case; its inner XML is parsed and returned at once.
					if(variableReader.Name == "xsl:template")
					{
						string mode = variableReader.GetAttribute("mode");
						if (mode != null) 
						{
							if (mode.ToLower() == "parameters")
							{
								// Returning from inside try still runs the finally block, which
								// restores the folder and closes the reader.
								return GetPropertyDescriptorsFromParameterXML(variableReader.ReadInnerXml());
							} 
							variableReader.Read();
						}
						else 
						{
							variableReader.Read();
						}
					}
					else 
					{
						variableReader.Read();
					}
				}
			}
			catch(Exception)
			{
				// Ignore this exception as it just means the stylesheet doesn't have a parameter
				// node declared. 
			}
			finally 
			{
				FolderHelper.ChangeToPreviousFolder();
				variableReader.Close();
			}

			// Reached when no parameters template exists or when any exception was swallowed
			// above, giving an empty collection.
			return new TaskParameterCollection();
		}

		protected override void OnExecute() 
		{
			string statusMessage = String.Empty;
			// The schema XML file is the input document for every transform.
			string schemaFile = m_Project.SchemaFilePath.ResolvedValue;
	
			// Change to the directory of the parent task set
			FolderHelper.SetCurrentFolder(Path.GetDirectoryName(base.m_ParentTaskSet.FileName.ResolvedValue));

			try
			{
				if (!File.Exists(m_StylesheetFileName))
				{
					// Raised inside try so the finally block still restores the previous folder.
					throw new FileNotFoundException("Could not find XSL Stylesheet file\n" + m_StylesheetFileName, m_StylesheetFileName);
				}

				// Read the whole header of m_StylesheetFileName
				// The first comments should declare some variables (Folder, FileName and encoding)
				LoadStylesheetVariables();
     
				TraceWriter.Verbose("TransformXslItem", "Transform", "m_StylesheetFileName='" + m_StylesheetFileName + "' XPath='" + m_XPathExpression + "'");

				// make sure the directory exists
				Directory.CreateDirectory(OutputFolder);
      
				XmlDocument xmlData = new XmlDocument();
				// With no resolver, external references in the schema file are not fetched while
				// loading.
				xmlData.XmlResolver = null;
				xmlData.Load(schemaFile);
				XmlElement documentElement = xmlData.DocumentElement;
				XPathNavigator nav = documentElement.CreateNavigator();
				XPathExpression exprSelectItems = nav.Compile(m_XPathExpression);

				XslTransform myTransformer = new XslTransform();
				myTransformer.Load(m_StylesheetFileName);
				// Each node matched by the XPath yields one output file named from its string
				// value.
				XPathNodeIterator selectedNodes = nav.Select(exprSelectItems);
				bool writeOutputFile = true;
				bool useWriteProtectionOverride = false;
				StreamWriter outputFS = null;
				while (selectedNodes.MoveNext())
				{
					// OutputFolder is joined by plain concatenation, so any separator must already
					// be part of OutputFolder or the template.
					string outputFileName = String.Format(OutputFolder + m_FileNameTemplate, selectedNodes.Current.Value);
					writeOutputFile = true;
					FileWriteActionEventArgs fileWriteActionEventArgs = null;

					FileAttributes fileAttributes = FileAttributes.Normal;
					bool isFileReadOnly = false;
					bool isFileWriteProtected = false;

					if(File.Exists(outputFileName)) 
					{
						fileAttributes = File.GetAttributes(outputFileName);
						// True when the ReadOnly bit is set in the file's attributes.
						isFileReadOnly = Convert.ToBoolean(fileAttributes & FileAttributes.ReadOnly);
						isFileWriteProtected	= isFileReadOnly;	

						// Overwrite never asks; OverwriteWhenWriteProtected asks only for
						// read-only files; Prompt asks for every existing file; any other value
						// throws.
						switch(m_OverwritePromptAction) 
						{
							case FileOverwritePromptAction.Overwrite:
								useWriteProtectionOverride = false;
								break;
							case FileOverwritePromptAction.OverwriteWhenWriteProtected:
								useWriteProtectionOverride = isFileReadOnly;
								//present dialog if useWriteProtectionOverride status is false.
								statusMessage = CreateFileActionMessage(outputFileName, "cannot be written because it is write-protected", "You can either skip writing this file, or have the write-protection removed automatically and overwrite the file in its current location.", m_StylesheetFileName, m_ParentTaskSet.Name);
								break;
							case FileOverwritePromptAction.Prompt: 
								useWriteProtectionOverride = true;
								if(isFileWriteProtected) 
								{
									statusMessage = CreateFileActionMessage(outputFileName, "already exists on disk and is write-protected", "You can either skip writing this file, or have the write-protection removed automatically and overwrite the file in its current location.", m_StylesheetFileName, m_ParentTaskSet.Name);
								}
								else 
								{
									statusMessage = CreateFileActionMessage(outputFileName, "already exists on disk", "You can either skip writing this file, or overwrite the file in its current location.", m_StylesheetFileName, m_ParentTaskSet.Name);
								}
								break;
							default:
								throw new ArgumentException("Unknown FileOverwritePromptAction Type: " + m_OverwritePromptAction, "FileOverwritePromptAction");
						}

						if(useWriteProtectionOverride) 
						{
							// The handler's answer decides the file: Skip leaves it untouched,
							// Overwrite clears write protection first.
							fileWriteActionEventArgs = OnFileWriteAction(outputFileName, statusMessage, m_StylesheetFileName, m_ParentTaskSet.Name);
							if(fileWriteActionEventArgs.ActionToTake==FileAction.Skip) 
							{
								writeOutputFile = false;
							}
							else if(fileWriteActionEventArgs.ActionToTake == FileAction.Overwrite) 
							{
								FileHelper.MakeWritable(outputFileName);
							}
						}
					}

					if(writeOutputFile) 
					{
						//try to open the file until successful, or until the answer from the dialog is not to overwrite.
						statusMessage = CreateFileActionMessage(outputFileName, "cannot be written because it is write-protected", "You can either skip writing this file, or have the write-protection removed automatically and overwrite the file in its current location.", m_StylesheetFileName, m_ParentTaskSet.Name);
						fileWriteActionEventArgs = new FileWriteActionEventArgs(outputFileName, statusMessage, m_StylesheetFileName, m_ParentTaskSet.Name);
						fileWriteActionEventArgs.ActionToTake = FileAction.Retry;
						// Starts at Retry so at least one open is attempted; success sets
						// Overwrite to leave the loop, and a denied open asks again, retrying
						// after MakeWritable only when the answer is Overwrite.
						while(fileWriteActionEventArgs.ActionToTake == FileAction.Retry) 
						{
							try 
							{
								outputFS = new StreamWriter(outputFileName, false, this.m_FileEncoding);
								//Success, exit while loop.
								fileWriteActionEventArgs.ActionToTake = FileAction.Overwrite;
							}
							catch (UnauthorizedAccessException) 
							{						
								//Failure, file is write-protected
								fileWriteActionEventArgs = OnFileWriteAction(outputFileName, statusMessage, m_StylesheetFileName, m_ParentTaskSet.Name);
								if(fileWriteActionEventArgs.ActionToTake == FileAction.Overwrite) 
								{
									FileHelper.MakeWritable(outputFileName);
									fileWriteActionEventArgs.ActionToTake = FileAction.Retry;
								}
							}
						}
					
						// A Skip from the retry loop ends the loop over all remaining nodes, not
						// only this file.
						if(fileWriteActionEventArgs.ActionToTake == FileAction.Skip) 
						{
							break;
						} 

						try 
						{
							XsltArgumentList argList = new XsltArgumentList();
							// The selected node reaches the stylesheet only through the ObjectName
							// parameter; the transform itself always runs on the whole document
							// element.
							argList.AddParam("ObjectName", String.Empty, selectedNodes.Current.Value);
					
							foreach(DictionaryEntry entry in m_Project.Settings) 
							{
								if(entry.Value.GetType()==typeof(bool)) 
								{
									// Booleans are lowercased so "True" becomes "true", the form
									// XSLT boolean literals use.
									argList.AddParam(entry.Key.ToString(), String.Empty, entry.Value.ToString().ToLower());
								}
								else 
								{
									argList.AddParam(entry.Key.ToString(), string.Empty, entry.Value.ToString());
								}
							}

							StringWriter sw = new StringWriter();
							// Unlike the schema load, this passes an XmlUrlResolver, so the
							// stylesheet's document() and similar references can be resolved.
							myTransformer.Transform(documentElement, argList, sw, new XmlUrlResolver());
							string filecontents = sw.ToString();
							// Output is trimmed and ends with exactly one newline regardless of
							// the whitespace the stylesheet emits.
							filecontents = filecontents.Trim();
							filecontents = filecontents + Environment.NewLine;
							//write the whole string
							outputFS.Write(filecontents);
						}
						catch(XsltCompileException e)
						{
							throw e;
						}
						catch (Exception exc) 
						{	//Catch any other errors such as XSLT problems.
							throw exc;
						}
						finally 
						{
							// Closes this node's writer whether or not the transform succeeded.
							outputFS.Close();
						}
					}
				}
			}
			finally
			{
				// Restores the folder that was current before the task set's folder was selected.
				FolderHelper.ChangeToPreviousFolder();
			}
		}
	}
}
