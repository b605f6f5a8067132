using System.Collections;
using System.Windows.Forms;

namespace syteren
{
	/// <summary>
	/// Compares two rows by the text of column SortColumn, case-insensitively. Order None leaves
	/// the rows as they are; Descending reverses the result.
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		private CaseInsensitiveComparer ObjectCompare = new CaseInsensitiveComparer();

		public int SortColumn = 0;
		public SortOrder Order = SortOrder.None;

		public int Compare(object x, object y)
		{
			ListViewItem itemX = (ListViewItem)x;
			ListViewItem itemY = (ListViewItem)y;
			int result = ObjectCompare.Compare(itemX.SubItems[SortColumn].Text, itemY.SubItems[SortColumn].Text);
			if (Order == SortOrder.Ascending)
				return result;
			if (Order == SortOrder.Descending)
				return -result;
			return 0;
		}
	}
}
