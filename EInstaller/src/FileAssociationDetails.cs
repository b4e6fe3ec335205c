#region Using
using System.Xml;
#endregion

namespace EInstaller
{
    /// <summary>
    /// One &lt;fileassociation&gt; of Settings.xml. Icon and Application are file names in the
    /// install folder; an absent attribute is null.
    /// </summary>
    public class FileAssociationDetails
    {
        public string Extension;
        public string Name;
        public string Icon;
        public string Application;

        #region Constructor
        public FileAssociationDetails(XmlNode Node)
        {
            Extension = Read(Node, "extension");
            Name = Read(Node, "name");
            Icon = Read(Node, "icon");
            Application = Read(Node, "application");
        }
        #endregion

        private static string Read(XmlNode Node, string Attribute)
        {
            XmlAttribute Temp = Node.Attributes[Attribute];
            return Temp == null ? null : Temp.Value;
        }
    }
}
