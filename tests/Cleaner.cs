using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace syteren.Tests
{
	/// <summary>
	/// The Cleaner page as a user works it: tick rows of a tree, Scan, read the result rows, Clean.
	/// </summary>
	static class Cleaner
	{
		public static ThreeStateTreeView Tree(string name)
		{
			return App.Field<ThreeStateTreeView>(typeof(UIcleaner), name);
		}

		/// <summary>
		/// Rebuilds the trees (the data a test made may add a program), ticks the named rows of
		/// parent in tree and nothing else, scans, and returns the result rows.
		/// </summary>
		public static List<string[]> Scan(string tree, string parent, params string[] rows)
		{
			Rebuild();
			App.Ui(() =>
			{
				foreach (string name in new string[] { "m_tvSys1", "m_tvSys2", "m_tvApp1", "m_tvApp2" })
					foreach (TreeNode p in Tree(name).Nodes)
						foreach (TreeNode n in p.Nodes)
							n.Checked = name == tree && p.Text == parent && Array.IndexOf(rows, n.Text) >= 0;
			});
			App.Click(App.Field<PictureBox>(typeof(UIcleaner), "m_btnScan"));
			Assert.Equal("Scanning process finish..", App.Answer());
			return App.Rows(App.Field<ListView>(typeof(UIcleaner), "m_lvResult"));
		}

		public static void Rebuild()
		{
			App.Ui(() =>
			{
				App.Form.m_btnCleaner.PerformClick();
				UIcleaner.generateSysTree();
				UIcleaner.generateAppTree();
			});
		}

		public static void Clean()
		{
			App.Click(App.Field<PictureBox>(typeof(UIcleaner), "m_btnClean"));
			Assert.StartsWith("please reboot", App.Answer());
			Assert.Equal("Cleaning process finish..", App.Answer());
		}

		public static string[] Row(List<string[]> rows, string name)
		{
			return rows.Find(r => r[0] == name);
		}

		public static bool Shown(string tree, string node)
		{
			return App.Ui(() =>
			{
				foreach (TreeNode p in Tree(tree).Nodes)
				{
					if (p.Text == node)
						return true;
					foreach (TreeNode n in p.Nodes)
						if (n.Text == node)
							return true;
				}
				return false;
			});
		}
	}
}
