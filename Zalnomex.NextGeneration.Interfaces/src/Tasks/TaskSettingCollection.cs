using System;
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Tasks
{
	/// <summary>
	/// Poco that represents a setting.
	/// </summary>
	public class TaskSetting 
	{
		/// <summary>
		/// Name and value stay null until set; nothing defaults them to empty.
		/// </summary>
		private string m_Name;
		private string m_Value;

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskSetting"/> class.
		/// </summary>
		public TaskSetting()
		{}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TaskSetting"/> class.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <param name="settingValue">The setting value.</param>
		public TaskSetting(string settingName, string settingValue)
		{
			this.m_Name = settingName;
			this.m_Value = settingValue;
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
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public string Value
		{
			get
			{
				return this.m_Value;
			}
			set
			{
				this.m_Value = value;
			}
		}
	}

	/// <summary>
	/// <see cref="TaskSetting"/> collection class.
	/// </summary>
	public class TaskSettingCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TaskSettingCollection"/> class.
		/// </summary>
		public TaskSettingCollection()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskSettingCollection"/> class.
		/// </summary>
		/// <param name="value">The value.</param>
		public TaskSettingCollection(TaskSetting[] value)
		{
			// This constructor does not chain to the parameterless one, which is empty anyway; a
			// null array throws here.
			this.AddRange(value);
		}

		/// <summary>
		/// Gets or sets the <see cref="TaskSetting"/> at the specified index.
		/// </summary>
		/// <value></value>
		public TaskSetting this[ int index ]
		{
			get
			{
				return ((TaskSetting)(this.List[index]));
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Adds the specified <see cref="TaskSetting"/> to the end of the collection.
		/// </summary>
		/// <param name="value">The <see cref="TaskSetting"/>item to add.</param>
		/// <returns></returns>
		public int Add(TaskSetting value)
		{
			// Names are not checked, so two settings may share a name.
			return this.List.Add(value);
		}

		/// <summary>
		/// Searches for the specified <see cref="TaskSetting"/> and returns the zero-based index of the first occurrence within the collection.
		/// </summary>
		/// <param name="value">The <see cref="TaskSetting"/>to locate in the collection.</param>
		/// <returns></returns>
		public int IndexOf( TaskSetting value )
		{
			return this.List.IndexOf( value );
		}

		/// <summary>
		/// Inserts the specified <see cref="TaskSetting"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index where item should be inserted.</param>
		/// <param name="value">The <see cref="TaskSetting"/>to insert.</param>
		public void Insert( int index, TaskSetting value )
		{
			this.List.Insert( index, value );
		}

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="value">The <see cref="TaskSetting"/>to remove from the collection.</param>
		public void Remove( TaskSetting value )
		{
			this.List.Remove( value );
		}

		/// <summary>
		/// Determines whether the collection contains the specified instance.
		/// </summary>
		/// <param name="value">The <see cref="TaskSetting"/>to locate in the collection.</param>
		/// <returns>
		/// 	<c>true</c> if the list contains the specified instance; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains( TaskSetting value )
		{
			return this.List.Contains( value );
		}
            
		/// <summary>
		/// Adds the specified values.
		/// </summary>
		/// <param name="value">The values.</param>
		public void AddRange( TaskSetting[] value )
		{
			for(int i = 0; i < value.Length; i++)
			{
				this.Add(value[i]);
			}
		}

		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="index">The index.</param>
		public void CopyTo(TaskSetting[] array, int index)
		{
			this.List.CopyTo(array, index); 
		}

		/// <summary>
		/// Converts to array.
		/// </summary>
		/// <returns></returns>
		public TaskSetting[] ToArray() 
		{
			// Sized from Count so CopyTo fills the array exactly.
			TaskSetting[] tss = new TaskSetting[this.Count];
			CopyTo(tss , 0);
			return tss;
		}
	}
}
