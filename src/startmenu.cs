/*
 * Finds Start Menu shortcuts for all users and for the current user, and lists the ones that point
 * at an .exe. Each shortcut is marked as an error when its target no longer exists. parseStartMenu
 * fills two shared stores: ShortcutObjList, in the order shortcuts are found, and m_col, keyed by
 * shortcut name. populateListView then turns ShortcutObjList into rows with icons and an error
 * count. Initialize must run before populateListView, because it loads the fallback icon and
 * builds the controls. Clicks store the chosen row's name in m_strSelected, and the Run and Delete
 * handlers read it back to look the shortcut up in m_col.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;

using IWshRuntimeLibrary;
using System.Drawing;

namespace syteren
{
    class startmenu
    {
        private static WshShellClass wsh = new WshShellClass();
        /// <summary>
        /// Relative path joined to each profile folder, so a USERPROFILE of C:\Users\me gives
        /// C:\Users\me\Start Menu\Programs.
        /// </summary>
        private static String _programs_folder = "Start Menu\\Programs";
        /// <summary>
        /// All-users profile first, then the current user, which sets the scan order. If either
        /// variable is unset the entry is null, and Path.Combine throws in parseStartMenu.
        /// </summary>
        private static String[] _programs_path = { Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), Environment.GetEnvironmentVariable("USERPROFILE") };
        /// <summary>
        /// Stays null until InitBmp runs. populateListView uses it whenever no icon can be pulled
        /// from a target.
        /// </summary>
        private static Icon m_IconDefult = null;
        /// <summary>
        /// Gets exactly one image per list row, in row order, so a row's ImageIndex points at its
        /// own icon.
        /// </summary>
        private static ImageList m_ImgList = new ImageList();

        public static myListView m_ListVew = new myListView();
        public static Panel m_StartMnuPanel = new Panel();
        /// <summary>
        /// Holds ShortcutDetails in discovery order and drives what populateListView shows.
        /// Refilled from scratch by every parseStartMenu.
        /// </summary>
        private static ArrayList ShortcutObjList = new ArrayList();
        private static Label m_LbErr = new Label();
        private static Label m_LbErrConst = new Label();
        /// <summary>
        /// Recounted from zero on each populateListView and shown in m_LbErr.
        /// </summary>
        private static int ErrCount = 0;
        private static Button m_btnFix = new Button();
        private static Button m_btnRun = new Button();
        private static ContextMenu m_Mnu = new ContextMenu();
        /// <summary>
        /// Maps a shortcut's file name without extension to its ShortcutDetails. Every click and
        /// button lookup goes through this key.
        /// </summary>
        private static MyCollection m_col = new MyCollection();
        /// <summary>
        /// Empty until a row is clicked. The Run and Delete buttons refuse to act while it is
        /// empty.
        /// </summary>
        private static string m_strSelected = "";
        static private ColumnHeader colHead = new ColumnHeader();
        
 

        #region initialize
        /// <summary>
        /// Returns a handle to the icon at the given index inside an exe, dll or ico file, or zero
        /// when there is none.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ExtractIconA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr ExtractIcon(int hInst, string lpszExeFileName, int nIconIndex);

        [DllImport("user32.dll")] 
        private static extern int GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Reads the fallback icon from an embedded resource. If the resource name does not match,
        /// the stream is null and the Icon constructor throws.
        /// </summary>
        private static void InitBmp()
        {
            Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.Stream file = thisExe.GetManifestResourceStream("syteren.Images.Icon_msi.ico");
            m_IconDefult = new Icon(file);

        }
        /// <summary>
        /// Builds the panel and its children and wires the handlers. A second call would add
        /// duplicate controls, a second column and a second subscription to each event.
        /// </summary>
        private static void InitUI()
        {
            //main panel
            m_StartMnuPanel.Location = new Point(85,50);
            m_StartMnuPanel.Size = new Size(530,375);
            m_StartMnuPanel.BorderStyle = BorderStyle.None;
            m_StartMnuPanel.BackColor = Color.Transparent;

            //listview
            m_ImgList.ImageSize = new Size(20, 20);
            m_ImgList.ColorDepth = ColorDepth.Depth32Bit;

            m_ListVew. View = View.Details;
            m_ListVew. HeaderStyle = ColumnHeaderStyle.None;
            m_ListVew.GridLines = true;
            m_ListVew.FullRowSelect = true;
            m_ListVew.Location = new Point(5, 5);
            m_ListVew.Size = new Size(520, 300);
            m_ListVew.SmallImageList = m_ImgList;
            m_ListVew.MouseClick += new MouseEventHandler(m_ListVew_MouseClick);
            m_StartMnuPanel.Controls.Add(m_ListVew);
            // The one column holds the shortcut name, and its header is hidden.
            colHead.Width = 499;
            m_ListVew.Columns.Add(colHead);
            
            //label
            m_LbErr.Location = new Point(380, 330);
            m_LbErr.Font = new Font("Courier New", 12, FontStyle.Bold, GraphicsUnit.Point, 0);
            m_LbErr.Size = new Size(35, 13);
            m_LbErr.BackColor = Color.Transparent;
            m_LbErr.ForeColor = Color.Red;
            m_LbErr.AutoSize = true;
            m_StartMnuPanel.Controls.Add(m_LbErr);

            m_LbErrConst.Location = new Point(250, 330);
            m_LbErrConst.Font = new Font("Courier New", 11, FontStyle.Bold, GraphicsUnit.Point, 0);
            m_LbErrConst.BackColor = Color.Transparent;
            m_LbErrConst.ForeColor = Color.Black;
            m_LbErrConst.AutoSize = true;
            m_LbErrConst.Text = "Errors Found:";
            m_StartMnuPanel.Controls.Add(m_LbErrConst);

            //button
            m_btnFix = new Button();
            m_btnFix.Location = new Point(10, 330);
            m_btnFix.Size = new Size(90, 35);
            m_btnFix.Text = "Delete";
            m_btnFix.Click += new EventHandler(m_btnFix_Click);
            m_StartMnuPanel.Controls.Add(m_btnFix);

            m_btnRun = new Button();
            m_btnRun.Location = new Point(110, 330);
            m_btnRun.Size = new Size(90, 35);
            m_btnRun.Text = "Run";
            m_btnRun.Click += new EventHandler(m_btnRun_Click);
            m_StartMnuPanel.Controls.Add(m_btnRun);

        }

        #endregion ------------------

        private static MenuItem menuItem1;
        private static MenuItem menuItem2;
        /// <summary>
        /// Right click builds a fresh context menu for the row under the cursor, and left click
        /// only updates the Run button. Clicking empty space leaves m_strSelected unchanged.
        /// </summary>
        private static void m_ListVew_MouseClick(object sender, MouseEventArgs e)
        {
            // Clearing first keeps items and handlers from earlier right clicks from piling up.
            m_Mnu.MenuItems.Clear();

            if (e.Button == MouseButtons.Right)
            {
                ListViewHitTestInfo info = m_ListVew.HitTest(e.X, e.Y);
                ListViewItem item = info.Item;
                if (item == null)
                    return;

                // The row text is link.Name, which is the same key m_col was filled with.
                m_strSelected = item.SubItems[0].Text;

                ShortcutDetails link = (ShortcutDetails)m_col.GetValue(m_strSelected);

                // A shortcut whose target is missing offers Delete only.
                if (!link.Error)
                {
                    menuItem1 = new System.Windows.Forms.MenuItem();
                    menuItem1.Index = 0;
                    menuItem1.Text = "Run";
                    menuItem1.Click += new System.EventHandler(menuItem1_Click);
                    m_Mnu.MenuItems.Add(menuItem1);
                }

                menuItem2 = new System.Windows.Forms.MenuItem();
                menuItem2.Index = 1;
                menuItem2.Text = "Delete";
                menuItem2.Click += new System.EventHandler(menuItem2_Click);
                m_Mnu.MenuItems.Add(menuItem2);

                m_Mnu.Show(m_ListVew, new Point(e.X, e.Y));
            }
            else if (e.Button == MouseButtons.Left)
            {
                ListViewHitTestInfo info = m_ListVew.HitTest(e.X, e.Y);
                ListViewItem item = info.Item;
                if (item == null)
                    return;
                m_strSelected = item.SubItems[0].Text;
                ShortcutDetails link = (ShortcutDetails)m_col.GetValue(m_strSelected);
                // The Run button is enabled only when the clicked shortcut's target exists.
                if(link.Error == true)
                {
                    m_btnRun.Enabled = false;
                }
                else
                    m_btnRun.Enabled = true;
            }
        }
        /// <summary>
        /// Deletes the .lnk file itself, never its target, then rescans and redraws. An exception
        /// from the delete, the rescan or the redraw shows the same message.
        /// </summary>
        private static void menuItem2_Click(object sender, EventArgs e)
        {
            try
            {
                ShortcutDetails link = (ShortcutDetails)m_col.GetValue(m_strSelected);
                
                new FileInfo(link.ShortcutPath).Delete();
                parseStartMenu();
                populateListView();
            }
            catch
            {
                MessageBox.Show("This program cannot delete!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }
        /// <summary>
        /// Starts the target path; Process.Start fails for a missing target, which lands in the
        /// catch.
        /// </summary>
        private static void menuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                ShortcutDetails link = (ShortcutDetails)m_col.GetValue(m_strSelected);
                System.Diagnostics.Process.Start(link.Target);
            }
            catch
            {
                MessageBox.Show("This program cannot run!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }
        /// <summary>
        /// Same action as the context menu's Run, guarded against having no selection.
        /// </summary>
        private static void m_btnRun_Click(object sender, EventArgs e)
        {
            if (m_strSelected == "")
            {
                MessageBox.Show("Please Select the program!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                ShortcutDetails link = (ShortcutDetails)m_col.GetValue(m_strSelected);
                System.Diagnostics.Process.Start(link.Target);
            }
            catch
            {
                MessageBox.Show("This program cannot run!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Same action as the context menu's Delete, guarded against having no selection.
        /// </summary>
        private static void m_btnFix_Click(object sender, EventArgs e)
        {
            if (m_strSelected == "")
            {
                MessageBox.Show("Please Select the program!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                ShortcutDetails link = (ShortcutDetails)m_col.GetValue(m_strSelected);

                new FileInfo(link.ShortcutPath).Delete();
                parseStartMenu();
                populateListView();
            }
            catch
            {
                MessageBox.Show("This program cannot delete!", "Mr.Fix", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        #region public function
        /// <summary>
        /// Loads the icon, then builds the UI. parseStartMenu and populateListView are left to the
        /// caller.
        /// </summary>
        public static void Initialize()
        {
            InitBmp();
            InitUI();
        }
        public static void parseStartMenu()
        {
            // Both stores are cleared so that a rescan after a delete does not duplicate entries.
            ShortcutObjList.Clear();
            m_col.Clear();

            // RecursiveSearch only reads .lnk files inside subfolders of the folder it is given,
            // never those directly in it. The top level of each Programs folder is therefore
            // scanned here. There is no try block here, so a missing folder throws out of
            // parseStartMenu.
            foreach (String path in _programs_path)
            {
                SearchFiles(System.IO.Path.Combine(path, _programs_folder));
                RecursiveSearch(System.IO.Path.Combine(path, _programs_folder));
            }
        }
        public static void populateListView()
        {
            m_ListVew.BeginUpdate();
            m_ListVew.Items.Clear();
            m_ImgList.Images.Clear();
            ErrCount = 0;

            // Counts only rows that are actually added, so rows and images stay paired. For
            // example, with three links where the second has no name, the rows get indices 0 and 1
            // and exactly two images are added.
            int icount = 0;
            foreach (ShortcutDetails link in ShortcutObjList)
            {
                // Entries with an empty name or target get no row, yet they stay in
                // ShortcutObjList and m_col.
                if (!String.IsNullOrEmpty(link.Name) && !String.IsNullOrEmpty(link.Target))
                {
                    ListViewItem item = new ListViewItem(link.Name);
                    m_ListVew.Items.Add(item);
                    item.ImageIndex = icount++;

                    if (link.Error == true)
                    {
                        // Broken shortcuts are shown in red and counted.
                        item.BackColor = Color.Red;
                        item.Checked = true;
                        ErrCount++;
                    }
                    // The target is cleaned first, because raw shortcut strings can carry quotes,
                    // arguments or an icon index. Icon index 0 takes the first icon in the file.
                    IntPtr IconPtr = ExtractIcon(GetForegroundWindow(), ModifyIconPath(link.Target), 0 );

                    if (IconPtr != IntPtr.Zero)
                    { 
                        Icon ic1 = Icon.FromHandle(IconPtr);
                        m_ImgList.Images.Add(ic1.ToBitmap());
                        // FromHandle does not own the handle, so it is destroyed here.
                        DestroyIcon(IconPtr);
                    }
                    else
                        m_ImgList.Images.Add(m_IconDefult.ToBitmap());

                }
            }
            m_ListVew.EndUpdate();

            // Both labels are hidden when nothing is broken; otherwise the count is shown.
            if (ErrCount == 0)
            {
                m_LbErr.Visible = false;
                m_LbErrConst.Visible = false;
            }
            else
            {
                m_LbErr.Visible = true;
                m_LbErrConst.Visible = true;
                m_LbErr.Text = ErrCount.ToString();
            }
        }  
        #endregion

        #region private function
        //For some case, the shortcut icon maps to DLL, or such path as "%SystemROOT%\system32\shell32.dll",0 instead of a plain file path
        private static string ModifyIconPath(string spath)
        {
            // Quotes are removed, then everything from the first comma is cut to drop an icon
            // index. Next everything from the first slash is cut to drop switches, and finally,
            // for paths that do not exist, everything from the first parenthesis. For example,
            // "C:\Windows\app.exe",0 gives C:\Windows\app.exe.
            spath = Regex.Replace(spath, "\"", "");
            string[] temp = spath.Split(new char[]{','});
            string[] temp1 = temp[0].Split(new char[]{'/'});
            string[] temp2 = temp1[0].Split(new char[]{'('});
            // A path that names a file keeps its parentheses, as in C:\Program Files (x86)\app.exe.
            return File.Exists(temp1[0].Trim()) ? temp1[0].Trim() : temp2[0].Trim();
        }


        /// <summary>
        /// Reads only the .lnk files directly in sdir. Directory.GetFiles throws here if sdir does
        /// not exist.
        /// </summary>
        private static void SearchFiles(string sdir)
        {
            WshShell shell = new WshShellClass();

            string[] files = Directory.GetFiles(sdir, "*.lnk");
            foreach (string file in files)
            {
                // The test runs on the lowercased full path, so a shortcut is skipped if the word
                // appears in its name or in any folder above it.
                if (file.ToLower().Contains("install") == false)
                {
                    // CreateShortcut on an existing .lnk loads its stored properties; nothing is
                    // written back.
                    IWshShortcut link = (IWshShortcut)shell.CreateShortcut(file);

                    // This is a case-sensitive substring test, so a target ending in .EXE is
                    // skipped while a path containing .exe anywhere is kept.
                    if(link.TargetPath.Contains(".exe"))
                    {
                            ShortcutDetails slink = new ShortcutDetails();
                            slink.Name = System.IO.Path.GetFileNameWithoutExtension(file);
                            slink.Target = link.TargetPath;
                            slink.WorkingDirectory = link.WorkingDirectory;
                            slink.ShortcutPath = file;
                            slink.Description = link.Description;
                            slink.Error = false;



                            //Check whether target path exist
                            if (!File.Exists(link.TargetPath) && !Directory.Exists(link.TargetPath))
                            {
                                slink.Error = true;
                            }

                            // Broken shortcuts are still stored, because populateListView counts
                            // and highlights them.
                            ShortcutObjList.Add(slink);
                            m_col.Add(slink.Name, slink);
                    }
                }
            }
        }

        // Recursively search for all files in all folders that end with
        // ".lnk" which is the extension of a MS Shortcut.
        private static void RecursiveSearch(string sDir)
        {
            // One shell object serves every subfolder at this level; each recursive call makes its
            // own.
            WshShell shell = new WshShellClass();
            
            // The outer try covers the listing of sDir's subfolders. If that listing fails,
            // nothing under sDir is searched.
            try
            {
                // A folder whose shortcuts can't be read is passed over, and its siblings and
                // subfolders are still searched. Failures in deeper folders are caught by their
                // own recursive call.
                foreach (string d in Directory.GetDirectories(sDir))
                {
                    try
                    {
                        // Reads the files of each direct subfolder, with the same filters as
                        // SearchFiles. For Programs\A\B\x.lnk, the top call reads A, the call on A
                        // reads B, and the call on B finds no subfolders.
                        foreach (string f in Directory.GetFiles(d, "*.lnk"))
                        {
                            if (f.ToLower().Contains("install") == false)
                            {
                                IWshShortcut link = (IWshShortcut)shell.CreateShortcut(f);
                                if (link.TargetPath.Contains(".exe"))
                                {
                                    ShortcutDetails slink = new ShortcutDetails();
                                    slink.Name = System.IO.Path.GetFileNameWithoutExtension(f);
                                    slink.Target = link.TargetPath;
                                    slink.WorkingDirectory = link.WorkingDirectory;
                                    slink.ShortcutPath = f;
                                    slink.Description = link.Description;
                                    slink.Error = false;


                                    //Check whether target path exist
                                    if (!File.Exists(link.TargetPath) && !Directory.Exists(link.TargetPath))
                                    {
                                        slink.Error = true;
                                    }

                                    ShortcutObjList.Add(slink);
                                    m_col.Add(slink.Name, slink);
                                }
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        // Errors are only written to the console, so the list simply lacks that
                        // folder's shortcuts.
                        Console.WriteLine(e.Message);
                    }
                    // The recursion runs after this folder's files are read, and it runs even when
                    // reading them failed.
                    RecursiveSearch(d);
                }
            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        #endregion
    }
}
