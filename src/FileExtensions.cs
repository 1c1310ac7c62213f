/*
 * Associates a file extension with the program for the current user (HKEY_CURRENT_USER\Software\
 * Classes), so that opening a .gio file starts the installed exe with the file as its argument.
 * The updater hooks of both editions set it on install and update and remove it on uninstall.
 */
using Microsoft.Win32;

namespace Zenvidor
{
    public static class FileExtensions
    {
        private const string Classes = @"Software\Classes\";

        /// <summary>
        /// ".extension" names the progId shortName, whose icon is iconPath and whose open command
        /// runs exePath with the file; exeName is registered under Applications as well.
        /// </summary>
        public static void SetAssociation_User(string extension, string shortName, string exePath, string exeName, string iconPath)
        {
            string command = "\"" + exePath + "\" \"%1\"";
            using (var key = Registry.CurrentUser.CreateSubKey(Classes + "." + extension)) key.SetValue("", shortName);
            using (var key = Registry.CurrentUser.CreateSubKey(Classes + shortName + @"\DefaultIcon")) key.SetValue("", iconPath);
            using (var key = Registry.CurrentUser.CreateSubKey(Classes + shortName + @"\shell\open\command")) key.SetValue("", command);
            using (var key = Registry.CurrentUser.CreateSubKey(Classes + @"Applications\" + exeName + @"\shell\open\command")) key.SetValue("", command);
        }

        public static void RemoveAssociation_User(string extension, string shortName, string exeName)
        {
            Registry.CurrentUser.DeleteSubKeyTree(Classes + "." + extension, false);
            Registry.CurrentUser.DeleteSubKeyTree(Classes + shortName, false);
            Registry.CurrentUser.DeleteSubKeyTree(Classes + @"Applications\" + exeName, false);
        }
    }
}
