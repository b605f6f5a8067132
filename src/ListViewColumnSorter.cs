using System;
using System.Collections;
using System.Windows.Forms;

namespace syteren
{
	/// <summary>
	/// Compares two rows by column SortColumn: as numbers when both texts are numbers, as dates
	/// when both are dates, else as text, case-insensitively. Order None leaves the rows as they
	/// are; Descending reverses the result.
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		private CaseInsensitiveComparer ObjectCompare = new CaseInsensitiveComparer();

		public int SortColumn = 0;
		public SortOrder Order = SortOrder.None;

		public int Compare(object x, object y)
		{
			string textX = ((ListViewItem)x).SubItems[SortColumn].Text;
			string textY = ((ListViewItem)y).SubItems[SortColumn].Text;
			long numberX, numberY;
			DateTime dateX, dateY;
			int result;
			if (long.TryParse(textX, out numberX) && long.TryParse(textY, out numberY))
				result = numberX.CompareTo(numberY);
			else if (DateTime.TryParse(textX, out dateX) && DateTime.TryParse(textY, out dateY))
				result = dateX.CompareTo(dateY);
			else
				result = ObjectCompare.Compare(textX, textY);
			if (Order == SortOrder.Ascending)
				return result;
			if (Order == SortOrder.Descending)
				return -result;
			return 0;
		}
	}
}
