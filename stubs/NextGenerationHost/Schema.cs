// Stand-in for the host program: the database schema model it hands to the tasks, read from the
// schema file instead of from a database.
using System;
using System.Globalization;
using System.Reflection;
using System.Xml;
using Zalnomex.NextGeneration.Interfaces.Schema;

namespace NextGenerationHost
{
	/// <summary>
	/// The database model: the tables and procedures of the schema file.
	/// </summary>
	public class Database : IDatabase
	{
		public ITableCollection Tables { get; private set; }
		public ITableCollection Views { get; private set; }
		public IProcedureCollection Procedures { get; private set; }
		public string QuotePrefix { get; set; }
		public string QuoteSuffix { get; set; }
		public string SchemaSeparator { get; set; }
		public bool IsDirty { get; private set; }
		public void MakeDirty() { this.IsDirty = true; }
		public void MakeClean() { this.IsDirty = false; }

		/// <summary>
		/// Reads a schema file: Database/Tables/Table and Database/Procedures/Procedure, each
		/// procedure with its Parameter and ResultSet elements, each result set with its Column
		/// elements.
		/// </summary>
		/// <param name="fileName">Name of the schema file.</param>
		/// <returns></returns>
		public static Database Load(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			Database database = new Database();
			TableCollection tables = new TableCollection();
			ProcedureCollection procedures = new ProcedureCollection();
			database.Tables = tables;
			database.Procedures = procedures;
			foreach(XmlElement tableElement in doc.SelectNodes("/Database/Tables/Table"))
			{
				tables.Add(Fill(new Table(), tableElement));
			}
			foreach(XmlElement procedureElement in doc.SelectNodes("/Database/Procedures/Procedure"))
			{
				Procedure procedure = Fill(new Procedure(), procedureElement);
				foreach(XmlElement parameterElement in procedureElement.SelectNodes("Parameter"))
				{
					procedure.Parameters.Add(Fill(new ProcedureParameter(), parameterElement));
				}
				foreach(XmlElement resultSetElement in procedureElement.SelectNodes("ResultSet"))
				{
					ResultSet resultSet = Fill(new ResultSet(), resultSetElement);
					foreach(XmlElement columnElement in resultSetElement.SelectNodes("Column"))
					{
						resultSet.Columns.Add(Fill(new ResultSetColumn(), columnElement));
					}
					procedure.ResultSets.Add(resultSet);
				}
				procedures.Add(procedure);
			}
			return database;
		}

