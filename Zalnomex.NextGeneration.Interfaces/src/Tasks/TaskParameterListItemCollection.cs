using System;
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Tasks
{
	using Zalnomex.NextGeneration.Interfaces;
	using Zalnomex.NextGeneration.Interfaces.Tasks;
	/// <summary>
	/// Poco that represents task parameter list item.
	/// </summary>
	public class TaskParameterListItem 
	{
		private string m_ParameterValue;
		private string m_DisplayText;

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskParameterListItem"/> class.
		/// </summary>
		public TaskParameterListItem()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskParameterListItem"/> class.
		/// </summary>
		/// <param name="parameterValue">Value of the parameter.</param>
		/// <param name="displayText">The display text.</param>
		public TaskParameterListItem(string parameterValue, string displayText)
		{
			// Both values may be null; nothing here defaults them.
			this.m_ParameterValue = parameterValue;
			this.m_DisplayText = displayText;
		}

		/// <summary>
		/// Gets or sets the value that will be substituted for the variable in the xml element.
		/// </summary>
		/// <value>The name of the parameter.</value>
		public string ParameterValue
		{
			get
			{
				return this.m_ParameterValue;
			}
			set
			{
				this.m_ParameterValue = value;
			}
		}

		/// <summary>
		/// Gets or sets the text that should be displayed in the drop list.
		/// </summary>
		/// <value>The display text.</value>
		public string DisplayText
		{
			get
			{
				return this.m_DisplayText;
			}
			set
			{
				this.m_DisplayText = value;
			}
		}
	}

	/// <summary>
	/// <see cref="TaskParameterListItem"/> collection class.
	/// </summary>
	public class TaskParameterListItemCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TaskParameterListItemCollection"/> class.
		/// </summary>
		public TaskParameterListItemCollection()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskParameterListItemCollection"/> class.
		/// </summary>
		/// <param name="value">The value.</param>
		public TaskParameterListItemCollection(TaskParameterListItemCollection value) : this()
		{ 
			// Copies references only; editing an item changes it in the source collection too.
			this.AddRange(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskParameterListItemCollection"/> class.
		/// </summary>
		/// <param name="value">The value.</param>
		public TaskParameterListItemCollection(TaskParameterListItem[] value) : this()
		{ 
			this.AddRange(value);
		}

		/// <summary>
		/// Gets or sets the <see cref="TaskParameterListItem"/> at the specified index.
		/// </summary>
		/// <value></value>
		public TaskParameterListItem this[ int index ]
		{
			get
			{
				// The cast throws if a foreign object reached the underlying list.
				return ((TaskParameterListItem)(this.List[index]));
			}
			set
			{
				this.List[index] = value;
			}
		}
        
		/// <summary>
		/// Adds the specified <see cref="TaskParameterListItem"/> to the end of the collection.
		/// </summary>
		/// <param name="value">The <see cref="TaskParameterListItem"/>item to add.</param>
		/// <returns></returns>
		public int Add(TaskParameterListItem value)
		{
			// Duplicate and null items are accepted.
			return this.List.Add(value);
		}

		/// <summary>
		/// Searches for the specified <see cref="TaskParameterListItem"/> and returns the zero-based index of the first occurrence within the collection.
		/// </summary>
		/// <param name="value">The <see cref="TaskParameterListItem"/>to locate in the collection.</param>
		/// <returns></returns>
		public int IndexOf( TaskParameterListItem value )
		{
			return this.List.IndexOf( value );
		}

		/// <summary>
		/// Inserts the specified <see cref="TaskParameterListItem"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index where item should be inserted.</param>
		/// <param name="value">The <see cref="TaskParameterListItem"/>to insert.</param>
		public void Insert( int index, TaskParameterListItem value )
		{
			this.List.Insert( index, value );
		}

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="value">The <see cref="TaskParameterListItem"/>to remove from the collection.</param>
		public void Remove( TaskParameterListItem value )
		{
			this.List.Remove( value );
		}

		/// <summary>
		/// Determines whether the collection contains the specified instance.
		/// </summary>
		/// <param name="value">The <see cref="TaskParameterListItem"/>to locate in the collection.</param>
		/// <returns>
		/// 	<c>true</c> if the list contains the specified instance; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(TaskParameterListItem value)
		{
			return this.List.Contains(value);
		}
            
		/// <summary>
		/// Adds the specified values.
		/// </summary>
		/// <param name="value">The values.</param>
		public void AddRange(TaskParameterListItem[] value)
		{
			// Throws on a null array.
			for (int i = 0; i < value.Length; i++)
			{
				this.Add(value[i]);
			}
		}

		/// <summary>
		/// Adds the specified values.
		/// </summary>
		/// <param name="value">The value.</param>
		public void AddRange(TaskParameterListItemCollection value)
		{
			foreach(TaskParameterListItem listItem in value)
			{
				this.Add(listItem);
			}
		}			
            
		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="index">The index.</param>
		public void CopyTo(TaskParameterListItem[] array, int index)
		{
			this.List.CopyTo(array, index); 
		}

		/// <summary>
		/// Converts to array.
		/// </summary>
		/// <returns></returns>
		public TaskParameterListItem[] ToArray() 
		{
			// Sized from the current count so CopyTo fills the array exactly.
			TaskParameterListItem[] tplis = new TaskParameterListItem[List.Count];
			CopyTo(tplis , 0);
			return tplis;
		}
	}
}
