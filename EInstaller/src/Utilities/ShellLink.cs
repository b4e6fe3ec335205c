#region Using
using System;
using System.IO;
using System.Text;
#endregion

namespace EInstaller.Utilities
{
    /// <summary>
    /// A shortcut (.lnk) written directly in the Shell Link binary format: the header, a LinkInfo
    /// holding the target's local path, then the description and working directory as strings.
    /// </summary>
    public class ShellLink
    {
        public string Description;
        public string ShortCutFile;
        public string Target;
        public string WorkingDirectory;

        private const int HeaderSize = 0x4C;
        private const int LinkInfoHeaderSize = 0x1C;
        // VolumeID: its size, the drive type, the serial number, the label offset and an empty label.
        private const int VolumeIdSize = 0x11;
        // HasLinkInfo, HasName, HasWorkingDir and IsUnicode.
        private const int LinkFlags = 0x02 | 0x04 | 0x10 | 0x80;
        private static readonly Guid LinkClsid = new Guid("00021401-0000-0000-C000-000000000046");

        public void Save()
        {
            using (BinaryWriter Writer = new BinaryWriter(File.Create(ShortCutFile)))
            {
                #region Header
                Writer.Write(HeaderSize);
                Writer.Write(LinkClsid.ToByteArray());
                Writer.Write(LinkFlags);
                // File attributes, the three file times, the file size and the icon index.
                Writer.Write(new byte[36]);
                // Show the window normally.
                Writer.Write(1);
                // Hot key and reserved fields.
                Writer.Write(new byte[12]);
                #endregion

                #region LinkInfo
                byte[] BasePath = Encoding.Default.GetBytes(Target + "\0");
                int BasePathOffset = LinkInfoHeaderSize + VolumeIdSize;
                Writer.Write(BasePathOffset + BasePath.Length + 1);
                Writer.Write(LinkInfoHeaderSize);
                // VolumeIDAndLocalBasePath.
                Writer.Write(1);
                Writer.Write(LinkInfoHeaderSize);
                Writer.Write(BasePathOffset);
                // No network location.
                Writer.Write(0);
                Writer.Write(BasePathOffset + BasePath.Length);
                Writer.Write(VolumeIdSize);
                // A fixed drive with no serial number.
                Writer.Write(3);
                Writer.Write(0);
                Writer.Write(0x10);
                Writer.Write((byte)0);
                Writer.Write(BasePath);
                // Empty common path suffix.
                Writer.Write((byte)0);
                #endregion

                WriteString(Writer, Description);
                WriteString(Writer, WorkingDirectory);
                // Terminal block: no extra data.
                Writer.Write(0);
            }
        }

        private static void WriteString(BinaryWriter Writer, string Text)
        {
            Text = Text ?? "";
            Writer.Write((short)Text.Length);
            Writer.Write(Encoding.Unicode.GetBytes(Text));
        }
    }
}
