using System.Collections;
using System.Collections.Generic;

namespace syteren
{
	/// <summary>
	/// Key/value pairs kept in the order they were added. A key may repeat (start menu shortcuts
	/// share names); GetValue and Remove act on its first entry.
	/// </summary>
	public class MyCollection
	{
		private List<DictionaryEntry> m_list = new List<DictionaryEntry>();

		public void Add(string key, object value)
		{
			m_list.Add(new DictionaryEntry(key, value));
		}

		/// <summary>
		/// Returns null when no entry has the key.
		/// </summary>
		public object GetValue(string key)
		{
			int index = IndexOf(key);
			return index < 0 ? null : m_list[index].Value;
		}

		public void Remove(string key)
		{
			int index = IndexOf(key);
			if (index >= 0)
				m_list.RemoveAt(index);
		}

		public void Clear()
		{
			m_list.Clear();
		}

		public int Count
		{
			get { return m_list.Count; }
		}

		public DictionaryEntry this[int index]
		{
			get { return m_list[index]; }
		}

		private int IndexOf(string key)
		{
			return m_list.FindIndex(e => (string)e.Key == key);
		}
	}
}
