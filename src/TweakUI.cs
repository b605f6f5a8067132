/*
 * Builds a panel of on/off system tweaks: a checked list view grouped into three categories, a
 * description box for the clicked item, and an Apply button. generateList asks the tweak class for
 * each setting's current value, adds an item only when a value exists, and stores that item's
 * description in m_Col under a key equal to its index. Clicking an item shows that description,
 * and Apply passes every item's text and checked state to ApplySetting. ApplySetting finds the
 * matching tweak setter by a substring of the item text. All controls and lists are static, so
 * every TweakUI instance shares one panel.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Resources;
using Microsoft.Win32;


namespace syteren
{
	internal class TweakUI
	{
		/// <summary>
		/// Form reference set through Setthis and stored statically.
		/// </summary>
		private static Form1 m_this;
		
		// tweak panel
		
		private static myListView m_Lvtweak = new myListView();
		private static Label m_lbl = new Label();
		public static Panel m_pnlTweak = new Panel();
		private static Label m_lbl1 = new Label();
		private static Label m_lbl2 = new Label();
		private static MyPanel m_pnlDescribe = new MyPanel();
		private static Panel thumbnailPnl = new Panel();
		private static Button m_btnTweak = new Button();
		private static Button m_btnSetting = new Button();
		private static PictureBox m_pic = new PictureBox();
		private static ComboBox Thumbcbx = new ComboBox();
		private static Button Thumbbtn = new Button();
		/// <summary>
		/// Instance bitmaps loaded from embedded resources. InitUI puts the first into the header
		/// picture box, and the second becomes image 0 of the list's image list.
		/// </summary>
		private Bitmap m_bmpPic;
		private Bitmap m_bmpImg;

		/// <summary>
		/// Static fields, so each constructed TweakUI adds its controls and handlers to the same
		/// shared panel.
		/// </summary>
		private static int m_thumbSiz;
		private ImageList m_imgList = new ImageList();
		ColumnHeader columnHeader1 = new ColumnHeader();
		private static ListViewGroup UserGroup;
		private static ListViewGroup CheatGroup;
		private static ListViewGroup PerformaneGroup;
		
		private static string m_strSelected = "";
		private static int  m_IndxSelected;
		/// <summary>
		/// Records the checked state of each item as Addlist adds it.
		/// </summary>
		private static ArrayList m_list = new ArrayList();
		/// <summary>
		/// Description text keyed by the item index written as a string ("0", "1", ...).
		/// generateList fills it and displayDescribe reads it.
		/// </summary>
		private static MyCollection m_Col = new MyCollection();

		public TweakUI()
		{
			//generate inits
			InitBitmap();
			// InitBitmap must run first, because InitUI assigns m_bmpPic to the picture box.
			InitUI();
		}
		
		public void Setthis(Form1 f1)
		{
			m_this = f1;
		}
		private void InitBitmap()
		{
			Assembly assem = Assembly.GetExecutingAssembly();
			Stream s = assem.GetManifestResourceStream("syteren.Images.Settings-48.png");
			m_bmpPic = new Bitmap(s);
			s = assem.GetManifestResourceStream("syteren.Images.Settings_48.png");
			m_bmpImg = new Bitmap(s);
			
			//imgList
			m_imgList.Images.Add(m_bmpImg);
		}
		
		private void InitUI()
		{
			// tweak panel
			m_pnlTweak.Location = new Point(35, 115);
			// The panel starts hidden, so the form must set Visible to show it.
			m_pnlTweak.Size = new Size(618, 432);
			m_pnlTweak.BorderStyle = BorderStyle.FixedSingle;
			m_pnlTweak.BackColor = Color.Transparent;
			m_pnlTweak.Visible = false;
			
			m_Lvtweak.Location = new Point(10, 70);
			m_Lvtweak.Size = new Size(350, 350);
			m_Lvtweak.BorderStyle = BorderStyle.FixedSingle;
			m_Lvtweak.BackColor = Color.White;
			m_Lvtweak.View = View.Details;
			m_Lvtweak.CheckBoxes = true;
			m_Lvtweak.FullRowSelect = true;
			m_Lvtweak.HeaderStyle = ColumnHeaderStyle.None;
			m_Lvtweak.SmallImageList = m_imgList;
			m_Lvtweak.Columns.AddRange(new ColumnHeader[]{columnHeader1});
			m_pnlTweak.Controls.Add(m_Lvtweak);
			// Clicks drive the description box. Checkbox toggles only change Checked, which is
			// read when Apply is pressed.
			m_Lvtweak.MouseClick += new MouseEventHandler(m_Lvtweak_MouseClick);
			
			columnHeader1.Text = "Category";
			columnHeader1.Width = 300;
			
			m_pnlDescribe.Location = new Point(370,70);
			m_pnlDescribe.Size = new Size(235, 120);
			m_pnlDescribe.BorderStyle = BorderStyle.FixedSingle;
			m_pnlDescribe.BackColor = Color.Transparent;
			m_pnlTweak.Controls.Add(m_pnlDescribe);
			
			//button
			
			m_btnTweak.Location = new Point(400,300);
			m_btnTweak.Size = new Size(94, 30);
			m_btnTweak.Text = "Apply Now";
			m_btnTweak.FlatStyle = FlatStyle.System;
			m_pnlTweak.Controls.Add(m_btnTweak);
			m_btnTweak.Click += new EventHandler(m_btnTweak_Click);
			
			//picture
			m_pic.Location = new Point(20, 10);
			m_pic.Size = new Size(32, 32);
			m_pic.Image = m_bmpPic;
			m_pic.BorderStyle = BorderStyle.None;
			m_pic.BackColor = Color.Transparent;
			m_pic.SizeMode = PictureBoxSizeMode.CenterImage;
			m_pnlTweak.Controls.Add(m_pic);
			//imageList
			m_imgList.ImageSize = new Size(20, 20);
			m_imgList.ColorDepth = ColorDepth.Depth32Bit;
			
			//label
			m_lbl.Location = new Point(5, 5);
			m_lbl.Size = new Size(200, 100);
			m_lbl.BorderStyle = BorderStyle.None;
			m_lbl.BackColor = Color.Transparent;
			m_lbl.Font = new Font("Courier New",9,FontStyle.Regular,GraphicsUnit.Point,((byte)(0)));
			m_pnlDescribe.Controls.Add(m_lbl);

			//thumnnail panel
			thumbnailPnl.Location = new Point(10, 70);
			thumbnailPnl.Size = new Size(350, 350);
			thumbnailPnl.BorderStyle = BorderStyle.FixedSingle;
			thumbnailPnl.BackColor = Color.White;
			thumbnailPnl.Visible = false;
			m_pnlTweak.Controls.Add(thumbnailPnl);
			
            Thumbcbx.Location = new Point(30,30);
			Thumbcbx.Items.Add(30);
			Thumbcbx.Items.Add(40);
			Thumbcbx.Items.Add(50);
            thumbnailPnl.Controls.Add(Thumbcbx);
			
			Thumbbtn.Text = "select";
			Thumbbtn.Location = new Point(30,70);
			Thumbbtn.Size = new Size(70,25);
			Thumbbtn.Click += new EventHandler(Thumbbtn_Click);
			thumbnailPnl.Controls.Add(Thumbbtn);

			//label2
			m_lbl2.Location = new Point(80, 5);
			m_lbl2.AutoSize = true;
			m_lbl2.BorderStyle = BorderStyle.None;
			m_lbl2.Font = new Font("Courier New",9,FontStyle.Bold,GraphicsUnit.Point,((byte)(0)));
			m_lbl2.ForeColor = Color.Blue;
			m_lbl2.Text = "my Tweaks";
			m_pnlTweak.Controls.Add(m_lbl2);

			//label1
			m_lbl1.Location = new Point(80, 23);
			m_lbl1.AutoSize = true;
			m_lbl1.BorderStyle = BorderStyle.None;
			m_lbl1.Font = new Font("Courier New",9,FontStyle.Italic,GraphicsUnit.Point,((byte)(0)));
			m_lbl1.ForeColor = Color.Black;
			m_lbl1.Text = "These are some tweaks for window system.";
			m_pnlTweak.Controls.Add(m_lbl1);			
			
			generateLVGroups();
			
		}

		/// <summary>
		/// The message comes first, then every item is applied, so unchecked items also write their
		/// "off" value.
		/// </summary>
		void m_btnTweak_Click(object sender, EventArgs e)
		{
			MessageBox.Show("All changes will affect after rebooting!","Mr.Fix",MessageBoxButtons.OK,MessageBoxIcon.Information);
			for(int i = 0; i < m_Lvtweak.Items.Count; i++)
				ApplySetting(m_Lvtweak.Items[i].Text,m_Lvtweak.Items[i].Checked);
		}
		 
		/// <summary>
		/// Must run before generateList, because Addlist assigns items to these three groups.
		/// </summary>
		private static void generateLVGroups()
		{
			UserGroup = new ListViewGroup("User Policies");
			m_Lvtweak.Groups.Add(UserGroup);
			
			CheatGroup = new ListViewGroup("Cheating Users");
			m_Lvtweak.Groups.Add(CheatGroup);
			
			PerformaneGroup = new ListViewGroup("Performance and security");
			m_Lvtweak.Groups.Add(PerformaneGroup);
		}
		
		/// <summary>
		/// Matches the item text against fixed substrings in order and calls the first matching
		/// setter, then returns. Text that matches none does nothing. For example, "Do Not allow to
		/// use web browsers." contains "web browsers", so a checked item calls
		/// setDisallowBrowsers(1). If an item's text in generateList changes, its substring here
		/// must still match it.
		/// </summary>
		private static void ApplySetting(string Name, bool check)
		{
			if(Name.Contains("web browsers"))
			{
				int st = 0;
				if (check)
					st = 1;
				tweak.setDisallowBrowsers(st);
				return;
			}
			if(Name.Contains("regedit(registry editor)"))
			{
				int st = 0;
				if (check)
					st = 1;
				tweak.setDisallowRegedit(st);
				return;
			}

			if (Name.Contains("shutdown in start menu"))
			{
				int st = 0;
				if (check)
					st = 1;
				tweak.SetNoClose(st);
				return;
			}
			if (Name.Contains("programs in start menu"))
			{
				int st = 0;
				if (check)
					st = 1;
				tweak.setStartMenuPrograms(st);
				return;
			}
			if (Name.Contains("shutdown faster"))
			{
				string st = "0";
				if (check)
					st = "1";
				tweak.closeNonreponse(st);
				return;
			}
			if (Name.Contains("Hide Notification Icons"))
			{
				int st = 0;
				if (check)
					st = 1;
				tweak.setNotrayIcon(st);
				return;
			}
			if (Name.Contains("All items on Desktop"))
			{
				int st = 0;
				if (check)
					st = 1;
				tweak.setNoDesktop(st);
				return;
			}
			if (Name.Contains("Delete files permanently"))
			{
				int st = 0;
				if (check)
					st = 1;
				if (versionchecker.IsVista())
				{
					tweak.VistaDelete(st);
				} else {
					tweak.permanentDelete(st);
				}
				return;
			}
			if (Name.Contains("open Program Drive"))
			{
				// This setting uses 4 for on and 0 for off. generateList treats the item as
				// checked only when checkSysDriveView() returns "4".
				int st = 0;
				if (check)
					st = 4;
				tweak.SetSysDriveView(st);
				return;
			}
			if (Name.Contains("use Control Panel"))
			{
				int st = 0;
				if (check)
					st = 1;
				tweak.setControlPanel(st);
				return;
			}
			if (Name.Contains("Disable USB"))
			{
				int st = 0;
				if (check)
					st = 1;
				tweak.protectUSB(st);
				return;
			}
			if (Name.Contains("Auto Run feature"))
			{
				// This setting uses 255 for on and 145 for off. generateList checks the item only
				// when the stored value is "255".
				int st = 145;
				if (check)
					st = 255;
				tweak.setAutoRunAllDrives(st);
				return;
			}
			if (Name.Contains("media player"))
			{
				int st = 0;
				if (check)
					st = 1;
				tweak.setDisallowPlayers(st);
				return;
			}
		}

		
		private void Thumbbtn_Click(object sender, EventArgs e)
		{
			string sSize = Thumbcbx.Text;
		}

		/// <summary>
		/// Acts only when the selected item's text is exactly "change thumbnail size"; any other
		/// selection does nothing.
		/// </summary>
		private void m_btnSetting_Click(object sender, EventArgs e)
		{
			if (m_strSelected == null)
				return;
			switch (m_strSelected)
			{
				case "change thumbnail size": 
					generateThumbnail();
					break;
			}
		}
		
		private static void generateThumbnail()
		{
			m_Lvtweak.Visible = false;
			thumbnailPnl.Visible = true;			
		}
		
		/// <summary>
		/// Only left clicks on an item count. A click on empty space gives a null hit-test item and
		/// returns. The item's Tag is read as bool, which Addlist always sets.
		/// </summary>
		private void m_Lvtweak_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
		        ListViewHitTestInfo Info = m_Lvtweak.HitTest(e.X, e.Y) ;
	             ListViewItem item = Info.Item;	
	             if (item == null)
	                 return;
	             m_strSelected = item.SubItems[0].Text;
	             m_IndxSelected = item.Index;
	             displayDescribe(m_IndxSelected, (bool)item.Tag);
			}	
		}
		
		/// <summary>
		/// The index doubles as the m_Col key, which is why generateList stores descriptions under
		/// the same running counter it uses for items.
		/// </summary>
		private static void displayDescribe(int index, bool bconfig)
		{
			m_btnSetting.Enabled = bconfig;
			createDescribe(Utils.GetWrappedText((string)m_Col.GetValue(index.ToString()),200));
		}
		
		private static void createDescribe(string str)
		{
			m_lbl.Text = str;
		}
		
		/// <summary>
		/// Rebuilds the list from current registry state. The counter i grows only when an item is
		/// actually added, so item index and m_Col key stay aligned. For example, if the browser
		/// check returns empty, the regedit item becomes index 0 with key "0". Each item is checked
		/// when the stored value equals the "on" value that ApplySetting writes.
		/// </summary>
		public static void generateList()
		{
			m_Lvtweak.Items.Clear();
			int i = 0;

			m_Col.Clear();
			if (!string.IsNullOrEmpty(tweak.checkDisallowBrowsers()))
			{
				Addlist("Do Not allow to use web browsers.", (tweak.checkDisallowBrowsers() == "1"), false, 1);
				m_Col.Add(i.ToString(),"+ Enabling this setting will not allow the current user to use any web browsers.");
				++i;
			}
			if (!string.IsNullOrEmpty(tweak.checkDisallowRegEdit()))
			{
				Addlist("Do Not allow to use regedit(registry editor)", (tweak.checkDisallowRegEdit() == "1"), false, 1);
				m_Col.Add(i.ToString(),"+ Regedit is a tool for editing registry. Enabling this setting will restrict using this tool.");
				++i;
			}
			if (!string.IsNullOrEmpty(tweak.checkSysDriveView()))
			{
				Addlist("Do Not allow to open Program Drive", (tweak.checkSysDriveView() == "4"), false, 1);
				m_Col.Add(i.ToString(),"+ This setting makes Program Drive restricted to browse.");
				++i;
			}
			if (!string.IsNullOrEmpty(tweak.checkControlPanel()))
			{
				Addlist("Do Not allow to use Control Panel", (tweak.checkControlPanel() == "1"), false, 1);
				m_Col.Add(i.ToString(),"+ This protects your control panel setting from changing by others");
				++i;
			}
			if (!string.IsNullOrEmpty(tweak.checkDisallowPlayers()))
			{
				Addlist("Do Not allow to play media players", (tweak.checkDisallowPlayers() == "1"), false, 1);
				m_Col.Add(i.ToString(),"+ This will restrict the user to use window media player.");
				++i;
			}
			if (!string.IsNullOrEmpty(tweak.checkNoClose()))
			{
				Addlist("Hide shutdown in start menu.", (tweak.checkNoClose() == "1"), false, 2);
				m_Col.Add(i.ToString(),"+ Enabling this setting will cheat the users missing shutdown in start menu.");
				++i;
			}
			if (!string.IsNullOrEmpty(tweak.checkStartMenuPrograms()))
			{
				Addlist("Hide programs in start menu.", (tweak.checkStartMenuPrograms() == "1"), false, 2);
				m_Col.Add(i.ToString(),"+ Enabling this setting will cheat the users missing programs in start menu.");
				++i;
			}
			if (!string.IsNullOrEmpty(tweak.checkNotrayIcon()))
			{
				Addlist("Hide Notification Icons from Tray", (tweak.checkNotrayIcon() == "1"), false, 2);
				m_Col.Add(i.ToString(),"+ Enabling this setting will hide Notification Icons in the Tray.");
				++i;
			}
			if (!string.IsNullOrEmpty(tweak.checkNoDesktop()))
			{
				Addlist("Hide All items on Desktop.", (tweak.checkNoDesktop() == "1"), false, 2);
				m_Col.Add(i.ToString(),"+ Enabling this setting will hide all items on desktop.");
				++i;
			}
			if (!string.IsNullOrEmpty(tweak.checkNonreponse()))
			{
				Addlist("Make PC shutdown faster.", (tweak.checkNonreponse() == "1"), false, 3);
				m_Col.Add(i.ToString(),"+ This setting helps your PC shutdown faster than before.");
				++i;
			}
			// Vista and other systems use different checks here, matching the VistaDelete and
			// permanentDelete split in ApplySetting.
			if (versionchecker.IsVista())
			{
				if (!string.IsNullOrEmpty(tweak.checkVistaDelete()))
				{
					Addlist("Delete files permanently.", (tweak.checkVistaDelete() == "1"), false, 3);
					m_Col.Add(i.ToString(),"+ This setting makes deleting files permanently.");
					++i;
				}
			} else {
				if (!string.IsNullOrEmpty(tweak.checkDelete()))
				{
					Addlist("Delete files permanently.", (tweak.checkDelete() == "1"), false, 3);
					m_Col.Add(i.ToString(),"+ This setting makes deleting files permanently.");
					++i;
				}
			}
			if (!string.IsNullOrEmpty(tweak.checkUSB()))
			{
				Addlist("Disable USB Drive", (tweak.checkUSB() == "1"), false, 3);
				m_Col.Add(i.ToString(),"+ This setting makes to protect USB drive to copy files from PC.");
				++i;
			}
			if (!string.IsNullOrEmpty(tweak.checkAutoRunAllDrives()))
			{
				Addlist("Disable Auto Run feature in All Drives", (tweak.checkAutoRunAllDrives() == "255"), false, 3);
				m_Col.Add(i.ToString(),"+ This setting makes your PC all drives disable Auto Run feature.");
				++i;
			}
			// Shows the first item's description, with the setting button disabled.
			displayDescribe(0, false);
		}
		
		/// <summary>
		/// Group 1 is User Policies, 2 is Cheating Users and 3 is Performance and security; any
		/// other number leaves the item ungrouped. Every item uses image 0 and stores bconfig in
		/// its Tag, which the click handler reads back.
		/// </summary>
		private static void Addlist(string name, bool check, bool bconfig, int group)
		{
			ListViewItem item = new ListViewItem(name);
			item.Checked = check;
			item.ImageIndex = 0;
			item.Tag = bconfig;
			if (group == 1)
			{
				item.Group = UserGroup;
			} else if (group == 2) {
				item.Group = CheatGroup;
			} else if (group == 3) {
				item.Group = PerformaneGroup;
			}
			
			m_Lvtweak.Items.Add(item);
			m_Lvtweak.Refresh();
			m_list.Add(check);
		}

		
	}

}
