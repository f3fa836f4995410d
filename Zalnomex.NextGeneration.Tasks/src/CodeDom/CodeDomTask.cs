using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Text;
using System.Xml;

using Zalnomex.NextGeneration.Interfaces;

namespace Zalnomex.NextGeneration.Tasks.CodeDom
{
	/// <summary>
	/// Base class of the tasks that generate code through a configured CodeDom provider.
	/// </summary>
	public abstract class CodeDomTask : BaseTask
	{
		private string m_CodeDomProviderParamName = string.Empty;

		/// <summary>
		/// The generator of the chosen language; set by <see cref="CreateCodeDomProvider"/>.
		/// </summary>
		protected ICodeGenerator Generator;
		/// <summary>
		/// The options the generator writes with; set by <see cref="CreateCodeDomProvider"/>.
		/// </summary>
		protected CodeGeneratorOptions GeneratorOptions;
		/// <summary>
		/// Adds documentation comments and knows the file extension of the chosen language.
		/// </summary>
		protected DocComment comment;

		/// <summary>
		/// A reference to the current instance.
		/// </summary>
		protected readonly CodeThisReferenceExpression thisClass = new CodeThisReferenceExpression();
		/// <summary>
		/// A reference to <see cref="System.Object"/>.
		/// </summary>
		protected readonly CodeTypeReference ObjectTypeRef = new CodeTypeReference(typeof(object));
		/// <summary>
		/// A reference to <see cref="System.String"/>.
		/// </summary>
		protected readonly CodeTypeReference StringTypeRef = new CodeTypeReference(typeof(string));
		/// <summary>
		/// A reference to <see cref="System.Int32"/>.
		/// </summary>
		protected readonly CodeTypeReference Int32TypeRef = new CodeTypeReference(typeof(int));
		/// <summary>
		/// A reference to <see cref="System.Void"/>.
		/// </summary>
		protected readonly CodeTypeReference VoidTypeRef = new CodeTypeReference(typeof(void));

		/// <summary>
		/// Public, not overridable.
		/// </summary>
		protected readonly MemberAttributes PublicMember = MemberAttributes.Public | MemberAttributes.Final;
		/// <summary>
		/// Public and overridable.
		/// </summary>
		protected readonly MemberAttributes PublicVirtualMember = MemberAttributes.Public;
		/// <summary>
		/// Protected, not overridable.
		/// </summary>
		protected readonly MemberAttributes ProtectedMember = MemberAttributes.Family | MemberAttributes.Final;
		/// <summary>
		/// Protected and overridable.
		/// </summary>
		protected readonly MemberAttributes ProtectedVirtualMember = MemberAttributes.Family;
		/// <summary>
		/// Private.
		/// </summary>
		protected readonly MemberAttributes PrivateMember = MemberAttributes.Private;

		/// <summary>
		/// Gets or sets the name of the project setting that holds the key of the CodeDom provider.
		/// </summary>
		/// <value>The name of the CodeDom provider setting.</value>
		public string CodeDomProviderParamName
		{
			get
			{
				return this.m_CodeDomProviderParamName;
			}
			set
			{
				this.m_CodeDomProviderParamName = value;
			}
		}

		/// <summary>
		/// Creates the configured CodeDom provider whose key the project setting holds, and sets
		/// the generator, its options and the comment writer from it.
		/// </summary>
		protected void CreateCodeDomProvider()
		{
			string providerKey = this.m_Project.Settings[this.m_CodeDomProviderParamName];
			CodeDomProvider provider = CodeDomProviderCollection.Instance[providerKey].CreateProviderInstance();
			this.Generator = provider.CreateGenerator();
			this.GeneratorOptions = new CodeGeneratorOptions();
			this.GeneratorOptions.BracingStyle = "C";
			this.comment = new DocComment("." + provider.FileExtension);
		}

		/// <summary>
		/// Creates a compile unit.
		/// </summary>
		/// <returns></returns>
		protected CodeCompileUnit CreateCompileUnit()
		{
			return new CodeCompileUnit();
		}

		/// <summary>
		/// Creates a namespace below the project's namespace.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="subName">The name below it; left out when null or empty.</param>
		/// <returns></returns>
		protected CodeNamespace CreateNamespace(string name, string subName)
		{
			string fullName = this.m_Project.Namespace + "." + name;
			if(subName != null && subName.Length > 0)
			{
				fullName += "." + subName;
			}
			return new CodeNamespace(fullName);
		}

		/// <summary>
		/// Creates a method with the specified statements.
		/// </summary>
		/// <param name="attributes">The attributes.</param>
		/// <param name="name">The name.</param>
		/// <param name="returnType">The return type.</param>
		/// <param name="summary">The summary; no comment is added when null or empty.</param>
		/// <param name="statements">The statements.</param>
		/// <returns></returns>
		protected CodeMemberMethod CreateMethod(MemberAttributes attributes, string name, CodeTypeReference returnType, string summary, params CodeStatement[] statements)
		{
			return this.CreateMethod(attributes, name, returnType, summary, null, statements);
		}

