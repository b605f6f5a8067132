/*
 * Checks for a newer release: XmlParser downloads a small XML file into static fields, then
 * checkUpdate compares the running assembly's version with the fetched one and offers to open a
 * download page. XmlParser must run first, since checkUpdate reads only the stored newVersion.
 * IsVista is a standalone operating system version test.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.Diagnostics;


namespace syteren
{
    class versionchecker
    {
        private static Version newVersion = null;
        private static string url = "";

        /// <summary>
        /// Open the XML file
        /// </summary>
        public static void XmlParser() 
        {
            XmlTextReader reader = null;
            try
            {
                string xmlUrl = @"http://updates.example/app_version.xml";
                reader = new XmlTextReader(xmlUrl);
                // A null resolver stops the reader from fetching external DTDs or entities
                // referenced by the document.
                reader.XmlResolver = null;
                reader.MoveToContent();
                string elementName = "";
                // Nothing is read unless the root element has exactly this name.
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "ourfancyapp")
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            // Remembers the latest start tag so the following text node can be
                            // matched to it; matching elements at any depth count and the last
                            // occurrence wins.
                            elementName = reader.Name;
                        }
                        else
                        {
                            if (reader.NodeType == XmlNodeType.Text && reader.HasValue)
                            {
                                switch (elementName)
                                {
                                    case "version":
                                        // Version text that can't be parsed throws, which ends
                                        // parsing; values read before that point are kept.
                                        newVersion = new Version(reader.Value);
                                        break;
                                    case "url":
                                        url = reader.Value;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// Compare local version with version on the web
        /// </summary>
        public static void checkUpdate()
        {
            Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
            // If XmlParser never ran or failed, newVersion is null; Version.CompareTo returns a
            // positive value for null, so no prompt appears.
            if (currentVersion.CompareTo(newVersion) < 0)
            {
                // Ask the user if they want to download the file
                string appTitle = "Mr.Fix";

                string msg =  "Download the new version?";

                if (DialogResult.Yes == MessageBox.Show(msg, appTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    Process.Start("http://updates.example/index.php?pn=download&pt=Download");   
                }
            }
        }

        public static bool IsVista()
        {
            // Version 6.0 is the Windows Vista and Server 2008 kernel version.
            int Major = Environment.OSVersion.Version.Major;
            int Minor = Environment.OSVersion.Version.Minor;
            if (Major == 6 && Minor == 0)
                return true;

            return false;
        }

    }
}
