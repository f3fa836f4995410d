using System;
using System.Collections;
using Zalnomex.Diagnostics;

namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Class that represents a sorted collection of project level settings.
	/// </summary>
	public class ProjectSettingCollection : ICollection
	{
		#region Events
		/// <summary>
		/// Occurs when [collection changed].
		/// </summary>
		public event EventHandler CollectionChanged; 
		#endregion

		/// <summary>
		/// SortedList keeps keys ordered, so enumeration and Keys come back sorted; a null key
		/// throws.
		/// </summary>
		private SortedList m_List = new SortedList();

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectSettingCollection"/> class.
		/// </summary>
		public ProjectSettingCollection()
		{}
		#region ICollection Members

		/// <summary>
		/// Gets a value indicating whether this instance is synchronized.
		/// </summary>
		/// <value></value>
		public bool IsSynchronized
		{
			get
			{
				return m_List.IsSynchronized;
			}
		}

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value></value>
		public int Count
		{
			get
			{
				return m_List.Count;
			}
		}

		/// <summary>
		/// Gets the sync root.
		/// </summary>
		/// <value></value>
		public object SyncRoot
		{
			get
			{
				return m_List.SyncRoot;
			}
		}

		/// <summary>
		/// Gets the values.
		/// </summary>
		/// <value></value>
		public ICollection Values
		{
			get
			{
				return m_List.Values;
			}
		}

		/// <summary>
		/// Gets the keys.
		/// </summary>
		/// <value></value>
		public ICollection Keys
		{
			get
			{
				return m_List.Keys;
			}
		}

		/// <summary>
		/// Raises the <see cref="E:CollectionChanged"/> event.
		/// </summary>
		/// <remarks>This designed to be called from a derived class.</remarks>
		protected void OnCollectionChanged()
		{
			// Raised only when a value is added, changed, removed or cleared, not when the same
			// value is written again.
			if(CollectionChanged != null)
			{
				CollectionChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets the <see cref="System.String"/> with the specified key, returning the specified default if not found.
		/// </summary>
		/// <value></value>
		public string this[ string key, string defaultValue ]
		{
			get
			{
				// A stored null cannot be told apart from a missing key; both return the default.
				object retVal = m_List[key];
				//If the specified setting was not found return the default
				if(retVal == null)
				{
					return defaultValue;
				}
				else return retVal.ToString();
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="System.String"/> with the specified key.
		/// </summary>
		/// <value></value>
		public string this[ string key ]
		{
			get
			{
				return this[key, string.Empty];
			}
			set
			{
				if(m_List.ContainsKey(key) == true)
				{
					// Equality is checked first so writing an unchanged value raises no event; a
					// stored null compares without throwing.
					if(object.Equals(m_List[key], value) == false)
					{
						TraceWriter.Verbose("ProjectSettingCollection", "this[].set", "ValueModified: " + key);
						m_List[key] = value;
						OnCollectionChanged();
					} 
				}
				else
				{
					TraceWriter.Verbose("ProjectSettingCollection", "this[].set", "ValueAdded: " + key);
					m_List.Add(key, value);
					OnCollectionChanged();
				}
			}
		}

		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="index">The index.</param>
		public void CopyTo(Array array, int index)
		{
			m_List.CopyTo(array, index);
		}
		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Gets the enumerator.
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return m_List.GetEnumerator();
		}
		#endregion

		/// <summary>
		/// Removes the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		public void Remove(string key)
		{
			m_List.Remove(key);
			// Raised even when the key was not present.
			OnCollectionChanged();
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			m_List.Clear();
			OnCollectionChanged();
		}

		/// <summary>
		/// Determines whether [contains key] [the specified key].
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>
		/// 	<c>true</c> if [contains key] [the specified key]; otherwise, <c>false</c>.
		/// </returns>
		public bool ContainsKey(object key)
		{
			return m_List.ContainsKey(key);
		}

		/// <summary>
		/// Determines whether [contains value] [the specified value].
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>
		/// 	<c>true</c> if [contains value] [the specified value]; otherwise, <c>false</c>.
		/// </returns>
		public bool ContainsValue(string value)
		{
			return m_List.ContainsValue(value);
		}
	}
}
