/*
 * Builds the registry-scan screen: an options panel with ten category checkboxes, and a results
 * panel with a checkable list of found entries, a progress bar, an error count and a Fix Now
 * button. Scan Now clears the shared lists and queues StartScanning on the thread pool.
 * StartScanning runs each selected RegScanner Init, then each selected Scan, one thread at a time.
 * The public static methods SetCount, UpdateScanText, UpdateProgressbar and StoreInvalidErr take
 * in progress and results, and FinishScanning runs once the bar reaches its maximum. Each found
 * entry is held both as a list row and in m_ErrList, keyed by its value text or key path. Fix Now
 * moves the checked entries to m_FixErrList and asks about a backup, and a worker thread then
 * passes that list to backup.ExportKeyList or backup.clearErrors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using IWshRuntimeLibrary;
using System.Threading;
using System.Diagnostics;

namespace syteren
{
	class UIRegCleaner
	{
		/// <summary>
		/// Form set by Setthis. Backup, YesBackup, NoBackup, CancelBackup and FixedAldy all
		/// dereference it, so Setthis must be called before Fix Now is used.
		/// </summary>
		private static Form1 m_this = null;
		/// <summary>
		/// Thread running the current scan section. StartScanning replaces it for each section and
		/// joins it before moving on to the next.
		/// </summary>
		private Thread threadCurrent = null;

		#region Controls
		/// <summary>
		/// Key path of the result row last right-clicked, read by the "Open in regedit" menu item.
		/// </summary>
		private static string m_strRegkey = "";
		/// <summary>
		/// Bordered box inside m_pnlScan that holds the category checkboxes, their labels, the
		/// registry icon and the "Scan Registry" heading.
		/// </summary>
		private MyPanel m_pnlchklist = new MyPanel();
		/// <summary>
		/// Static so static methods such as SetCount and UpdateProgressbar can reach it without an
		/// instance. It stays null until InitUI creates it.
		/// </summary>
		public static ProgressBar m_progressbar = null;
		public static Label m_progresstext = null;
        /// <summary>
        /// Status text shown beside the animated m_progress image while a scan runs.
        /// SetLabelProgress sets it and FinishScanning hides it.
        /// </summary>
        private static Label m_lblProgress = new Label();
        /// <summary>
        /// The options panel and the results panel occupy the same rectangle. The code switches
        /// screens by showing one and hiding the other.
        /// </summary>
        public static Panel m_pnlScan = null;
		public static Panel m_pnlScanProgress = null;
		/// <summary>
		/// The normal and hover images for Scan Now and the back arrow are swapped by their
		/// MouseHover and MouseLeave handlers.
		/// </summary>
		private Bitmap m_bmpbtnScan1 = null;
		private Bitmap m_bmpbtnScan2 = null;
		private Bitmap m_bmpbtnStop1 = null;
		private Bitmap m_bmpbtnStop2 = null;
		private Bitmap m_bmpbtnNxt = null;
		private Bitmap m_bmpbtnNxt1 = null;
		private Bitmap m_bmpbtnBck = null;
		private Bitmap m_bmpbtnBck1 = null;
		private Bitmap m_bmpbtnFxNw1 = null;
		private Bitmap m_bmpbtnFxNw2 = null;
		private Bitmap m_bmpPC = null;
		private Bitmap m_bmpReg = null;
		private Bitmap m_bmpProgress = null;
		/// <summary>
		/// InitUI creates ten of these checkboxes. None has text of its own: each sits beside a
		/// label whose left click toggles it.
		/// </summary>
		private CheckBox m_cbxAppPth = null;
		private CheckBox m_cbxDlls = null;
		private CheckBox m_cbxFonts = null;
		private CheckBox m_cbxDrvs = null;
		private CheckBox m_cbxActiveX = null;
		private CheckBox m_cbxFileType = null;
		private CheckBox m_cbxAddRemove = null;
		private CheckBox m_cbxStartup = null;
		private CheckBox m_cbxInstallRef = null;
		private CheckBox m_cbxHelp = null;
		private CheckBox m_cbxMUI = null;
		private Label m_lblApppth = null;
		private Label m_lblDlls = null;
		private Label m_lblFonts = null;
		private Label m_lblDrvs = null;
		private Label m_lblActiveX = null;
		private Label m_lblFileType = null;
		private Label m_lblAddRemove = null;
		private Label m_lblStartup = null;
		private Label m_lblInstallRef = null;
		private Label m_lblHelp = null;
		private Label m_lblMUI = null;
		private Label m_lblReg = null;
		/// <summary>
		/// Red count of found entries. clearListData resets it to "0", and UpdateErrorCount and
		/// RefreshListView rewrite it.
		/// </summary>
		private static Label m_lblErr = null;
		private Label m_lblErrConst = null;
		private LinkLabel m_linkLbl = null;
		private LinkLabel m_linkLb2 = null;
		/// <summary>
		/// Results list. Column 0 holds the entry type, SubItems[1] the value text and SubItems[2]
		/// the key path. Rows start checked, and only checked rows are passed on for fixing.
		/// </summary>
		public static myListView m_ErrListVw = new myListView();
		private PictureBox m_BtnScanNow = null;
		private static PictureBox m_BtnBack = null;
		private static PictureBox m_BtnSyteRen = null;
		private static PictureBox m_PicPC = null;
		private static PictureBox m_PicReg = null;
        /// <summary>
        /// Animated loader image, visible only from Scan Now until FinishScanning.
        /// </summary>
        private static PictureBox m_progress = new PictureBox();
        /// <summary>
        /// Keys already listed in this scan, one per row. StoreInvalidErr refuses a key found
        /// here, so this list must be cleared together with m_ErrList.
        /// </summary>
        private static List<String> m_copyList = new List<string>();
        private ColumnHeader colHead1 = new ColumnHeader();
		private ColumnHeader colHead2 = new ColumnHeader();
		private ColumnHeader colHead3 = new ColumnHeader();
		/// <summary>
		/// Right-click menu for result rows: open in regedit, check all rows, uncheck all rows.
		/// </summary>
		private static ContextMenu m_LvContMenu = new ContextMenu();
        private static Label m_lbl = new Label();
        private static Label m_lbl1 = new Label();
        private static GroupBox m_grpSysInfo = new GroupBox();
        /// <summary>
        /// Right-click menu for the category labels: check or uncheck every category box.
        /// </summary>
        private static ContextMenu m_ChkBxContMnu = new ContextMenu();
		private static bool vistaOS = false;

        /// <summary>
        /// Number of UpdateScanText calls in the current scan. Scan Now resets it to 0.
        /// </summary>
        private static int count = 0;
        /// <summary>
        /// Incremented once for each section StartScanning starts. The constructor resets it to 0,
        /// but Scan Now does not.
        /// </summary>
        private static int m_countsection = 0;

		/// <summary>
		/// Entries found by the scan, keyed by value text or key path (see StoreInvalidErr). Fix
		/// Now moves the checked ones into m_FixErrList.
		/// </summary>
		private static MyCollection m_ErrList = null;
		/// <summary>
		/// Entries picked for fixing by GenerateFixErrList. The fix thread hands them to
		/// backup.ExportKeyList or backup.clearErrors, or CancelBackup moves them back into
		/// m_ErrList.
		/// </summary>
		private static MyCollection m_FixErrList = null;

		#endregion Controls

		/// <summary>
		/// InitBitmap must run before InitUI, because InitUI assigns the loaded bitmaps to the
		/// picture boxes. Because the collections are static, constructing a new instance discards
		/// the entries of any earlier one.
		/// </summary>
		public UIRegCleaner()
		{
			InitBitmap();
			InitUI();
			m_countsection = 0;
			m_ErrList = new MyCollection();
			m_FixErrList = new MyCollection();
		}

		public void Setthis(Form1 f1)
		{
			m_this = f1;
		}

#region MY_CODE
		/// <summary>
		/// Static so it can be called without an instance. In this class only Scan Now calls it.
		/// </summary>
		private static void SetLabelProgress(string text)
		{
			m_lblProgress.Text = text;
		}

		/// <summary>
		/// Rejects a scan with no category selected. Otherwise it resets the stop flag and the
		/// shared lists, switches to the results panel and queues StartScanning, so the UI thread
		/// returns while scanning goes on.
		/// </summary>
		private void m_BtnScanNow_Click(Object sender, EventArgs e)
		{
            if(!checkCheckboxes())
            {
                MessageBox.Show("Please check checkbox!!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
			SetLabelProgress("Please wait! Scan in progress..");
			m_progress.Visible = true;
			m_lblProgress.Visible = true;

			// Reset before the work item is queued, so the scan starts with the flag false
			// whatever an earlier run left in it.
			RegScanner.m_boolStopNow = false;

			m_BtnBack.Visible = false;
			m_pnlScan.Visible = false;
			m_pnlScanProgress.Visible = true;
			m_BtnSyteRen.Visible = false;
			m_lbl1.Visible = false;
			// Must run before the scan is queued. StoreInvalidErr refuses any text already in
			// m_copyList, so entries left from the last run would hide the same findings in this
			// one.
			clearListData();
            count = 0;
			// The bar's total is rebuilt from zero by SetCount calls during the scan. With Step 1,
			// each UpdateProgressbar call adds one to Value.
			m_progressbar.Maximum = 0;
			m_progressbar.Step = 1;
			// The work runs on a pool thread. The options panel, and Scan Now with it, stays
			// hidden until Back, which FinishScanning makes visible, is pressed.
			ThreadPool.QueueUserWorkItem(new WaitCallback(StartScanning));
		}

        /// <summary>
        /// True when at least one of the ten category boxes created in InitUI is checked.
        /// </summary>
        private bool checkCheckboxes()
        {
            return m_cbxActiveX.Checked || m_cbxAddRemove.Checked || m_cbxFileType.Checked || m_cbxAppPth.Checked || m_cbxDlls.Checked || m_cbxFonts.Checked || m_cbxDrvs.Checked || m_cbxHelp.Checked || m_cbxStartup.Checked || m_cbxMUI.Checked;
        }

		/// <summary>
		/// Every selected Init runs before any Scan starts.
		/// </summary>
		private void PrepareScanning()
		{
			// The categories are taken in the same order as in StartScanning: ActiveX, Add/Remove,
			// file types, application paths, DLLs, fonts, drivers, help, startup, MUI.
			if(m_cbxActiveX.Checked)
			{
				RegScanner.InitActiveX();
			}
			if(m_cbxAddRemove.Checked)
			{
				RegScanner.InitAddRemove();
			}
			if(m_cbxFileType.Checked)
			{
				RegScanner.InitExtensions();
			}
			if(m_cbxAppPth.Checked)
			{
				RegScanner.InitAppPath();
			}
			if(m_cbxDlls.Checked)
			{
				RegScanner.InitDlls();
			}
			if(m_cbxFonts.Checked)
			{
				RegScanner.InitFonts();
			}
			if(m_cbxDrvs.Checked)
			{
				RegScanner.InitDriver();
			}
			if(m_cbxHelp.Checked)
			{
				RegScanner.InitHelp();
			}
			if(m_cbxStartup.Checked)
			{
				RegScanner.InitStartup();
			}
			if(m_cbxMUI.Checked)
			{
				RegScanner.InitMUI();
			}
		}

		private void StartScanning(Object stateInfo)
		{
			// Runs on a thread-pool thread. Each selected section gets its own new thread, and
			// Join blocks until that thread ends. So sections never overlap and always run in the
			// order of the if blocks. Only ThreadAbortException is caught, so an abort skips the
			// remaining sections; any other exception leaves this method.
			try
			{
				// Every Init call finishes before the first Scan thread starts.
				PrepareScanning();
                if (m_cbxActiveX.Checked) {
					// Counts the sections started. With all ten boxes checked, it ends ten higher
					// than where it began.
					m_countsection++;
					threadCurrent = new Thread(new ThreadStart(RegScanner.ScanActiveX));
					threadCurrent.Start();
					threadCurrent.Join();
				}
                if (m_cbxAddRemove.Checked) {
					m_countsection++;
					threadCurrent = new Thread(new ThreadStart(RegScanner.ScanAddRemove));
					threadCurrent.Start();
					threadCurrent.Join();
				}
                if (m_cbxFileType.Checked) {
					m_countsection++;
					threadCurrent = new Thread(new ThreadStart(RegScanner.ScanExtensions));
					threadCurrent.Start();
					threadCurrent.Join();
				}
                if (m_cbxAppPth.Checked) {
					m_countsection++;
					threadCurrent = new Thread(new ThreadStart(RegScanner.ScanAppPath));
					threadCurrent.Start();
					threadCurrent.Join();
				}
                if(m_cbxDlls.Checked) {
					m_countsection++;
					threadCurrent = new Thread(new ThreadStart(RegScanner.ScanDlls));
					threadCurrent.Start();
					threadCurrent.Join();
				}
                if (m_cbxFonts.Checked) {
					m_countsection++;
					threadCurrent = new Thread(new ThreadStart(RegScanner.ScanFonts));
					threadCurrent.Start();
					threadCurrent.Join();
				}
                if (m_cbxDrvs.Checked) {
					m_countsection++;
					threadCurrent = new Thread(new ThreadStart(RegScanner.ScanDriver));
					threadCurrent.Start();
					threadCurrent.Join();
				}
                if (m_cbxHelp.Checked) {
					m_countsection++;
					threadCurrent = new Thread(new ThreadStart(RegScanner.ScanHelpFiles));
					threadCurrent.Start();
					threadCurrent.Join();
				}
                if (m_cbxStartup.Checked) {
					m_countsection++;
					threadCurrent = new Thread(new ThreadStart(RegScanner.ScanStartup));
					threadCurrent.Start();
					threadCurrent.Join();
				}
				if(m_cbxMUI.Checked)
				{
					m_countsection++;
					threadCurrent = new Thread(new ThreadStart(RegScanner.ScanMUI));
					threadCurrent.Start();
					threadCurrent.Join();
				}
			}
			catch(ThreadAbortException)
			{
			}
		}

		/// <summary>
		/// Advances the bar by Step (1) and treats reaching Maximum as the end of the scan. For
		/// example, if SetCount has added 30 and then 20, Maximum is 50, and the step that brings
		/// Value to 50 calls FinishScanning. Every section's count must therefore already be in the
		/// total before Value catches up with it; otherwise FinishScanning runs at that earlier
		/// point.
		/// </summary>
		public static void UpdateProgressbar()
		{
			m_progressbar.PerformStep();
			if(m_progressbar.Value == m_progressbar.Maximum)
			{
				FinishScanning();
			}
		}

		/// <summary>
		/// Adds to the bar's total rather than replacing it, so each section can add its own count.
		/// Scan Now resets the total to 0. The parameter hides the static count field, which is not
		/// changed here.
		/// </summary>
		public static void SetCount(int count) {
            m_progressbar.Maximum += count;
		}
	
		/// <summary>
		/// Shows the text of the item currently being checked and counts the call in the static
		/// count.
		/// </summary>
		public static void UpdateScanText(string s)
		{
			count = count + 1;
			m_progresstext.Text = s;
		}

		// ******* Error paths ******* 
		public static void StoreInvalidErr(RegistryKey hKeyErr, string ValueErr, string type, string errtype)
		{
			// Only "value" and "key" are handled; any other errtype adds nothing. Both branches
			// add a checked row, a RegError and a m_copyList entry under the same key text, so the
			// list view, m_ErrList and m_copyList grow together.
			switch(errtype)
			{
				case "value" :
				
					// A value entry is keyed by its value text. An empty text is dropped, and so
					// is a text already listed, even one listed from another key.
					if (string.IsNullOrEmpty(ValueErr)) break;
					if (Utils.checkDuplicate(m_copyList, ValueErr)) break;
					ListViewItem item1 = new ListViewItem(type);
					item1.Checked = true;
					ListViewItem.ListViewSubItem subitem1 = new ListViewItem.ListViewSubItem();
					subitem1.Text = ValueErr;
					item1.SubItems.Add(subitem1);
					ListViewItem.ListViewSubItem subitem2 = new ListViewItem.ListViewSubItem();
					subitem2.Text = hKeyErr.Name;
					item1.SubItems.Add(subitem2);
					m_ErrListVw.Items.Add(item1);
					m_ErrListVw.Refresh();
					RegError err1 = new RegError();
					err1.hKey = hKeyErr;
					err1.Value = ValueErr;
					err1.type = type;
					err1.errtype = errtype;
					m_ErrList.Add(ValueErr, err1);
					m_copyList.Add(ValueErr);
					// Tag 1 tells GenerateFixErrList that SubItems[1], the value text, is this
					// row's key in m_ErrList.
					item1.Tag = 1;
					break;

				case "key" :

					// A key entry is keyed by its full path from hKeyErr.Name. Its value text is
					// still shown in column 1 but is not used for lookup.
					if (string.IsNullOrEmpty(hKeyErr.Name)) break;
					if (Utils.checkDuplicate(m_copyList, hKeyErr.Name)) break;
					ListViewItem item2 = new ListViewItem(type);
					item2.Checked = true;
					ListViewItem.ListViewSubItem subitem4 = new ListViewItem.ListViewSubItem();
					subitem4.Text = ValueErr;
					item2.SubItems.Add(subitem4);
					ListViewItem.ListViewSubItem subitem5 = new ListViewItem.ListViewSubItem();
					subitem5.Text = hKeyErr.Name;
					item2.SubItems.Add(subitem5);
					m_ErrListVw.Items.Add(item2);
					m_ErrListVw.Refresh();
					RegError err2 = new RegError();
					err2.hKey = hKeyErr;
					err2.Value = ValueErr;
					err2.type = type;
					err2.errtype= errtype;
					m_ErrList.Add(hKeyErr.Name, err2);
					m_copyList.Add(hKeyErr.Name);
					// Tag 2 points GenerateFixErrList at SubItems[2], the key path.
					item2.Tag = 2;
					break;
			}
		}

		/// <summary>
		/// Loads each image from the assembly's embedded resources by manifest name, with
		/// namespace, folder and file joined by dots as below. GetManifestResourceStream returns
		/// null for a name it cannot find, and the Bitmap constructor then throws. So a renamed
		/// image makes construction of this class fail.
		/// </summary>
		private void InitBitmap()
		{
			Assembly myAssembly = Assembly.GetExecutingAssembly();
			Stream myStream = myAssembly.GetManifestResourceStream("syteren.Images.bscan.png");
			m_bmpbtnScan1 = new Bitmap(myStream);

			myStream = myAssembly.GetManifestResourceStream("syteren.Images.rscan01.png");
			m_bmpbtnScan2 = new Bitmap(myStream);

			myStream = myAssembly.GetManifestResourceStream("syteren.Images.bsscan01.png");
			m_bmpbtnStop1 = new Bitmap(myStream);

			myStream = myAssembly.GetManifestResourceStream("syteren.Images.Nuvola_apps_forward_arrow48.png");
			m_bmpbtnNxt = new Bitmap(myStream);

			myStream = myAssembly.GetManifestResourceStream("syteren.Images.Nuvola_apps_forward_arrow48red.png");
			m_bmpbtnNxt1 = new Bitmap(myStream);

			myStream = myAssembly.GetManifestResourceStream("syteren.Images.Nuvola_apps_back_arrow48.png");
			m_bmpbtnBck = new Bitmap(myStream);

			myStream = myAssembly.GetManifestResourceStream("syteren.Images.Nuvola_apps_backarrow48red.png");
			m_bmpbtnBck1 = new Bitmap(myStream);

			// Both Fix Now fields load the same resource.
			myStream = myAssembly.GetManifestResourceStream("syteren.Images.bfnow01.png");
			m_bmpbtnFxNw1 = new Bitmap(myStream);

			myStream = myAssembly.GetManifestResourceStream("syteren.Images.bfnow01.png");
			m_bmpbtnFxNw2 = new Bitmap(myStream);

			myStream = myAssembly.GetManifestResourceStream("syteren.Images.Search-Computer-256x256.png");
			m_bmpPC = new Bitmap(myStream);

			myStream = myAssembly.GetManifestResourceStream("syteren.Images.registry.png");
			m_bmpReg = new Bitmap(myStream);

			myStream = myAssembly.GetManifestResourceStream("syteren.Images.ajax-loader.gif");
			m_bmpProgress = new Bitmap(myStream);
		}

		/// <summary>
		/// Builds both panels but adds neither to a form; they are reached through the public
		/// static fields. Each category is a text-less checkbox at x=50 with a label at x=65 on the
		/// same row. Rows are 20 pixels apart, from y=60 down to y=240.
		/// </summary>
		private void InitUI()
		{
			m_pnlScan = new Panel();
			m_pnlScan.Location = new Point(35, 115);
			m_pnlScan.Size = new Size(618, 432);
			m_pnlScan.BorderStyle = BorderStyle.FixedSingle;
			m_pnlScan.BackColor = Color.Transparent;

			m_BtnScanNow = new PictureBox();
			m_BtnScanNow.Location = new Point(350, 370);
			m_BtnScanNow.Size = new Size(175, 45);
			m_BtnScanNow.Image = m_bmpbtnScan1;
			m_BtnScanNow.BorderStyle = BorderStyle.None;
			m_BtnScanNow.SizeMode = PictureBoxSizeMode.CenterImage;

			m_pnlScan.Controls.Add(m_BtnScanNow);
			m_BtnScanNow.Click += new System.EventHandler(m_BtnScanNow_Click);
			m_BtnScanNow.MouseHover += new System.EventHandler(m_BtnScanNow_MouseHover);
			m_BtnScanNow.MouseLeave += new System.EventHandler(m_BtnScanNow_MouseLeave);

			m_pnlchklist.Location = new Point(10, 30);
			m_pnlchklist.Size = new Size(275, 350);
			m_pnlchklist.BorderStyle = BorderStyle.FixedSingle;
			m_pnlchklist.BackColor = Color.Transparent;
			m_pnlScan.Controls.Add(m_pnlchklist);

			// The Name values given to the checkboxes are not read in this class. The visible
			// caption is the label beside each box.
			m_cbxAppPth = new CheckBox();
			m_cbxAppPth.AutoSize = true;
			m_cbxAppPth.Location = new System.Drawing.Point(50, 60);
			m_cbxAppPth.Name = "AppPath";
			m_cbxAppPth.Size = new System.Drawing.Size(80, 17);
			m_cbxAppPth.TabIndex = 1;
			m_cbxAppPth.BackColor = Color.Transparent;
			m_cbxAppPth.Checked = true;
			m_pnlchklist.Controls.Add(m_cbxAppPth);

			m_lblApppth = new Label();
			m_lblApppth.Location = new Point(65, 59);
			m_lblApppth.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_lblApppth.Size = new Size(35, 13);
			m_lblApppth.BackColor = Color.Transparent;
			m_lblApppth.Text = "Application Paths";
			m_lblApppth.ForeColor = Color.Black;
			m_lblApppth.AutoSize = true;
			// Left click toggles the box and right click opens the select/deselect-all menu; hover
			// and leave swap the label colours. The same wiring repeats for each category below.
			m_lblApppth.MouseClick += new MouseEventHandler(m_lblApppth_MouseClick);
			m_lblApppth.MouseHover += new EventHandler(m_lblApppth_MouseHover);
			m_lblApppth.MouseLeave += new EventHandler(m_lblApppth_MouseLeave);
			m_pnlchklist.Controls.Add(m_lblApppth);

			m_cbxDlls = new CheckBox();
			m_cbxDlls.AutoSize = true;
			m_cbxDlls.Location = new System.Drawing.Point(50, 80);
			m_cbxDlls.Name = "shared Dll files";
			m_cbxDlls.Size = new System.Drawing.Size(80, 17);
			m_cbxDlls.TabIndex = 1;
			m_cbxDlls.BackColor = Color.Transparent;
			m_cbxDlls.Checked = true;
			m_pnlchklist.Controls.Add(m_cbxDlls);

			m_lblDlls = new Label();
			m_lblDlls.Location = new Point(65, 79);
			m_lblDlls.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_lblDlls.Size = new Size(35, 13);
			m_lblDlls.BackColor = Color.Transparent;
			m_lblDlls.Text = "shared Dll Files";
			m_lblDlls.ForeColor = Color.Black;
			m_lblDlls.AutoSize = true;
			m_lblDlls.MouseClick += new MouseEventHandler(m_lblDlls_MouseClick);
			m_lblDlls.MouseHover += new EventHandler(m_lblDlls_MouseHover);
			m_lblDlls.MouseLeave += new EventHandler(m_lblDlls_MouseLeave);
			m_pnlchklist.Controls.Add(m_lblDlls);
			

			m_cbxFonts = new CheckBox();
			m_cbxFonts.AutoSize = true;
			m_cbxFonts.Location = new System.Drawing.Point(50, 100);
			m_cbxFonts.Name = "Font locations";
			m_cbxFonts.Size = new System.Drawing.Size(80, 17);
			m_cbxFonts.TabIndex = 1;
			m_cbxFonts.BackColor = Color.Transparent;
			m_cbxFonts.Checked = true;
			m_pnlchklist.Controls.Add(m_cbxFonts);

			m_lblFonts = new Label();
			m_lblFonts.Location = new Point(65, 99);
			m_lblFonts.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_lblFonts.Size = new Size(35, 13);
			m_lblFonts.BackColor = Color.Transparent;
			m_lblFonts.Text = "Font locations";
			m_lblFonts.ForeColor = Color.Black;
			m_lblFonts.AutoSize = true;
			m_lblFonts.MouseClick += new MouseEventHandler(m_lblFonts_MouseClick);
			m_lblFonts.MouseHover += new EventHandler(m_lblFonts_MouseHover);
			m_lblFonts.MouseLeave += new EventHandler(m_lblFonts_MouseLeave);
			m_pnlchklist.Controls.Add(m_lblFonts);

			m_cbxDrvs = new CheckBox();
			m_cbxDrvs.AutoSize = true;
			m_cbxDrvs.Location = new System.Drawing.Point(50, 120);
			m_cbxDrvs.Name = "Driver locations";
			m_cbxDrvs.Size = new System.Drawing.Size(80, 17);
			m_cbxDrvs.TabIndex = 1;
			m_cbxDrvs.BackColor = Color.Transparent;
			m_cbxDrvs.Checked = true;
			m_pnlchklist.Controls.Add(m_cbxDrvs);

			m_lblDrvs = new Label();
			m_lblDrvs.Location = new Point(65, 119);
			m_lblDrvs.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_lblDrvs.Size = new Size(35, 13);
			m_lblDrvs.BackColor = Color.Transparent;
			m_lblDrvs.Text = "Driver locations";
			m_lblDrvs.ForeColor = Color.Black;
			m_lblDrvs.AutoSize = true;
			m_lblDrvs.MouseClick += new MouseEventHandler(m_lblDrvs_MouseClick);
			m_lblDrvs.MouseHover += new EventHandler(m_lblDrvs_MouseHover);
			m_lblDrvs.MouseLeave += new EventHandler(m_lblDrvs_MouseLeave);
			m_pnlchklist.Controls.Add(m_lblDrvs);

			m_cbxActiveX = new CheckBox();
			m_cbxActiveX.AutoSize = true;
			m_cbxActiveX.Location = new System.Drawing.Point(50, 140);
			m_cbxActiveX.Name = "COM";
			m_cbxActiveX.Size = new System.Drawing.Size(80, 17);
			m_cbxActiveX.TabIndex = 1;
			m_cbxActiveX.BackColor = Color.Transparent;
			m_cbxActiveX.Checked = true;
			m_pnlchklist.Controls.Add(m_cbxActiveX);

			m_lblActiveX = new Label();
			m_lblActiveX.Location = new Point(65, 139);
			m_lblActiveX.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_lblActiveX.Size = new Size(35, 13);
			m_lblActiveX.BackColor = Color.Transparent;
			m_lblActiveX.Text = "ActiveX class issues";
			m_lblActiveX.ForeColor = Color.Black;
			m_lblActiveX.AutoSize = true;
			m_lblActiveX.MouseClick += new MouseEventHandler(m_lblActiveX_MouseClick);
			m_lblActiveX.MouseHover += new EventHandler(m_lblActiveX_MouseHover);
			m_lblActiveX.MouseLeave += new EventHandler(m_lblActiveX_MouseLeave);
			m_pnlchklist.Controls.Add(m_lblActiveX);

			m_cbxFileType = new CheckBox();
			m_cbxFileType.AutoSize = true;
			m_cbxFileType.Location = new System.Drawing.Point(50, 160);
			m_cbxFileType.Name = "Unused File Extensions";
			m_cbxFileType.Size = new System.Drawing.Size(80, 17);
			m_cbxFileType.TabIndex = 1;
			m_cbxFileType.BackColor = Color.Transparent;
			m_cbxFileType.Checked = true;
			m_pnlchklist.Controls.Add(m_cbxFileType);

			m_lblFileType = new Label();
			m_lblFileType.Location = new Point(65, 159);
			m_lblFileType.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_lblFileType.Size = new Size(35, 13);
			m_lblFileType.BackColor = Color.Transparent;
			m_lblFileType.Text = "Unused File Extensions";
			m_lblFileType.ForeColor = Color.Black;
			m_lblFileType.MouseClick += new MouseEventHandler(m_lblFileType_MouseClick);
			m_lblFileType.MouseHover += new EventHandler(m_lblFileType_MouseHover);
			m_lblFileType.MouseLeave += new EventHandler(m_lblFileType_MouseLeave);
			m_lblFileType.AutoSize = true;
			m_pnlchklist.Controls.Add(m_lblFileType);

			m_cbxAddRemove = new CheckBox();
			m_cbxAddRemove.AutoSize = true;
			m_cbxAddRemove.Location = new System.Drawing.Point(50, 180);
			m_cbxAddRemove.Name = "Add/Remove programs issues";
			m_cbxAddRemove.Size = new System.Drawing.Size(80, 17);
			m_cbxAddRemove.TabIndex = 1;
			m_cbxAddRemove.BackColor = Color.Transparent;
			m_cbxAddRemove.Checked = true;
			m_pnlchklist.Controls.Add(m_cbxAddRemove);

			m_lblAddRemove = new Label();
			m_lblAddRemove.Location = new Point(65, 179);
			m_lblAddRemove.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_lblAddRemove.Size = new Size(35, 13);
			m_lblAddRemove.BackColor = Color.Transparent;
			m_lblAddRemove.Text = "Add/Remove programs issues";
			m_lblAddRemove.ForeColor = Color.Black;
			m_lblAddRemove.AutoSize = true;
			m_lblAddRemove.MouseClick += new MouseEventHandler(m_lblAddRemove_MouseClick);
			m_lblAddRemove.MouseHover += new EventHandler(m_lblAddRemove_MouseHover);
			m_lblAddRemove.MouseLeave += new EventHandler(m_lblAddRemove_MouseLeave);
			m_pnlchklist.Controls.Add(m_lblAddRemove);

			m_cbxStartup = new CheckBox();
			m_cbxStartup.AutoSize = true;
			m_cbxStartup.Location = new System.Drawing.Point(50, 200);
			m_cbxStartup.Name = "Startup locations";
			m_cbxStartup.Size = new System.Drawing.Size(80, 17);
			m_cbxStartup.TabIndex = 1;
			m_cbxStartup.BackColor = Color.Transparent;
			m_cbxStartup.Checked = true;
			m_pnlchklist.Controls.Add(m_cbxStartup);

			m_lblStartup = new Label();
			m_lblStartup.Location = new Point(65, 199);
			m_lblStartup.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_lblStartup.Size = new Size(35, 13);
			m_lblStartup.BackColor = Color.Transparent;
			m_lblStartup.Text = "Startup locations";
			m_lblStartup.ForeColor = Color.Black;
			m_lblStartup.AutoSize = true;
			m_lblStartup.MouseClick += new MouseEventHandler(m_lblStartup_MouseClick);
			m_lblStartup.MouseHover += new EventHandler(m_lblStartup_MouseHover);
			m_lblStartup.MouseLeave += new EventHandler(m_lblStartup_MouseLeave);
			m_pnlchklist.Controls.Add(m_lblStartup);

			m_cbxHelp = new CheckBox();
			m_cbxHelp.AutoSize = true;
			m_cbxHelp.Location = new System.Drawing.Point(50, 220);
			m_cbxHelp.Size = new System.Drawing.Size(80, 17);
			m_cbxHelp.BackColor = Color.Transparent;
			m_cbxHelp.Checked = true;
			m_pnlchklist.Controls.Add(m_cbxHelp);

			m_lblHelp = new Label();
			m_lblHelp.Location = new Point(65, 219);
			m_lblHelp.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_lblHelp.Size = new Size(35, 13);
			m_lblHelp.BackColor = Color.Transparent;
			m_lblHelp.Text = "Help Files locations";
			m_lblHelp.ForeColor = Color.Black;
			m_lblHelp.AutoSize = true;
			m_lblHelp.MouseClick += new MouseEventHandler(m_lblHelp_MouseClick);
			m_lblHelp.MouseHover += new EventHandler(m_lblHelp_MouseHover);
			m_lblHelp.MouseLeave += new EventHandler(m_lblHelp_MouseLeave);
			m_pnlchklist.Controls.Add(m_lblHelp);

			vistaOS = true;
			m_cbxMUI = new CheckBox();
			m_cbxMUI.AutoSize = true;
			m_cbxMUI.Location = new System.Drawing.Point(50, 240);
			m_cbxMUI.Size = new System.Drawing.Size(80, 17);
			m_cbxMUI.BackColor = Color.Transparent;
			m_cbxMUI.Checked = true;
			m_pnlchklist.Controls.Add(m_cbxMUI);

			m_lblMUI = new Label();
			m_lblMUI.Location = new Point(65, 239);
			m_lblMUI.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_lblMUI.Size = new Size(35, 13);
			m_lblMUI.BackColor = Color.Transparent;
			m_lblMUI.Text = "MUI Files";
			m_lblMUI.ForeColor = Color.Black;
			m_lblMUI.AutoSize = true;
			m_lblMUI.MouseClick += new MouseEventHandler(m_lblMUI_MouseClick);
			m_lblMUI.MouseHover += new EventHandler(m_lblMUI_MouseHover);
			m_lblMUI.MouseLeave += new EventHandler(m_lblMUI_MouseLeave);
			m_pnlchklist.Controls.Add(m_lblMUI);

			// Registry icon and "Scan Registry" heading at the top of the checkbox box.
			m_PicReg = new PictureBox();
			m_PicReg.Location = new Point(20, 10);
			m_PicReg.Size = new Size(48, 48);
			m_PicReg.Image = m_bmpReg;
			m_PicReg.BorderStyle = BorderStyle.None;
			m_PicReg.BackColor = Color.Transparent;
			m_PicReg.SizeMode = PictureBoxSizeMode.CenterImage;
			m_pnlchklist.Controls.Add(m_PicReg);

			m_lblReg = new Label();
			m_lblReg.Location = new Point(70, 20);
			m_lblReg.Font = new Font("Times New Roman", 10, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			m_lblReg.Size = new Size(35, 13);
			m_lblReg.BackColor = Color.Transparent;
			m_lblReg.Text = "Scan Registry";
			m_lblReg.ForeColor = Color.Blue;
			m_lblReg.AutoSize = true;
			m_pnlchklist.Controls.Add(m_lblReg);

			// Results panel, with the same location and size as m_pnlScan, hidden until Scan Now
			// shows it.
			m_pnlScanProgress = new Panel();
			m_pnlScanProgress.Location = new Point(35, 115);
			m_pnlScanProgress.Size = new Size(618, 432);
			m_pnlScanProgress.BorderStyle = BorderStyle.None;
			m_pnlScanProgress.BackColor = Color.White;
			m_pnlScanProgress.Visible = false;

			m_progressbar = new ProgressBar();
			m_progressbar.Location = new Point(10, 320);
			m_progressbar.Name = "progressbar";
			m_progressbar.Size = new Size(399, 18);
			m_progressbar.Minimum = 1;
			m_pnlScanProgress.Controls.Add(m_progressbar);

			m_progresstext = new Label();
			m_progresstext.AutoSize = true;
			m_progresstext.Location = new Point(10, 410);
			m_progresstext.Size = new Size(35, 13);
            m_progresstext.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_pnlScanProgress.Controls.Add(m_progresstext);

			// The row checkboxes decide which entries Fix Now acts on, and MouseClick supplies the
			// right-click menu. The column order Type, Value, Key must match the SubItems indexes
			// used by StoreInvalidErr, GenerateFixErrList and the right-click handler.
			m_ErrListVw.Location = new Point(1, 1);
			m_ErrListVw.Size = new Size(613, 295);
			m_ErrListVw.BorderStyle = BorderStyle.FixedSingle;
			m_ErrListVw.BackColor = Color.White;
			m_ErrListVw.View = View.Details;
			m_ErrListVw.CheckBoxes = true;
			m_ErrListVw.GridLines = true;
			m_ErrListVw.FullRowSelect = true;
			m_ErrListVw.MouseClick += new MouseEventHandler(m_ErrListVw_MouseClick);
			colHead1.Width = 100;
			colHead1.Text = "Type";
			m_ErrListVw.Columns.Add(colHead1);
			colHead2.Text = "Value";
			colHead2.Width = 200;
			m_ErrListVw.Columns.Add(colHead2);
			colHead3.Text = "Key";
			colHead3.Width = 200;
			m_ErrListVw.Columns.Add(colHead3);
			m_pnlScanProgress.Controls.Add(m_ErrListVw);
		
			// Back is hidden during a scan and appears in FinishScanning. Its click returns to the
			// options panel.
			m_BtnBack = new PictureBox();
			m_BtnBack.Location = new Point(560, 350);
			m_BtnBack.Size = new Size(48, 48);
			m_BtnBack.Image = m_bmpbtnBck;
			m_BtnBack.BorderStyle = BorderStyle.None;
			m_BtnBack.SizeMode = PictureBoxSizeMode.CenterImage;
			m_BtnBack.Click += new EventHandler(m_BtnBack_Click);
			m_BtnBack.MouseHover += new EventHandler(m_BtnBack_MouseHover);
			m_BtnBack.MouseLeave += new EventHandler(m_BtnBack_MouseLeave);
			m_pnlScanProgress.Controls.Add(m_BtnBack);
			m_BtnBack.Visible = false;

			// Fix Now stays hidden until FinishScanning makes it visible and enabled.
			m_BtnSyteRen = new PictureBox();
			m_BtnSyteRen.Location = new Point(10, 360);
			m_BtnSyteRen.Size = new Size(175, 45);
			m_BtnSyteRen.Image = m_bmpbtnFxNw1;
			m_BtnSyteRen.BorderStyle = BorderStyle.None;
			m_BtnSyteRen.Visible = false;
			m_BtnSyteRen.Click += new EventHandler(m_BtnSyteRen_Click);
			m_BtnSyteRen.SizeMode = PictureBoxSizeMode.CenterImage;
			m_pnlScanProgress.Controls.Add(m_BtnSyteRen);

			m_PicPC = new PictureBox();
			m_PicPC.Location = new Point(350, 20);
			m_PicPC.Size = new Size(200, 200);
			m_PicPC.Image = m_bmpPC;
			m_PicPC.BorderStyle = BorderStyle.None;
			m_PicPC.BackColor = Color.Transparent;
			m_PicPC.SizeMode = PictureBoxSizeMode.CenterImage;
			m_pnlScan.Controls.Add(m_PicPC);
			
			// Starts at "0" and is reset to that by clearListData before each scan.
			m_lblErr = new Label();
			m_lblErr.AutoSize = true;
			m_lblErr.Location = new Point(400, 370);
			m_lblErr.Size = new Size(35, 13);
			m_lblErr.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			m_lblErr.ForeColor = Color.Red;
			m_lblErr.Text = "0";
			m_pnlScanProgress.Controls.Add(m_lblErr);

			m_lblErrConst = new Label();
			m_lblErrConst.AutoSize = true;
			m_lblErrConst.Location = new Point(330, 370);
			m_lblErrConst.Size = new Size(35, 13);
			m_lblErrConst.Font = new Font("Courier New", 11, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			m_lblErrConst.Text = "Errors";
			m_lblErrConst.ForeColor = Color.Red;
			m_pnlScanProgress.Controls.Add(m_lblErrConst);

			// Each menu item's Index sets its place in the menu: open in regedit first, then
			// select all, then deselect all.
			MenuItem mnuItemRegedit = new MenuItem();
			mnuItemRegedit.Click += new System.EventHandler(menuItem1_Click);
			MenuItem mnuItemSelectAll = new MenuItem();
			mnuItemSelectAll.Click += new System.EventHandler(menuItem2_Click);
			MenuItem mnuItemDeselectAll = new MenuItem();
			mnuItemDeselectAll.Click += new System.EventHandler(menuItem3_Click);
			m_LvContMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { mnuItemRegedit, mnuItemSelectAll, mnuItemDeselectAll });
			mnuItemRegedit.Index = 0;
			mnuItemRegedit.Text = "Open in regedit";
			mnuItemSelectAll.Index = 1;
			mnuItemSelectAll.Text = "Select All";
			mnuItemDeselectAll.Index = 2;
			mnuItemDeselectAll.Text = "Deselect All";

			m_grpSysInfo = new GroupBox();
			m_grpSysInfo.Text = "System Information";
			m_grpSysInfo.Font = new Font("Courier New", 10, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			m_grpSysInfo.BackColor = Color.Transparent;
			m_grpSysInfo.Location = new Point(300, 230);
			m_grpSysInfo.Size = new Size(300, 120);
			m_pnlScan.Controls.Add(m_grpSysInfo);

            m_lbl.Location = new Point(1, 30);
            m_lbl.Font = new Font("Courier New", 10, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
			// Summary text built from systemInfo calls and passed through Utils.GetWrappedText
			// with a width of 300.
			m_lbl.Text = Utils.GetWrappedText("+" + systemInfo.GetOSName() + systemInfo.GetOSProductType() + "\n " + systemInfo.GetOSServicePack() + "\n+" + systemInfo.GetProcessorInfo(), 300);
			m_lbl.Size = new Size(290, 85);
			m_lbl.ForeColor = Color.Black;
			m_grpSysInfo.Controls.Add(m_lbl);

			MenuItem mnuItem1 = new MenuItem();
			mnuItem1.Click += new System.EventHandler(menuItem4_Click);
			MenuItem mnuItem2 = new MenuItem();
			mnuItem2.Click += new System.EventHandler(menuItem5_Click);
			m_ChkBxContMnu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { mnuItem1, mnuItem2 });
			mnuItem1.Index = 0;
			mnuItem1.Text = "Select All";
			mnuItem2.Index = 1;
			mnuItem2.Text = "Deselect All";

			m_linkLbl = new LinkLabel();
			m_linkLbl.AutoSize = true;
			m_linkLbl.Location = new Point(10, 400);
			m_linkLbl.Size = new Size(35, 13);
			m_linkLbl.Font = new Font("Verdana", 9, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
			m_linkLbl.Text = "Online Help";
			m_linkLbl.ForeColor = Color.Blue;
			m_linkLbl.Click += new EventHandler(m_linkLbl_Click);
			m_pnlScan.Controls.Add(m_linkLbl);

			m_linkLb2 = new LinkLabel();
			m_linkLb2.AutoSize = true;
			m_linkLb2.Location = new Point(100, 400);
			m_linkLb2.Size = new Size(35, 13);
			m_linkLb2.Font = new Font("Verdana", 9, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
			m_linkLb2.Text = "Report bugs";
			m_linkLb2.Click += new EventHandler(m_linkLb2_Click);
			m_linkLb2.ForeColor = Color.Blue;
			m_pnlScan.Controls.Add(m_linkLb2);

			// The "No Errors Found" label is a child of the list view, so it appears inside the
			// list area. FinishScanning shows it when m_ErrList is empty, and Scan Now hides it.
			m_lbl1.Location = new Point(200, 150);
			m_lbl1.Font = new Font("Courier New", 11, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
			m_lbl1.BackColor = Color.Transparent;
			m_lbl1.Text = "No Errors Found!!!";
			m_lbl1.ForeColor = Color.Blue;
			m_lbl1.AutoSize = true;
			m_lbl1.BringToFront();
			m_lbl1.Visible = false;
			m_ErrListVw.Controls.Add(m_lbl1);

			// m_progress and m_lblProgress are static and created with their field declarations.
			// Here they are only placed, styled and hidden.
			m_progress.Location = new Point(15, 350);
			m_progress.Size = new Size(48, 48);
			m_progress.Image = m_bmpProgress;
			m_progress.BorderStyle = BorderStyle.None;
			m_progress.SizeMode = PictureBoxSizeMode.CenterImage;
			m_progress.Visible = false;  
			m_pnlScanProgress.Controls.Add(m_progress);
  
			m_lblProgress.Location = new Point(70, 370);
			m_lblProgress.AutoSize = true;
			m_lblProgress.BorderStyle = BorderStyle.None;
			m_lblProgress.Font = new Font("Courier New", 9, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
			m_lblProgress.ForeColor = Color.Black;
			m_lblProgress.Visible = false;
			m_pnlScanProgress.Controls.Add(m_lblProgress);
		}
		/// <summary>
		/// Leave restores the black-on-transparent look that hover replaced with white on blue.
		/// </summary>
		private void m_lblMUI_MouseLeave(object sender, EventArgs e)
		{
			m_lblMUI.BackColor = Color.Transparent;
			m_lblMUI.ForeColor = Color.Black;
		}

		private void m_lblMUI_MouseHover(object sender, EventArgs e)
		{
			m_lblMUI.BackColor = Color.Blue;
			m_lblMUI.ForeColor = Color.White;
		}

		/// <summary>
		/// A right click shows m_ChkBxContMnu at the click point and a left click flips m_cbxMUI;
		/// other buttons do nothing.
		/// </summary>
		private void m_lblMUI_MouseClick(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				m_ChkBxContMnu.Show(m_lblMUI, new Point(e.X, e.Y));
			}
			if(e.Button == MouseButtons.Left)
			{
				if(m_cbxMUI.Checked == false)
				{
					m_cbxMUI.Checked = true;
				}
				else
				{
					m_cbxMUI.Checked = false;
				}
			}
		}

		/// <summary>
		/// Process.Start with a web address hands it to the shell, which opens it with the default
		/// handler.
		/// </summary>
		private void m_linkLb2_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("http://support.example/bugreport/login_page.php");
		}

		private void m_linkLbl_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("http://support.example/index.php?pn=olhelp&pt=Online%20Help");
		}

		/// <summary>
		/// The back arrow shows its plain image when the pointer leaves and its red image on hover.
		/// </summary>
		private void m_BtnBack_MouseLeave(object sender, EventArgs e)
		{
			m_BtnBack.Image = m_bmpbtnBck;
		}

		private void m_BtnBack_MouseHover(object sender, EventArgs e)
		{
			m_BtnBack.Image = m_bmpbtnBck1;
		}

		private void m_BtnNext_MouseLeave(object sender, EventArgs e)
		{
		}

		private void m_BtnNext_MouseHover(object sender, EventArgs e)
		{
		}

		#region CBX_CONTEXT_MENU
		/// <summary>
		/// Deselect All for the category labels clears all ten boxes. Scan Now then refuses to
		/// start until one box is checked again.
		/// </summary>
		private void menuItem5_Click(object sender, EventArgs e)
		{
			m_cbxAppPth.Checked = false;
			m_cbxDlls.Checked = false;
			m_cbxFonts.Checked = false;
			m_cbxDrvs.Checked = false;
			m_cbxActiveX.Checked = false;
			m_cbxFileType.Checked = false;
			m_cbxAddRemove.Checked = false;
			m_cbxStartup.Checked = false;
			m_cbxHelp.Checked = false;
			m_cbxMUI.Checked = false;
		}

		/// <summary>
		/// Select All for the category labels checks all ten boxes, the same state InitUI starts
		/// with.
		/// </summary>
		private void menuItem4_Click(object sender, EventArgs e)
		{
			m_cbxAppPth.Checked = true;
			m_cbxDlls.Checked = true;
			m_cbxFonts.Checked = true;
			m_cbxDrvs.Checked = true;
			m_cbxActiveX.Checked = true;
			m_cbxFileType.Checked = true;
			m_cbxAddRemove.Checked = true;
			m_cbxStartup.Checked = true;
			m_cbxHelp.Checked = true;
			m_cbxMUI.Checked = true;
		}

		//Application Paths
		private void m_lblApppth_MouseLeave(object sender, EventArgs e)
		{
			m_lblApppth.BackColor = Color.Transparent;
			m_lblApppth.ForeColor = Color.Black;
		}

		private void m_lblApppth_MouseHover(object sender, EventArgs e)
		{
			m_lblApppth.BackColor = Color.Blue;
			m_lblApppth.ForeColor = Color.White;
		}

		/// <summary>
		/// Same pattern as the MUI label: a right click opens the menu and a left click flips
		/// m_cbxAppPth.
		/// </summary>
		private void m_lblApppth_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_ChkBxContMnu.Show(m_lblApppth, new Point(e.X, e.Y));
			}
			if (e.Button == MouseButtons.Left)
			{
				if (m_cbxAppPth.Checked == false)
				{
					m_cbxAppPth.Checked = true;
				}
				else
				{
					m_cbxAppPth.Checked = false;
				}
			}
		}

		//shared dll file
		private void m_lblDlls_MouseLeave(object sender, EventArgs e)
		{
			m_lblDlls.BackColor = Color.Transparent;
			m_lblDlls.ForeColor = Color.Black;
		}

		private void m_lblDlls_MouseHover(object sender, EventArgs e)
		{
			m_lblDlls.BackColor = Color.Blue;
			m_lblDlls.ForeColor = Color.White;
		}

		private void m_lblDlls_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_ChkBxContMnu.Show(m_lblDlls, new Point(e.X, e.Y));
			}
			if (e.Button == MouseButtons.Left)
			{
				if (m_cbxDlls.Checked == false)
				{
					m_cbxDlls.Checked = true;
				}
				else
				{
					m_cbxDlls.Checked = false;
				}
			}
		}

		//font locations
		private void m_lblFonts_MouseLeave(object sender, EventArgs e)
		{
			m_lblFonts.BackColor = Color.Transparent;
			m_lblFonts.ForeColor = Color.Black;
		}

		private void m_lblFonts_MouseHover(object sender, EventArgs e)
		{
			m_lblFonts.BackColor = Color.Blue;
			m_lblFonts.ForeColor = Color.White;
		}

		private void m_lblFonts_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_ChkBxContMnu.Show(m_lblFonts, new Point(e.X, e.Y));
			}
			if (e.Button == MouseButtons.Left)
			{
				if (m_cbxFonts.Checked == false)
				{
					m_cbxFonts.Checked = true;
				}
				else
				{
					m_cbxFonts.Checked = false;
				}
			}
		}

		//Driver Locations
		private void m_lblDrvs_MouseLeave(object sender, EventArgs e)
		{
			m_lblDrvs.BackColor = Color.Transparent;
			m_lblDrvs.ForeColor = Color.Black;
		}

		private void m_lblDrvs_MouseHover(object sender, EventArgs e)
		{
			m_lblDrvs.BackColor = Color.Blue;
			m_lblDrvs.ForeColor = Color.White;
		}

		private void m_lblDrvs_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_ChkBxContMnu.Show(m_lblDrvs, new Point(e.X, e.Y));
			}
			if (e.Button == MouseButtons.Left)
			{
				if (m_cbxDrvs.Checked == false)
				{
					m_cbxDrvs.Checked = true;
				}
				else
				{
					m_cbxDrvs.Checked = false;
				}
			}
		}

		//com class instances
		private void m_lblActiveX_MouseLeave(object sender, EventArgs e)
		{
			m_lblActiveX.BackColor = Color.Transparent;
			m_lblActiveX.ForeColor = Color.Black;
		}

		private void m_lblActiveX_MouseHover(object sender, EventArgs e)
		{
			m_lblActiveX.BackColor = Color.Blue;
			m_lblActiveX.ForeColor = Color.White;
		}

		private void m_lblActiveX_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_ChkBxContMnu.Show(m_lblActiveX, new Point(e.X, e.Y));
			}
			if (e.Button == MouseButtons.Left)
			{
				if (m_cbxActiveX.Checked == false)
				{
					m_cbxActiveX.Checked = true;
				}
				else
				{
					m_cbxActiveX.Checked = false;
				}
			}
		}

		//Unused File Extensions
		private void m_lblFileType_MouseLeave(object sender, EventArgs e)
		{
			m_lblFileType.BackColor = Color.Transparent;
			m_lblFileType.ForeColor = Color.Black;
		}

		private void m_lblFileType_MouseHover(object sender, EventArgs e)
		{
			m_lblFileType.BackColor = Color.Blue;
			m_lblFileType.ForeColor = Color.White;
		}

		private void m_lblFileType_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_ChkBxContMnu.Show(m_lblFileType, new Point(e.X, e.Y));
			}
			if (e.Button == MouseButtons.Left)
			{
				if (m_cbxFileType.Checked == false)
				{
					m_cbxFileType.Checked = true;
				}
				else
				{
					m_cbxFileType.Checked = false;
				}
			}
		}

		//Add/Remove programs issues
		private void m_lblAddRemove_MouseLeave(object sender, EventArgs e)
		{
			m_lblAddRemove.BackColor = Color.Transparent;
			m_lblAddRemove.ForeColor = Color.Black;
		}

		private void m_lblAddRemove_MouseHover(object sender, EventArgs e)
		{
			m_lblAddRemove.BackColor = Color.Blue;
			m_lblAddRemove.ForeColor = Color.White;
		}

		private void m_lblAddRemove_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_ChkBxContMnu.Show(m_lblAddRemove, new Point(e.X, e.Y));
			}
			if (e.Button == MouseButtons.Left)
			{
				if (m_cbxAddRemove.Checked == false)
				{
					m_cbxAddRemove.Checked = true;
				}
				else
				{
					m_cbxAddRemove.Checked = false;
				}
			}
		}

		//startup locations
		private void m_lblStartup_MouseLeave(object sender, EventArgs e)
		{
			m_lblStartup.BackColor = Color.Transparent;
			m_lblStartup.ForeColor = Color.Black;
		}

		private void m_lblStartup_MouseHover(object sender, EventArgs e)
		{
			m_lblStartup.BackColor = Color.Blue;
			m_lblStartup.ForeColor = Color.White;
		}

		private void m_lblStartup_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_ChkBxContMnu.Show(m_lblStartup, new Point(e.X, e.Y));
			}
			if (e.Button == MouseButtons.Left)
			{
				if (m_cbxStartup.Checked == false)
				{
					m_cbxStartup.Checked = true;
				}
				else
				{
					m_cbxStartup.Checked = false;
				}
			}
		}

		//install references
		private void m_lblInstallRef_MouseLeave(object sender, EventArgs e)
		{
			m_lblInstallRef.BackColor = Color.Transparent;
			m_lblInstallRef.ForeColor = Color.Black;
		}

		private void m_lblInstallRef_MouseHover(object sender, EventArgs e)
		{
			m_lblInstallRef.BackColor = Color.Blue;
			m_lblInstallRef.ForeColor = Color.White;
		}

		private void m_lblInstallRef_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_ChkBxContMnu.Show(m_lblInstallRef, new Point(e.X, e.Y));
			}
			if (e.Button == MouseButtons.Left)
			{
				if (m_cbxInstallRef.Checked == false)
				{
					m_cbxInstallRef.Checked = true;
				}
				else
				{
					m_cbxInstallRef.Checked = false;
				}
			}
		}

		//Help Files locations
		private void m_lblHelp_MouseLeave(object sender, EventArgs e)
		{
			m_lblHelp.BackColor = Color.Transparent;
			m_lblHelp.ForeColor = Color.Black;
		}

		private void m_lblHelp_MouseHover(object sender, EventArgs e)
		{
			m_lblHelp.BackColor = Color.Blue;
			m_lblHelp.ForeColor = Color.White;
		}

		private void m_lblHelp_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_ChkBxContMnu.Show(m_lblHelp, new Point(e.X, e.Y));
			}
			if (e.Button == MouseButtons.Left)
			{
				if (m_cbxHelp.Checked == false)
				{
					m_cbxHelp.Checked = true;
				}
				else
				{
					m_cbxHelp.Checked = false;
				}
			}
		}
#endregion CBX_CONTEXT_MENU
		/// <summary>
		/// Scan Now shows its plain image on leave and its hover image on hover.
		/// </summary>
		private void m_BtnScanNow_MouseLeave(object sender, EventArgs e)
		{
			m_BtnScanNow.Image = m_bmpbtnScan1;
		}

		private void m_BtnScanNow_MouseHover(object sender, EventArgs e)
		{
			m_BtnScanNow.Image = m_bmpbtnScan2;
		}

		/// <summary>
		/// Unchecks every result row. GenerateFixErrList leaves unchecked rows in m_ErrList.
		/// </summary>
		private void menuItem3_Click(Object sender, System.EventArgs e)
		{
			for (int i = 0; i < m_ErrListVw.Items.Count; i++)
			{
				m_ErrListVw.Items[i].Checked = false;
			}
		}

		/// <summary>
		/// Checks every result row, so Fix Now would pass them all on.
		/// </summary>
		private void menuItem2_Click(Object sender, System.EventArgs e)
		{
			for (int i = 0; i < m_ErrListVw.Items.Count; i++)
			{
				m_ErrListVw.Items[i].Checked = true;
			}
		}

		/// <summary>
		/// Passes the key path stored by the last right-click on a row to
		/// shellUtilities.LoadKey2Regedit before starting RegEdit.exe as a new process.
		/// </summary>
		private void menuItem1_Click(Object sender, System.EventArgs e)
		{
			shellUtilities.LoadKey2Regedit(m_strRegkey);
			Process proc = new Process();
			proc.StartInfo.FileName = "RegEdit.exe";
			proc.Start();
		}

		/// <summary>
		/// Only a right click on a row does anything. It stores that row's key path from
		/// SubItems[2] and opens the menu at the pointer; a click on empty space shows no menu.
		/// </summary>
		private void m_ErrListVw_MouseClick(Object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				ListViewHitTestInfo hit = m_ErrListVw.HitTest(e.X, e.Y);
				ListViewItem item = hit.Item;
				if (hit.Item != null)
				{
					m_strRegkey = item.SubItems[2].Text;
					m_LvContMenu.Show(m_ErrListVw, new Point( e.X,e.Y));
				}
			}
		}

		/// <summary>
		/// With nothing in m_ErrList, only a message is shown. Otherwise the checked rows are moved
		/// into m_FixErrList first, so whichever backup answer follows works on that list.
		/// </summary>
		private void m_BtnSyteRen_Click(Object sender, EventArgs e)
		{
			if(m_ErrList.Count == 0)
			{
				MessageBox.Show("No Errors to Fix!!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			GenerateFixErrList();
			Backup();
		}

		/// <summary>
		/// Disables the whole form before showing the backup question. CancelBackup and FixedAldy
		/// are the methods here that enable it again.
		/// </summary>
		private static void Backup()
		{
			m_this.Enabled = false; 
			myMessageBox.show(FormStartPosition.CenterParent, myMessageBox.MessageBoxButtons.yesnocancel, m_this, "Do you want to backup before fix the problems?", "Mr.Fix");
		}

		/// <summary>
		/// Shows a wait box, then starts a new thread that passes m_FixErrList to
		/// backup.ExportKeyList, leaving the UI thread free. The local threadCurrent is unrelated
		/// to the instance field of the same name.
		/// </summary>
		public static void YesBackup()
		{
			myMessageBox.show(FormStartPosition.CenterParent, myMessageBox.MessageBoxButtons.okcancelpg, m_this, "Please wait...", "Mr.Fix");
			Thread threadCurrent = new Thread(new ThreadStart(FixProblems));
			threadCurrent.Start();
		}

		/// <summary>
		/// Works like YesBackup, but the thread passes m_FixErrList to backup.clearErrors with no
		/// export step.
		/// </summary>
		public static void NoBackup()
		{
			myMessageBox.show(FormStartPosition.CenterParent, myMessageBox.MessageBoxButtons.okcancelpg, m_this, "Please wait...", "Mr.Fix");
			Thread threadCurrent = new Thread(new ThreadStart(FixProblemsWithoutbackup));
			threadCurrent.Start();
		}

		/// <summary>
		/// Cancel branch: puts the entries Fix Now moved back into m_ErrList, so a later Fix Now
		/// finds them again, and enables the form disabled in Backup.
		/// </summary>
		public static void CancelBackup()
		{
			// Copies each pair back under its original key, then empties m_FixErrList.
			// GenerateFixErrList never removed the rows from the list view, so the list and
			// m_ErrList line up again.
			for (int i = 0; i < m_FixErrList.Count; i++)
				m_ErrList.Add((string)m_FixErrList[i].Key, m_FixErrList[i].Value);
			m_FixErrList.Clear();
			m_this.Enabled = true;
		}

		private static void FixProblemsWithoutbackup()
		{
			backup.clearErrors(m_FixErrList);
		}

		private static void FixProblems()
		{
			backup.ExportKeyList(m_FixErrList);
		}

		/// <summary>
		/// Only shows the success message; the form's Enabled state is not changed here.
		/// </summary>
		public static void RestoreAldy()
		{
			myMessageBox.show(FormStartPosition.CenterParent, myMessageBox.MessageBoxButtons.ok, m_this, "Restored successfully!", "Mr.Fix");
		}

		/// <summary>
		/// Re-enables the form, shows the success message and returns to the options panel. The
		/// results list keeps its rows until the next Scan Now clears them.
		/// </summary>
		public static void FixedAldy()
		{
			m_this.Enabled = true;
			myMessageBox.show(FormStartPosition.CenterParent, myMessageBox.MessageBoxButtons.ok, m_this, "Removed problems successfully!\nPlease try to rescan..", "Mr.Fix");
            m_pnlScanProgress.Visible = false;
            m_pnlScan.Visible = true;
		}

		/// <summary>
		/// Moves each checked row's entry from m_ErrList to m_FixErrList, using the row Tag (1 or
		/// 2, set by StoreInvalidErr) to pick the column holding the key. An empty key ends the
		/// loop, so later checked rows stay behind. CancelBackup moves them back.
		/// </summary>
		private void GenerateFixErrList()
		{
			string s = "";
			// The loop never changes CheckedIndices, because rows are not removed from the list
			// view.
			for(int i=0; i < m_ErrListVw.CheckedIndices.Count; i++)
			{
				ListViewItem itm = m_ErrListVw.Items[m_ErrListVw.CheckedIndices[i]];
				// The Tag holds the number StoreInvalidErr set. For example, a row with Tag 2 uses
				// its Key column text, the same string StoreInvalidErr gave to m_ErrList.Add, so
				// GetValue finds the entry.
				switch(itm.Tag.ToString())
				{
					case "1" :
						s = itm.SubItems[1].Text;
						break;
					case "2" :
						s = itm.SubItems[2].Text;
						break;
				}
				if(String.IsNullOrEmpty(s))
				{
					return;
				}
				// The entry is added to m_FixErrList before it is removed from m_ErrList, so one
				// of the two collections always holds it.
				RegError re = (RegError)m_ErrList.GetValue(s);
				m_FixErrList.Add(s, re);
				m_ErrList.Remove(s);
			}
		}

		/// <summary>
		/// Rebuilds every row from m_ErrList in collection order, each row checked. It then sets
		/// the count label and disables Fix Now when no entry is left.
		/// </summary>
		private static void RefreshListView()
		{
			m_ErrListVw.Items.Clear();
			for (int i = 0; i < m_ErrList.Count; i++)
			{
				RegError err = (RegError)m_ErrList[i].Value;			
				ListViewItem item = new ListViewItem(err.type);
				item.Checked = true;
				ListViewItem.ListViewSubItem subitem1 = new ListViewItem.ListViewSubItem();
				subitem1.Text = err.Value;
				item.SubItems.Add(subitem1);
				ListViewItem.ListViewSubItem subitem2 = new ListViewItem.ListViewSubItem();
				subitem2.Text = err.hKey.Name;
				item.SubItems.Add(subitem2);
				m_ErrListVw.Items.Add(item);
				m_ErrListVw.Refresh();
			}
			m_lblErr.Text = m_ErrList.Count.ToString();
			if (m_ErrList.Count == 0)
			{
				m_BtnSyteRen.Enabled = false;
			}
		}

		private void m_BtnNext_Click(Object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Switches back to the options panel. The results and both collections stay as they are
		/// until the next scan.
		/// </summary>
		private void m_BtnBack_Click(Object sender, EventArgs e)
		{
			m_pnlScanProgress.Visible = false;
			m_pnlScan.Visible = true;
		}

		/// <summary>
		/// Resets every per-scan store together: the list rows, both collections, the duplicate
		/// list, the count label and RegScanner.error.
		/// </summary>
		private static void clearListData()
		{
			m_ErrListVw.Items.Clear();
			m_ErrList.Clear();
			m_FixErrList.Clear();
			m_copyList.Clear();
			m_lblErr.Text = "0";
			RegScanner.error = 0;
		}

		/// <summary>
		/// Hides the loader and shows a modal message box, then shows and enables Fix Now and Back.
		/// Columns are sized to their content only when the list has more than one row. With
		/// nothing in m_ErrList, the "No Errors Found" label is shown as well.
		/// </summary>
		private static void FinishScanning()
		{
            m_progress.Visible = false;
            m_lblProgress.Visible = false;
			MessageBox.Show("Scanning process finish..", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Information);
			m_BtnSyteRen.Visible = true;
			m_BtnSyteRen.Enabled = true;
			m_BtnBack.Visible = true;
			if (m_ErrListVw.Items.Count > 1)
			{
				m_ErrListVw.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
			}
			if(m_ErrList.Count == 0)
			{
				m_lbl1.Visible = true;
			}
		}

		/// <summary>
		/// Replaces the error label text with the number passed in. The label is not compared with
		/// m_ErrList.Count here.
		/// </summary>
		public static void UpdateErrorCount(int count)
		{
			m_lblErr.Text = count.ToString();
		}
#endregion MY_CODE
	}
}