		/// <summary>
		/// Creates a method with the specified statements.
		/// </summary>
		/// <param name="attributes">The attributes.</param>
		/// <param name="name">The name.</param>
		/// <param name="returnType">The return type.</param>
		/// <param name="summary">The summary; no comment is added when null or empty.</param>
		/// <param name="returns">The returns comment.</param>
		/// <param name="statements">The statements.</param>
		/// <returns></returns>
		protected CodeMemberMethod CreateMethod(MemberAttributes attributes, string name, CodeTypeReference returnType, string summary, string returns, params CodeStatement[] statements)
		{
			CodeMemberMethod method = new CodeMemberMethod();
			method.Attributes = attributes;
			method.Name = name;
			method.ReturnType = returnType;
			method.Statements.AddRange(statements);
			if(summary != null && summary.Length > 0)
			{
				this.comment.Add(method, summary, returns);
			}
			return method;
		}

		/// <summary>
		/// Creates a property with an empty get and set.
		/// </summary>
		/// <param name="attributes">The attributes.</param>
		/// <param name="name">The name.</param>
		/// <param name="type">The type.</param>
		/// <param name="summary">The summary; no comment is added when null or empty.</param>
		/// <returns></returns>
		protected CodeMemberProperty CreateProperty(MemberAttributes attributes, string name, CodeTypeReference type, string summary)
		{
			CodeMemberProperty property = new CodeMemberProperty();
			property.Attributes = attributes;
			property.Name = name;
			property.Type = type;
			property.HasGet = true;
			property.HasSet = true;
			if(summary != null && summary.Length > 0)
			{
				this.comment.Add(property, summary);
			}
			return property;
		}

		/// <summary>
		/// Creates a property that gets and sets the field named "m_" followed by its name.
		/// </summary>
		/// <param name="attributes">The attributes.</param>
		/// <param name="name">The name.</param>
		/// <param name="type">The type.</param>
		/// <param name="summary">The summary.</param>
		/// <returns></returns>
		protected CodeMemberProperty CreatePropertySimple(MemberAttributes attributes, string name, CodeTypeReference type, string summary)
		{
			CodeMemberProperty property = this.CreateProperty(attributes, name, type, summary);
			CodeFieldReferenceExpression field = new CodeFieldReferenceExpression(this.thisClass, "m_" + name);
			property.GetStatements.Add(new CodeMethodReturnStatement(field));
			property.SetStatements.Add(new CodeAssignStatement(field, new CodePropertySetValueReferenceExpression()));
			return property;
		}

		/// <summary>
		/// Creates a statement that invokes a method.
		/// </summary>
		/// <param name="target">The target.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="parameters">The parameters.</param>
		/// <returns></returns>
		protected CodeExpressionStatement CreateMethodInvokeStatement(CodeExpression target, string methodName, params CodeExpression[] parameters)
		{
			return new CodeExpressionStatement(new CodeMethodInvokeExpression(target, methodName, parameters));
		}

		/// <summary>
		/// Drops the characters an identifier cannot hold, so "m_@OrderID" gives "m_OrderID".
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		protected string CreateSafeName(string name)
		{
			StringBuilder safeName = new StringBuilder(name.Length);
			foreach(char c in name)
			{
				if(char.IsLetterOrDigit(c) || c == '_')
				{
					safeName.Append(c);
				}
			}
			return safeName.ToString();
		}

		/// <summary>
		/// Gets the path of a generated file in a folder below the output folder, creating the folder.
		/// </summary>
		/// <param name="folder">The folder.</param>
		/// <param name="name">The file name without extension.</param>
		/// <returns></returns>
		protected string GetOutputFilename(string folder, string name)
		{
			string folderPath = Path.Combine(this.OutputFolder, folder);
			Directory.CreateDirectory(folderPath);
			return Path.Combine(folderPath, name + this.comment.FileExtension);
		}

		/// <summary>
		/// Gets the path of a generated file in the output folder, creating the folder.
		/// </summary>
		/// <param name="name">The file name without extension.</param>
		/// <returns></returns>
		protected string GetOutputFilename(string name)
		{
			return this.GetOutputFilename(string.Empty, name);
		}

		/// <summary>
		/// Gets the DataType element of the DataProviders configuration with the specified name.
		/// </summary>
		/// <param name="dataType">The native data type.</param>
		/// <returns>The element, or null when no DataType has that name.</returns>
		protected XmlElement GetDataTypeElement(string dataType)
		{
			foreach(XmlElement element in DataProviderConfiguration.Document.GetElementsByTagName("DataType"))
			{
				if(element.GetAttribute("name") == dataType)
				{
					return element;
				}
			}
			return null;
		}
	}
}
