/*
 * Builds and runs a two-stage scan-then-clean screen inside a panel. Check-box trees list system,
 * registry and per-application categories, a result list shows what each category found, and one
 * progress bar counts finished jobs. The scan button walks the trees and turns each checked child
 * node into a flag, a progress step and a numeric code; a thread-pool worker then runs one reader
 * thread per set flag, one after another, while the static per-group update methods add result
 * rows and add to a found-item total. UpdateProgressbar counts scan jobs down to zero, and the
 * clean button appears only if something was found. The clean button starts one thread per stored
 * code, all at once, and UpdateCleanProgressbar counts those down before returning to the
 * selection view.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Drawing;

namespace syteren
{
	/// <summary>
	/// Controls, counters, the code list and the result groups are static and shared by every
	/// instance, so the tree-building and update methods can be called without an instance. The
	/// scan flags, bitmaps and column headers belong to the instance.
	/// </summary>
	internal class UIcleaner
	{
		/// <summary>
		/// InitBitmap must run before InitUI, because InitUI hands the loaded bitmaps and the
		/// filled image list to the picture boxes and trees. Swapping the two calls would leave
		/// those images unset.
		/// </summary>
		public UIcleaner()
		{
		    InitBitmap();
			InitUI();	
		}
		
		//to pass the form1
		public void Setthis(Form1 f1)
		{
			// The form is kept in a static field, so the form passed last is the one held for all
			// instances.
			m_this = f1;
		}
		
		/// <summary>
		/// Reads each image from an embedded resource stream of the executing assembly, reusing one
		/// stream variable. The order of the Images.Add calls fixes the image list indexes 0 to 13,
		/// and generateAppTree and generateSysTree hard-code those indexes. Inserting or removing
		/// an Add shifts every later index those methods use.
		/// </summary>
		private void InitBitmap(){
		    //load and initialize the pictures ,buttons
		    Assembly asmb= Assembly.GetExecutingAssembly();
		    //background print
		    Stream inputStream = asmb.GetManifestResourceStream("syteren.Images.bscan.png");
            // The first five bitmaps feed the scan, clean, logo and back picture boxes only; none
            // of them is added to the image list, so they take no index.
            m_bmpScan = new Bitmap(inputStream);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.bclean01.png");
            m_bmpClean = new Bitmap(inputStream);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.delete-32x32.png");
            m_bmppic = new Bitmap(inputStream);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Nuvola_apps_back_arrow48.png");
            m_bmpback = new Bitmap(inputStream);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Nuvola_apps_backarrow48red.png");
            m_bmpback1 = new Bitmap(inputStream);
            
            //pictures in treenodes and listnode
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Chrome-32.png");
            // Index 0 in the image list, used by the first application root in generateAppTree;
            // the next two Adds give indexes 1 and 2 to the other two browser roots.
            m_bmpGC = new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpGC);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.IE-32.png");
            m_bmpIE = new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpIE);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Firefox-32.png");
            m_bmpFX = new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpFX);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Icone-Windows-32.png");
            // Index 3 is used for the whole System tree in generateSysTree. The next Add, index 4,
            // serves the registry tree.
            m_bmpSys= new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpSys);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.my reg.png");
            m_bmpSys1= new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpSys1);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Music_32.png");
            // Index 5 is the multimedia root's icon. The four player icons follow at indexes 6 to
            // 9, matching the fixed numbers in generateAppTree.
            m_bmpMedia = new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpMedia);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Windows media player_32.png");
            m_bmpWM = new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpWM);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Quicktime_32.png");
            m_bmpQT = new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpQT);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Real Player.png");
            m_bmpRP = new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpRP);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Flash_32.png");
            m_bmpFP = new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpFP);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Skype-32.png");
            // Index 10 goes to the chat child node. The next Add, index 11, is the chat root's
            // icon.
            m_bmpSkype= new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpSkype);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.web_32.png");
            m_bmpWeb = new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpWeb);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Safari-32.png");
            // Indexes 12 and 13 load the same resource, so both show one picture. The trees use
            // only 13.
            m_bmpSafariLarge = new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpSafariLarge);
            inputStream = asmb.GetManifestResourceStream("syteren.Images.Safari-32.png");
            m_bmpSafariSmall = new Bitmap(inputStream);
            m_imglist.Images.Add(m_bmpSafariSmall);
            // The animated progress image stays out of the image list, so it shifts no index; it
            // is only shown in m_progress.
            inputStream = asmb.GetManifestResourceStream("syteren.Images.ajax-loader.gif");
            m_bmpProgress = new Bitmap(inputStream);
            m_imglist.ColorDepth = ColorDepth.Depth32Bit;
		}
		
		/// <summary>
		/// Sets up a fixed pixel layout. m_pnlClean is the outer frame and holds m_pnlMain
		/// (selection) and m_pnlScan (results) at the same spot; the code switches between them
		/// only through Visible. Inside m_pnlMain, m_pnlSys and m_pnlApp also share one rectangle
		/// and are swapped by the two side buttons.
		/// </summary>
		private void InitUI(){			
			//place the panel -m_pnlClean
			m_pnlClean.Location = new Point(35,115);
			m_pnlClean.Size = new Size(618, 432);
			m_pnlClean.BorderStyle = BorderStyle.FixedSingle;
			m_pnlClean.BackColor = Color.Transparent;
			// The outer frame starts hidden, and nothing in this class ever sets it visible.
			m_pnlClean.Visible = false;
			
			m_pnlMain.Location = new Point(5,5);
			m_pnlMain.Size = new Size(605, 419);
			m_pnlMain.BorderStyle = BorderStyle.None;
			m_pnlMain.BackColor = Color.Transparent;
			m_pnlClean.Controls.Add(m_pnlMain);
			
			m_btnSys.Location = new Point(3, 60);
			m_btnSys.Size = new Size(80, 40);
			m_btnSys.Text = "System";
			m_btnSys.FlatStyle = FlatStyle.Flat;
			// The System and Application buttons only toggle which of the two overlapping tree
			// panels is visible. Tree contents and check states are kept.
			m_btnSys.Click += new EventHandler(m_btnSys_Click);
			m_pnlMain.Controls.Add(m_btnSys);
			
			m_btnApp.Location = new Point(3, 110);
			m_btnApp.Size = new Size(80, 40);
			m_btnApp.Text = "Application";
			m_btnApp.FlatStyle = FlatStyle.Flat;
			m_btnApp.Click += new EventHandler(m_btnApp_Click);
			m_pnlMain.Controls.Add(m_btnApp);
			
			//panel of the treeview - the system
			m_pnlSys.Location = new Point(90,60);
			m_pnlSys.Size = new Size(510, 300);
			m_pnlSys.BorderStyle = BorderStyle.FixedSingle;
			m_pnlSys.BackColor = Color.White;
			m_pnlMain.Controls.Add(m_pnlSys);
			
			m_tvSys1.Location = new Point(4, 5);
			m_tvSys1.Name = "Sys1";
			// All four trees share m_imglist, so every node ImageIndex refers to the load order in
			// InitBitmap.
			m_tvSys1.ImageList = m_imglist;
			m_tvSys1.BorderStyle = BorderStyle.None;
			// These check boxes are what generateCheckedNodes reads when Scan is pressed.
			m_tvSys1.CheckBoxes = true;
			m_tvSys1.Size = new Size(245, 256);  	    
			m_pnlSys.Controls.Add(m_tvSys1);
			
			m_tvSys2.Location = new Point(255, 5);
			m_tvSys2.Name = "Sys2";
			m_tvSys2.ImageList = m_imglist;
			m_tvSys2.BorderStyle = BorderStyle.None;
			m_tvSys2.CheckBoxes = true;
			m_tvSys2.Size = new Size(245, 256);  	    
			m_tvSys2.BackColor = Color.White;
			m_pnlSys.Controls.Add(m_tvSys2);
			
			// A PictureBox showing the scan bitmap stands in for a button; only its Click event is
			// used.
			m_btnScan.Location = new Point(350, 365);
			m_btnScan.Size = new Size(244,55);
			m_btnScan.Image = m_bmpScan;
			m_btnScan.BorderStyle = BorderStyle.None;
			m_btnScan.SizeMode = PictureBoxSizeMode.CenterImage;
			m_btnScan.Click += new EventHandler(m_btnScan_Click);
			m_pnlMain.Controls.Add(m_btnScan);
			
			m_pnlScan.Location = new Point(5,5);
			m_pnlScan.Size = new Size(605, 420);
			m_pnlScan.BorderStyle = BorderStyle.None;
			m_pnlScan.BackColor = Color.Transparent;
			m_pnlScan.Visible = false;
			// m_pnlScan sits at the same location as m_pnlMain and starts hidden, so the selection
			// view shows first.
			m_pnlClean.Controls.Add(m_pnlScan);
			
			// Details view with hidden headers. The three columns start at 100 pixels and are
			// widened to their content when a scan finishes.
			m_lvResult.View = View.Details;
			m_lvResult.FullRowSelect = true;
			m_lvResult.Location = new Point(5, 5);
			m_lvResult.Size = new Size(595, 295);
			m_lvResult.SmallImageList = m_imglist;
			m_lvResult.HeaderStyle = ColumnHeaderStyle.None;
			m_pnlScan.Controls.Add(m_lvResult);
			//add the columns
			m_lvResult.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			                            this.columnHeader1,
						                this.columnHeader2,
						                this.columnHeader3});
			columnHeader1.Text = "Category";
            columnHeader1.Width = 100;
            columnHeader2.Text = "file size";
	        columnHeader2.Width = 100;
	        columnHeader3.Text = "files";
	        columnHeader3.Width = 100;
						                
			// Starts hidden, so the System panel, which shares this rectangle, shows first.
			m_pnlApp.Location = new Point(90,60);
			m_pnlApp.Size = new Size(510, 300);
			m_pnlApp.BorderStyle = BorderStyle.FixedSingle;
			m_pnlApp.BackColor = Color.White;
			m_pnlApp.Visible = false;
			m_pnlMain.Controls.Add(m_pnlApp);
			
			m_tvApp1.Location = new Point(4, 5);
			m_tvApp1.Name = "Sys1";
			m_tvApp1.ImageList = m_imglist;
			m_tvApp1.BorderStyle = BorderStyle.None;
			m_tvApp1.CheckBoxes = true;
			// Only the first application tree gets the close-reminder click handler, because the
			// three browser roots are created there.
			m_tvApp1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_tvApp1_MouseClick);
			m_tvApp1.Size = new Size(245, 256);
			m_pnlApp.Controls.Add(m_tvApp1);
			
			m_tvApp2.Location = new Point(255, 5);
			m_tvApp2.Name = "Application 2";
			m_tvApp2.ImageList = m_imglist;
			m_tvApp2.BorderStyle = BorderStyle.None;
			m_tvApp2.CheckBoxes = true;
			m_tvApp2.Size = new Size(245, 256);
			m_tvApp2.BackColor = Color.White;
			m_pnlApp.Controls.Add(m_tvApp2);
			
			// The bar is shared by scan and clean. Each run resets Maximum to 0 and adds 1 per
			// job, with Step 1, so each finished job moves it one step.
			m_progressbar.Location = new Point(10, 320);
	        m_progressbar.Name = "progressbar";
	        m_progressbar.Size = new Size(399, 18);
	        m_progressbar.Minimum = 1;
	        m_pnlScan.Controls.Add(m_progressbar);
		    
		    // The clean button and the progress animation occupy almost the same area. The flow
		    // shows one while the other is hidden.
		    m_btnClean.Location = new Point(15, 360);
			m_btnClean.Size = new Size(244,55);
			m_btnClean.Image = m_bmpClean;
			m_btnClean.BorderStyle = BorderStyle.None;
			m_btnClean.SizeMode = PictureBoxSizeMode.CenterImage;
			m_btnClean.Click += new EventHandler(m_btnClean_Click);
			// Hidden until a finished scan reports at least one found item.
			m_btnClean.Visible = false;
			m_pnlScan.Controls.Add(m_btnClean);
			
			//write the pictures and labels 
			m_pic.Location = new Point(20, 5);
			m_pic.Size = new Size(32,32);
			m_pic.Image = m_bmppic;
			m_pic.BorderStyle = BorderStyle.None;
			m_pic.BackColor = Color.Transparent;
			m_pic.SizeMode = PictureBoxSizeMode.CenterImage;
			m_pnlMain.Controls.Add(m_pic);
			
			m_lbl.Location = new Point(70, 5);
			m_lbl.AutoSize = true;
			m_lbl.BorderStyle = BorderStyle.None;
			m_lbl.Font = new Font("Courier New", 9, FontStyle.Bold);
			m_lbl.ForeColor = Color.Blue;
			m_lbl.Text = "my cleaners";
			m_pnlMain.Controls.Add(m_lbl);
			
			m_lbl1.Location = new Point(70, 23);
			m_lbl1.AutoSize = true;
			m_lbl1.BorderStyle = BorderStyle.None;
			m_lbl1.Font = new Font("Courier New", 9, FontStyle.Italic);
			m_lbl1.ForeColor = Color.Black;
			m_lbl1.Text = "Please select the checkboxes and press Scan Now botton.";
			m_pnlMain.Controls.Add(m_lbl1);
			
			//return button when scanning finish
			m_btnBack.Location = new Point(560, 350);
			m_btnBack.Size = new Size(48,48);
			m_btnBack.Image = m_bmpback;
			m_btnBack.BorderStyle = BorderStyle.None;
			m_btnBack.SizeMode = PictureBoxSizeMode.CenterImage;
			m_btnBack.MouseHover += new EventHandler(m_btnBack_MouseHover);
			m_btnBack.MouseLeave += new EventHandler(m_btnBack_MouseLeave);
			m_btnBack.Click += new EventHandler(m_btnBack_Click);
			m_pnlScan.Controls.Add(m_btnBack);
			m_btnBack.Visible = false;
			
			//the progress image while cleaning
			m_progress.Location = new Point(15, 350);
			m_progress.Size = new Size(48, 48);
			m_progress.Image = m_bmpProgress;
		    m_progress.BorderStyle = BorderStyle.None;
			m_progress.SizeMode = PictureBoxSizeMode.CenterImage;
			m_progress.Visible = false;
			m_pnlScan.Controls.Add(m_progress);
			
			m_lblProgress.Location = new Point(70, 370);
			m_lblProgress.AutoSize = true;
			m_lblProgress.BorderStyle = BorderStyle.None;
			m_lblProgress.Font = new Font("Courier New", 9, FontStyle.Italic);
			m_lblProgress.ForeColor = Color.Black;
			m_lblProgress.Visible = false;
			m_pnlScan.Controls.Add(m_lblProgress);

			//initialize the listview groups
			generateLVGroups();
			
		}
		
		//show lable progress
		static void SetLabelProgress(string text){
			// Static so the static countdown methods can use it. It only sets the text, so callers
			// switch m_lblProgress.Visible separately.
			m_lblProgress.Text = text;
		}
		
		//mouse click on browsers to check
		private void m_tvApp1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The reminder applies only to left clicks on a node that is checked. A click on empty
			// space gives a null node from HitTest and returns. For a child node the parent's text
			// picks the message, and a top-level node is matched on its own text, so a root and
			// any of its children give the same reminder. Roots other than the three browser texts
			// fall to default and show nothing.
			if (e.Button == MouseButtons.Left) {
				 TreeViewHitTestInfo info = m_tvApp1.HitTest(e.X, e.Y);
				 TreeNode node = info.Node;
				 if(node == null || !node.Checked){
				 	return;
				 }
				 if(node.Parent != null){
				 	switch (node.Parent.Text) {
				 		case "Google Chrome":
				 		  MessageBox.Show("Please make sure to close Google Chrome before cleaning!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				 		  break;
				 		case "Mozilla Firefox":
				 		   MessageBox.Show("Please make sure to close Firefox before cleaning!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				 		  break;
				 		case "Internet Explorer":
				 		  MessageBox.Show("Please make sure to close Internet Explorer before cleaning!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				 		  break;
				 		default:
				 		  break;
				 	}
				 }else{
				 	//if it's the parent
				 	 switch (node.Text) {
				 		case "Google Chrome":
				 		  MessageBox.Show("Please make sure to close Google Chrome before cleaning!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				 		  break;
				 		case "Mozilla Firefox":
				 		   MessageBox.Show("Please make sure to close Firefox before cleaning!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				 		  break;
				 		case "Internet Explorer":
				 		  MessageBox.Show("Please make sure to close Internet Explorer before cleaning!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				 		  break;
				 		default:
				 		  break;
				 	}
				 }
            }
		}
		
		//button back event
		private void m_btnBack_Click(Object sender, EventArgs e){
		    // Returns to the selection view but keeps the result rows; they are cleared at the
		    // next scan.
		    m_pnlMain.Visible = true;
	        m_pnlScan.Visible = false;
			
			m_btnScan.Visible = true;
			m_btnClean.Visible = false;
		}
		
		//the button back methods event
		private void m_btnBack_MouseLeave(Object sender, EventArgs e){
		    // Restores the normal back image set in InitUI.
		    m_btnBack.Image = m_bmpback;
		}
		
		private void m_btnBack_MouseHover(Object sender, EventArgs e){
		    // The alternate back image shows only while the pointer rests on the button.
		    m_btnBack.Image = m_bmpback1;
		}
		
		//btn syste mouse down event
		private void m_btnSys_Click(Object sender, EventArgs e){
		    // Shows the system trees; check states in the hidden application trees are kept and
		    // still read at scan time.
		    m_pnlApp.Visible = false;
	        m_pnlSys.Visible = true;
		}
		
		//btn clean mouse down 
		private void m_btnClean_Click(Object sender, EventArgs e){
		    // Starts one thread per code stored by the last scan and waits on none, so all
		    // cleaners run at the same time. m_cleanCount and the bar's Maximum grow by one per
		    // recognized code, and UpdateCleanProgressbar counts back down to zero. Example:
		    // stored codes 1 and 12 give Maximum 2 and m_cleanCount 2, and two completion calls
		    // return the view to selection. Codes outside 1 to 31 start nothing and add to neither
		    // count.
		    MessageBox.Show("please reboot after cleaning. Some files will affect after reboot..", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			// Clean and back are both hidden while cleaning, so neither can be pressed until
			// UpdateCleanProgressbar restores the selection view.
			m_btnClean.Visible = false;
			m_btnBack.Visible = false;
		    SetLabelProgress("Please wait! Clean in progress..");
			m_progress.Visible = true;
			m_lblProgress.Visible = true;
			// Reset to 0 before the loop, so Maximum ends equal to the number of threads started.
			m_progressbar.Maximum = 0;
			m_progressbar.Step = 1;
			Thread threadClean;
			// The codes 1 to 31 are the ones added in generateCheckedNodes and scanApp2.
			// Renumbering a code there needs the same change in this switch.
			foreach(int count in m_cleanList){
				switch (count) {
						case 1:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(SysCleaner.cleanTemp));
						  threadClean.Start();
						  break;
						case 2:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(SysCleaner.cleanWndTemp));
						  threadClean.Start();
						  break;
						case 3:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(SysCleaner.clearRecent));
						  threadClean.Start();
						  break;
						case 4:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(SysCleaner.clearWindowLog));
						  threadClean.Start();
						  break;
						case 5:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(SysCleaner.ClearRecycleBin));
						  threadClean.Start();
						  break;
						case 6:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(ExpCleaner.cleanSearch));
						  threadClean.Start();
						  break;
						case 7:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(ExpCleaner.cleanStreamMRU));
						  threadClean.Start();
						  break;
						case 8:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(ExpCleaner.cleanVisited));
						  threadClean.Start();
						  break;
						case 9:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(ExpCleaner.cleanOpenSave));
						  threadClean.Start();
						  break;
						case 10:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(ExpCleaner.cleanRunHistory));
						  threadClean.Start();
						  break;
						case 11:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(GCCleaner.clearCache));
						  threadClean.Start();
						  break;
						case 12:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(GCCleaner.clearCookies));
						  threadClean.Start();
						  break;
						case 13:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(GCCleaner.cleanHistory));
						  threadClean.Start();
						  break;
						case 14:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(GCCleaner.clearDownload));
						  threadClean.Start();
						  break;
						case 15:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(IECleaner.clearCache));
						  threadClean.Start();
						  break;
						case 16:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(IECleaner.cleanCookies));
						  threadClean.Start();
						  break;
						case 17:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(IECleaner.clearHistory));
						  threadClean.Start();
						  break;
						case 18:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(IECleaner.cleartypedURL));
						  threadClean.Start();
						  break;
						case 19:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(IECleaner.DeleteIndexDat));
						  threadClean.Start();
						  break;
						case 20:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(FXCleaner.cleanCache));
						  threadClean.Start();
						  break;
						case 21:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(FXCleaner.cleanCookies));
						  threadClean.Start();
						  break;
						case 22:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(FXCleaner.clearHistory));
						  threadClean.Start();
						  break;
						case 23:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(FXCleaner.cleandownloadHis));
						  threadClean.Start();
						  break;
						case 24:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(wm.cleanHisory));
						  threadClean.Start();
						  break;
						case 25:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(QTCleaner.clearDownload));
						  threadClean.Start();
						  break;
						case 26:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(RPCleaner.clearcokie));
						  threadClean.Start();
						  break;
						case 27:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(FPCleaner.clearCookies));
						  threadClean.Start();
						  break;
						case 28:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(ChatCleaner.cleanSkype));
						  threadClean.Start();
						  break;
						case 29:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  // The last three codes run the local wrappers below. Each wrapper calls
						  // its cleaner and then reports its own completion.
						  threadClean = new Thread(new ThreadStart( cleanSafariCookies));
						  threadClean.Start();
						  break;
						case 30:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(cleanSafariHistory));
						  threadClean.Start();
						  break;
						case 31:
					      m_cleanCount++;
						  m_progressbar.Maximum += 1;
						  threadClean = new Thread(new ThreadStart(cleanSafariFormInformation));
						  threadClean.Start();
						  break;
						default:
						  break;
				    }
			}
			
		}
		
		//cleaning methods of safari
		public static void cleanSafariCookies(){
			// Runs on a clean thread. After the cleaner returns, Invoke on a tree view marshals
			// UpdateCleanProgressbar onto the UI thread and blocks this thread until it has run,
			// because controls may only be changed on the thread that created them.
			SafariCleaner.cleancookie();
			m_tvSys1.Invoke(new UpdateProgressbarDelegate(UpdateCleanProgressbar));	
		}
		
		public static void cleanSafariHistory(){
			// Same pattern as cleanSafariCookies, for the history cleaner.
			SafariCleaner.cleanHistory();
			m_tvSys1.Invoke(new UpdateProgressbarDelegate(UpdateCleanProgressbar));	
		}
		
		public static void cleanSafariFormInformation(){
			// Same pattern as cleanSafariCookies, for the form-information cleaner.
			SafariCleaner.cleanFormInformation();
			m_tvSys1.Invoke(new UpdateProgressbarDelegate(UpdateCleanProgressbar));	
		}
		
		/// <summary>
		/// A parameterless signature matching both countdown methods, needed to pass them to
		/// Control.Invoke.
		/// </summary>
		private delegate void UpdateProgressbarDelegate();
		
		/// <summary>
		/// Counts down one finished scan job. It changes controls directly, so a caller on another
		/// thread must reach it through Invoke. When the count reaches zero the results are final:
		/// the scan button is hidden, back is shown, and the clean button appears only if
		/// m_Errcount is above zero. Example: two checked categories give m_scanCount 2; the first
		/// call leaves 1, and the second reaches 0 and shows the finish message.
		/// </summary>
		public static void UpdateProgressbar(){
			m_progressbar.PerformStep();
			m_scanCount--;
			if(m_scanCount == 0){
			    m_btnScan.Visible = false;
			    m_btnBack.Visible = true;
			    m_progress.Visible = false;
			    // The columns are sized only once all rows are in, so the widest row of this scan
			    // sets each width.
			    m_lvResult.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
			    MessageBox.Show("Scanning process finish..", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			    // m_Errcount is the sum of the counts passed to the update methods during this
			    // scan; m_btnScan_Click resets it to 0.
			    if(m_Errcount == 0){
			    	m_btnClean.Visible = false;
		            // The label stays visible to carry this message, and the back button remains
		            // the way out.
		            SetLabelProgress("No need to clean up..");
			    }else{
			    	m_btnClean.Visible = true;
			    	// The label is hidden so the clean button, which overlaps its area, is seen
			    	// alone.
			    	m_lblProgress.Visible = false;
			    }
			}
		}
		
		//cleanUIprogress
		public static void UpdateCleanProgressbar(){
			// Counts down one finished clean job. At zero it hides the animation, clears the
			// result rows and switches back to the selection view with the scan button visible.
			// m_cleanCount is only raised in m_btnClean_Click and lowered here, so each started
			// job has to report exactly once for it to reach zero.
			m_progressbar.PerformStep();
			m_cleanCount--;
			if(m_cleanCount == 0){
				m_progress.Visible = false;
			    m_lblProgress.Visible = false;
			    MessageBox.Show("Cleaning process finish..", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			    m_lvResult.Items.Clear();
			    m_pnlMain.Visible = true;
	            m_pnlScan.Visible = false;
			    m_btnScan.Visible = true;
			}
		}
		
		//btn app mouse down event
		private void m_btnApp_Click(Object sender, EventArgs e){
		    // Shows the application trees; the system trees keep their check states and are still
		    // read at scan time.
		    m_pnlApp.Visible = true;
	        m_pnlSys.Visible = false;
		}
		
		//btn scan mouse down 
		private void m_btnScan_Click(Object sender, EventArgs e){
	        // Resets per-scan state in order. The result rows, the bar maximum, m_Errcount and the
	        // code list are cleared before generateCheckedNodes rebuilds them, so a scan never
	        // mixes in a previous selection. The readers then run on a thread-pool worker, so the
	        // UI thread is not blocked while they run.
	        m_lvResult.Items.Clear();
			m_btnBack.Visible = false;
			m_pnlScan.Visible = true;
			m_pnlMain.Visible = false;
			m_progress.Visible = true;
			m_lblProgress.Visible = true;
		    SetLabelProgress("Please wait! Scan in progress..");
			
			m_progressbar.Maximum = 0;
			m_progressbar.Step = 1;
			m_Errcount = 0;
			// Without this clear, codes from earlier scans would stay in the list and be cleaned
			// again by m_btnClean_Click.
			m_cleanList.Clear();
			//get the check node firstly and generate the informations
			generateCheckedNodes();
			// With no category checked no reader reports, so the finish state is shown here.
			if(m_scanCount == 0){
				// Setting both values to 1 lets the single UpdateProgressbar call bring the count
				// to 0 at once; with m_Errcount still 0 it shows the no-clean label. The worker
				// queued next finds no flag set and starts nothing.
				m_progressbar.Maximum = m_scanCount = 1;
				UpdateProgressbar();
			}
			ThreadPool.QueueUserWorkItem (StartScanning);	
		}
		
		/// <summary>
		/// Runs on a thread-pool thread. Each set flag starts its reader on a new thread, and Join
		/// waits for it, so readers run one at a time in the fixed order below, which differs
		/// slightly from the code order. Each flag is cleared after its reader ends, so the next
		/// scan runs only what generateCheckedNodes sets again.
		/// </summary>
		private void StartScanning(Object stateInfo){
			try{
				if(m_SysUSRTemp){
					threadCurrent = new Thread(new ThreadStart(SysCleaner.readTemp));
					threadCurrent.Start();
					// Join blocks this pool worker, not the UI thread, so the window keeps
					// responding while the reader runs.
					threadCurrent.Join();
					m_SysUSRTemp = false;
				}
				if(m_SysWINTemp){
					threadCurrent = new Thread(new ThreadStart(SysCleaner.readWndTemp));
					threadCurrent.Start();
					threadCurrent.Join();
					m_SysWINTemp = false;
				}

				if(m_SysRecent){
					threadCurrent = new Thread(new ThreadStart(SysCleaner.readRecent));
					threadCurrent.Start();
					threadCurrent.Join();
					m_SysRecent = false;
				}
				if(m_SysWINLog){
					threadCurrent = new Thread(new ThreadStart(SysCleaner.readWindowLog));
					threadCurrent.Start();
					threadCurrent.Join();
					m_SysWINLog = false;
				}
				if(m_SysRecycle){
					threadCurrent = new Thread(new ThreadStart(SysCleaner.readRecycleBin));
					threadCurrent.Start();
					threadCurrent.Join();
					m_SysRecycle = false;
				}
				if(m_ExpSearchHis){
					threadCurrent = new Thread(new ThreadStart(ExpCleaner.readSearchResult));
					threadCurrent.Start();
					threadCurrent.Join();
					m_ExpSearchHis = false;
				}
				if(m_ExpStream){
					threadCurrent = new Thread(new ThreadStart(ExpCleaner.readStreamMRU));
					threadCurrent.Start();
					threadCurrent.Join();
					m_ExpStream = false;
				}
				if(m_ExpVisited){
					threadCurrent = new Thread(new ThreadStart(ExpCleaner.readVisited));
					threadCurrent.Start();
					threadCurrent.Join();
					m_ExpVisited = false;
				}
				if(m_ExpOpenSave){
					threadCurrent = new Thread(new ThreadStart(ExpCleaner.readOpenSave));
					threadCurrent.Start();
					threadCurrent.Join();
					m_ExpOpenSave = false;
				}
				if(m_ExpRunHis){
					threadCurrent = new Thread(new ThreadStart(ExpCleaner.readRunHistory));
					threadCurrent.Start();
					threadCurrent.Join();
					m_ExpRunHis = false;
				}
				if(m_GCcache){
					threadCurrent = new Thread(new ThreadStart(GCCleaner.readCache));
					threadCurrent.Start();
					threadCurrent.Join();
					m_GCcache = false;
				}
				if(m_GCcookies){
					threadCurrent = new Thread(new ThreadStart(GCCleaner.readCookies));
					threadCurrent.Start();
					threadCurrent.Join();
					m_GCcookies = false;
				}
				if(m_GCHistory){
					threadCurrent = new Thread(new ThreadStart(GCCleaner.readHistory));
					threadCurrent.Start();
					threadCurrent.Join();
					m_GCHistory = false;
				}
				if(m_GCDownload){
					threadCurrent = new Thread(new ThreadStart(GCCleaner.readDownload));
					threadCurrent.Start();
					threadCurrent.Join();
					m_GCDownload = false;
				}
				if(m_IECache){
					threadCurrent = new Thread(new ThreadStart(IECleaner.readCache));
					threadCurrent.Start();
					threadCurrent.Join();
					m_IECache = false;
				}
				if(m_IECookie){
					threadCurrent = new Thread(new ThreadStart(IECleaner.readCookies));
					threadCurrent.Start();
					threadCurrent.Join();
					m_IECookie = false;
				}
				if(m_IEHistory){
					threadCurrent = new Thread(new ThreadStart(IECleaner.readHistory));
					threadCurrent.Start();
					threadCurrent.Join();
					m_IEHistory = false;
				}
				if(m_IEIndex){
					threadCurrent = new Thread(new ThreadStart(IECleaner.ReadIndexDat));
					threadCurrent.Start();
					threadCurrent.Join();
					m_IEIndex = false;
				}
				if(m_IEURLs){
					threadCurrent = new Thread(new ThreadStart(IECleaner.readtypedURL));
					threadCurrent.Start();
					threadCurrent.Join();
					m_IEURLs = false;
				}
				if(m_FFCache){
					threadCurrent = new Thread(new ThreadStart(FXCleaner.readCache));
					threadCurrent.Start();
					threadCurrent.Join();
					m_FFCache = false;
				}
				if(m_FFCookie){
					threadCurrent = new Thread(new ThreadStart(FXCleaner.readCookies));
					threadCurrent.Start();
					threadCurrent.Join();
					m_FFCookie = false;
				}
				if(m_FFHistory){
					threadCurrent = new Thread(new ThreadStart(FXCleaner.readHistories));
					threadCurrent.Start();
					threadCurrent.Join();
					m_FFHistory = false;
				}
				if(m_FFDownload){
					threadCurrent = new Thread(new ThreadStart(FXCleaner.readdownlaodHis));
					threadCurrent.Start();
					threadCurrent.Join();
					m_FFDownload = false;
				}
				if(m_QT){
					threadCurrent = new Thread(new ThreadStart(QTCleaner.readDownload));
					threadCurrent.Start();
					threadCurrent.Join();
					m_QT = false;
				}
				if(m_RP){
					threadCurrent = new Thread(new ThreadStart(RPCleaner.readcookie));
					threadCurrent.Start();
					threadCurrent.Join();
					m_RP = false;
				}
				if(m_FP){
					threadCurrent = new Thread(new ThreadStart(FPCleaner.readCookies));
					threadCurrent.Start();
					threadCurrent.Join();
					m_FP = false;
				}
				if(m_GToolbar){
					threadCurrent = new Thread(new ThreadStart(ChatCleaner.readGToolbarCookie));
					threadCurrent.Start();
					threadCurrent.Join();
					m_GToolbar = false;
				}
				if(m_WM){
					threadCurrent = new Thread(new ThreadStart(wm.readHistory));
					threadCurrent.Start();
					threadCurrent.Join();
					m_WM = false;
				}
				if(m_Skype){
					threadCurrent = new Thread(new ThreadStart(ChatCleaner.readSkype));
					threadCurrent.Start();
					threadCurrent.Join();
					m_Skype = false;
				}
				if(m_SafariCookies){
					threadCurrent = new Thread(new ThreadStart(SafariCleaner.readCookies));
					threadCurrent.Start();
					threadCurrent.Join();
					m_SafariCookies = false;
				}
				if(m_SafariHistory){
					threadCurrent = new Thread(new ThreadStart(SafariCleaner.readHistory));
					threadCurrent.Start();
					threadCurrent.Join();
					m_SafariHistory = false;
				}
				if(m_SafariFormInformation){
					threadCurrent = new Thread(new ThreadStart(SafariCleaner.readFormInformation));
					threadCurrent.Start();
					threadCurrent.Join();
					m_SafariFormInformation = false;
				}
			}
		    catch (System.Threading.ThreadAbortException)
			{
				// If this worker is aborted, the reader it was waiting on is aborted too before
				// the message is shown. Flags for readers not yet reached stay set.
				if (threadCurrent.IsAlive)
			      threadCurrent.Abort();
				
			    MessageBox.Show("scan... Exiting.","Mr.Fix",MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		
		//UIcontrol functions
		//generate the listview group
		private static void generateLVGroups(){
			// Adds the eight groups in display order. The static group fields are what each update
			// method assigns to its row.
			Sysgroup = new ListViewGroup("System");
			m_lvResult.Groups.Add(Sysgroup);
			
			Expgroup = new ListViewGroup("Explorer Registry Entries");
			m_lvResult.Groups.Add(Expgroup);

			GCgroup = new ListViewGroup("Google Chrome");
			m_lvResult.Groups.Add(GCgroup);
			
			IEgroup = new ListViewGroup("Internet Explorer");
			m_lvResult.Groups.Add(IEgroup);
			
			FFgroup = new ListViewGroup("Mozilla Firefox");
			m_lvResult.Groups.Add(FFgroup);

			Safarigroup = new ListViewGroup("Safari");
			m_lvResult.Groups.Add(Safarigroup);
			
			Mediagroup = new ListViewGroup("MultiMedia Players");
			m_lvResult.Groups.Add(Mediagroup);
			Chatgroup = new ListViewGroup("Internet and chat");
			m_lvResult.Groups.Add(Chatgroup);
			
		}
	
		//generate the the checked nodes
		private void generateCheckedNodes(){
			// Turns checked child nodes into three records at once: a flag read by StartScanning,
			// one more step on the bar and on m_scanCount, and a code in m_cleanList for the clean
			// step. Only children one level below each root are visited, and a root's own check
			// state is never read. Matching is by exact node text, so the strings must equal those
			// given in generateSysTree and generateAppTree. Example: checking User Temp Files and
			// Recent Files gives m_scanCount 2 and m_cleanList {1, 3}.
			foreach (TreeNode parent in m_tvSys1.Nodes)
			{
	        	foreach(TreeNode node in parent.Nodes){
		        	// The parent text is tested as well, so a child under any other root in this
		        	// tree is ignored.
		        	if(node.Checked && parent.Text == "System")
	                {
	                	switch (node.Text) {
						case "User Temp Files":
							m_SysUSRTemp = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(1);
							break;
						case "Window Temp Files":
							m_SysWINTemp = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(2);
							break;
						case "Recent Files":
							m_SysRecent = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(3);
							break;
						case "Window Log Files":
							m_SysWINLog = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(4);
							break;
						case "Recyclebin":
							m_SysRecycle = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(5);
							break;
						default:
							break;
	                	}
	                }
				}         
	        }
			
			foreach (TreeNode parent in m_tvSys2.Nodes)
			{
	        	foreach(TreeNode node in parent.Nodes){
		        	// The registry children map to codes 6 to 10 in the order they are created in
		        	// generateSysTree.
		        	if(node.Checked && parent.Text == "Explorer Registry Entries")
	                {
	                	switch (node.Text) {
						case "Search History":
							m_ExpSearchHis = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(6);
							break;
						case "Stream MRU":
							m_ExpStream = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(7);
							break;
						case "Visited Locations":
							m_ExpVisited = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(8);
							break;
						case "Open Save Locations":
							m_ExpOpenSave = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(9);
							break;
						case "Run History":
							m_ExpRunHis = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(10);
							break;
						default:
							break;
	                	}
	                }
				}   
	        }
			
			foreach (TreeNode parent in m_tvApp1.Nodes)
			{
	        	foreach(TreeNode node in parent.Nodes){
		        	if(node.Checked)
	                {
		                // The three browser roots share child texts such as cache and cookies, so
		                // the parent text picks the code range: 11 to 14, 15 to 19, or 20 to 23.
		                if( parent.Text == "Google Chrome"){
		                	switch (node.Text) {
						case "cache":
							m_GCcache = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(11);
							break;
						case "cookies":
							m_GCcookies = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(12);
							break;
						case "history":
							m_GCHistory = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(13);
							break;
						case "download history":
							m_GCDownload = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(14);
							break;
						default:
							break;
	                	}
		                }else if( parent.Text == "Internet Explorer"){
		                	switch (node.Text) {
						case "cache":
							m_IECache = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(15);
							break;
						case "cookies":
							m_IECookie = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(16);
							break;
						case "history":
							m_IEHistory = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(17);
							break;
						case "typed URLs":
							m_IEURLs = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(18);
							break;
						// Index.dat takes code 19 although it is created after typed URLs;
						// StartScanning also reads it before typed URLs.
						case "Index.dat":
							m_IEIndex = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(19);
							break;
						default:
							break;
	                	}
		                }else if( parent.Text == "Mozilla Firefox"){
		                	switch (node.Text) {
						case "cache":
							m_FFCache = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(20);
							break;
						case "cookies":
							m_FFCookie = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(21);
							break;
						case "history":
							m_FFHistory = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(22);
							break;
						case "download history":
							m_FFDownload = true;
							m_progressbar.Maximum += 1;
							m_scanCount++;
							m_cleanList.Add(23);
							break;
						default:
							break;
	                	}
		                }
	                }
				}   
	        }
			// Handles the second application tree; it has to finish before m_btnScan_Click tests
			// m_scanCount, so all counts are complete by then.
			scanApp2();
		}
		
		private void scanApp2(){
			// Applies the same translation to the second tree, giving codes 24 to 31. The parent
			// and child texts here must match those created in generateAppTree exactly, including
			// case.
			foreach (TreeNode parent in m_tvApp2.Nodes)
			{
	        	foreach(TreeNode node in parent.Nodes){
		        	if(node.Checked)
	                {
		                if( parent.Text == "Multimedia players"){
		                	switch (node.Text) {
							case "Window media player":
								m_WM = true;
								m_progressbar.Maximum += 1;
								m_scanCount++;
								m_cleanList.Add(24);
								break;
							case "QuickTime Player":
								m_QT = true;
								m_progressbar.Maximum += 1;
								m_scanCount++;
								m_cleanList.Add(25);
								break;
							case "RealPlayer":
								m_RP = true;
								m_progressbar.Maximum += 1;
								m_scanCount++;
								m_cleanList.Add(26);
								break;
							case "Flash Player":
								m_FP = true;
								m_progressbar.Maximum += 1;
								m_scanCount++;
								m_cleanList.Add(27);
								break; 
							default:
								break;
	                	}
		                }else if( parent.Text == "Internet and chat"){
		                	switch (node.Text) {
							case "Skype":
								m_Skype = true;
								m_progressbar.Maximum += 1;
								m_scanCount++;
								m_cleanList.Add(28);
								break;
							default:
								break;
	                	}
		                }else if( parent.Text == "Safari"){
		                	switch (node.Text) {
							case "cookies":
								m_SafariCookies = true;
								m_progressbar.Maximum += 1;
								m_scanCount++;
								m_cleanList.Add(29);
								break;
							case "history":
								m_SafariHistory = true;
								m_progressbar.Maximum += 1;
								m_scanCount++;
								m_cleanList.Add(30);
								break;
							case "form information":
								m_SafariFormInformation = true;
								m_progressbar.Maximum += 1;
								m_scanCount++;
								m_cleanList.Add(31);
								break; 
							default:
								break;
	                	}
		                }
	                }
				}   
	        }
		}
	    
		//generate tree One -- Application
		public static void generateAppTree(){
			// Rebuilds both application trees from scratch. A root is added only where its
			// checkInstall call returns true, except the second browser root and the multimedia
			// root, which are always added. imgIndex follows the image list order 0, 1, 2.
			int imgIndex = 0;
			m_tvApp1.Nodes.Clear();
			ThreeStateTreeNode parentGC;
			//Chrome
			if (GCCleaner.checkInstall()){
				parentGC = new ThreeStateTreeNode("Google Chrome");
				m_tvApp1.Nodes.Add(parentGC);
				parentGC.SelectedImageIndex = imgIndex;
				parentGC.ImageIndex = imgIndex;
				childNodes(parentGC, "cache", imgIndex);
				childNodes(parentGC, "cookies", imgIndex);
				childNodes(parentGC, "history", imgIndex);
				childNodes(parentGC, "download history", imgIndex);
			}
			// Incremented outside the if, so a skipped first root does not move the next root's
			// icon to index 0.
			imgIndex ++;
			
			ThreeStateTreeNode parentIE = new ThreeStateTreeNode("Internet Explorer");
			m_tvApp1.Nodes.Add(parentIE);
			parentIE.ImageIndex = imgIndex;
			parentIE.SelectedImageIndex = imgIndex;
			childNodes(parentIE, "cache", imgIndex);
			childNodes(parentIE, "cookies", imgIndex);
			childNodes(parentIE, "history", imgIndex);
			childNodes(parentIE, "typed URLs", imgIndex);
			childNodes(parentIE, "Index.dat", imgIndex);
			imgIndex ++;
			
			ThreeStateTreeNode parentFF;
			if (FXCleaner.checkInstall()){
				parentFF= new ThreeStateTreeNode("Mozilla Firefox");
				m_tvApp1.Nodes.Add(parentFF);
				parentFF.ImageIndex = imgIndex;
				parentFF.SelectedImageIndex = imgIndex;
				childNodes(parentFF, "cache", imgIndex);
				childNodes(parentFF, "cookies", imgIndex);
				childNodes(parentFF, "history", imgIndex);
				childNodes(parentFF, "download history", imgIndex);
			}
			//tree 2
			m_tvApp2.Nodes.Clear();
			// Index 5 is the music icon, so the parent takes 5 and Media Player 6. Each other
			// player has its own icon whether or not the ones before it are added: QuickTime 7,
			// RealPlayer 8, Flash Player 9.
			imgIndex = 5;
			ThreeStateTreeNode pMedia = new ThreeStateTreeNode("Multimedia players");
			m_tvApp2.Nodes.Add(pMedia);
			pMedia.SelectedImageIndex = imgIndex;
			pMedia.ImageIndex = imgIndex ++;
			childNodes(pMedia, "Window media player", imgIndex ++);
			// Each player child depends only on its own install check. A missing player leaves no
			// gap in the icons, because the indexes 7 to 9 are fixed.
			if (QTCleaner.checkInstall()){
				childNodes(pMedia, "QuickTime Player", 7);
			}
			if( RPCleaner.checkInstall()){
				childNodes(pMedia, "RealPlayer", 8);
			}
			if( FPCleaner.checkInstall()){
				childNodes(pMedia, "Flash Player", 9);
			}
			// The chat root exists only when its one child would be added, so it is never shown
			// empty.
			if(ChatCleaner.checkInstallSkype()){
				ThreeStateTreeNode pChat = new ThreeStateTreeNode("Internet and chat");
				m_tvApp2.Nodes.Add(pChat);
				// The root uses index 11 and its child index 10, so root and child show different
				// icons.
				pChat.SelectedImageIndex = 11;
				pChat.ImageIndex = 11;
				childNodes(pChat, "Skype", 10);
			}
			if(SafariCleaner.checkInstall()){
				ThreeStateTreeNode pSafari = new ThreeStateTreeNode("Safari");
				m_tvApp2.Nodes.Add(pSafari);
				// The root and all three children share index 13.
				pSafari.SelectedImageIndex = 13;
				pSafari.ImageIndex = 13;
				childNodes(pSafari, "cookies", 13);
				childNodes(pSafari, "history", 13);
				childNodes(pSafari, "form information", 13);
			}
		}
		
	    //generate tree Two -- system and registry
		public static void generateSysTree(){
		    //tree1
			m_tvSys1.Nodes.Clear();
			// Both system trees are fixed, with no install checks. The System root and its five
			// children use index 3, and the registry root and its five children use index 4. The
			// child texts are the exact strings matched in generateCheckedNodes.
			ThreeStateTreeNode parent = new ThreeStateTreeNode("System");
			m_tvSys1.Nodes.Add(parent);
			parent.SelectedImageIndex = 3;
			parent.ImageIndex = 3;
			childNodes(parent, "User Temp Files", 3);
			childNodes(parent, "Window Temp Files", 3);
			childNodes(parent, "Recent Files", 3);
			childNodes(parent, "Window Log Files", 3);
			childNodes(parent, "Recyclebin", 3);
	       	//tree2
			m_tvSys2.Nodes.Clear();
			parent = new ThreeStateTreeNode("Explorer Registry Entries");
			m_tvSys2.Nodes.Add(parent);
			parent.SelectedImageIndex = 4;
			parent.ImageIndex = 4;
			childNodes(parent, "Search History", 4);
			childNodes(parent, "Stream MRU", 4);
			childNodes(parent, "Visited Locations", 4);
			childNodes(parent, "Open Save Locations", 4);
			childNodes(parent, "Run History", 4);
		}
		
		private static void childNodes(ThreeStateTreeNode parent, string name, int index){
		    // Creates a child with the same image for the normal and selected states, so selecting
		    // a node does not change its icon. The parent is expanded on every add, so all
		    // children show without user action.
		    ThreeStateTreeNode node1 = new ThreeStateTreeNode(name);
			node1.ImageIndex = index;
			node1.SelectedImageIndex =index;
			parent.Nodes.Add(node1);
			parent.Expand();
		}
		//scanning updates
		//for sytem category
		public static void SysUpdate(string category, int count, string fileSize, int index){
			// Adds one result row under the System group: the category text, then a subitem with
			// the count followed by " files", then the size string as given. Example: count 12
			// gives the second cell "12 files". The count is added to m_Errcount, which decides in
			// UpdateProgressbar whether cleaning is offered. Because it changes a control, it has
			// to run on the UI thread.
			ListViewItem item1 = new ListViewItem(category);
			item1.Checked = true;
			item1.Group = Sysgroup;
			item1.ImageIndex = index;
			ListViewItem.ListViewSubItem si1 = new ListViewItem.ListViewSubItem();
			si1.Text = count.ToString() + " files";
			item1.SubItems.Add(si1);
			// A zero count still adds a row but leaves m_Errcount unchanged.
			m_Errcount += count;
			ListViewItem.ListViewSubItem si2 = new ListViewItem.ListViewSubItem();
			si2.Text = fileSize;
			item1.SubItems.Add(si2);
			m_lvResult.Items.Add(item1);
			// Forces a repaint, so each row appears as it is added rather than when the scan ends.
			m_lvResult.Refresh();
		}
		//for Explorer Registry Entries category
		public static void ExpUpdate(string category, int count, string fileSize, int index){
			// Same row layout and m_Errcount sum as SysUpdate, placed in the registry group.
			ListViewItem item1 = new ListViewItem(category);
			item1.Checked = true;
			item1.Group = Expgroup;
			item1.ImageIndex = index;
			ListViewItem.ListViewSubItem si1 = new ListViewItem.ListViewSubItem();
			si1.Text = count.ToString() + " files";
			item1.SubItems.Add(si1);
			m_Errcount += count;
			ListViewItem.ListViewSubItem si2 = new ListViewItem.ListViewSubItem();
			si2.Text = fileSize;
			item1.SubItems.Add(si2);
			m_lvResult.Items.Add(item1);
			m_lvResult.Refresh();
		}
		//for GC category
		public static void GCUpdate(string category, int count, string fileSize, int index){
			// Same row layout and m_Errcount sum as SysUpdate, placed in GCgroup.
			ListViewItem item1 = new ListViewItem(category);
			item1.Checked = true;
			item1.Group = GCgroup;
			item1.ImageIndex = index;
			ListViewItem.ListViewSubItem si1 = new ListViewItem.ListViewSubItem();
			si1.Text = count.ToString() + " files";
			item1.SubItems.Add(si1);
			m_Errcount += count;
			ListViewItem.ListViewSubItem si2 = new ListViewItem.ListViewSubItem();
			si2.Text = fileSize;
			item1.SubItems.Add(si2);
			m_lvResult.Items.Add(item1);
			m_lvResult.Refresh();
		}
		//for IE category
		public static void IEUpdate(string category, int count, string fileSize, int index){
			// Same row layout and m_Errcount sum as SysUpdate, placed in IEgroup.
			ListViewItem item1 = new ListViewItem(category);
			item1.Checked = true;
			item1.Group = IEgroup;
			item1.ImageIndex = index;
			ListViewItem.ListViewSubItem si1 = new ListViewItem.ListViewSubItem();
			si1.Text = count.ToString() + " files";
			item1.SubItems.Add(si1);
			m_Errcount += count;
			ListViewItem.ListViewSubItem si2 = new ListViewItem.ListViewSubItem();
			si2.Text = fileSize;
			item1.SubItems.Add(si2);
			m_lvResult.Items.Add(item1);
			m_lvResult.Refresh();
		}
		//for FF category
		public static void FFUpdate(string category, int count, string fileSize, int index){
			// Same row layout and m_Errcount sum as SysUpdate, placed in FFgroup.
			ListViewItem item1 = new ListViewItem(category);
			item1.Checked = true;
			item1.Group = FFgroup;
			item1.ImageIndex = index;
			ListViewItem.ListViewSubItem si1 = new ListViewItem.ListViewSubItem();
			si1.Text = count.ToString() + " files";
			item1.SubItems.Add(si1);
			m_Errcount += count;
			ListViewItem.ListViewSubItem si2 = new ListViewItem.ListViewSubItem();
			si2.Text = fileSize;
			item1.SubItems.Add(si2);
			m_lvResult.Items.Add(item1);
			m_lvResult.Refresh();
		}
		
		//for Media category
		public static void MediaUpdate(string category, int count, string fileSize, int index){
			// Same row layout and m_Errcount sum as SysUpdate, placed in the multimedia group.
			ListViewItem item1 = new ListViewItem(category);
			item1.Checked = true;
			item1.Group = Mediagroup;
			item1.ImageIndex = index;
			ListViewItem.ListViewSubItem si1 = new ListViewItem.ListViewSubItem();
			si1.Text = count.ToString() + " files";
			item1.SubItems.Add(si1);
			m_Errcount += count;
			ListViewItem.ListViewSubItem si2 = new ListViewItem.ListViewSubItem();
			si2.Text = fileSize;
			item1.SubItems.Add(si2);
			m_lvResult.Items.Add(item1);
			m_lvResult.Refresh();
		}
		//for Chat category
		public static void ChatUpdate(string category, int count, string fileSize, int index){
			// Same row layout and m_Errcount sum as SysUpdate, placed in the chat group.
			ListViewItem item1 = new ListViewItem(category);
			item1.Checked = true;
			item1.Group = Chatgroup;
			item1.ImageIndex = index;
			ListViewItem.ListViewSubItem si1 = new ListViewItem.ListViewSubItem();
			si1.Text = count.ToString() + " files";
			item1.SubItems.Add(si1);
			m_Errcount += count;
			ListViewItem.ListViewSubItem si2 = new ListViewItem.ListViewSubItem();
			si2.Text = fileSize;
			item1.SubItems.Add(si2);
			m_lvResult.Items.Add(item1);
			m_lvResult.Refresh();
		}
		//for Safari category
		public static void SafariUpdate(string category, int count, string fileSize, int index){
			// Same row layout and m_Errcount sum as SysUpdate, placed in the Safarigroup field.
			ListViewItem item1 = new ListViewItem(category);
			item1.Checked = true;
			item1.Group = Safarigroup;
			item1.ImageIndex = index;
			ListViewItem.ListViewSubItem si1 = new ListViewItem.ListViewSubItem();
			si1.Text = count.ToString() + " files";
			item1.SubItems.Add(si1);
			m_Errcount += count;
			ListViewItem.ListViewSubItem si2 = new ListViewItem.ListViewSubItem();
			si2.Text = fileSize;
			item1.SubItems.Add(si2);
			m_lvResult.Items.Add(item1);
			m_lvResult.Refresh();
		}
		
		/// <summary>
		/// Static, so the form set through Setthis on any instance is shared by all.
		/// </summary>
		private static Form1 m_this;
		
	    //paint the background
		public static Panel m_pnlClean = new Panel();
		/// <summary>
		/// The result view, swapped with m_pnlMain by Visible inside m_pnlClean.
		/// </summary>
		private static Panel m_pnlScan = new Panel();
		//some panels
		private static Panel m_pnlMain = new Panel();
		private static Panel m_pnlSys = new Panel();
		private static Panel m_pnlApp = new Panel();
		//two buttons to switch the pannels
		private static Button m_btnApp = new Button();
		private static Button m_btnSys = new Button();
	
		//init the two tree
		public static ThreeStateTreeView m_tvSys1 = new ThreeStateTreeView();
		/// <summary>
		/// Holds the registry root, read in generateCheckedNodes after m_tvSys1.
		/// </summary>
		private static ThreeStateTreeView m_tvSys2 = new ThreeStateTreeView();
		private static ThreeStateTreeView m_tvApp1 = new ThreeStateTreeView();
		private static ThreeStateTreeView m_tvApp2 = new ThreeStateTreeView();
		/// <summary>
		/// Collects rows from every update method for one scan. It is cleared at scan start and
		/// again after cleaning.
		/// </summary>
		private static myListView m_lvResult = new myListView();
		//the command botton
		private static PictureBox m_btnClean = new PictureBox();
		private static PictureBox m_btnScan = new PictureBox();
		//the return button when finish scanning
		private static PictureBox m_btnBack = new PictureBox();
		
		//the logo
		private static PictureBox m_pic = new PictureBox();
		//the process visible
		private static PictureBox m_progress = new PictureBox();
		//progressbar
		private static ProgressBar m_progressbar = new ProgressBar();
		/// <summary>
		/// Scan jobs left in the current scan. It is raised per checked child in
		/// generateCheckedNodes and scanApp2 and lowered in UpdateProgressbar; reaching 0 shows the
		/// finish state.
		/// </summary>
		private static int m_scanCount = 0;
		/// <summary>
		/// Clean jobs still running. It is raised per started thread in m_btnClean_Click and
		/// lowered in UpdateCleanProgressbar.
		/// </summary>
		private static int m_cleanCount = 0;
		/// <summary>
		/// Total items found by this scan, summed by the update methods. Zero means no clean button
		/// is offered.
		/// </summary>
		private static int m_Errcount = 0;
		//for records of node that selected
		private static ArrayList m_cleanList = new ArrayList();

		private Bitmap m_bmpSys;
		private Bitmap m_bmpSys1;
		private Bitmap m_bmpMedia;
		private Bitmap m_bmpGC;
		private Bitmap m_bmpFX;
		
		private Bitmap m_bmpClean;
		private Bitmap m_bmpScan;

		private Bitmap m_bmpIE;
		//return button
		private Bitmap m_bmpback;
		private Bitmap m_bmpback1;
		
		//media players and chat
		private Bitmap m_bmpWM;
		private Bitmap m_bmpOff;
		private Bitmap m_bmpAR;
		private Bitmap m_bmpSkype;
		private Bitmap m_bmpYM;
		private Bitmap m_bmpGT;
		private Bitmap m_bmpQT;
		private Bitmap m_bmpRP;
		private Bitmap m_bmpFP;
		
		private Bitmap m_bmpWeb;
		
		//safari
		private Bitmap m_bmpSafariLarge;
		private Bitmap m_bmpSafariSmall;
		
		//progress
		private Bitmap m_bmpProgress;
		
		//progress percentage label
		private static Label m_lblProgress = new Label();
		
		//picute of buttons
		private static ImageList m_imglist = new ImageList();
		private static ImageList m_imglistSys = new ImageList();
		private static ImageList m_imglistApp = new ImageList();
		
		/// <summary>
		/// Instance headers added to the shared list view in InitUI.
		/// </summary>
		private ColumnHeader columnHeader1 = new ColumnHeader();
		private ColumnHeader columnHeader2 = new ColumnHeader();
		private ColumnHeader columnHeader3 = new ColumnHeader();
		
		//for categroties
		private static Label m_lbl = new Label();
		private static Label m_lbl1 = new Label();
		
		/// <summary>
		/// The reader thread currently being joined, kept in a field so the abort handler in
		/// StartScanning can reach it.
		/// </summary>
		private Thread threadCurrent;
		//for boolean var to determine whether to cehck
		private bool m_SysUSRTemp = false;
		/// <summary>
		/// Set in generateCheckedNodes on the UI thread and read and cleared in StartScanning on
		/// the pool thread. These flags belong to the instance, while the counters are static.
		/// </summary>
		private bool m_SysWINTemp= false;
		private bool m_SysRecent = false;
		private bool m_SysWINLog= false;
		private bool m_SysRecycle= false;
		
		private bool m_ExpSearchHis = false;
		private bool m_ExpStream= false;
		private bool m_ExpVisited= false;
		private bool m_ExpOpenSave= false;
		private bool m_ExpRunHis= false;
		
		private bool m_GCcache= false;
		private bool m_GCcookies= false;
		private bool m_GCHistory= false;
		private bool m_GCDownload= false;
		private bool m_IECache= false;
		private bool m_IECookie= false;
		private bool m_IEHistory= false;
		private bool m_IEURLs= false;
		private bool m_FFCache= false;
		private bool m_FFCookie= false;
		private bool m_FFHistory= false;
		private bool m_FFDownload= false;
		private bool m_QT= false;
		private bool m_RP= false;
		private bool m_FP= false;
		private bool m_GToolbar= false;
		private bool m_WM= false;
		private bool m_IEIndex = false;
	    private bool m_Skype = false;
	    private bool m_SafariCookies = false;
	    private bool m_SafariHistory = false;
	    private bool m_Safari = false;
		private bool m_SafariFormInformation = false;
		
		/// <summary>
		/// Created in generateLVGroups. Each update method expects the group to be set before it
		/// assigns the row's Group.
		/// </summary>
		private static ListViewGroup Sysgroup;
		private static ListViewGroup GCgroup;
		private static ListViewGroup IEgroup;
		private static ListViewGroup FFgroup;
		private static ListViewGroup Expgroup;
		private static ListViewGroup Mediagroup;
		private static ListViewGroup Chatgroup;
		private static ListViewGroup Safarigroup;
		
		private Bitmap m_bmppic;
	}
}
