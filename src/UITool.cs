/*
 * Builds the hidden tools panel: a header with an icon and two labels, and a column of three
 * buttons that switch among the uninstaller, startup manager and start menu scanner subpanels held
 * by other classes. Each click shows one subpanel and hides the other two. The startup and start
 * menu subpanels are built and filled on their first click only, guarded by static flags. The
 * uninstaller list is filled instead by the static Init, which also starts StartMenuThread on a
 * new thread.
 */
using System;
using System.Collections.Specialized;  // for StringCollection                                 
using System.Reflection;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using System.IO;

using Microsoft.Win32;

namespace syteren
{
  class UITool
  {
      /// <summary>
      /// Static and public, so other code can reach the panel; it starts hidden and holds the three
      /// tool buttons, the header and the three tool subpanels.
      /// </summary>
      public static Panel m_pnlTool;
  
      /// <summary>
      /// Loaded from embedded resources by InitBitmap, then assigned to the buttons and picture box
      /// by InitUI.
      /// </summary>
      private Bitmap m_bmpBtnUnst1    = null;
      private Bitmap m_bmpBtnStMnu    = null;
      private Bitmap m_bmpBtnStUp     = null;
      private Bitmap m_bmppic         = null;

      private Button m_btnUnst        = null;
      private Button m_btnStartMnu    = null;    
      private Button m_btnStartUp     = null;

      private static PictureBox m_pic        = null;
      private static Label      m_lbl        = null;
      private static Label      m_lbl1       = null;

      /// <summary>
      /// Static flags that keep each tool's setup to once per process: m_firstScan guards Init,
      /// m_Startup the startup manager click and m_StartMenu the start menu click.
      /// </summary>
      private static bool m_firstScan = false;

      private static bool m_Startup   = false;
      private static bool m_StartMenu = false;  
 
      public UITool()
      {
          // Bitmaps must load first, because InitUI assigns them to the buttons and picture box;
          // swapping the calls would leave those images null.
          InitBitmap();
          InitUI();
      }

