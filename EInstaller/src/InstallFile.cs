#region Using
using System;
using System.Xml;
#endregion

namespace EInstaller
{
    /// <summary>
    /// One &lt;file&gt; of Settings.xml: the zipped resource to extract and how it is installed.
    /// </summary>
    public class InstallFile
    {
        public string Name;
        public bool Main = false;
        public bool Shortcut = false;
        public int Steps = 1;

        #region Constructor
        public InstallFile(XmlNode Node)
        {
            // "name" is required: without it this line throws, and the form constructor's catch
            // shows a load error.
            Name = Node.Attributes["name"].Value;
            if (Node.Attributes["main"] != null)
                Main = Boolean.Parse(Node.Attributes["main"].Value);
            if (Node.Attributes["shortcut"] != null)
                Shortcut = Boolean.Parse(Node.Attributes["shortcut"].Value);
            if (Node.Attributes["steps"] != null)
                Steps = Int32.Parse(Node.Attributes["steps"].Value);
        }
        #endregion
    }
}
