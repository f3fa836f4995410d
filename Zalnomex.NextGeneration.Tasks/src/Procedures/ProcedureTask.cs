/*
 * Generates CodeDom data-access wrappers for the selected stored procedures and functions in the
 * project's database model. It also writes typed DataSets for their result sets and a Visual
 * Studio project that lists the generated files. OnExecute drives the run: it sets up the code
 * provider and writes an abstract ProcedureObject base, but only when that file is absent. Then,
 * for each selected procedure, it writes a DataSet (when there are result sets), a regenerated
 * <Name>ProcedureBase class, and a <Name>Procedure class that is written only if absent, and
 * finally the project file. CreateDataSet stores each result set's table name in a shared
 * hashtable, and CreateBaseClass reads it back for DataAdapter table mappings, so the DataSet step
 * must run first for each procedure. CreateProcedureObjectClass also fills fields with reusable
 * CodeDom expressions that later generated members embed.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using Zalnomex.NextGeneration.Interfaces;
using Zalnomex.NextGeneration.Interfaces.Schema;
using Zalnomex.NextGeneration.Interfaces.Tasks;
using Zalnomex.NextGeneration.Tasks.CodeDom;
using Zalnomex.NextGeneration.Tasks.VisualStudio;
using System.Collections.Generic;

namespace Zalnomex.NextGeneration.Tasks.Procedures
{
	public class ProcedureTask : CodeDomTask
	{
		/// <summary>
		/// Sets the key under which the chosen language is stored; OnGetParameters reuses
		/// CodeDomProviderParamName as the Language parameter's KeyName, so the two always agree.
		/// </summary>
		public ProcedureTask()
		{
			Description = "Procedure Execution Task";
			CodeDomProviderParamName = "CodeDomProviderForProcedures";
		}

		/// <summary>
		/// Exposes a single required Language parameter whose fixed list holds one entry per
		/// provider in CodeDomProviderCollection.Instance.
		/// </summary>
		protected override TaskParameterCollection OnGetParameters()
		{
			TaskParameterCollection parameters = new TaskParameterCollection();

			TaskParameter param = new TaskParameter("Language", typeof (string));
			param.KeyName = this.CodeDomProviderParamName;
			param.Description = "Select your preferred language for the generated code";
			param.IsRequired = true;
			param.ListType = ListType.FixedList;
			// Each item pairs provider.Key with provider.Name; an empty provider collection would
			// leave the required parameter with no choices.
			foreach (CodeDomProviderInfo provider in CodeDomProviderCollection.Instance)
			{
				param.List.Add(new TaskParameterListItem(provider.Key, provider.Name));
			}
			parameters.Add(param);

			return parameters;
		}

		/// <summary>
		/// Exceptions from any step propagate out of this method, and files written by earlier
		/// steps stay on disk.
		/// </summary>
		protected override void OnExecute()
		{
			OnStatusMessage(new StatusMessageEventArgs(StatusMessageCategory.Overview, "Generating procedure wrappers..."));

			OnStatusMessage(new StatusMessageEventArgs(StatusMessageCategory.PerformStep, "Initializing..."));
			// Done before any generation step, all of which write their compile units through
			// Generator with GeneratorOptions.
			this.CreateCodeDomProvider();

			// Recreated on each run so table names from an earlier run can't leak in; the
			// procedure count is only the initial capacity, and since one entry is stored per
			// result set the table can grow past it.
			m_DataSetTableNameList = new Hashtable(m_Project.DatabaseModel.Procedures.Count);

			// Must run before the per-procedure loop because it assigns propCommand,
			// propDbConnection, the Open/Close statements and UseConnectionAndTransactionStatement
			// that later generated members embed.
			this.CreateProcedureObjectClass();

			foreach (IProcedure procedure in m_Project.DatabaseModel.Procedures)
			{
				// Unselected procedures get no files, and CreateProject skips them the same way,
				// so the project lists only selected procedures.
				if (procedure.IsSelected)
				{
					// CreateDataSet must precede CreateBaseClass: it stores the DataSet table name
					// for each result set, which CreateBaseClass reads back through
					// GetDataSetTableName for its TableMappings.
					this.CreateDataSet(procedure);

					OnStatusMessage(new StatusMessageEventArgs(StatusMessageCategory.PerformStep, "Creating " + procedure.NameSafe + " wrapper..."));
					this.CreateBaseClass(procedure);
					// The base class is rewritten every run, while this user class is skipped when
					// its file exists, so additions made to it survive regeneration.
					this.CreateUserClass(procedure);
				}
			}
			// Runs once after all procedures; it returns without writing when the project file
			// already exists.
			this.CreateProject();

			OnStatusMessage(new StatusMessageEventArgs(StatusMessageCategory.PerformStep, "Finishing up..."));

		}

		#region Base Classes
		#region ProcedureObject class
		/// <summary>
		/// Emits the abstract ProcedureObject class that each generated ProcedureBase derives from:
		/// it wraps an IDbCommand and IDbDataAdapter built by a DatabaseAccessObjectFactory,
		/// forwards the IDbCommand contract to that command, and adds Fill, reader and XML helpers.
		/// </summary>
		private void CreateProcedureObjectClass()
		{
			string outputFile = this.GetOutputFilename("Base", "ProcedureObject");
			// The file is written only when absent, so an existing ProcedureObject, edited or not,
			// is kept as it is.
			if (File.Exists(outputFile)) return;
			OnStatusMessage(new StatusMessageEventArgs(StatusMessageCategory.PerformStep, "Creating base ProcedureObject..."));

			// first create the CodeDom for the ProcedureObject
			CodeCompileUnit procClassUnit = this.CreateCompileUnit();

			// Same namespace that CreateBaseClass uses for every ProcedureBase class.
			CodeNamespace nameSpace = this.CreateNamespace("Procedures", "Base");
			procClassUnit.Namespaces.Add(nameSpace);
			nameSpace.Imports.Add(new CodeNamespaceImport("System.Data"));
			nameSpace.Imports.Add(new CodeNamespaceImport("System.ComponentModel"));
			nameSpace.Imports.Add(new CodeNamespaceImport("ZALNOMEX.AppFramework.Data"));
			nameSpace.Imports.Add(new CodeNamespaceImport(m_Project.Namespace + ".Common"));

			CodeTypeDeclaration procClass = new CodeTypeDeclaration("ProcedureObject");
			// Because IDbCommand is declared as a base type, the generated class must implement
			// all its members; ImplementIDbCommand plus the Parameters and ExecuteReader members
			// below supply them, and Dispose covers IDisposable.
			procClass.BaseTypes.Add(this.ObjectTypeRef);
			procClass.BaseTypes.Add(typeof (IDisposable));
			procClass.BaseTypes.Add(typeof(IDbCommand));
			nameSpace.Types.Add(procClass);
			procClass.TypeAttributes = TypeAttributes.Abstract | TypeAttributes.Public;
			comment.Add(procClass, "Base class for all strongly-typed stored procedure classes");

			// The constructor assigns m_DataObjectFactory directly but sets the connection,
			// command and adapter through the DbConnection, Command and DataAdapter properties.
			CodeMemberField connField = new CodeMemberField("DatabaseConnection", "m_DbConnection");
			comment.Add(connField, "The Database Connection that will be used to read from and update the Database");
			procClass.Members.Add(connField);
			procClass.Members.Add(new CodeMemberField(typeof(IDbCommand), "m_Command"));
			procClass.Members.Add(new CodeMemberField(typeof(IDbDataAdapter), "m_DataAdapter"));
			procClass.Members.Add(new CodeMemberField("DatabaseAccessObjectFactory", "m_DataObjectFactory"));

			// Variable references are emitted as bare names, so in the generated code DbConnection
			// and DataAdapter resolve to the class's properties and m_DataObjectFactory to the
			// field.
			CodeVariableReferenceExpression dbConnection = new CodeVariableReferenceExpression("DbConnection");
			// Kept in fields because ImplementIDbCommand, CreateBaseClass and the shared
			// statements below reuse the same Command and DbConnection expressions.
			this.propCommand = new CodeVariableReferenceExpression("Command");
			CodeVariableReferenceExpression dataAdapter = new CodeVariableReferenceExpression("DataAdapter");
			CodeVariableReferenceExpression dataObjectFactory = new CodeVariableReferenceExpression("m_DataObjectFactory");

			this.propDbConnection = new CodeVariableReferenceExpression("DbConnection");
			// Ready-made DbConnection.Open() and DbConnection.Close() statements, placed in the
			// try and finally blocks of Prepare, ExecuteNonQuery and the explicit ExecuteScalar.
			this.methDbConnectionOpen = new CodeExpressionStatement(new CodeMethodInvokeExpression(this.propDbConnection, "Open"));
			this.methDbConnectionClose = new CodeExpressionStatement(new CodeMethodInvokeExpression(this.propDbConnection, "Close"));

			CodeConstructor constructor = new CodeConstructor();
			constructor.Attributes = MemberAttributes.Public;
			procClass.Members.Add(constructor);
			comment.Add(constructor, "Creates a new instance of the ProcedureObject class");
			// Order matters in the generated constructor. The factory comes first because the
			// connection, command and adapter all come from it. Command is created against
			// DbConnection as a StoredProcedure command, so DbConnection must be set before it.
			// SelectCommand is assigned last so the adapter's Fill runs this Command.
			// CreateDataObjectFactory is virtual, so a subclass override decides which factory is
			// used.
			constructor.Statements.AddRange(
				new CodeStatement[]
					{
						new CodeAssignStatement(
							dataObjectFactory,
							new CodeMethodInvokeExpression(this.thisClass, "CreateDataObjectFactory")),
						comment.BlankLine,
						new CodeAssignStatement(
							this.propDbConnection,
							new CodeObjectCreateExpression("DatabaseConnection",
							                               new CodeMethodInvokeExpression(
							                               	dataObjectFactory, "CreateConnection"))),
						new CodeAssignStatement(
							this.propCommand,
							new CodeMethodInvokeExpression(dataObjectFactory, "CreateCommand",
							                               new CodeVariableReferenceExpression("DbConnection"),
							                               new CodePropertyReferenceExpression(
							                               	new CodeTypeReferenceExpression(typeof (CommandType)), "StoredProcedure"))),
						new CodeAssignStatement(dataAdapter,
						                        new CodeMethodInvokeExpression(dataObjectFactory, "CreateDataAdapter")),
						new CodeAssignStatement(
							new CodePropertyReferenceExpression(dataAdapter,
							                                    "SelectCommand"), this.propCommand)
					});

			// Command and DataAdapter are protected, so only derived wrappers reach them;
			// DbConnection is public but gets Browsable(false), which hides it from designer
			// property grids.
			procClass.Members.Add(this.CreatePropertySimple(this.ProtectedMember, "Command", new CodeTypeReference(typeof(IDbCommand)), "The underlying IDbCommand"));
			procClass.Members.Add(this.CreatePropertySimple(this.ProtectedMember, "DataAdapter", new CodeTypeReference(typeof(IDbDataAdapter)), "The DataAdapter used to fill the DataSet with the results of the Procedure"));
			CodeMemberProperty dataBaseConnectionProperty = this.CreatePropertySimple(this.PublicMember, "DbConnection", new CodeTypeReference("DatabaseConnection"), "The Database Connection that will be used to read from and update the Database");
			procClass.Members.Add(dataBaseConnectionProperty);
			dataBaseConnectionProperty.CustomAttributes.AddRange(
				new CodeAttributeDeclaration[]
					{
						new CodeAttributeDeclaration("Browsable",
						                             new CodeAttributeArgument(new CodePrimitiveExpression(false)))
					});
			procClass.Members.Add(this.CreatePropertySimple(ProtectedMember, "DataObjectFactory", new CodeTypeReference("DatabaseAccessObjectFactory"), "The factory used to create Data objects"));

			// Built by hand because it has no setter and simply returns Command.Parameters;
			// ImplementationTypes makes it the implementation of IDbCommand.Parameters.
			CodeMemberProperty parametersProperty = new CodeMemberProperty();
			parametersProperty.Name = "Parameters";
			parametersProperty.Type = new CodeTypeReference(typeof(IDataParameterCollection));
			parametersProperty.Attributes = this.PublicMember;
			comment.Add(parametersProperty, "Gets the IDataParameterCollection");
			parametersProperty.GetStatements.Add(
				new CodeMethodReturnStatement(
					new CodePropertyReferenceExpression(this.propCommand, "Parameters")));
			parametersProperty.ImplementationTypes.Add(this.IDbCommandTypeReference);
			procClass.Members.Add(parametersProperty);

			// Two-argument overload: it forwards to the three-argument AddParameter with -1 as the
			// size, and CreateBaseClass uses it for data types without a hasLength flag.
			CodeMemberMethod addParameterMethod = base.CreateMethod(this.ProtectedMember, "AddParameter", new CodeTypeReference(typeof(IDataParameter)), null,
				new CodeMethodReturnStatement(
					new CodeMethodInvokeExpression(
						new CodeMethodReferenceExpression(this.thisClass, "AddParameter"),
						new CodeVariableReferenceExpression("name"),
						new CodeVariableReferenceExpression("dataType"),
						new CodePrimitiveExpression(-1))));
			addParameterMethod.Parameters.Add(new CodeParameterDeclarationExpression(this.StringTypeRef, "name"));
			// Typed as System.Enum so any provider's type enum, such as the clrEnum values
			// CreateBaseClass emits, can be passed.
			addParameterMethod.Parameters.Add(new CodeParameterDeclarationExpression(new CodeTypeReference(typeof(Enum)), "dataType"));
			this.comment.Add(addParameterMethod, "Creates a parameter and adds it to the Command",
				"The newly created parameter",
				new ParamComment("name", "The name of the parameter to add"),
				new ParamComment("dataType", "The native datatype of the parameter"));
			procClass.Members.Add(addParameterMethod);

			CodeMemberMethod addParameterMethodWithSize = base.CreateMethod(this.ProtectedMember, "AddParameter", new CodeTypeReference(typeof(IDataParameter)), null);
			addParameterMethodWithSize.Parameters.Add(new CodeParameterDeclarationExpression(this.StringTypeRef, "name"));
			addParameterMethodWithSize.Parameters.Add(new CodeParameterDeclarationExpression(new CodeTypeReference(typeof(Enum)), "dataType"));
			addParameterMethodWithSize.Parameters.Add(new CodeParameterDeclarationExpression(this.Int32TypeRef, "paramSize"));
			// Generated body: the factory builds the parameter from name, type and size, it is
			// appended to Command.Parameters, and the same instance is returned so the caller can
			// keep it in a field and later set its Value or Direction.
			addParameterMethodWithSize.Statements.AddRange(new CodeStatement[]
			{
				new CodeVariableDeclarationStatement(
					typeof(IDataParameter),
					"parameter",
					new CodeMethodInvokeExpression(
						new CodeVariableReferenceExpression("DataObjectFactory"),
						"CreateCommandParameter",
						new CodeVariableReferenceExpression("name"),
						new CodeVariableReferenceExpression("dataType"),
						new CodeVariableReferenceExpression("paramSize"))),
				this.CreateMethodInvokeStatement(
					new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("Command"), "Parameters"),
					"Add",
					new CodeVariableReferenceExpression("parameter")),
				new CodeMethodReturnStatement(new CodeVariableReferenceExpression("parameter"))
			});
			this.comment.Add(addParameterMethodWithSize, "Creates a parameter and adds it to the Command",
				"The newly created parameter",
				new ParamComment("name", "The name of the parameter to add"),
				new ParamComment("dataType", "The native datatype of the parameter"),
				new ParamComment("paramSize", "The maximum size of data stored in this parameter"));
			procClass.Members.Add(addParameterMethodWithSize);

			// Protected virtual hook for supplying a different factory; the default calls the
			// static CommonFactory.CreateDataObjectFactory.
			CodeMemberMethod createDataObjectFactoryMethod = this.CreateMethod(this.ProtectedVirtualMember, "CreateDataObjectFactory", new CodeTypeReference("DatabaseAccessObjectFactory"), null,
				new CodeMethodReturnStatement(
					new CodeMethodInvokeExpression(
						new CodeTypeReferenceExpression("CommonFactory"),
						"CreateDataObjectFactory")));
			this.comment.Add(createDataObjectFactoryMethod, "Creates the default DatabaseAccessObjectFactory", "A new DatabaseAccessObjectFactory instance");

			// Built once and inserted at the top of Fill, the ExecuteReader overloads, the XML
			// helpers, Prepare, ExecuteNonQuery and ExecuteScalar. It has to be assigned before
			// those methods are created, since each receives the field's current value.
			// UseConnectionAndTransaction(DbConnection) re-copies the wrapper's current Connection
			// and Transaction onto Command, so a transaction begun on DbConnection after
			// construction still applies.
			this.UseConnectionAndTransactionStatement = new CodeExpressionStatement(
					new CodeMethodInvokeExpression(this.thisClass, "UseConnectionAndTransaction", this.propDbConnection));

			procClass.Members.Add(createDataObjectFactoryMethod);

			// Fill goes straight to the adapter, whose SelectCommand is Command, and returns the
			// adapter's row count; the connection is not opened here.
			CodeMemberMethod fillMethod = this.CreateMethod(this.PublicVirtualMember, "Fill", this.Int32TypeRef, null,
				this.UseConnectionAndTransactionStatement,
				comment.BlankLine,
				new CodeMethodReturnStatement(
					new CodeMethodInvokeExpression(dataAdapter, "Fill", new CodeVariableReferenceExpression("resultSet"))));
			fillMethod.Parameters.Add(new CodeParameterDeclarationExpression(typeof (DataSet), "resultSet"));
			comment.Add(fillMethod, "Fills a DataSet using the underlying command", "The number of rows added to the DataSet", 
				new ParamComment("resultSet", "The DataSet to fill with the results of the stored procedure call."));
			procClass.Members.Add(fillMethod);

			// Swaps in a caller's DatabaseConnection and points Command at its underlying
			// Connection and Transaction. Each ProcedureBase's connection constructor calls it,
			// and the execute methods call it with DbConnection itself to refresh the transaction.
			CodeMemberMethod UseConnAndTrans = this.CreateMethod(this.PublicMember, "UseConnectionAndTransaction", this.VoidTypeRef, null,
				new CodeAssignStatement(dbConnection, new CodeVariableReferenceExpression("newConnection")),
				comment.BlankLine,
				new CodeAssignStatement(
					new CodePropertyReferenceExpression(propCommand, "Connection"),
					new CodePropertyReferenceExpression(dbConnection, "Connection")),
				new CodeAssignStatement(
					new CodePropertyReferenceExpression(propCommand, "Transaction"),
					new CodePropertyReferenceExpression(dbConnection, "Transaction")));
			UseConnAndTrans.Parameters.Add(new CodeParameterDeclarationExpression("DatabaseConnection", "newConnection"));
			comment.Add(UseConnAndTrans, "Specifies the Database connection to use for any Data Access operations",
				new ParamComment("newConnection", "the Database connection to use for any Data Access operations"));
			procClass.Members.Add(UseConnAndTrans);

			// Both ExecuteReader overloads implement IDbCommand. Neither opens nor closes
			// DbConnection, so the connection state and the reader's lifetime are left to the
			// caller.
			CodeMemberMethod executeReaderMethod = this.CreateMethod(this.PublicVirtualMember, "ExecuteReader", new CodeTypeReference(typeof (IDataReader)), null,
				this.UseConnectionAndTransactionStatement,
				new CodeMethodReturnStatement(
					new CodeMethodInvokeExpression(this.propCommand, "ExecuteReader",
					                               new CodeVariableReferenceExpression("behavior"))));
			executeReaderMethod.Parameters.Add(new CodeParameterDeclarationExpression(typeof (CommandBehavior), "behavior"));
			comment.Add(executeReaderMethod, "Executes the CommandText against the Connection, and builds an IDataReader using one of the CommandBehavior values", "An IDataReader object",
				new ParamComment("behavior", "One of the CommandBehavior values"));
			executeReaderMethod.ImplementationTypes.Add(this.IDbCommandTypeReference);
			procClass.Members.Add(executeReaderMethod);

			// Parameterless overload: same connection refresh, then Command.ExecuteReader() with
			// the default behaviour.
			CodeMemberMethod executeReaderMethod2 = this.CreateMethod(this.PublicVirtualMember, "ExecuteReader", new CodeTypeReference(typeof (IDataReader)), null,
				this.UseConnectionAndTransactionStatement,
				new CodeMethodReturnStatement(
					new CodeMethodInvokeExpression(this.propCommand, "ExecuteReader")));
			comment.Add(executeReaderMethod2, "Executes the CommandText against the Connection, and builds an IDataReader", "An IDataReader object");
			executeReaderMethod2.ImplementationTypes.Add(this.IDbCommandTypeReference);
			procClass.Members.Add(executeReaderMethod2);

			// Casts Command to SqlCommand for ExecuteXmlReader, so the XML helpers work only when
			// the factory creates SqlCommand objects; any other command type makes the cast throw
			// InvalidCastException. Unlike the two helpers below, this one does not open the
			// connection.
			CodeMemberMethod getXmlReaderMethod = CreateMethod(ProtectedMember, "GetXmlReader",
							   new CodeTypeReference(typeof(XmlReader)),
							   "Executes the Command and builds an XmlReader", "An XmlReader",
							   UseConnectionAndTransactionStatement,
							   new CodeMethodReturnStatement(
							   	new CodeMethodInvokeExpression(
							   		new CodeCastExpression(new CodeTypeReference(typeof (System.Data.SqlClient.SqlCommand)), this.propCommand), "ExecuteXmlReader")));
			procClass.Members.Add(getXmlReaderMethod);

			// Generated as try/finally, since the catch array is empty. DbConnection is opened,
			// the XML stream is loaded fully into an XmlDocument and returned, and Close in
			// finally runs on success and failure alike while exceptions still propagate.
			CodeMemberMethod getXmlDocMethod = CreateMethod(ProtectedMember, "GetXmlDocument",
							   new CodeTypeReference(typeof(XmlDocument)),
							   "Executes the Command and populates an XmlDocument", "An XmlDocument",
							   UseConnectionAndTransactionStatement,
							   new CodeTryCatchFinallyStatement(
							   	new CodeStatement[]
							   		{
							   			this.CreateMethodInvokeStatement(
							   				new CodeVariableReferenceExpression("DbConnection"),
							   				"Open"),
							   			comment.BlankLine,
							   			new CodeVariableDeclarationStatement(
							   				typeof(XmlDocument),
							   				"xmlDoc",
							   				new CodeObjectCreateExpression(typeof(XmlDocument))),
							   			this.CreateMethodInvokeStatement(
							   				new CodeVariableReferenceExpression("xmlDoc"),
							   				"Load",
							   				new CodeMethodInvokeExpression(
							   					new CodeCastExpression(typeof(System.Data.SqlClient.SqlCommand),
							   					                       new CodeVariableReferenceExpression("Command")),
							   					"ExecuteXmlReader")),
							   			new CodeMethodReturnStatement(new CodeVariableReferenceExpression("xmlDoc"))
							   		},
							   	new CodeCatchClause[] {},
							   	new CodeStatement[]
							   		{
							   			this.CreateMethodInvokeStatement(new CodeVariableReferenceExpression("DbConnection"), "Close")
							   		}));
			procClass.Members.Add(getXmlDocMethod);

			// Same open/close pattern as GetXmlDocument; the reader is closed once XPathDocument
			// has read it all, and then the finally closes the connection.
			CodeMemberMethod getXPathDocMethod = CreateMethod(ProtectedMember, "GetXPathDocument",
														 new CodeTypeReference(typeof(XPathDocument)),
														 "Executes the Command and returns an XPathDocument", "An XPathDocument",
														 UseConnectionAndTransactionStatement,
														 new CodeTryCatchFinallyStatement(
															new CodeStatement[]
						{
								this.CreateMethodInvokeStatement(
									new CodeVariableReferenceExpression("DbConnection"),
									"Open"),
								comment.BlankLine,
								new CodeVariableDeclarationStatement(typeof(XmlReader), "reader",
								                                     new CodeMethodInvokeExpression(
								                                     	new CodeCastExpression(typeof(System.Data.SqlClient.SqlCommand),
								                                     	                       new CodeVariableReferenceExpression("Command")),
								                                     	"ExecuteXmlReader")),
								new CodeVariableDeclarationStatement(typeof(XPathDocument), "doc",
								                                     new CodeObjectCreateExpression(typeof(XPathDocument),
								                                     	new CodeVariableReferenceExpression("reader"))),
								this.CreateMethodInvokeStatement(
									new CodeVariableReferenceExpression("reader"),
									"Close"),
								new CodeMethodReturnStatement(new CodeVariableReferenceExpression("doc"))
						},
															new CodeCatchClause[] {},
															new CodeStatement[]
						{
							this.CreateMethodInvokeStatement(new CodeVariableReferenceExpression("DbConnection"), "Close")
						}));
			procClass.Members.Add(getXPathDocMethod);

			// Adds the remaining IDbCommand members; it uses the Command and DbConnection
			// references, the Open/Close statements and UseConnectionAndTransactionStatement, so
			// it must run after they are assigned above.
			this.ImplementIDbCommand(procClass);

			// Implements IDisposable.Dispose by disposing the command first and then the wrapped
			// connection.
			CodeMemberMethod dispose = CreateMethod(PublicMember, "Dispose", VoidTypeRef, "Dispose of unmanaged resources",
				CreateMethodInvokeStatement(propCommand, "Dispose"),
				comment.BlankLine,
				CreateMethodInvokeStatement(dbConnection, "Dispose"));
			dispose.ImplementationTypes.Add(new CodeTypeReference(typeof (IDisposable)));

			procClass.Members.Add(dispose);

			// Directory.CreateDirectory does nothing when the folder already exists.
			Directory.CreateDirectory(this.OutputFolder);
			using (StreamWriter writer = new StreamWriter(outputFile))
			{
				Generator.GenerateCodeFromCompileUnit(procClassUnit, writer, GeneratorOptions);
			}
		}

		// CodeMember...Expression variables for commonly used members
		private CodeTypeReference IDbCommandTypeReference = new CodeTypeReference(typeof(IDbCommand));
		/// <summary>
		/// Set by CreateProcedureObjectClass to the generated Command property reference; reused by
		/// ImplementIDbCommand and CreateBaseClass.
		/// </summary>
		private CodeVariableReferenceExpression propCommand;
		/// <summary>
		/// Reference to the generated DbConnection property; the explicit IDbCommand Connection and
		/// Transaction properties forward to its members.
		/// </summary>
		private CodeVariableReferenceExpression propDbConnection;
		/// <summary>
		/// Shared DbConnection.Open() statement placed at the start of the try blocks built in
		/// ImplementIDbCommand.
		/// </summary>
		private CodeExpressionStatement methDbConnectionOpen;
		/// <summary>
		/// Shared DbConnection.Close() statement placed in the matching finally blocks.
		/// </summary>
		private CodeExpressionStatement methDbConnectionClose;
		/// <summary>
		/// Property accessors and Cancel forward to Command. Prepare, ExecuteNonQuery and
		/// ExecuteScalar open DbConnection, run, and close it in a finally. ExecuteScalar,
		/// CreateParameter, Connection and Transaction are explicit implementations, so they stay
		/// off the public surface and a ProcedureBase can declare its own typed ExecuteScalar.
		/// </summary>
		private void ImplementIDbCommand(CodeTypeDeclaration procClass)
		{
			CodeMemberProperty commandTypeProp = this.CreateProperty(PublicMember, "CommandType", new CodeTypeReference(typeof(CommandType)), "Specifies how the CommandText property is interpreted");
			CodePropertyReferenceExpression commandTypeRef = new CodePropertyReferenceExpression(propCommand, "CommandType");
			commandTypeProp.GetStatements.Add(new CodeMethodReturnStatement(commandTypeRef));
			commandTypeProp.SetStatements.Add(new CodeAssignStatement(commandTypeRef, new CodePropertySetValueReferenceExpression()));
			commandTypeProp.ImplementationTypes.Add(IDbCommandTypeReference);
			procClass.Members.Add(commandTypeProp);

			CodeMemberProperty updatedRowSourceProp = this.CreateProperty(PublicMember, "UpdatedRowSource", new CodeTypeReference(typeof(UpdateRowSource)), "Gets or sets how command results are applied to the DataRow when used by the Update method of a DataAdapter");
			CodePropertyReferenceExpression updatedRowSourceRef = new CodePropertyReferenceExpression(this.propCommand, "UpdatedRowSource");
			updatedRowSourceProp.GetStatements.Add(new CodeMethodReturnStatement(updatedRowSourceRef));
			updatedRowSourceProp.SetStatements.Add(new CodeAssignStatement(updatedRowSourceRef, new CodePropertySetValueReferenceExpression()));
			updatedRowSourceProp.ImplementationTypes.Add(IDbCommandTypeReference);
			procClass.Members.Add(updatedRowSourceProp);

			CodeMemberProperty commandTextProp = this.CreateProperty(PublicMember, "CommandText", this.StringTypeRef, "Gets or sets the text command to run against the data source");
			CodePropertyReferenceExpression commandTextRef = new CodePropertyReferenceExpression(this.propCommand, "CommandText");
			commandTextProp.GetStatements.Add(new CodeMethodReturnStatement(commandTextRef));
			commandTextProp.SetStatements.Add(new CodeAssignStatement(commandTextRef, new CodePropertySetValueReferenceExpression()));
			commandTextProp.ImplementationTypes.Add(IDbCommandTypeReference);
			procClass.Members.Add(commandTextProp);

			// Built by hand instead of through CreateProperty, but it ends up as the same get/set
			// pass-through, here to Command.CommandTimeout.
			CodeMemberProperty commandTimeoutProp = new CodeMemberProperty();
			commandTimeoutProp.Name = "CommandTimeout";
			commandTimeoutProp.Type = this.Int32TypeRef;
			commandTimeoutProp.Attributes = this.PublicMember;
			comment.Add(commandTimeoutProp, "Gets or sets the wait time before terminating the attempt to execute a command and generating an error");
			CodePropertyReferenceExpression commandTimeoutRef = new CodePropertyReferenceExpression(propCommand, "CommandTimeout");
			commandTimeoutProp.GetStatements.Add(new CodeMethodReturnStatement(commandTimeoutRef));
			commandTimeoutProp.SetStatements.Add(new CodeAssignStatement(commandTimeoutRef, new CodePropertySetValueReferenceExpression()));
			commandTimeoutProp.ImplementationTypes.Add(IDbCommandTypeReference);
			procClass.Members.Add(commandTimeoutProp);

			CodeMemberMethod cancelMethod = new CodeMemberMethod();
			cancelMethod.Name = "Cancel";
			cancelMethod.Attributes = this.PublicMember;
			comment.Add(cancelMethod, "Attempts to cancels the execution of the Command");
			// The expression is added directly; CodeStatementCollection.Add wraps it in an
			// expression statement.
			cancelMethod.Statements.Add(new CodeMethodInvokeExpression(this.propCommand, "Cancel"));
			cancelMethod.ImplementationTypes.Add(IDbCommandTypeReference);
			procClass.Members.Add(cancelMethod);

			// The connection refresh runs before the try, while the connection is still closed;
			// Close in finally runs whether or not Prepare throws.
			CodeMemberMethod prepareMethod = this.CreateMethod(this.PublicMember, "Prepare", this.VoidTypeRef,
				"Creates a prepared (or compiled) version of the command on the data source",
				this.UseConnectionAndTransactionStatement,
				new CodeTryCatchFinallyStatement(
					new CodeStatement[]
						{
							this.methDbConnectionOpen,
							this.CreateMethodInvokeStatement(this.propCommand, "Prepare")
						},
					new CodeCatchClause[] {},
					new CodeStatement[]
						{
							this.methDbConnectionClose
						}));
			prepareMethod.ImplementationTypes.Add(this.IDbCommandTypeReference);
			procClass.Members.Add(prepareMethod);

			// The generated code opens DbConnection just for the call, and the return inside try
			// still runs the finally that closes it.
			CodeMemberMethod execNonQueryMethod = CreateMethod(this.PublicVirtualMember, "ExecuteNonQuery", this.Int32TypeRef, "Executes an SQL statement and returns the number of rows affected", "The number of rows affected",
				this.UseConnectionAndTransactionStatement,
				new CodeTryCatchFinallyStatement(
					new CodeStatement[]
						{	
							this.methDbConnectionOpen,
							new CodeMethodReturnStatement(
								new CodeMethodInvokeExpression(this.propCommand, "ExecuteNonQuery"))
						},
					new CodeCatchClause[] {},
					new CodeStatement[]
						{	
							this.methDbConnectionClose
						}));
			execNonQueryMethod.ImplementationTypes.Add(this.IDbCommandTypeReference);
			procClass.Members.Add(execNonQueryMethod);

			// Private with PrivateImplementationType set, so it is emitted as an explicit
			// IDbCommand.ExecuteScalar returning object. That leaves the name ExecuteScalar free
			// for the typed public method each ProcedureBase declares, which reaches this one by
			// assigning itself to an IDbCommand variable.
			CodeMemberMethod execScalarMethod = this.CreateMethod(this.PrivateMember, "ExecuteScalar", this.ObjectTypeRef,
				"Executes the query, and returns the first column of the first row in the resultset returned by the query. Extra columns or rows are ignored.",
				"The first column of the first row in the resultset",
				this.UseConnectionAndTransactionStatement,
				new CodeTryCatchFinallyStatement(
					new CodeStatement[]
						{	
							this.methDbConnectionOpen,
							new CodeMethodReturnStatement(
								new CodeMethodInvokeExpression(this.propCommand, "ExecuteScalar"))
						},
					new CodeCatchClause[] {},
					new CodeStatement[]
						{	
							this.methDbConnectionClose
						}));
			execScalarMethod.ImplementationTypes.Add(this.IDbCommandTypeReference);
			execScalarMethod.PrivateImplementationType = this.IDbCommandTypeReference;
			procClass.Members.Add(execScalarMethod);

			// Explicit IDbCommand.CreateParameter forwarding to Command; derived wrappers add
			// their parameters through AddParameter instead.
			CodeMemberMethod createParamMethod = CreateMethod(PrivateMember, "CreateParameter", new CodeTypeReference(typeof(IDbDataParameter)), string.Empty,
				new CodeMethodReturnStatement(
					new CodeMethodInvokeExpression(this.propCommand, "CreateParameter")));
			createParamMethod.ImplementationTypes.Add(IDbCommandTypeReference);
			createParamMethod.PrivateImplementationType = this.IDbCommandTypeReference;
			procClass.Members.Add(createParamMethod);

			// The explicit IDbCommand.Connection reads and writes DbConnection.Connection, not
			// Command.Connection; the two are linked only when UseConnectionAndTransaction copies
			// one onto the other.
			CodeMemberProperty connectionProp = this.CreateProperty(PrivateMember, "Connection", new CodeTypeReference(typeof(IDbConnection)), string.Empty);
			CodePropertyReferenceExpression connectionRef = new CodePropertyReferenceExpression(propDbConnection, "Connection");
			connectionProp.GetStatements.Add(new CodeMethodReturnStatement(connectionRef));
			connectionProp.SetStatements.Add(new CodeAssignStatement(connectionRef, new CodePropertySetValueReferenceExpression()));
			connectionProp.ImplementationTypes.Add(IDbCommandTypeReference);
			connectionProp.PrivateImplementationType = this.IDbCommandTypeReference;
			procClass.Members.Add(connectionProp);

			// Transaction likewise maps to DbConnection.Transaction, so setting it through
			// IDbCommand reaches Command only at the next call that runs
			// UseConnectionAndTransaction.
			CodeMemberProperty transactionProp = this.CreateProperty(PrivateMember, "Transaction", new CodeTypeReference(typeof(IDbTransaction)), string.Empty);
			CodePropertyReferenceExpression transactionRef = new CodePropertyReferenceExpression(propDbConnection, "Transaction");
			transactionProp.GetStatements.Add(new CodeMethodReturnStatement(transactionRef));
			transactionProp.SetStatements.Add(new CodeAssignStatement(transactionRef, new CodePropertySetValueReferenceExpression()));
			transactionProp.ImplementationTypes.Add(IDbCommandTypeReference);
			transactionProp.PrivateImplementationType = this.IDbCommandTypeReference;
			procClass.Members.Add(transactionProp);

		}

		/// <summary>
		/// Writes &lt;NameSafe&gt;ProcedureBase, an abstract ProcedureObject subclass with one
		/// IDataParameter field and typed property per kept parameter. It also gets a constructor
		/// that sets CommandText, CommandType, table mappings and parameters, a connection-taking
		/// constructor, optional XML methods and a typed ExecuteScalar. It is rewritten on every
		/// run.
		/// </summary>
		private void CreateBaseClass(IProcedure procedure)
		{
			CodeCompileUnit procClassUnit = this.CreateCompileUnit();
			CodeNamespace nameSpace = this.CreateNamespace("Procedures", "Base");
			procClassUnit.Namespaces.Add(nameSpace);
			nameSpace.Imports.Add(new CodeNamespaceImport("System.Data"));
			nameSpace.Imports.Add(new CodeNamespaceImport("System.ComponentModel"));
			nameSpace.Imports.Add(new CodeNamespaceImport("ZALNOMEX.AppFramework.Data"));
			nameSpace.Imports.Add(new CodeNamespaceImport(m_Project.Namespace + ".Common"));

			CodeTypeDeclaration procClass = new CodeTypeDeclaration(procedure.NameSafe + "ProcedureBase");
			procClass.TypeAttributes = TypeAttributes.Abstract | TypeAttributes.Public;
			procClass.BaseTypes.Add("ProcedureObject");
			nameSpace.Types.Add(procClass);
			comment.Add(procClass, "Class to execute the " + procedure.Name + " procedure");

			// Comma-separated argument list for function calls; for example, parameters a and b
			// give "a, b". It stays empty for stored procedures.
			StringBuilder sbParams = new StringBuilder();
			// Parameter set-up statements collected in the loop and appended to the constructor
			// after CommandText and table mappings.
			CodeStatementCollection constructorStatements = new CodeStatementCollection();

			foreach (IProcedureParameter param in procedure.Parameters)
			{
				// && binds tighter than ||, so a parameter is skipped only when it is the
				// ReturnValue of a table or scalar function, whose result comes back from the
				// SELECT instead; a stored procedure's ReturnValue parameter is kept.
				if (param.ParameterType != ProcedureParameterType.ReturnValue ||
					procedure.ProcedureType != ProcedureType.FuncTable &&
					procedure.ProcedureType != ProcedureType.FuncScalar)
				{
					string memberName = CreateSafeName("m_" + param.Name);
					CodeMemberField memberField = new CodeMemberField(typeof(IDataParameter), memberName);
					procClass.Members.Add(memberField);

					// Only function calls get an argument list, built from every non-ReturnValue
					// parameter name in declaration order; stored procedures run by name with the
					// StoredProcedure command type set in ProcedureObject.
					if (procedure.ProcedureType != ProcedureType.Proc && param.ParameterType != ProcedureParameterType.ReturnValue)
					{
						if (sbParams.Length > 0) sbParams.Append(", ");
						sbParams.Append(param.Name);
					}

					// The data-type element must carry clrType and clrEnum attributes; the
					// attribute indexer returns null for a missing one, so .Value would throw
					// NullReferenceException.
					XmlElement dataTypeElement = GetDataTypeElement(param.DataType);
					string clrType = dataTypeElement.Attributes["clrType"].Value;
					string enumType = dataTypeElement.Attributes["clrEnum"].Value;

					CodeTypeReference typeRef = new CodeTypeReference(clrType);
					bool hasLength = false;
					// hasLength is optional and false when absent. The value is lower-cased
					// because XmlConvert.ToBoolean accepts only true, false, 1 or 0, so "True"
					// parses but any other text throws FormatException.
					XmlAttribute attHasLength = dataTypeElement.Attributes["hasLength"];
					if (attHasLength != null)
					{
						hasLength = XmlConvert.ToBoolean(attHasLength.Value.ToLower());
					}
					// The property type is the clrType name, and the getter casts the parameter's
					// Value to it, so a read succeeds only when Value holds that type, or null for
					// a reference type.
					CodeMemberProperty property = CreateProperty(PublicMember, CreateSafeName(param.Name), typeRef, "Gets and sets the " + param.Name + " parameter");
					CodePropertyReferenceExpression valueRef = new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(memberName), "Value");
					property.GetStatements.Add(new CodeMethodReturnStatement(
												new CodeCastExpression(typeRef, valueRef)));
					property.SetStatements.Add(new CodeAssignStatement(valueRef,
												new CodePropertySetValueReferenceExpression()));
					procClass.Members.Add(property);

					// Arguments for the generated AddParameter call: the parameter name as a
					// literal and the clrEnum text as a type-reference expression, plus the
					// maximum length when hasLength is set. For example, with length 50 the
					// three-argument overload receives 50; without hasLength the two-argument
					// overload supplies -1.
					ArrayList paramDeclareargs = new ArrayList();
					paramDeclareargs.Add(new CodePrimitiveExpression(param.Name));
					paramDeclareargs.Add(new CodeTypeReferenceExpression(enumType));
					if (hasLength)
					{
						paramDeclareargs.Add(new CodePrimitiveExpression(param.CharacterMaximumLength));
					}
					constructorStatements.Add(new CodeAssignStatement(
						new CodeVariableReferenceExpression(memberName),
						new CodeMethodInvokeExpression(thisClass, "AddParameter",
													 (CodeExpression[]) paramDeclareargs.ToArray(typeof(CodeExpression)))));

					// Input and Unknown keep the default direction. Any other type is mapped by
					// enum name, so those ProcedureParameterType member names must match
					// ParameterDirection members or the generated code won't compile.
					if (param.ParameterType != ProcedureParameterType.Input && param.ParameterType != ProcedureParameterType.Unknown)
					{
						constructorStatements.Add(new CodeAssignStatement(
							new CodePropertyReferenceExpression(
								new CodeVariableReferenceExpression(memberField.Name), "Direction"),
							new CodePropertyReferenceExpression(
								new CodeTypeReferenceExpression(typeof(ParameterDirection)), param.ParameterType.ToString())));
					}
				}
			}

			// Parameterless constructor whose statements are assembled in a fixed order:
			// CommandText, CommandType for functions, table mappings, then parameters.
			CodeConstructor paramConstructor = new CodeConstructor();
			paramConstructor.Attributes = MemberAttributes.Public;
			comment.Add(paramConstructor, "Creates a new instance of the " + procClass.Name + " class");
			// CommandText depends on the routine kind. With schema dbo, name Total and parameters
			// a and b, FuncScalar yields SELECT [dbo].[Total](a, b), FuncTable yields SELECT *
			// FROM [Total](a, b) without the schema, and Proc uses just the name.
			switch (procedure.ProcedureType)
			{
				case ProcedureType.FuncScalar:
					paramConstructor.Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("Command"), "CommandText"),
													new CodePrimitiveExpression(String.Format("SELECT [{0}].[{1}]({2})", procedure.Schema, procedure.Name, sbParams.ToString()))));
					break;
				case ProcedureType.FuncTable:
					paramConstructor.Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("Command"), "CommandText"),
													new CodePrimitiveExpression(String.Format("SELECT * FROM [{0}]({1})", procedure.Name, sbParams.ToString()))));
					break;
				case ProcedureType.Proc:
					paramConstructor.Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("Command"), "CommandText"),
													new CodePrimitiveExpression(procedure.Name)));
					break;
				default:
					// Thrown by the generator rather than the generated code, so an unsupported
					// routine stops the task after earlier files have already been written.
					throw new ArgumentOutOfRangeException("ProcedureType", procedure.ProcedureType, "Unknown procedure type");
			}
			// Functions are run as SELECT text, so CommandType is switched to Text. The
			// ProcedureObject constructor runs first and sets StoredProcedure, which Proc keeps.
			if (procedure.ProcedureType != ProcedureType.Proc)
			{
				paramConstructor.Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(this.propCommand, "CommandType"),
													new CodePropertyReferenceExpression(new CodeTypeReferenceExpression(typeof(CommandType)), "Text")));
			}
			paramConstructor.Statements.Add(comment.BlankLine);
			// Maps each result set's default source table name to the DataSet table chosen by
			// CreateDataSet; the adapter names results Table, Table1, Table2 and so on, so ordinal
			// 0 maps from "Table" and ordinal 2 from "Table2".
			foreach (IResultSet resultSet in procedure.ResultSets)
			{
				// Looked up by procedure.Name, the same key CreateDataSet used when storing it.
				string dataSetTableName = GetDataSetTableName(procedure.Name, resultSet.OrdinalPosition);
				string tableMappingName;
				if (resultSet.OrdinalPosition == 0)
				{
					tableMappingName = string.Empty;
				}
				else
				{
					tableMappingName = resultSet.OrdinalPosition.ToString();
				}

				CodeExpressionStatement addTableMappingStatement = CreateMethodInvokeStatement(
					new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("DataAdapter"), "TableMappings"),
					"Add",
					new CodePrimitiveExpression("Table" + tableMappingName),
					new CodePrimitiveExpression(dataSetTableName));
				paramConstructor.Statements.Add(addTableMappingStatement);
			}
			if (procedure.ResultSets.Count > 0)
			{
				paramConstructor.Statements.Add(comment.BlankLine);
			}
			procClass.Members.Add(paramConstructor);
			// Appended after the CommandText and mapping statements already in the constructor, so
			// the generated parameter set-up runs last.
			paramConstructor.Statements.AddRange(constructorStatements);

			CodeConstructor dbConnectionConstructor = new CodeConstructor();
			procClass.Members.Add(dbConnectionConstructor);
			dbConnectionConstructor.Attributes = MemberAttributes.Public;
			// The empty snippet argument makes this constructor chain to the parameterless one, so
			// CommandText, mappings and parameters are set up before UseConnectionAndTransaction
			// swaps in the given connection.
			dbConnectionConstructor.ChainedConstructorArgs.Add(new CodeSnippetExpression(string.Empty));
			dbConnectionConstructor.Parameters.Add(new CodeParameterDeclarationExpression("DatabaseConnection", "dbConnection"));
			comment.Add(dbConnectionConstructor, "Creates an instance with the specified Database context",
				new ParamComment("dbConnection", "The database connection to use"));
			dbConnectionConstructor.Statements.Add(new CodeMethodInvokeExpression(thisClass, "UseConnectionAndTransaction",
												   new CodeVariableReferenceExpression("dbConnection")));

			// Only XML result sets get public wrappers over the protected GetXmlReader,
			// GetXmlDocument and GetXPathDocument helpers, all of which need a SqlCommand.
			if (procedure.ResultSetType == ResultSetType.Xml)
			{

				// XML ExecuteReader
				CodeMemberMethod xmlReaderMethod = CreateMethod(PublicVirtualMember, "ExecuteXmlReader",
									   new CodeTypeReference(typeof(XmlReader)),
									   "Executes the Command and builds an XmlReader", "An XmlReader",
									   new CodeMethodReturnStatement(
										   new CodeMethodInvokeExpression(thisClass, "GetXmlReader")));
				procClass.Members.Add(xmlReaderMethod);

				// XmlDocument
				CodeMemberMethod xmlDocumentMethod =
					CreateMethod(PublicVirtualMember, "ExecuteXmlDocument",
								 new CodeTypeReference(typeof(XmlDocument)),
								 "Executes the Command and loads an XmlDocument", "An XmlDocument",
								 new CodeMethodReturnStatement(
									 new CodeMethodInvokeExpression(thisClass, "GetXmlDocument")));
				procClass.Members.Add(xmlDocumentMethod);

				// XPathDocument
				CodeMemberMethod xPathMethod =
					CreateMethod(PublicVirtualMember, "ExecuteXPathDocument",
								 new CodeTypeReference(typeof(XPathDocument)),
								 "Executes the Command and returns an XPathDocument", "An XPathDocument",
								 new CodeMethodReturnStatement(
									 new CodeMethodInvokeExpression(thisClass, "GetXPathDocument")));
				procClass.Members.Add(xPathMethod);
			}
			// ExecuteScalar
			string returnTypeName = "System.Object";

			// Unqualified names gain a System. prefix, so Int32 becomes System.Int32; if both
			// conditions hold, this first branch wins.
			if (procedure.ResultSetType == ResultSetType.None && procedure.ResultSets.Count > 0)
			{
				// None still reads ResultSets[0].Columns[0] when the procedure has a result set,
				// so that result set needs at least one column; otherwise indexing throws.
				returnTypeName = "System." + procedure.ResultSets[0].Columns[0].DataTypeCLR;
			}
			else if (procedure.ProcedureType == ProcedureType.FuncScalar)
			{
				// For a scalar function the return type is its ReturnValue parameter's clrType; if
				// it has none, the type stays System.Object.
				foreach (IProcedureParameter param in procedure.Parameters)
				{
					if (param.ParameterType == ProcedureParameterType.ReturnValue)
					{
						XmlElement dataTypeElement = this.GetDataTypeElement(param.DataType);
						returnTypeName = dataTypeElement.Attributes["clrType"].Value;
						break;
					}
				}
			}
			CodeTypeReference returnTypeRef = new CodeTypeReference(returnTypeName);
			// The generated body assigns this to an IDbCommand local to reach ProcedureObject's
			// explicit ExecuteScalar, which opens and closes the connection, then casts the object
			// result to the chosen type.
			CodeMemberMethod execScalarMethod = this.CreateMethod(this.PublicVirtualMember, "ExecuteScalar", returnTypeRef,
				"Executes the query, and returns the first column of the first row in the result set returned by the query. Extra columns or rows are ignored",
				"The first column of the first row in the result set",
				new CodeVariableDeclarationStatement(typeof (IDbCommand), "cmd", this.thisClass),
				new CodeMethodReturnStatement(
					new CodeCastExpression(returnTypeRef,
						new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("cmd"), "ExecuteScalar"))));
			procClass.Members.Add(execScalarMethod);

			Directory.CreateDirectory(Path.Combine(this.OutputFolder, "Base"));

			// No File.Exists check here: the base class is regenerated on every run.
			string filename = this.GetOutputFilename("Base", procedure.NameSafe + "ProcedureBase");
			using (StreamWriter writer = new StreamWriter(filename))
			{
				Generator.GenerateCodeFromCompileUnit(procClassUnit, writer, GeneratorOptions);
			}
		}

		/// <summary>
		/// Set in CreateProcedureObjectClass to this.UseConnectionAndTransaction(DbConnection) as
		/// one reusable statement.
		/// </summary>
		private CodeExpressionStatement UseConnectionAndTransactionStatement;

		/// <summary>
		/// Writes the concrete &lt;NameSafe&gt;Procedure class deriving from the regenerated base,
		/// with only the two matching constructors.
		/// </summary>
		private void CreateUserClass(IProcedure procedure)
		{
			string outputFile = this.GetOutputFilename(procedure.NameSafe + "Procedure");
			if (File.Exists(outputFile)) return;
			CodeCompileUnit procClassUnit = this.CreateCompileUnit();
			CodeNamespace nameSpace = this.CreateNamespace("Procedures", string.Empty);
			procClassUnit.Namespaces.Add(nameSpace);
			nameSpace.Imports.Add(new CodeNamespaceImport("System.Data"));
			nameSpace.Imports.Add(new CodeNamespaceImport("System.ComponentModel"));
			nameSpace.Imports.Add(new CodeNamespaceImport("ZALNOMEX.AppFramework.Data"));
			nameSpace.Imports.Add(new CodeNamespaceImport(m_Project.Namespace + ".Common"));
			// Imports the Procedures.Base namespace so the unqualified base class name resolves.
			nameSpace.Imports.Add(new CodeNamespaceImport(m_Project.Namespace + ".Procedures.Base"));

			CodeTypeDeclaration procClass = new CodeTypeDeclaration(procedure.NameSafe + "Procedure");
			procClass.TypeAttributes = TypeAttributes.Public;
			procClass.BaseTypes.Add(procedure.NameSafe + "ProcedureBase");
			nameSpace.Types.Add(procClass);
			comment.Add(procClass, "Class to execute the " + procedure.Name + " procedure");

			// Empty parameterless constructor; the implicit base call sets up command text,
			// mappings and parameters.
			CodeConstructor constructor = new CodeConstructor();
			procClass.Members.Add(constructor);
			constructor.Attributes = MemberAttributes.Public;
			comment.Add(constructor, "Creates a new instance of the " + procedure.NameSafe + "ProcedureBase");

			CodeConstructor dbConnectionConstructor = new CodeConstructor();
			procClass.Members.Add(dbConnectionConstructor);
			dbConnectionConstructor.Attributes = MemberAttributes.Public;
			dbConnectionConstructor.Parameters.Add(new CodeParameterDeclarationExpression("DatabaseConnection", "dbConnection"));
			// Passes the connection to the base constructor, which chains to its own parameterless
			// one before applying it.
			dbConnectionConstructor.BaseConstructorArgs.Add(new CodeVariableReferenceExpression("dbConnection"));
			comment.Add(dbConnectionConstructor, "Creates an instance with the specified Database context",
				new ParamComment("dbConnection", "The database connection to use"));

			// Closed in finally so the file handle is released even when generation throws.
			StreamWriter writer = new StreamWriter(outputFile);
			try
			{
				Generator.GenerateCodeFromCompileUnit(procClassUnit, writer, GeneratorOptions);
			}
			finally
			{
				writer.Close();
			}
		}
		#endregion
		#endregion Base Classes

		#region DataSet
		/// <summary>
		/// Builds an in-memory DataSet with one table per result set, saves it as an XSD, then
		/// generates a typed DataSet class from it, recording each result set's table name for
		/// CreateBaseClass. Procedures without result sets produce and record nothing.
		/// </summary>
		private void CreateDataSet(IProcedure procedure)
		{
			if (procedure.ResultSets.Count == 0) return;

			OnStatusMessage(new StatusMessageEventArgs(StatusMessageCategory.PerformStep, "Creating DataSet for " + procedure.Name + "..."));
			DataSet ds = new DataSet(procedure.NameSafe + "DataSet");
			// Table names already taken by earlier result sets of this procedure; they are left
			// out of later counts so two result sets don't claim the same base table.
			Hashtable tableList = new Hashtable();
			foreach (IResultSet resultSet in procedure.ResultSets)
			{
				// Per result set, counts how many columns come from each base table, ignoring
				// columns with a null or empty base table name.
				Hashtable tableCounts = new Hashtable();
				foreach (IResultSetColumn col in resultSet.Columns)
				{
					string tableName = col.BaseTableNameSafe;

					if (tableName != null && tableName.Length > 0 && !tableList.ContainsKey(tableName))
					{
						if (tableCounts.ContainsKey(tableName))
							tableCounts[tableName] = ((int)tableCounts[tableName]) + 1;
						else
							tableCounts[tableName] = 1;
					}
				}

				string mostMatchedTableName = "Table";

				// No usable base table: the table is named by position counting from 1, so ordinal
				// 0 becomes Table1 and ordinal 1 Table2.
				if (tableCounts.Count == 0)
				{
					mostMatchedTableName = "Table" + System.Convert.ToString((resultSet.OrdinalPosition + 1));
				}
				else
				{
					// Picks the base table contributing the most columns; for example, 3 columns
					// from Orders and 1 from Customers gives Orders. Only a strictly larger count
					// replaces the pick, so a tie goes to whichever entry Hashtable enumerates
					// first, which is not insertion order.
					int hitCount = 0;
					foreach (DictionaryEntry entry in tableCounts)
					{
						if ((int)entry.Value > hitCount)
						{
							mostMatchedTableName = (string)entry.Key;
							hitCount = (int)entry.Value;
						}
					}
				}

				// Hashtable.Add throws ArgumentException on a repeated key, as
				// DataTableCollection.Add does for a repeated table name.
				tableList.Add(mostMatchedTableName, mostMatchedTableName);
				DataTable table = new DataTable(mostMatchedTableName);
				ds.Tables.Add(table);

				// Stored under procedure.Name and the ordinal so CreateBaseClass can map source
				// table Table or TableN to this name.
				this.AddDataSetTableName(procedure.Name, resultSet.OrdinalPosition, mostMatchedTableName);

				foreach (IResultSetColumn col in resultSet.Columns)
				{
					// Unqualified CLR names get System. prepended. Type.GetType then runs without
					// throwing and ignoring case; a name without an assembly is searched only in
					// the calling assembly and the core library, and anything unresolved falls
					// back to string.
					string dotNetType = col.DataTypeCLR;
					if (dotNetType.IndexOf('.') == -1)
					{
						dotNetType = "System." + dotNetType;
					}
					Type colType = Type.GetType(dotNetType, false, true);
					if (colType == null)
					{
						colType = typeof(string);
					}
					DataColumn column = new DataColumn(col.Name, colType);
					table.Columns.Add(column);
				}
			}
			// The schema goes to a DataSets subfolder, which is created first because
			// WriteXmlSchema does not create directories.
			string xsdName = Path.Combine(OutputFolder, "DataSets", procedure.NameSafe + "DataSet.xsd");
			Directory.CreateDirectory(Path.GetDirectoryName(xsdName));
			ds.WriteXmlSchema(xsdName);


			string outputFilename = this.GetOutputFilename("DataSets", procedure.NameSafe + "DataSet");
			CodeCompileUnit codeUnit = this.CreateCompileUnit();
			CodeNamespace ns = CreateNamespace("Procedures", "DataSets");
			codeUnit.Namespaces.Add(ns);
			codeUnit.ReferencedAssemblies.Add("System.dll");
			codeUnit.ReferencedAssemblies.Add("System.Data.dll");
			codeUnit.ReferencedAssemblies.Add("System.Xml.dll");
			// Fills ns with the typed DataSet classes for the chosen provider; ValidateIdentifiers
			// then throws ArgumentException for any invalid identifier before the output file is
			// opened.
			System.Data.TypedDataSetGenerator.Generate(ds, ns, this.Generator);
			CodeGenerator.ValidateIdentifiers(ns);
			using (StreamWriter writer = new StreamWriter(outputFilename))
			{
				this.Generator.GenerateCodeFromCompileUnit(codeUnit, writer, this.GeneratorOptions);
			}
		}
		#endregion Data Set

		#region Project
		/// <summary>
		/// Writes a Visual Studio project for the generated files and references the Common project
		/// and the AppFramework assembly. The current folder is switched to the project's resolved
		/// output folder so relative paths such as Common\Common.csproj resolve there, and every
		/// normal exit restores the previous folder.
		/// </summary>
		private void CreateProject()
		{
			FolderHelper.SetCurrentFolder(m_Project.OutputFolder.ResolvedValue);
			string ext = string.Empty;

			// The project extension follows the generated file extension: .cs gives .csproj, .vb
			// gives .vbproj and .jsl gives .vjsproj; any other extension gets no project.
			switch (this.comment.FileExtension)
			{
				case ".cs":
					ext = ".csproj";
					break;
				case ".vb":
					ext = ".vbproj";
					break;
				case ".jsl":
					ext = ".vjsproj";
					break;
				default:
					FolderHelper.ChangeToPreviousFolder();
					return;
			}

			string outputPath =
				Path.Combine(this.OutputFolder, "Procedures" + ext);
			// An existing project file is left untouched, so procedures selected on later runs are
			// not added to it.
			if (File.Exists(outputPath))
			{
				FolderHelper.ChangeToPreviousFolder();
				return;
			}

			VisualStudioProject project = VisualStudioProject.Create(outputPath);

			// The Common project is always a .csproj whatever language the procedures use, and it
			// is saved after being referenced.
			VisualStudioProject commonProject = VisualStudioProject.Create(Path.Combine("Common", "Common.csproj"));
			project.AddProjectReference(commonProject);
			commonProject.Save();

			project.AddBinaryReference("ZALNOMEX.AppFramework", "..\\Components\\ZALNOMEX.AppFramework.dll");

			project.AssemblyName = m_Project.Namespace + ".Procedures";
			project.RootNamespace = m_Project.Namespace + ".Procedures";
			// ProcedureObject is listed even when its file came from an earlier run.
			project.AddFile("Base\\ProcedureObject" + this.comment.FileExtension);

			// Mirrors OnExecute's selection so only selected procedures are listed.
			foreach (IProcedure procedure in m_Project.DatabaseModel.Procedures)
			{
				if (!procedure.IsSelected) continue;
				project.AddFile("Base\\" + procedure.NameSafe + "ProcedureBase" + this.comment.FileExtension);
				project.AddFile(procedure.NameSafe + "Procedure" + this.comment.FileExtension);
				// Only procedures with result sets have DataSet files, matching CreateDataSet's
				// early return. The XSD is added as Content with MSDataSetGenerator, and the
				// generated code as a Compile item that names the XSD.
				if (procedure.ResultSets.Count > 0)
				{
					string xsdFileName = procedure.NameSafe + "DataSet" + ".xsd";
					string dataSetFileName = procedure.NameSafe + "DataSet" + this.comment.FileExtension;
					project.AddFile("DataSets\\" + xsdFileName, null, "Content", null, null, null, "MSDataSetGenerator", dataSetFileName);
					project.AddFile("DataSets\\" + dataSetFileName, "code", "Compile", xsdFileName, "True", "True", null, null);
				}

			}
			// Saved before the folder is restored, since the relative paths above depend on the
			// current folder.
			project.Save();
			FolderHelper.ChangeToPreviousFolder();
		}
		#endregion

		/// <summary>
		/// Combines name and ordinal with a ##### separator, so Orders and 1 give Orders#####1, and
		/// P1 with ordinal 1 stays apart from P with ordinal 11; a repeated key overwrites.
		/// </summary>
		private void AddDataSetTableName(string procedureName, int ordinalPosition, string tableName)
		{
			this.m_DataSetTableNameList[procedureName + "#####" + ordinalPosition] = tableName;
		}

		private string GetDataSetTableName(string procedureName, int ordinalPosition)
		{
			// A missing key yields null from the Hashtable, which Convert.ToString turns into an
			// empty string rather than throwing.
			return Convert.ToString(this.m_DataSetTableNameList[procedureName + "#####" + ordinalPosition]);
		}

		/// <summary>
		/// Created in OnExecute, filled by CreateDataSet and read by CreateBaseClass within one
		/// run.
		/// </summary>
		private Hashtable m_DataSetTableNameList;
	}
}