      private void InitBitmap()
      {
          Assembly  myAssembly = Assembly.GetExecutingAssembly();

          // Resource names are the default namespace, then the folder and file name joined by
          // dots; a name that matches no resource gives a null stream, and the Bitmap constructor
          // then throws.
          Stream myStream = myAssembly.GetManifestResourceStream("syteren.Images.Sys-Installer-32x32.png");
          m_bmpBtnUnst1   = new Bitmap(myStream);

          myStream = myAssembly.GetManifestResourceStream("syteren.Images.screen_windows.png");
          m_bmpBtnStMnu = new Bitmap(myStream);

          myStream = myAssembly.GetManifestResourceStream("syteren.Images.Run 1_32.png");
          m_bmpBtnStUp = new Bitmap(myStream);

          myStream = myAssembly.GetManifestResourceStream("syteren.Images.Settings_48.png");
          m_bmppic = new Bitmap(myStream);
      }
      private void InitUI()
      {
          m_pnlTool = new Panel();
          m_pnlTool.Location    = new Point(35, 115);
          m_pnlTool.Size        = new Size(618, 432);
          m_pnlTool.BorderStyle = BorderStyle.FixedSingle;
          m_pnlTool.BackColor   = Color.Transparent;
          
          m_pnlTool.Visible     = false;

          m_btnUnst             = new Button();
          // The buttons stack at x 3, each 70 pixels high: uninstaller at y 60, startup manager at
          // 135, start menu scanner at 210. Each ends 5 pixels above the next (60 + 70 = 130, five
          // short of 135), whatever order they are created in.
          m_btnUnst.Location    = new Point(3, 60);
          m_btnUnst.Size        = new Size(80, 70);
          m_btnUnst.Image       = m_bmpBtnUnst1;
          m_btnUnst.Click      += new EventHandler(m_btnUnst_Click);
          m_btnUnst.Text        = "uninstaller tool";
          m_btnUnst.TextAlign   = ContentAlignment.BottomCenter;
          m_btnUnst.ImageAlign  = ContentAlignment.TopCenter;
          m_btnUnst.FlatStyle   = FlatStyle.Flat;
          // MouseEnter and MouseLeave swap the background between Gainsboro and transparent to
          // mark the button under the pointer; each button has its own pair of handlers.
          m_btnUnst.MouseEnter += new EventHandler(m_btnUnst_MouseEnter);
          m_btnUnst.MouseLeave += new EventHandler(m_btnUnst_MouseLeave);
          m_btnUnst.BackColor   = Color.Transparent;
          m_pnlTool.Controls.Add(m_btnUnst);

          m_btnStartMnu             = new Button();
          m_btnStartMnu.Location    = new Point(3, 210);
          m_btnStartMnu.Size        = new Size(80, 70);
          m_btnStartMnu.Image       = m_bmpBtnStMnu;
          m_btnStartMnu.Click      += new EventHandler(m_btnStartMnu_Click);
          m_btnStartMnu.Text        = "start menu scanner";
          m_btnStartMnu.TextAlign   = ContentAlignment.BottomCenter;
          m_btnStartMnu.ImageAlign  = ContentAlignment.TopCenter;
          m_btnStartMnu.FlatStyle   = FlatStyle.Flat;
          m_btnStartMnu.BackColor   = Color.Transparent;
          m_btnStartMnu.MouseEnter += new EventHandler(m_btnStartMnu_MouseEnter);
          m_btnStartMnu.MouseLeave += new EventHandler(m_btnStartMnu_MouseLeave);
          m_pnlTool.Controls.Add(m_btnStartMnu);

          m_btnStartUp             = new Button();
          m_btnStartUp.Location    = new Point(3, 135);
          m_btnStartUp.Size        = new Size(80, 70);
          m_btnStartUp.Image       = m_bmpBtnStUp;
          m_btnStartUp.Text        = "startup manager";
          m_btnStartUp.Click      += new EventHandler(m_btnStartUp_Click);
          m_btnStartUp.TextAlign   = ContentAlignment.BottomCenter;
          m_btnStartUp.ImageAlign  = ContentAlignment.TopCenter;
          m_btnStartUp.FlatStyle   = FlatStyle.Flat;
          m_btnStartUp.BackColor   = Color.Transparent;
          m_btnStartUp.MouseEnter += new EventHandler(m_btnStartUp_MouseEnter);
          m_btnStartUp.MouseLeave += new EventHandler(m_btnStartUp_MouseLeave);
          m_pnlTool.Controls.Add(m_btnStartUp);
          
        
          m_pic                    = new PictureBox();
          m_pic.Location           = new Point(10, 5);
          m_pic.Size               = new Size(48, 48);
          m_pic.Image              = m_bmppic;
          m_pic.BorderStyle        = BorderStyle.None;
          m_pic.BackColor          = Color.Transparent;
          m_pic.SizeMode           = PictureBoxSizeMode.CenterImage;
          m_pnlTool.Controls.Add(m_pic);


          m_lbl                    = new Label();
          // The labels start at x 80, right of the 48-pixel picture at x 10 (10 + 48 = 58), with
          // the second label at y 23 under the first at y 5.
          m_lbl.Location           = new Point(80, 5);
          m_lbl.AutoSize           = true;
          m_lbl.BorderStyle        = BorderStyle.None;
          m_lbl.Font               = new Font("Courier New", 9f, FontStyle.Bold);
          m_lbl.ForeColor          = Color.Blue;
          m_lbl.Text               = "my Tools";
          m_pnlTool.Controls.Add(m_lbl);

          m_lbl1                 = new Label();
          m_lbl1.Location        = new Point(80, 23);
          m_lbl1.AutoSize        = true;
          m_lbl1.BorderStyle     = BorderStyle.None;
          m_lbl1.Font            = new Font("Courier New", 9f, FontStyle.Italic);
          m_lbl1.ForeColor       = Color.Black;
          m_lbl1.Text            = "These are some useful tools for PC.";
          m_pnlTool.Controls.Add(m_lbl1);

          // The three subpanels are read from static fields of their classes and added as they
          // stand when the constructor runs; the click handlers then toggle their Visible flags so
          // that one shows at a time.
          m_pnlTool.Controls.Add(UnInstallerTool.m_UnInsallPanel);
          m_pnlTool.Controls.Add(startmenu.m_StartMnuPanel);
          m_pnlTool.Controls.Add(startup.m_startUpPnl);
      }

