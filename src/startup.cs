/*
 * Lists the programs that Windows starts at logon from the Run keys of HKLM and HKCU, and lets the
 * user disable, re-enable or delete them. Disabling moves a value from a Run key to a
 * Software\mrfix\startup key in the same hive, and enabling moves it back. After each change,
 * parseAllRegistrys rebuilds the list from all four keys. A click on a row stores its name, hive
 * tag, path and allowed action in static fields, which the buttons and the context menu then act
 * on. Initialize must run before the panel is used.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Specialized;  // for StringCollection                                 
using System.Reflection;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.IO;

using Microsoft.Win32;

namespace syteren
{
    class startup
    {
        /// <summary>
        /// Each row holds four subitems in this order: state (enabled or disabled), value name,
        /// hive tag (HKLM:RUN or HKCU:RUN) and the value's data. The click handler reads them back
        /// by these indexes.
        /// </summary>
        public static myListView m_ListVew        = new  myListView();
        static private ImageList m_ImgList        = new ImageList();
        
        public static Panel      m_startUpPnl      = new Panel();

        static private ArrayList ShortcutObjList   = new ArrayList();

        /// <summary>
        /// Selection shared between the list's click handler and the actions. name, key and value
        /// copy subitems 1 to 3 of the last clicked row. status holds the action that row allows,
        /// "Disable" for an enabled row or "Enable" for a disabled one, and starts empty to mean
        /// nothing is selected.
        /// </summary>
        static private string  name    = "";
        static private string  key     = "";
        static private string  value   = "";
        static private string  status  = "";

        static private Label     m_LbErr        = new Label();
        static private Label     m_LbErrConst   = new Label();

        static private int       ErrCount       = 0;

       
        static private Button        m_btnDisable    = new Button();        
        static private Button        m_btnDelete     = new Button();
        static private ContextMenu   m_Mnu           = new ContextMenu();
        static private MenuItem      menuItem1    = new MenuItem();
        static private MenuItem      menuItem2    = new MenuItem();
       static private  Icon       m_IconDefult   = null;
       

       [DllImport("Shlwapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
       public static extern string PathGetArgs(string path);


       /// <summary>
       /// The path is a StringBuilder marshaled both ways because PathRemoveArgs edits the buffer
       /// in place, cutting the arguments off the end.
       /// </summary>
       [DllImport("Shlwapi.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "PathRemoveArgs")]
       public static extern void PathRemoveArgs([In, Out] StringBuilder path);    


       private static void InitBmp()
       {
           Assembly myAssembly = Assembly.GetExecutingAssembly();

           // The default icon comes from an embedded resource; an unmatched name gives a null
           // stream and the Icon constructor throws.
           Stream myStream = myAssembly.GetManifestResourceStream("syteren.Images.Icon_msi.ico");
           m_IconDefult = new Icon(myStream);
       }

       private static void InitUI()
       {
           m_startUpPnl.Location    = new Point(85, 50);
           m_startUpPnl.Size        = new Size(530, 375);
           m_startUpPnl.BorderStyle = BorderStyle.None;
           m_startUpPnl.BackColor   = Color.Transparent;

           m_ImgList.ImageSize      = new Size(20, 20);
           m_ImgList.ColorDepth     = ColorDepth.Depth32Bit;

           ColumnHeader col_1       = new ColumnHeader();
           ColumnHeader col_2       = new ColumnHeader();
           ColumnHeader col_3       = new ColumnHeader();
           ColumnHeader col_4       = new ColumnHeader();

           // Details view with full-row select and multi-select off, so one click picks one whole
           // row, which matches the single set of selection fields.
           m_ListVew.View           = View.Details;
           m_ListVew.FullRowSelect  = true;
           m_ListVew.Location       = new Point(5, 5); 
           m_ListVew.Size           = new Size(520, 300);
           m_startUpPnl.Controls.Add(m_ListVew);          
           m_ListVew.MouseClick    += new MouseEventHandler(m_ListVew_MouseClick);
           m_ListVew.MultiSelect    = false;

           // These widths last only until parseAllRegistrys sizes the columns to their content.
           m_ListVew.Columns.AddRange(new ColumnHeader[] {col_1, col_2, col_3, col_4});
           
           col_1.Text               = "status";                           
           col_1.Width              = 200;
           
           col_2.Text               = "program name";                     
           col_2.Width              = 300;

           col_3.Text               = "registry key";                     
           col_3.Width              = 285;
           
           col_4.Text               = "program path";

           col_4.Width              = 101;

           m_LbErr.Location             = new Point(115, 320);
           m_LbErr.Font                 = new Font("Courier New", 10f);
           m_LbErr.Size                 = new Size(35, 13);
           m_LbErr.BackColor            = Color.Transparent;
           m_LbErr.AutoSize             = true;

           m_startUpPnl.Controls.Add(m_LbErr);
           

           // The buttons are created again here and replace the field-initializer instances; only
           // these new ones go on the panel and get click handlers.
           m_btnDisable = new Button();
           m_btnDisable.Location = new Point(10, 330);
           m_btnDisable.Size = new Size(90, 35);
           m_btnDisable.Text = "Disable";
           m_btnDisable.Click +=new EventHandler(m_btnDisable_Click) ;
           m_startUpPnl.Controls.Add(m_btnDisable);

           m_btnDelete = new Button();
           m_btnDelete.Location = new Point(110, 330);
           m_btnDelete.Size = new Size(90, 35);
           m_btnDelete.Text = "Delete";
           m_btnDelete.Click +=new EventHandler(m_btnDelete_Click) ;
           m_startUpPnl.Controls.Add(m_btnDelete);

           // The click handler shows this menu at the cursor and rewrites menuItem1's text to
           // match the clicked row.
           m_Mnu.MenuItems.AddRange(new MenuItem[] { menuItem1, menuItem2 });

           menuItem1.Index = 0;
           menuItem1.Text = "Disable";
           menuItem1.Click += new EventHandler(menuItem1_Click);

           menuItem2.Index = 1;
           menuItem2.Text = "Delete";
           menuItem2.Click += new EventHandler(menuItem2_Click);

           // Set the privileges for the process.
           Permissions.SetPrivileges();


           // Called for the mrfix\startup key under SOFTWARE in both hives; Disable writes moved
           // values there, and parseAllRegistrys reads disabled rows from it.
           RegistryTransaction.createReg("HKEY_LOCAL_MACHINE", "SOFTWARE", "mrfix\\startup");
           RegistryTransaction.createReg("HKEY_CURRENT_USER",  "SOFTWARE", "mrfix\\startup");

       }

       /// <summary>
       /// Deletes the last clicked row; Delete uses status to choose between the Run key and the
       /// mrfix key.
       /// </summary>
       static private void m_btnDelete_Click(Object sender, EventArgs e)
       {
           Delete(name, key, value);
       }


       static private void m_btnDisable_Click(Object sender, EventArgs e)
       {
           // An empty status means no row has been clicked since the last action. It is cleared at
           // the end, so the next press needs a fresh selection.
           if (status == "")
           {
               MessageBox.Show("Please select!", Application.ProductName, 
                                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
               return;
           }

           // status names the action the row allows, not its state: an enabled row holds
           // "Disable".
           if (status == "Disable")
           {
               Disable(name, key, value);
           }
           else
           {
               Enable(name, key, value);
           }
           status = "";
       }

       static private void menuItem2_Click(Object sender, EventArgs e)
       {
           Delete(name, key, value);
       }

       /// <summary>
       /// Makes the same choice as the Disable button, without the empty check or the reset, since
       /// the menu only opens after a right click has filled the fields.
       /// </summary>
       static private void menuItem1_Click(Object sender, EventArgs e)
       {
           if (status == "Disable")
           {
               Disable(name, key, value);
           }
           else
           {
               Enable(name, key, value);
           }
       }

       static private void m_ListVew_MouseClick(object sender, MouseEventArgs m)
       {
           
           if (m.Button == MouseButtons.Right)
           {
               // use HitTest to know the state of the cells . 
               ListViewHitTestInfo hit = m_ListVew.HitTest(m.X, m.Y);
               ListViewItem lvi = hit.Item;

               // Subitem 0 is the row state: a "disabled" row offers Enable, and any other text
               // offers Disable.
               string temp = lvi.SubItems[0].Text;

               name     = lvi.SubItems[1].Text;
               key      = lvi.SubItems[2].Text;
               value    = lvi.SubItems[3].Text;

               if (temp == "disabled")
               {
                   status = "Enable";
                   menuItem1.Text = "Enable";
               }
               else
               {
                   status = "Disable";
                   menuItem1.Text = "Disable";
               }

               // Opened at the click point in list coordinates, after the fields are set, so the
               // menu handlers act on this row.
               m_Mnu.Show(m_ListVew, new Point(m.X, m.Y));
               return;
           }
           else if (m.Button == MouseButtons.Left)
           {
               // use HitTest to know the state of the cells . 
               ListViewHitTestInfo hit = m_ListVew.HitTest(m.X, m.Y);
               ListViewItem lvi = hit.Item;

               string temp = lvi.SubItems[0].Text;
               name = lvi.SubItems[1].Text;
               key = lvi.SubItems[2].Text;
               value = lvi.SubItems[3].Text;

               if (temp == "disabled")
               {
                   status = "Enable";
                   // A left click only relabels the Disable button to the row's action; no menu is
                   // shown.
                   m_btnDisable.Text = "Enable";
               }
               else
               {
                   status = "Disable";
                   m_btnDisable.Text = "Disable";
               }
           }
       }
       
       /// <summary>
       /// Removes the named value from the Run key of the tagged hive, or from its mrfix key when
       /// the selected row is disabled. A return value above 0 counts as failure, and then the
       /// list is not reloaded.
       /// </summary>
       private static void Delete(string name, string keyShort, string value)
       {

           int iRetval;
           // A disabled row lives under Software\mrfix\startup rather than the Run key, so status
           // "Enable", which is set for disabled rows, selects that path. For example, a disabled
           // HKCU row named Foo deletes Foo from HKEY_CURRENT_USER\Software\mrfix\startup.
           string run = status == "Enable" ? @"Software\mrfix\startup" : @"Software\Microsoft\Windows\CurrentVersion\Run";
           // The hive comes from the tag; a tag matching neither case deletes nothing but still
           // reloads the list.
           switch (keyShort)
           {
               case "HKLM:RUN":
                   iRetval = RegistryTransaction.deletevalue(@"HKEY_LOCAL_MACHINE\" + run, name);
                   if (iRetval > 0)
                   {
                       MessageBox.Show("This application cannot delete.", Application.ProductName, 
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                       return;
                   }
                   break;

               case "HKCU:RUN":
                   iRetval = RegistryTransaction.deletevalue(@"HKEY_CURRENT_USER\" + run, name);
                   if (iRetval > 0)
                   {
                       MessageBox.Show("This application cannot delete..", Application.ProductName, 
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                       return;
                   }
                   break;
           }
           // Reloading drops the deleted row; it is reached only when the delete reported no
           // failure.
           parseAllRegistrys();
       }

       /// <summary>
       /// Writes the stored path back into the hive's Run key under the same name, then removes the
       /// copy from mrfix\startup. The list is reloaded whatever the calls return.
       /// </summary>
       private static void Enable(string name, string keyShort, string value)
       {
           switch (keyShort)
           {
               case "HKLM:RUN":
                   RegistryTransaction.RegSetValue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\Run", value, name);
                   RegistryTransaction.deletevalue(@"HKEY_LOCAL_MACHINE\Software\mrfix\startup", name);
                   break;
               case "HKCU:RUN":
                   RegistryTransaction.RegSetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run", value, name);
                   RegistryTransaction.deletevalue(@"HKEY_CURRENT_USER\Software\mrfix\startup", name);
                   break;
           }
           parseAllRegistrys();
       }

       /// <summary>
       /// Moves a value out of the hive's Run key. The name and path are written under
       /// mrfix\startup first, and the Run entry is deleted only after that write reports no
       /// failure. Any result above 0 shows an error and returns before the reload.
       /// </summary>
       private static void Disable(string name, string keyShort, string value)
       {
           int iRetval;

           switch (keyShort)
           {
               case "HKLM:RUN":
                   iRetval = RegistryTransaction.RegSetValue(@"HKEY_LOCAL_MACHINE\Software\mrfix\startup", value, name);

                   if (iRetval > 0)
                   {
                       MessageBox.Show("This application canot disable.", Application.ProductName, 
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                       return;
                   }

                   iRetval = RegistryTransaction.deletevalue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\Run", name);
                   if (iRetval > 0)
                   {
                       MessageBox.Show("This application canot disable.", Application.ProductName, 
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                       return;
                   }

                   break;

               case "HKCU:RUN":
                   iRetval = RegistryTransaction.RegSetValue(@"HKEY_CURRENT_USER\Software\mrfix\startup", value, name);
                   if (iRetval > 0)
                   {
                       MessageBox.Show("This application canot disable.", Application.ProductName, 
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                       return;
                   }

                   iRetval = RegistryTransaction.deletevalue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run", name);
                   if (iRetval > 0)
                   {
                       MessageBox.Show("This application canot disable.", Application.ProductName, 
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                       return;
                   }

                   break;
           }
           parseAllRegistrys();
       }

        /// <summary>
        /// InitBmp runs first for the default icon, then InitUI builds the panel. UITool calls this
        /// once behind a flag, because a second call would add the buttons and subscribe the
        /// handlers again.
        /// </summary>
        public static void Initialize()
        {
            InitBmp();
            InitUI();
        }



        /// <summary>
        /// Adds one row for each string value of regKey, tagged with the given state and hive tag,
        /// then closes the key. A null key adds nothing, and OpenSubKey gives null for a missing
        /// subkey. Example: value Foo = C:\foo.exe under HKCU Run becomes the row enabled, Foo,
        /// HKCU:RUN, C:\foo.exe.
        /// </summary>
        static private void parseRegisry(RegistryKey regKey, string status, string keyStr)
        {
            if (regKey == null) return;
            string[] valueNames = regKey.GetValueNames();

            foreach (string valueName in valueNames)
            {
                // The "as string" cast yields null for non-string data such as DWORD or
                // multi-string values, so those values and empty strings are skipped.
                string valueData = regKey.GetValue(valueName) as string;

                if (string.IsNullOrEmpty(valueData))
                    continue;

                string[] strArr  = {status, valueName, keyStr, valueData};
                ListViewItem lvi = new ListViewItem(strArr);
                m_ListVew.Items.Add(lvi);
            }
            regKey.Close();
        }

        /// <summary>
        /// Colors the state cell blue for enabled rows and red for any other text.
        /// </summary>
        static private void changeItemcolors()
        {

            // Now we are going to apply different ForeColor to the status SubItem in the row.                        
            for (int i = 0; i < m_ListVew.Items.Count; i++)
            {
                string status = m_ListVew.Items[i].SubItems[0].Text;
                // use this property to specify custom color for the SubItem.   
                m_ListVew.Items[i].UseItemStyleForSubItems = false;

                if (status == "enabled")
                {
                    m_ListVew.Items[i].SubItems[0].ForeColor = Color.Blue;
                }
                else
                {
                    m_ListVew.Items[i].SubItems[0].ForeColor = Color.Red;
                }
            }
        }
        /// <summary>
        /// 分析注册表中的自启动程序
        /// </summary>
        static public void parseAllRegistrys()
        {
            // Clearing first lets every action call this as a refresh; without it, each reload
            // would duplicate the rows.
            m_ListVew.Items.Clear();

            // Enabled rows come from the two Run keys and disabled rows from the two mrfix keys.
            // Both kinds share the HKLM:RUN or HKCU:RUN tag, so only the state column tells them
            // apart, which is why Delete relies on status.
            parseRegisry(Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run"), "enabled", "HKLM:RUN");
            parseRegisry(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run"), "enabled", "HKCU:RUN");
            parseRegisry(Registry.LocalMachine.OpenSubKey("Software\\mrfix\\startup"), "disabled", "HKLM:RUN");
            parseRegisry(Registry.CurrentUser.OpenSubKey("Software\\mrfix\\startup"), "disabled", "HKCU:RUN");

            changeItemcolors();

            // Sizes the columns to their content, replacing the fixed widths set in InitUI.
            m_ListVew.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }
    }
}
