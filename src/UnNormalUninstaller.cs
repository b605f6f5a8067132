/*
 * A wizard form that searches HKEY_LOCAL_MACHINE for registry keys tied to an application's
 * install folder, lists them, and then deletes them. The first Next press shows the search panel
 * and starts UnInstall on a background thread. UnInstall derives a search term from the install
 * location, and searchingRegKeys walks two registry subtrees with RetrieveRegKeys. Each match goes
 * into the shared static list and, through Invoke, into the list view. When the walk ends,
 * DoneUninstall re-enables Next, and the second press hands every collected key to
 * RegistryTransaction.deleteReg.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
namespace syteren
{
	/// <summary>
	/// The three panels share one location and size above the buttons, so only the Visible flags in
	/// button2_Click decide which step is shown.
	/// </summary>
	public class UnNormalUninstaller : Form
	{
		/// <summary>
		/// These delegate types let the worker thread run updateText, FoundKey and DoneUninstall on
		/// the UI thread through Invoke.
		/// </summary>
		private delegate void UpdateLabelCallback(string name);

		private delegate void UpdateFoundKey(RegistryKey key);

		private delegate void Done();

		/// <summary>
		/// Static, so it is shared by every instance of this form; each search starts it empty.
		/// Matched keys are added while still open.
		/// </summary>
		private static ArrayList UnNormalUninstallList = new ArrayList();

		private ListView m_ListVew;

		private TextBox m_txtbx = new TextBox();

		private Bitmap m_bmp1;

		private Bitmap m_bmp2;

		private Bitmap m_bmp3;

		private PictureBox m_picProgressbar;

		private Panel m_pnl1;

		private Panel m_pnl2;

		private Panel m_pnl3;

		private ProgressBar m_progressbar;

		private Label m_progresstext;

		private Button m_browse = new Button();

		private string folderpath = "";

		/// <summary>
		/// Counts Next presses: 0 before the search, 1 while or after searching, 2 after deletion.
		/// </summary>
		private int stage;

		private IContainer components;

		private Button button2;

		private Button button3;

		/// <summary>
		/// Starts as an empty instance and is replaced by SetAPP.
		/// </summary>
		private InstallApplication m_App = new InstallApplication();

		public UnNormalUninstaller()
		{
			InitializeComponent();
            this.stage = 0;
			// The bitmaps must exist before InitUI assigns them as panel backgrounds and the
			// spinner image.
			InitBitmap();
			InitUI();
		}

		private void InitUI()
		{
			this.m_pnl1 = new Panel();
			this.m_pnl1.Location = new Point(0, 0);
			this.m_pnl1.Size = new Size(493, 310);
			this.m_pnl1.BorderStyle = BorderStyle.None;
			this.m_pnl1.BackgroundImage = this.m_bmp1;
			this.m_pnl1.BackgroundImageLayout = ImageLayout.Stretch;
			// In WinForms the control added first sits in front, so m_pnl1 shows at start while
			// m_pnl2 and m_pnl3 lie beneath it.
			base.Controls.Add(this.m_pnl1);
			this.m_pnl2 = new Panel();
			this.m_pnl2.Location = new Point(0, 0);
			this.m_pnl2.Size = new Size(493, 310);
			this.m_pnl2.BorderStyle = BorderStyle.None;
			this.m_pnl2.BackgroundImage = this.m_bmp2;
			this.m_pnl2.BackgroundImageLayout = ImageLayout.Stretch;
			base.Controls.Add(this.m_pnl2);
			this.m_pnl3 = new Panel();
			this.m_pnl3.Location = new Point(0, 0);
			this.m_pnl3.Size = new Size(493, 310);
			// The final panel reuses the search panel's background image.
			this.m_pnl3.BackgroundImage = this.m_bmp2;
			this.m_pnl3.BackgroundImageLayout = ImageLayout.Stretch;
			this.m_pnl3.BorderStyle = BorderStyle.None;
			base.Controls.Add(this.m_pnl3);
			this.m_ListVew = new ListView();
			this.m_ListVew.View = View.Details;
			this.m_ListVew.Location = new Point(10, 70);
			this.m_ListVew.Size = new Size(430, 160);
			this.m_ListVew.BackColor = Color.White;
			this.m_ListVew.Visible = true;
			ColumnHeader columnHeader = new ColumnHeader();
			columnHeader.Width = 300;
			columnHeader.Text = "Display Name";
			this.m_ListVew.Columns.Add(columnHeader);
			this.m_pnl2.Controls.Add(this.m_ListVew);
			this.m_progresstext = new Label();
			this.m_progresstext.AutoSize = true;
			this.m_progresstext.Location = new Point(10, 280);
			this.m_progresstext.Size = new Size(35, 13);
			this.m_progresstext.Font = new Font("Courier New", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.m_pnl2.Controls.Add(this.m_progresstext);
			// This text box on the first panel shows the install location that SetAPP copies in.
			this.m_txtbx.Location = new Point(200, 50);
			this.m_txtbx.Size = new Size(200, 17);
            this.m_pnl1.Controls.Add(this.m_txtbx);
			this.m_browse.Location = new Point(410, 50);
            this.m_browse.Name = "browse";
            this.m_browse.Size = new Size(72, 22);
			this.m_browse.Text = "browse";
            this.m_browse.UseVisualStyleBackColor = true;
			this.m_pnl1.Controls.Add(this.m_browse);
			this.m_browse.Click += new EventHandler(m_browse_Click);
			this.m_picProgressbar = new PictureBox();
			this.m_picProgressbar.Location = new Point(10, 260);
			this.m_picProgressbar.Size = new Size(150, 17);
			this.m_picProgressbar.Image = this.m_bmp3;
			this.m_picProgressbar.BorderStyle = BorderStyle.FixedSingle;
			this.m_picProgressbar.SizeMode = PictureBoxSizeMode.CenterImage;
			this.m_pnl2.Controls.Add(this.m_picProgressbar);
		}

		/// <summary>
		/// Reached through Invoke once both registry walks finish, which unlocks the deletion step.
		/// </summary>
		private void DoneUninstall()
		{
			this.button2.Enabled = true;
		}

		private void m_browse_Click(object sender, EventArgs e)
		{
		}

		private void InitBitmap()
		{
			// Resource names are the namespace, folder and file name joined by dots; a name that
			// does not match yields a null stream, and the Bitmap constructor then throws while
			// the form is built.
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			Stream manifestResourceStream = executingAssembly.GetManifestResourceStream("syteren.Images.ttt.png");
			this.m_bmp1 = new Bitmap(manifestResourceStream);
			manifestResourceStream = executingAssembly.GetManifestResourceStream("syteren.Images.uninstall.png");
			this.m_bmp2 = new Bitmap(manifestResourceStream);
			manifestResourceStream = executingAssembly.GetManifestResourceStream("syteren.Images.ajax-loader (2).gif");
			this.m_bmp3 = new Bitmap(manifestResourceStream);
		}

		/// <summary>
		/// Call before Next is first pressed, so that the text box and UnInstall see this
		/// application's install location.
		/// </summary>
		public void SetAPP(InstallApplication App)
		{
			this.m_App = App;
			this.m_txtbx.Text = this.m_App.InstallLocation;
		}

		/// <summary>
		/// Touches a control, so it must run on the UI thread; worker-thread callers reach it
		/// through Invoke.
		/// </summary>
		private void updateText(string s)
		{
			this.m_progresstext.Text = s;
		}

		/// <summary>
		/// Runs on the worker thread started by button2_Click.
		/// </summary>
		public void UnInstall()
		{
			if (!string.IsNullOrEmpty(this.m_App.InstallLocation))
			{
				this.folderpath = Utils.GetWorkingDirectory(this.m_App.InstallLocation);
				// MessageBox.Show blocks this worker thread, so the search waits until the box is
				// dismissed.
				MessageBox.Show(this.folderpath);
			}
			// The search term is Utils.GetWorkingDirectory applied again to folderpath, which is
			// still empty when no install location is set.
			this.searchingRegKeys(Utils.GetWorkingDirectory(this.folderpath));
		}

		private void searchingRegKeys(string justAppName)
		{
			// Cancel closes the window during the search; the next Invoke then throws, which ends
			// the search.
			try
			{
				// Registry key names are case-insensitive, so "Software" opens the same key as
				// "SOFTWARE".
				this.RetrieveRegKeys(Registry.LocalMachine, "Software", justAppName);
				// Two levels below CurrentVersion reaches entries such as Uninstall\SomeApp, with
				// Uninstall as the child and SomeApp as the grandchild.
				this.RetrieveRegKeys(Registry.LocalMachine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion", justAppName);
				this.m_ListVew.Invoke(new Done(DoneUninstall));
			}
			catch (InvalidOperationException)
			{
			}
		}


		/// <summary>
		/// Walks every child of HKLM\sKey except "Microsoft", going fully into each one through
		/// ParseRecursive, and reports child names to the progress label. A SecurityException ends
		/// this walk without a message.
		/// </summary>
		private void ParseRegkey(string sName, string sKey)
		{
			try
			{
				RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(sKey);
				if (registryKey == null)
				{
					return;
				}
				string[] subKeyNames = registryKey.GetSubKeyNames();
				foreach (string childName in subKeyNames)
				{

					this.m_progressbar.Invoke(new UpdateLabelCallback(this.updateText), new object[]
					{
						childName
					});

					if (childName != "Microsoft")
					{
						// Recursion comes before the name test, so matches deeper down are listed
						// before this child.
						this.ParseRecursive(registryKey, childName, sName);
						if (Utils.compare1(sName, childName))
						{
							// A new handle is opened for the list and stays open for the deletion
							// step.
							RegistryKey matchKey = registryKey.OpenSubKey(childName);
							UnNormalUninstaller.UnNormalUninstallList.Add(matchKey);
							this.m_ListVew.Invoke(new UpdateFoundKey(this.FoundKey), new object[]
							{
								matchKey
							});
						}
					}
				}
				registryKey.Close();
			}
			catch (System.Security.SecurityException)
			{
			}
		}

		/// <summary>
		/// Only children and grandchildren of subkeyName are visited, and a child that is gone or
		/// can't be read is passed over. A grandchild whose name matches is added; otherwise its
		/// string values are tested. Non-string values turn into null through the "as" cast and
		/// are skipped.
		/// </summary>
		private void RetrieveRegKeys(RegistryKey key, string subkeyName, string searchName)
		{
			// Single-argument OpenSubKey opens keys read-only, so the handles collected here are
			// read-only.
			RegistryKey registryKey = key.OpenSubKey(subkeyName);
			foreach (string childName in registryKey.GetSubKeyNames())
			{
				if (!string.IsNullOrEmpty(childName))
				{
					try
					{
						RegistryKey child = registryKey.OpenSubKey(childName);
						if (child == null)
							continue;
						foreach (string grandchildName in child.GetSubKeyNames())
						{
							if (!string.IsNullOrEmpty(grandchildName))
							{
								RegistryKey grandchild = child.OpenSubKey(grandchildName);
								if (grandchild == null)
									continue;
								// RegistryKey.ToString gives the full path including the hive
								// name, for example HKEY_LOCAL_MACHINE\Software\Vendor\Product.
								this.m_ListVew.Invoke(new UpdateLabelCallback(this.updateText), new object[]
								{
									grandchild.ToString()
								});
								if (Utils.compare1(searchName, grandchildName))
								{
									UnNormalUninstaller.UnNormalUninstallList.Add(grandchild);
									this.m_ListVew.Invoke(new UpdateFoundKey(this.FoundKey), new object[]
									{
										grandchild
									});
								}
								else
								{
									string[] valueNames = grandchild.GetValueNames();
									foreach (string name in valueNames)
									{
										string data = grandchild.GetValue(name) as string;
										if (!string.IsNullOrEmpty(data) && Utils.compare1(searchName, data))
										{
											UnNormalUninstaller.UnNormalUninstallList.Add(grandchild);
											this.m_ListVew.Invoke(new UpdateFoundKey(this.FoundKey), new object[]
											{
												grandchild
											});
											// Stopping at the first matching value adds this
											// grandchild only once.
											break;
										}
									}
									// Found keys stay open until Next removes them.
									if (!UnNormalUninstaller.UnNormalUninstallList.Contains(grandchild))
										grandchild.Close();
								}
							}
						}
						child.Close();
					}
					catch (System.Security.SecurityException)
					{
					}
					catch (UnauthorizedAccessException)
					{
					}
				}
			}
			registryKey.Close();
		}

		/// <summary>
		/// Descends to full depth but skips every "Classes" subtree. The value test checks the
		/// current key, not the child, and sits inside the child loop. A key with three non-Classes
		/// children and a matching value is therefore added three times, and a key with no children
		/// never has its values tested.
		/// </summary>
		private void ParseRecursive(RegistryKey key, string subkeyName, string searchName)
		{
			RegistryKey registryKey = key.OpenSubKey(subkeyName);
			if (registryKey == null)
			{
				return;
			}
			string[] subKeyNames = registryKey.GetSubKeyNames();

			foreach (string childName in subKeyNames)
			{

				m_progressbar.Invoke(new UpdateLabelCallback(updateText), new object[]
				{
					childName
				});
				if (childName != "Classes")
				{
					this.ParseRecursive(registryKey, childName, searchName);

					if (Utils.compare1(searchName, childName))
					{
						RegistryKey matchKey = registryKey.OpenSubKey(childName);
						UnNormalUninstaller.UnNormalUninstallList.Add(matchKey);
						this.m_ListVew.Invoke(new UpdateFoundKey(this.FoundKey), new object[]
						{
							matchKey
						});
					}
					string[] valueNames = registryKey.GetValueNames();
					foreach (string name in valueNames)
					{
						string data = registryKey.GetValue(name) as string;
						if (!string.IsNullOrEmpty(data) && Utils.compare1(searchName, data))
						{
							UnNormalUninstaller.UnNormalUninstallList.Add(registryKey);
							this.m_ListVew.Invoke(new UpdateFoundKey(this.FoundKey), new object[]
							{
								registryKey
							});
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread and adds one row showing the key's full path.
		/// </summary>
		private void FoundKey(RegistryKey key)
		{
			this.m_ListVew.Items.Add(new ListViewItem(key.ToString()));
		}

		private void button2_Click(object sender, EventArgs e)
		{
			// The first press searches, the second removes what the search found and shows the last
			// panel; later presses do nothing.
			switch (this.stage)
			{
			case 0:
				this.m_pnl2.Visible = true;
				this.m_pnl1.Visible = false;
				this.button2.Enabled = false;
				// Empties the shared list before the worker starts filling it.
				UnNormalUninstaller.UnNormalUninstallList.Clear();
				// UnInstall runs on a worker thread, so every control update from the search goes
				// through Invoke. Next stays disabled until DoneUninstall runs at the end.
				// A background thread, so a search still running never keeps the program open.
				Thread search = new Thread(new ThreadStart(this.UnInstall));
				search.IsBackground = true;
				search.Start();
				this.stage++;
				break;
			case 1:
				// Each found key goes with its subkeys.
				foreach (RegistryKey key in UnNormalUninstaller.UnNormalUninstallList)
				{
					RegError err = new RegError();
					err.hKey = key;
					err.errtype = "key";
					RegistryTransaction.deleteReg(err);
					// Closing here releases the handle that has been held open since the search.
					key.Close();
				}
				this.m_pnl2.Visible = false;
				this.m_pnl3.Visible = true;
				this.stage++;
				break;
			// Covers stage 2 and above, once deletion has already run.
			default:
				return;
			}
		}

		private void button3_Click(object sender, EventArgs e)
		{
			// Works at any stage, including during a running search.
			this.Close();
		}

		/// <summary>
		/// Disposes the designer container when one exists, then the form's own controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds only the Next and Cancel buttons, at y 323, below the 310-pixel-high panels in
		/// the 493 by 356 client area.
		/// </summary>
		private void InitializeComponent()
		{
			this.button2 = new Button();
			this.button3 = new Button();
			base.SuspendLayout();
			this.button2.Location = new Point(329, 323);
            this.button2.Name = "button2";
            this.button2.Size = new Size(72, 22);
			this.button2.TabIndex = 2;
			this.button2.Text = "Next";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new EventHandler(this.button2_Click);
			this.button3.Location = new Point(407, 323);
            this.button3.Name = "button3";
            this.button3.Size = new Size(72, 22);
			this.button3.TabIndex = 3;
			this.button3.Text = "Cancel";
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new EventHandler(this.button3_Click);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(493, 356);
			base.Controls.Add(this.button3);
			base.Controls.Add(this.button2);
			this.Name = "UnNormalUninstaller";
            this.Text = "Mr.Fix";
			base.ResumeLayout(false);
		}
	}
}
