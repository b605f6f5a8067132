/*
 * Builds a hidden panel that lists the .reg files in a "MrFix" folder under the documents
 * directory and lets the user restore, edit or delete them. Most of its state is static: the
 * panel, the list view, the context menu, the name-to-path collection and the last right-clicked
 * name. This lets updatebackupfiles refresh the list without an instance. A right-click on a row
 * stores the row's name in deleteFile. The Delete and Edit handlers pass that name to
 * m_col.GetValue to get the full path, which only updatebackupfiles stores. Restore joins the
 * selected row's name to the backup folder and passes it to backup.ImportKey.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Win32;
using System.Diagnostics;

//Backup Registry Files List

namespace syteren
{
    class UIBackup
    {
        
        /// <summary>
        /// Static so that other code can reach it. InitUI replaces it each time an instance is
        /// built, and it starts hidden.
        /// </summary>
        public static Panel m_mainbkPanel;

        private static Button m_btnDel = new Button();
        private static Button m_btnOpen = new Button();
        /// <summary>
        /// Static because updatebackupfiles fills it without an instance.
        /// </summary>
        private static ListView m_lvwBk;
        private static PictureBox m_pic = new PictureBox();
        private Bitmap m_bmpbtnRestore1 = null;
        private Bitmap m_bmpPic = null;
        private static ContextMenu m_MenuBackup = new ContextMenu();
        /// <summary>
        /// Filled by updatebackupfiles with each file name as key and its full path as value. The
        /// menu handlers read paths back through it.
        /// </summary>
        private static MyCollection m_col = new MyCollection();
        private Label m_lbl;
        private Label m_lbl1;
        private PictureBox m_btnRetore;
        private static MenuItem menuItem1 = new MenuItem();
       
        /// <summary>
        /// The column-0 text of the last row that was right-clicked. It is empty until a row is
        /// right-clicked and keeps its old value if a later right-click misses every row.
        /// </summary>
        private static String deleteFile = "";
        private ListViewColumnSorter lvwColumnSorter;
        private static MenuItem menuItem3 = new MenuItem();

        public UIBackup()
        {
            // InitBitmap must run first, because InitUI assigns m_bmpbtnRestore1 and m_bmpPic to
            // controls.
            InitBitmap();
            InitUI();
        }
        private void InitBitmap()
        {
            Assembly _assembly = Assembly.GetExecutingAssembly();
            // GetManifestResourceStream returns null when no embedded resource has this name, so
            // construction depends on these exact resource names.
            Stream myStreambtnRestore1= _assembly.GetManifestResourceStream("syteren.Images.brstore01.png");
            m_bmpbtnRestore1 = new Bitmap(myStreambtnRestore1);
            Stream myStreamPic = _assembly.GetManifestResourceStream("syteren.Images.Drive settings-32.png");
            m_bmpPic = new Bitmap(myStreamPic);
        }
        private void InitUI()
        {
            deleteFile = "";
            //backup
            UIBackup.m_mainbkPanel = new Panel();
            m_mainbkPanel.Location = new Point(35, 115);
            m_mainbkPanel.Size = new Size(618, 432);
            m_mainbkPanel.BorderStyle = BorderStyle.FixedSingle;
            m_mainbkPanel.BackColor = Color.Transparent;
            m_mainbkPanel.Visible = false;
            //listview
            UIBackup.m_lvwBk = new ListView();
            m_lvwBk.Location = new Point(30, 60);
            m_lvwBk.Size = new Size(550, 250);
            m_lvwBk.BorderStyle = BorderStyle.FixedSingle;
            m_lvwBk.BackColor = Color.White;
            m_lvwBk.FullRowSelect = true;
            m_lvwBk.GridLines = true;
            m_lvwBk.View = View.Details;
            m_lvwBk.MouseClick += new MouseEventHandler(m_lvwBk_MouseClick);

            // Column order matters. Column 0 holds the file name that the handlers read through
            // SubItems[0], and updatebackupfiles adds the size and then the date sub-items to
            // match columns 1 and 2.
            ColumnHeader columnHeader1 = new ColumnHeader();
            columnHeader1.Width = 150;
            columnHeader1.Text = "File Name";
            m_lvwBk.Columns.Add(columnHeader1);

            ColumnHeader columnHeader2 = new ColumnHeader();
            columnHeader2.Text = "Size";
            columnHeader2.Width = 80;
            m_lvwBk.Columns.Add(columnHeader2);
            //Listview Column Sorting Code
            m_lvwBk.ColumnClick += new ColumnClickEventHandler(m_lvwBk_ColumnClick);

            ColumnHeader columnHeader3 = new ColumnHeader();
            columnHeader3.Text = "Date/Time";
            columnHeader3.Width = 300;
            m_lvwBk.Columns.Add(columnHeader3);

            m_mainbkPanel.Controls.Add(m_lvwBk);
            
            //restore

            m_btnRetore = new PictureBox();
            // A picture box serves as the Restore button. Its Click handler does the restore.
            m_btnRetore.Location = new Point(300, 330);
            m_btnRetore.Size = new Size(244, 55);
            m_btnRetore.Image = m_bmpbtnRestore1;
            m_btnRetore.BorderStyle = BorderStyle.None;
            m_btnRetore.SizeMode = PictureBoxSizeMode.CenterImage;
            m_mainbkPanel.Controls.Add(m_btnRetore);
            m_btnRetore.Click += new EventHandler(m_btnRetore_Click);

            //caption

            m_pic.Location = new Point(30, 3);
            m_pic.Size = new Size(32, 32);
            m_pic.Image = m_bmpPic;
            m_pic.BorderStyle = BorderStyle.None;
            m_pic.BackColor = Color.Transparent;
            m_pic.SizeMode = PictureBoxSizeMode.CenterImage;
            m_mainbkPanel.Controls.Add(m_pic);

            m_lbl = new Label();
            m_lbl.AutoSize = true;
            m_lbl.Location = new Point(80, 5);
            m_lbl.Font = new Font("Courier New", 9, FontStyle.Bold, GraphicsUnit.Point, 0);
            m_lbl.ForeColor = Color.Blue;
            m_lbl.Text = "Restore registry backup.";
            m_mainbkPanel.Controls.Add(m_lbl);

            m_lbl1 = new Label();
            m_lbl1.AutoSize = true;
            m_lbl1.Location = new Point(80, 23);
            m_lbl1.Font = new Font("Courier New", 9, FontStyle.Italic, GraphicsUnit.Point, 0);
            m_lbl1.ForeColor = Color.Black;
            m_lbl1.Text = "Please select back up file.";
            m_mainbkPanel.Controls.Add(m_lbl1);

            //Listview Column Sorting Code
            lvwColumnSorter = new ListViewColumnSorter();
            // From here on, m_lvwBk.Sort() orders rows by the column and direction held in
            // lvwColumnSorter.
            m_lvwBk.ListViewItemSorter = lvwColumnSorter;

            //MenuItems
            MenuItem menuItem2 = new MenuItem();
            // Delete All stays a local variable because the menu holds it once AddRange runs.
            // Indexes 0 to 2 match the order of the array passed to AddRange.
            menuItem2.Click += new System.EventHandler(this.menuItem2_Click);

            // menuItem1
            m_MenuBackup.MenuItems.AddRange(new MenuItem[] { menuItem1, menuItem2, menuItem3 });

            menuItem1.Index = 0;
            menuItem1.Text = "Delete";
            menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // menuItem2
            menuItem2.Index = 1;
            menuItem2.Text = "Delete All";
            // menuItem3
            menuItem3.Index = 2;
            menuItem3.Text = "Edit";
            menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
        }

        private void menuItem3_Click(object sender, EventArgs e)
        {
            //Edit Stored Backup File
            String selectFile = (String)m_col.GetValue(deleteFile);
            // Opens the stored backup path in Notepad.
            Process.Start("notepad.exe", selectFile);
        }

        private void menuItem1_Click(object sender, EventArgs e)
        {
            // After deleting, the refresh rebuilds both the list and m_col from the files left on
            // disk.
            String delFile = (String)m_col.GetValue(deleteFile);
            File.Delete(delFile);
            updatebackupfiles();
        }

        private void m_lvwBk_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button== MouseButtons.Right)
            {
                // A right-click on empty space returns before the menu appears.
                ListViewHitTestInfo info = m_lvwBk.HitTest(e.X, e.Y);
                ListViewItem item = info.Item;
                if (item == null)
                {
                    return;
                }
                // Records the file name so Delete and Edit know which backup to act on.
                deleteFile = item.SubItems[0].Text;
                m_MenuBackup.Show(m_lvwBk, new Point(e.X, e.Y));
            }
        }

        private void menuItem2_Click(object sender, EventArgs e)
        {
            // The target folder is Documents\MrFix, the same folder updatebackupfiles reads.
            String filePath = Utils.GetMyDocumentsDir();
            String destPath = System.IO.Path.Combine(filePath, "MrFix");

            // If the folder is missing, the handler returns and leaves the list unchanged.
            if(!System.IO.Directory.Exists(destPath))
            {
                return;
            }
            String[] filePaths = Directory.GetFiles(destPath, "*.reg");
            // This clears the rows but not m_col, and there is no refresh, so m_col keeps the old
            // names until updatebackupfiles runs again.
            m_lvwBk.Items.Clear();
            foreach (String file in filePaths)
            {
                File.Delete(file);
            }            
        }
        //Listview Column Sorting Code
        private void m_lvwBk_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == lvwColumnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (lvwColumnSorter.Order == SortOrder.Ascending)
                {
                    lvwColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorter.SortColumn = e.Column;
                // For example, clicking Size sorts ascending, clicking Size again switches to
                // descending, and then clicking Date/Time starts again at ascending.
                lvwColumnSorter.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            m_lvwBk.Sort();
        }

        private void m_btnOpen_Click(object sender, EventArgs e)
        {

        }

        private void m_btnRetore_Click(object sender, EventArgs e)
        {
            // With no row selected, Restore does nothing.
            if (m_lvwBk.SelectedItems.Count == 0)
            {
                return;
            }
            // The file name comes from column 0 of the first selected row.
            String file = m_lvwBk.SelectedItems[0].SubItems[0].Text;
            String bakPath = Utils.GetMyDocumentsDir();
            // Appending "\\MrFix" names the same folder that the other handlers build with
            // Path.Combine.
            bakPath += "\\MrFix";
            String file1 = System.IO.Path.Combine(bakPath, file);
            // The list is not refreshed after the import.
            backup.ImportKey(file1);
        }

        /// <summary>
        /// Rebuilds the list and m_col from the .reg files on disk. If the folder does not exist,
        /// it returns early and leaves the previous rows and entries in place.
        /// </summary>
        public static void updatebackupfiles()
        {
            String filePath = Utils.GetMyDocumentsDir();
            String destPath = System.IO.Path.Combine(filePath, "MrFix");

            if (!System.IO.Directory.Exists(destPath))
            {
                return;
            }
            // The three-letter "*.reg" pattern also matches longer extensions that begin with
            // "reg", such as ".regx".
            String[] filePaths = Directory.GetFiles(destPath, "*.reg");
            m_lvwBk.Items.Clear();
            // Clearing both keeps the rows and the name-to-path entries in step.
            m_col.Clear();

            foreach (String file in filePaths)
            {
                FileInfo fileInfoReg = new FileInfo(file);
                ListViewItem item = new ListViewItem(Utils.GetFileName(file));
                // The key is the same text shown in column 0, so a right-clicked row's name finds
                // its path. File names are unique within one folder, so keys do not collide.
                m_col.Add(Utils.GetFileName(file), file);           //collection maps listviewitem(filename) to entire file path
                //FileSize
                ListViewItem.ListViewSubItem subItemsize = new ListViewItem.ListViewSubItem();
                // The size is in bytes and is stored as text, so a 1024-byte file shows "1024".
                subItemsize.Text = fileInfoReg.Length.ToString();
                item.SubItems.Add(subItemsize);
                //Date
                ListViewItem.ListViewSubItem subItemdate = new ListViewItem.ListViewSubItem();
                // The creation time is shown as local time, formatted by the current culture.
                subItemdate.Text = fileInfoReg.CreationTime.ToString();
                item.SubItems.Add(subItemdate);

                m_lvwBk.Items.Add(item);
            }
        }
        
    }
}