		/// <summary>
		/// Sets each property named by an attribute of the element to the attribute's value,
		/// converted to the property's type; other attributes are there for the stylesheets.
		/// </summary>
		private static T Fill<T>(T target, XmlElement element)
		{
			foreach(XmlAttribute attribute in element.Attributes)
			{
				PropertyInfo property = typeof(T).GetProperty(attribute.Name);
				if(property == null || !property.CanWrite)
				{
					continue;
				}
				object value = property.PropertyType.IsEnum
					? Enum.Parse(property.PropertyType, attribute.Value, true)
					: Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture);
				property.SetValue(target, value, null);
			}
			return target;
		}
	}

	/// <summary>
	/// What every schema object has.
	/// </summary>
	public class SchemaObject : IDatabaseObject
	{
		public string ElementName { get; set; }
		public bool IsSelected { get; set; }
		public string UniqueKey { get; private set; }
		public string SortKey { get; private set; }
		public string FullName { get; private set; }
		public bool IsDirty { get; private set; }
		public void MakeDirty() { this.IsDirty = true; }
		public void MakeClean() { this.IsDirty = false; }
	}

	/// <summary>
	/// A list of schema objects.
	/// </summary>
	public class SchemaList<T> : StandInList<T>, IDatabaseObjectCollection
	{
		public string FullName { get; private set; }
		public void SchemaUpdateBegin() { }
		public void RemoveNonAccessedObjects() { }
		public void OnObjectAccessed(IDatabaseObject objectAccessed) { }
		public void SchemaUpdateEnd() { }
		public bool IsDirty { get; private set; }
		public void MakeDirty() { this.IsDirty = true; }
		public void MakeClean() { this.IsDirty = false; }

		/// <summary>
		/// Gets the first object that matches, or null.
		/// </summary>
		protected T Find(Predicate<T> match)
		{
			foreach(T item in this.List)
			{
				if(match(item))
				{
					return item;
				}
			}
			return default(T);
		}
	}

	public class TableCollection : SchemaList<ITable>, ITableCollection
	{
		public ITable this[string schema, string tableName] { get { return this.Find(t => t.Schema == schema && t.Name == tableName); } }
	}

	public class ProcedureCollection : SchemaList<IProcedure>, IProcedureCollection
	{
		public IProcedure this[string schema, string procedureName] { get { return this.Find(p => p.Schema == schema && p.Name == procedureName); } }
	}

	public class ProcedureParameterCollection : SchemaList<IProcedureParameter>, IProcedureParameterCollection
	{
		public IProcedureParameter this[string procedureParameterName] { get { return this.Find(p => p.Name == procedureParameterName); } }
	}

	public class ResultSetCollection : SchemaList<IResultSet>, IResultSetCollection
	{
	}

	public class ResultSetColumnCollection : SchemaList<IResultSetColumn>, IResultSetColumnCollection
	{
		public IResultSetColumn this[string resultSetColumnName] { get { return this.Find(c => c.Name == resultSetColumnName); } }
	}

	/// <summary>
	/// A table; its columns, keys and indexes are not read by any task and stay null.
	/// </summary>
	public class Table : SchemaObject, ITable
	{
		public IColumnCollection Columns { get; private set; }
		public IPrimaryKeyColumnCollection PrimaryKeyColumns { get; private set; }
		public IIndexCollection Indexes { get; private set; }
		public IForeignKeyCollection ForeignKeyChild { get; private set; }
		public IForeignKeyCollection ForeignKeyParent { get; private set; }
		public string Schema { get; set; }
		public string Name { get; set; }
		public string TableType { get; set; }
		public string Description { get; set; }
		public string NameSafe { get; set; }
		public string DescriptionName { get; set; }
		public string DescriptionExpr { get; set; }
		public string NameFriendly { get; set; }
		public string DateCreated { get; set; }
		public string DateModified { get; set; }
	}

	public class Procedure : SchemaObject, IProcedure
	{
		private ProcedureParameterCollection m_Parameters = new ProcedureParameterCollection();
		private ResultSetCollection m_ResultSets = new ResultSetCollection();

		public IProcedureParameterCollection Parameters { get { return this.m_Parameters; } }
		public IResultSetCollection ResultSets { get { return this.m_ResultSets; } }
		public string Name { get; set; }
		public string NameSafe { get; set; }
		public ProcedureType ProcedureType { get; set; }
		public string Schema { get; set; }
		public string Definition { get; set; }
		public string Description { get; set; }
		public string DateCreated { get; set; }
		public string DateModified { get; set; }
		public ProcedureReturnValueType ReturnValueType { get; set; }
		public int ProcedureNumber { get; set; }
		public ResultSetType ResultSetType { get; set; }
	}

	public class ProcedureParameter : SchemaObject, IProcedureParameter
	{
		public string Name { get; set; }
		public int OrdinalPosition { get; set; }
		public bool HasDefault { get; set; }
		public string DefaultValue { get; set; }
		public bool IsNullable { get; set; }
		public int CharacterMaximumLength { get; set; }
		public int CharacterOctetLength { get; set; }
		public int NumericPrecision { get; set; }
		public int NumericScale { get; set; }
		public string Description { get; set; }
		public string DataType { get; set; }
		public ProcedureParameterType ParameterType { get; set; }
	}

	public class ResultSet : SchemaObject, IResultSet
	{
		private ResultSetColumnCollection m_Columns = new ResultSetColumnCollection();

		public IResultSetColumnCollection Columns { get { return this.m_Columns; } }
		public int OrdinalPosition { get; set; }
	}

	public class ResultSetColumn : SchemaObject, IResultSetColumn
	{
		public string Name { get; set; }
		public string NameSafe { get; set; }
		public int OrdinalPosition { get; set; }
		public int CharacterMaximumLength { get; set; }
		public int NumericPrecision { get; set; }
		public int NumericScale { get; set; }
		public bool IsUnique { get; set; }
		public bool IsKey { get; set; }
		public string BaseColumnName { get; set; }
		public string BaseColumnNameSafe { get; set; }
		public string BaseTableName { get; set; }
		public string BaseTableNameSafe { get; set; }
		public string DataTypeCLR { get; set; }
		public bool IsNullable { get; set; }
		public string DataTypeNative { get; set; }
		public bool IsAliased { get; set; }
		public bool IsExpression { get; set; }
		public bool IsIdentity { get; set; }
		public bool IsAutoIncrement { get; set; }
		public bool IsRowVersion { get; set; }
		public bool IsLong { get; set; }
		public bool IsReadOnly { get; set; }
	}
}
