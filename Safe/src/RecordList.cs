/*
 * Keeps all records in one static ArrayList shared by every RecordList instance. It supports
 * lookup by name or by name and login, deletion, and filling a passListControl in name order.
 */
using System;
using System.Collections;

namespace Safe
{

	/// <summary>
	/// Summary description for RecordComparer.
	/// </summary>
	class RecordComparer : IComparer
	{
		public RecordComparer()
		{
		}
		/// <summary>
		/// Orders records by Name using culture-sensitive string comparison. Any argument that is
		/// not a Record fails the cast.
		/// </summary>
		public int Compare(object x, object y)
		{
			return ((Record) x).Name.CompareTo(((Record) y).Name);
		}
	}

	/// <summary>
	/// Summary description for RecordList.
	/// </summary>
	public class RecordList
	{
		/// <summary>
		/// Static, so instance and static members all see the same records.
		/// </summary>
		private static System.Collections.ArrayList _list = new System.Collections.ArrayList();
		private IComparer comp;
		public RecordList()
		{
			comp = new RecordComparer();
		}
		public static System.Collections.ArrayList List
		{
			get{return _list;}
			set{_list = value;}
		}

		public Record this[int index] 
		{
			get
			{
				return (Record) _list[index];
			}
			set
			{
				_list[index] = value;
			}
		}

		public bool Add (Record rec)
		{
			_list.Add(rec);
			
			return true;
		}

		public void Sort()
		{
			_list.Sort(comp);
		}


		public Record Get (string name)
		{
			foreach (Record rec in _list)
			{
				if (rec.Name == name)                   
					return rec;
			}
			return null;
		}

		public static Record Get (string name, string username)
		{
			foreach (Record rec in _list)
			{
				if (rec.Name == name &&
					rec.Login == username)                   
					return rec;
			}
			return null;
		}

		/// <summary>
		/// Removes only the first record with this name and login. Breaking right after Remove
		/// stops the foreach from continuing over the changed list.
		/// </summary>
		public static void Delete (string name, string login)
		{
			foreach (Record rec in _list)
			{
				if (rec.Name == name && rec.Login == login)
				{                   
					_list.Remove(rec);
					break;
				}
			}
		}
		/// <summary>
		/// Sorts the shared list in place before adding, so the control receives the records in
		/// name order.
		/// </summary>
		public void Populate(passListControl plc)
		{
			_list.Sort(comp);
			foreach(Record rec in _list)
			{
				plc.Add(rec);
			}
		}
	}
}
