/*
 * Walks an ArrayList of Flatmap.MapEntry items in order and exposes each one as a DictionaryEntry
 * through IDictionaryEnumerator; entries typed NIL come back with a null key and value.
 */
using System;
using System.Collections;

namespace Calranex.ClickToCall.Common.Core
{
	
	public class FlatmapListEnumerator : IDictionaryEnumerator
	{
		private ArrayList list;
		/// <summary>
		/// Starts before the first item, and MoveNext increments before comparing, so its first
		/// call lands on index 0.
		/// </summary>
		private int		  index = -1;


		internal FlatmapListEnumerator(ArrayList list) 
		{
			this.list = list;
		}

		public bool MoveNext() 
		{
			return ( ++index < list.Count );
		}
		 
        public void Reset() 
		{
			index = -1;
		}

		public object Current 
		{
			get 
			{
				return ((index>=0) && (index<list.Count)) ? list[index] : null;
			}
		}
		
        public DictionaryEntry Entry 
		{
			get 
			{
				Flatmap.MapEntry mapentry = (Flatmap.MapEntry)Current;
				return ( mapentry.dataType == Flatmap.eDataType.NIL ) ? new DictionaryEntry(null,null) : new DictionaryEntry(mapentry.key, mapentry.dataValue);
			}
		}	

		public object Key 
		{
            get { return Entry.Key; }
        }

        public object Value 
		{
            get { return Entry.Value; }
        }
	}
}
