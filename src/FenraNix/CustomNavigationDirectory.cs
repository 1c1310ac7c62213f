/*
 * Reads the system icon of a folder (large or small, open or closed) from the Windows shell, for
 * HeaderToImageConverter. The caller owns the returned icon.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public partial class CustomNavigationDirectory
    {
        public enum IconSize
        {
            Large,
            Small
        }

        public enum FolderType
        {
            Open,
            Closed
        }

        private const uint ShgfiIcon = 0x100;
        private const uint ShgfiLargeIcon = 0x0;
        private const uint ShgfiSmallIcon = 0x1;
        private const uint ShgfiOpenIcon = 0x2;
        private const uint FileAttributeDirectory = 0x10;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct ShFileInfo
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref ShFileInfo psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Throws when the shell gives no icon for the path.
        /// </summary>
        public static Icon GetFolderIcon(string folderPath, IconSize size, FolderType folderType)
        {
            uint flags = ShgfiIcon | (size == IconSize.Small ? ShgfiSmallIcon : ShgfiLargeIcon);
            if (folderType == FolderType.Open)
                flags |= ShgfiOpenIcon;
            var info = new ShFileInfo();
            SHGetFileInfo(folderPath, FileAttributeDirectory, ref info, (uint)Marshal.SizeOf(info), flags);
            if (info.hIcon == IntPtr.Zero)
                throw new InvalidOperationException("No system icon for " + folderPath);
            var icon = (Icon)Icon.FromHandle(info.hIcon).Clone();
            DestroyIcon(info.hIcon);
            return icon;
        }
    }
}
