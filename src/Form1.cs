/*
 * Builds the main window in code: it creates the page objects, hides their static panels, adds
 * them to the form, and adds five flat buttons that switch between them. Switching hides every
 * panel and then shows the chosen one. The Cleaner and Tools pages are filled only on their first
 * visit, while the Restore and Tweaks pages are rebuilt on each visit. After the window appears it
 * runs the version check, and on closing it calls IECleaner.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace syteren
{
	/// <summary>
	/// Main window. It holds the panels of the five pages at (35,115) and a row of buttons above
	/// them that shows one page at a time. The Registry page has two panels; going back to it shows
	/// whichever of them was showing.
	/// </summary>
	class Form1 : Form
	{
		private UIRegCleaner m_regCleaner;
		private UIcleaner m_cleaner;
		private UITool m_tool;
		private UIBackup m_backup;
		private TweakUI m_tweak;

		public Button m_btnRegistry;
		public Button m_btnCleaner;
		public Button m_btnTools;
		public Button m_btnRestore;
		public Button m_btnTweaks;

		private Control[] m_pages;
		private Panel m_regPage;
		private bool m_cleanerShown = false;
		private bool m_toolShown = false;

		public Form1()
		{
			this.Text = "Mr.Fix";
			this.ClientSize = new Size(690, 570);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;

			m_regCleaner = new UIRegCleaner();
			m_regCleaner.Setthis(this);
			m_cleaner = new UIcleaner();
			m_cleaner.Setthis(this);
			m_tool = new UITool();
			m_backup = new UIBackup();
			m_tweak = new TweakUI();
			m_tweak.Setthis(this);

			// Both Registry panels are in this array so that a page switch can hide either of
			// them.
			m_pages = new Control[] { UIRegCleaner.m_pnlScan, UIRegCleaner.m_pnlScanProgress, UIcleaner.m_pnlClean, UITool.m_pnlTool, UIBackup.m_mainbkPanel, TweakUI.m_pnlTweak };
			foreach (Control page in m_pages)
			{
				page.Visible = false;
				this.Controls.Add(page);
			}
			m_regPage = UIRegCleaner.m_pnlScan;
			m_regPage.Visible = true;

			m_btnRegistry = AddPageButton("Registry", 0);
			m_btnCleaner = AddPageButton("Cleaner", 1);
			m_btnTools = AddPageButton("Tools", 2);
			m_btnRestore = AddPageButton("Restore", 3);
			m_btnTweaks = AddPageButton("Tweaks", 4);

			this.Shown += new EventHandler(Form1_Shown);
			this.FormClosing += new FormClosingEventHandler(Form1_FormClosing);
		}

		private Button AddPageButton(string text, int index)
		{
			Button btn = new Button();
			btn.Text = text;
			// Buttons are 118 wide on a 124 step, leaving a 6 pixel gap; index 2 lands at x = 283.
			btn.Location = new Point(35 + index * 124, 70);
			btn.Size = new Size(118, 36);
			btn.FlatStyle = FlatStyle.Flat;
			btn.Click += new EventHandler(PageButton_Click);
			this.Controls.Add(btn);
			return btn;
		}

		private void PageButton_Click(object sender, EventArgs e)
		{
			// This must run before the hiding loop below, because once all panels are hidden
			// neither Registry panel is visible and the choice would be lost. If the Registry page
			// is not showing, m_regPage keeps its earlier value.
			if (UIRegCleaner.m_pnlScan.Visible || UIRegCleaner.m_pnlScanProgress.Visible)
				m_regPage = UIRegCleaner.m_pnlScanProgress.Visible ? UIRegCleaner.m_pnlScanProgress : UIRegCleaner.m_pnlScan;
			foreach (Control page in m_pages)
				page.Visible = false;

			if (sender == m_btnRegistry)
			{
				m_regPage.Visible = true;
			}
			else if (sender == m_btnCleaner)
			{
				// The cleaner trees are generated once; later visits reuse them.
				if (!m_cleanerShown)
				{
					UIcleaner.generateSysTree();
					UIcleaner.generateAppTree();
					m_cleanerShown = true;
				}
				UIcleaner.m_pnlClean.Visible = true;
			}
			else if (sender == m_btnTools)
			{
				if (!m_toolShown)
				{
					UITool.Init();
					m_toolShown = true;
				}
				UITool.m_pnlTool.Visible = true;
			}
			else if (sender == m_btnRestore)
			{
				UIBackup.updatebackupfiles();
				UIBackup.m_mainbkPanel.Visible = true;
			}
			else if (sender == m_btnTweaks)
			{
				// Unlike the Cleaner and Tools pages, this list is regenerated on every visit.
				TweakUI.generateList();
				TweakUI.m_pnlTweak.Visible = true;
			}
		}

		private void Form1_Shown(object sender, EventArgs e)
		{
			versionchecker.XmlParser();
			versionchecker.checkUpdate();
		}

		private void Form1_FormClosing(object sender, FormClosingEventArgs e)
		{
			IECleaner.Main_FormClosing();
		}
	}
}
