using System;
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Tasks
{
	/// <summary>
	/// Poco that represents a task parameter.
	/// </summary>
	public class TaskParameter
	{
		/// <summary>
		/// Stored untyped; the Value getter only reshapes it when Type is bool, so callers must
		/// cast for every other type.
		/// </summary>
		private object m_Value;
		private ListType m_ListType;
		private bool m_IsRequired = false;

		/// <summary>
		/// Defaults to string so a parameter built with the parameterless constructor still has a
		/// usable type.
		/// </summary>
		private Type m_Type = typeof(string);
		private string m_KeyName = string.Empty;
		private string m_DisplayName = string.Empty;
		private string m_Description = string.Empty;
		/// <summary>
		/// Created eagerly and exposed without a setter, so callers fill this instance rather than
		/// replacing it.
		/// </summary>
		private TaskParameterListItemCollection m_List = new TaskParameterListItemCollection();

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskParameter"/> class.
		/// </summary>
		public TaskParameter()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskParameter"/> class.
		/// </summary>
		/// <param name="displayName">Display name.</param>
		/// <param name="parameterType">Type of the parameter.</param>
		public TaskParameter(string displayName, Type parameterType)
		{
			this.DisplayName = displayName;
			this.Type = parameterType;
		}

		/// <summary>
		/// Gets or sets the type of the parameter.
		/// </summary>
		/// <value>The type.</value>
		public Type Type
		{
			get
			{
				return this.m_Type;
			}
			set
			{
				this.m_Type = value;
			}
		}

		/// <summary>
		/// Gets or sets name of the key.
		/// </summary>
		/// <remarks>This value is converted to an XML friendly name using XmlConvert.EncodeName()</remarks>
		/// <value>The name of the key.</value>
		public string KeyName
		{
			get
			{
				return this.m_KeyName;
			}
			set
			{
				// Encoded on the way in, so a key read back may differ from the one set: "my key"
				// is stored as "my_x0020_key". Compare against the encoded form.
				this.m_KeyName = System.Xml.XmlConvert.EncodeName(value);
			}
		}

		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>The display name.</value>
		public string DisplayName
		{
			get
			{
				return this.m_DisplayName;
			}
			set
			{
				this.m_DisplayName = value;
			}
		}

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get
			{
				return this.m_Description;
			}
			set
			{
				this.m_Description = value;
			}
		}

		/// <summary>
		/// Gets or sets if this is required.
		/// </summary>
		/// <value>The required.</value>
		public bool IsRequired
		{
			get
			{
				return this.m_IsRequired;
			}
			set
			{
				this.m_IsRequired = value;
			}
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public object Value
		{
			get
			{
				// For bool parameters the value is handed out as lower-case text, so true comes
				// back as "true" rather than "True", and a null value comes back as an empty
				// string.
				if(this.m_Type == typeof(bool))
				{
					return Convert.ToString(this.m_Value).ToLower();
				}
				else
				{
					return this.m_Value;
				}
			}
			set
			{
				this.m_Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the list.
		/// </summary>
		/// <value>The type of the list.</value>
		public ListType ListType
		{
			get
			{
				return this.m_ListType;
			}
			set
			{
				this.m_ListType = value;
			}
		}

		/// <summary>
		/// Gets the list.
		/// </summary>
		/// <value>The list.</value>
		public TaskParameterListItemCollection List
		{
			get
			{
				return this.m_List;
			}
		}
	}

	/// <summary>
	/// <see cref="TaskParameter"/> collection class.
	/// </summary>
	public class TaskParameterCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TaskParameterCollection"/> class.
		/// </summary>
		public TaskParameterCollection()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskParameterCollection"/> class.
		/// </summary>
		/// <param name="value">The value.</param>
		public TaskParameterCollection(TaskParameterCollection value) : this()
		{ 
			this.AddRange(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskParameterCollection"/> class.
		/// </summary>
		/// <param name="value">The value.</param>
		public TaskParameterCollection(TaskParameter[] value) : this()
		{ 
			this.AddRange(value);
		}

		/// <summary>
		/// Gets or sets the <see cref="TaskParameter"/> at the specified index.
		/// </summary>
		/// <value></value>
		public TaskParameter this[ int index ]
		{
			get
			{
				// The cast throws if something other than a TaskParameter was placed in the
				// underlying list.
				return ((TaskParameter)(this.List[index]));
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Determines whether the specified key name exists.
		/// </summary>
		/// <param name="keyName">Name of the key.</param>
		/// <returns>
		/// 	<c>true</c> if the specified key name exists; otherwise, <c>false</c>.
		/// </returns>
		public bool ContainsKeyName(string keyName)
		{
			// Compares against the stored key, which is already XML-encoded, so pass an encoded
			// name to get a match.
			foreach(TaskParameter tp in this.List)
			{
				if (tp.KeyName == keyName) 
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Adds the specified <see cref="TaskParameter"/> to the end of the collection.
		/// </summary>
		/// <param name="value">The <see cref="TaskParameter"/>item to add.</param>
		/// <returns></returns>
		public int Add(TaskParameter value)
		{
			// No duplicate check; use ContainsKeyName first when keys must be unique.
			return this.List.Add( value );
		}

		/// <summary>
		/// Searches for the specified <see cref="TaskParameter"/> and returns the zero-based index of the first occurrence within the collection.
		/// </summary>
		/// <param name="value">The <see cref="TaskParameter"/>to locate in the collection.</param>
		/// <returns></returns>
		public int IndexOf( TaskParameter value )
		{
			return this.List.IndexOf( value );
		}

		/// <summary>
		/// Inserts the specified <see cref="TaskParameter"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index where item should be inserted.</param>
		/// <param name="value">The <see cref="TaskParameter"/>to insert.</param>
		public void Insert( int index, TaskParameter value )
		{
			this.List.Insert( index, value );
		}

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="value">The <see cref="TaskParameter"/>to remove from the collection.</param>
		public void Remove( TaskParameter value )
		{
			this.List.Remove( value );
		}

		/// <summary>
		/// Determines whether the collection contains the specified instance.
		/// </summary>
		/// <param name="value">The <see cref="TaskParameter"/>to locate in the collection.</param>
		/// <returns>
		/// 	<c>true</c> if the list contains the specified instance; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains( TaskParameter value )
		{
			return this.List.Contains( value );
		}
            
		/// <summary>
		/// Adds the specified values.
		/// </summary>
		/// <param name="value">The values.</param>
		public void AddRange(TaskParameter[] value)
		{
			// Throws on a null array; the items themselves are added as they are, null included.
			for (int i = 0; i < value.Length; i++)
			{
				this.Add(value[i]);
			}
		}

		/// <summary>
		/// Adds the specified values.
		/// </summary>
		/// <param name="value">The value.</param>
		public void AddRange(TaskParameterCollection value)
		{
			// Adds the same instances, so both collections then share each TaskParameter.
			foreach(TaskParameter parameter in value)
			{
				this.Add(parameter);
			}
		}
		
		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="index">The index.</param>
		public void CopyTo(TaskParameter[] array, int index)
		{
			this.List.CopyTo(array, index); 
		}

		/// <summary>
		/// Converts to array.
		/// </summary>
		/// <returns></returns>
		public TaskParameter[] ToArray()
		{
			// Sized from the current count so CopyTo fills the array exactly.
			TaskParameter[] tps = new TaskParameter[List.Count];
			CopyTo( tps, 0);
			return tps;
		}
	}
}
