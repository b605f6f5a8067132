using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace syteren.Tests
{
	/// <summary>
	/// The program's main window, started once on a UI thread of its own, and the ways a user
	/// acts on it: clicks, ticks and answers to message boxes.
	/// </summary>
	static class App
	{
		private static Form1 m_form;
		private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

		public static Form1 Form
		{
			get
			{
				if (m_form == null)
				{
					ManualResetEvent ready = new ManualResetEvent(false);
					Thread ui = new Thread(() =>
					{
						m_form = new Form1();
						m_form.Shown += (s, e) => ready.Set();
						Application.Run(m_form);
					});
					ui.SetApartmentState(ApartmentState.STA);
					ui.IsBackground = true;
					ui.Start();
					ready.WaitOne(60000);
				}
				return m_form;
			}
		}

		public static T Ui<T>(Func<T> f)
		{
			return (T)Form.Invoke(f);
		}

		public static void Ui(Action a)
		{
			Form.Invoke(a);
		}

		public static T Field<T>(Type type, string name, object obj = null)
		{
			return (T)type.GetField(name, All).GetValue(obj);
		}

		/// <summary>
		/// Clicks without waiting, as the click may open a modal box.
		/// </summary>
		public static void Click(Control c)
		{
			MethodInfo onClick = typeof(Control).GetMethod("OnClick", All);
			Form.BeginInvoke(new Action(() => onClick.Invoke(c, new object[] { EventArgs.Empty })));
		}

		public static void MouseClick(Control c, MouseButtons button, int x, int y)
		{
			MethodInfo onClick = typeof(Control).GetMethod("OnMouseClick", All);
			Form.BeginInvoke(new Action(() => onClick.Invoke(c, new object[] { new MouseEventArgs(button, 1, x, y, 0) })));
		}

		/// <summary>
		/// Waits for a window other than the main one, answers it with the named button (or closes
		/// it) and returns its text.
		/// </summary>
		public static string Answer(string button = null, int timeoutMs = 60000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
			while (DateTime.Now < end)
			{
				string text = Ui(() =>
				{
					foreach (Form f in Application.OpenForms)
					{
						if (f == m_form || !f.Visible)
							continue;
						FieldInfo msg = f.GetType().GetField("msgbox_text", All);
						if (msg == null && !(f is myMessageBox))
							continue;
						string found = msg != null ? (string)msg.GetValue(f) : Texts(f);
						Button btn = null;
						foreach (Control c in f.Controls)
							if (c is Button && c.Text == button)
								btn = (Button)c;
						if (btn != null)
							btn.PerformClick();
						else
							f.Close();
						return found;
					}
					return null;
				});
				if (text != null)
					return text;
				Thread.Sleep(100);
			}
			throw new TimeoutException("no message box");
		}

		/// <summary>
		/// Waits up to 30 s for done, on the UI thread, then asserts it: what a handler does after
		/// its message box is answered runs a moment later.
		/// </summary>
		public static void Until(Func<bool> done)
		{
			for (int i = 0; i < 300 && !Ui(done); i++)
				Thread.Sleep(100);
			Assert.True(Ui(done));
		}

		private static string Texts(Control f)
		{
			foreach (Control c in f.Controls)
				if (c is Label)
					return c.Text;
			return f.Text;
		}

		/// <summary>
		/// The texts of each row of a list view, one array per row.
		/// </summary>
		public static List<string[]> Rows(ListView lv)
		{
			return Ui(() =>
			{
				List<string[]> rows = new List<string[]>();
				foreach (ListViewItem item in lv.Items)
				{
					string[] cells = new string[item.SubItems.Count];
					for (int i = 0; i < cells.Length; i++)
						cells[i] = item.SubItems[i].Text;
					rows.Add(cells);
				}
				return rows;
			});
		}

		public static string Home
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
		}

		public static string AppData
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); }
		}

		public static string LocalAppData
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); }
		}

		/// <summary>
		/// Writes a Shell Link (.lnk) file: header, LinkInfo with the target as local base path,
		/// and the description and working directory as Unicode StringData.
		/// </summary>
		public static void Shortcut(string lnk, string target, string workingDir, string description = "")
		{
			Directory.CreateDirectory(Path.GetDirectoryName(lnk));
			using (BinaryWriter w = new BinaryWriter(File.Create(lnk)))
			{
				w.Write(0x4C);
				w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
				w.Write(0x2 | 0x4 | 0x10 | 0x80);
				w.Write(new byte[76 - 24]);
				byte[] path = System.Text.Encoding.UTF8.GetBytes(target + "\0");
				int volume = 17;
				w.Write(28 + volume + path.Length + 1);
				w.Write(28);
				w.Write(1);
				w.Write(28);
				w.Write(28 + volume);
				w.Write(0);
				w.Write(28 + volume + path.Length);
				w.Write(volume);
				w.Write(3);
				w.Write(0);
				w.Write(16);
				w.Write((byte)0);
				w.Write(path);
				w.Write((byte)0);
				foreach (string s in new[] { description, workingDir })
				{
					w.Write((ushort)s.Length);
					w.Write(System.Text.Encoding.Unicode.GetBytes(s));
				}
			}
		}

		/// <summary>
		/// Creates count files of size bytes each in dir.
		/// </summary>
		public static void Files(string dir, int count, int size, string ext = ".dat")
		{
			Directory.CreateDirectory(dir);
			for (int i = 0; i < count; i++)
				File.WriteAllBytes(Path.Combine(dir, "f" + i + ext), new byte[size]);
		}
	}
}