      private void m_btnStartUp_MouseLeave(object sender, EventArgs e)
      {
          m_btnStartUp.BackColor = Color.Transparent;
      }

      private void m_btnStartUp_MouseEnter(object sender, EventArgs e)
      {
          m_btnStartUp.BackColor = Color.Gainsboro;
      }

      private void m_btnStartMnu_MouseLeave(object sender, EventArgs e)
      {
          m_btnStartMnu.BackColor = Color.Transparent;
      }

      private void m_btnStartMnu_MouseEnter(object sender, EventArgs e)
      {
          m_btnStartMnu.BackColor = Color.Gainsboro;
      }

      private void m_btnUnst_MouseLeave(object sender, EventArgs e)
      {
          m_btnUnst.BackColor = Color.Transparent;
      }

      private void m_btnUnst_MouseEnter(object sender, EventArgs e)
      {
          m_btnUnst.BackColor = Color.Gainsboro;
      }

      /// <summary>
      /// Shows the startup manager and hides the other subpanels. Only the first click builds its
      /// controls and fills its list. Later clicks just switch visibility, because startup reloads
      /// its own list after each change.
      /// </summary>
      private void m_btnStartUp_Click(object sender, EventArgs e)
      {
          startup.m_startUpPnl.Visible          = true;
          UnInstallerTool.m_UnInsallPanel.Visible = false;
          startmenu.m_StartMnuPanel.Visible       = false;

          // Initialize adds controls and subscribes handlers, so running it again would add them
          // twice; the flag limits it to the first click.
          if (!m_Startup)
          {
                  startup.Initialize();
                  startup.parseAllRegistrys();
                  m_Startup = true;
          }
      }

      /// <summary>
      /// Runs the uninstaller scan once per process. It sets up the uninstaller panel, reads the
      /// registry and fills the list on the calling thread, then runs StartMenuThread on a new
      /// thread. Being static, it needs no UITool instance.
      /// </summary>
      public static void Init()
      {
          if (!UITool.m_firstScan)
          {
              UnInstallerTool.Initialize();
              UnInstallerTool.parseRegistry();
              UnInstallerTool.populateListView();

              Thread th = new Thread(new ThreadStart(UnInstallerTool.StartMenuThread));
              th.Start();
              m_firstScan = true;
          }
      }

      /// <summary>
      /// Same pattern as the startup button: on the first click only, the start menu tool is
      /// initialized, then scanned, then its list is filled, in that order.
      /// </summary>
      private void m_btnStartMnu_Click(object sender, EventArgs e)
      {
          startmenu.m_StartMnuPanel.Visible       = true;
          UnInstallerTool.m_UnInsallPanel.Visible = false;
          startup.m_startUpPnl.Visible          = false;

          if (!m_StartMenu)
          {
            startmenu.Initialize();
            startmenu.parseStartMenu();
            startmenu.populateListView();

            m_StartMenu = true;
          }
      }

      /// <summary>
      /// Needs no first-time setup, because Init has already filled the uninstaller list.
      /// </summary>
      private void m_btnUnst_Click(object sender, EventArgs e)
      {
          UnInstallerTool.m_UnInsallPanel.Visible = true;
          startmenu.m_StartMnuPanel.Visible       = false;    
          startup.m_startUpPnl.Visible          = false;    
      }
  }
}
