/*
 * Two comparers that order strings, or files by their names, the way people read numbers, by
 * passing both values to the Windows StrCmpLogicalW comparison through SafeNativeMethods. This
 * puts "File 2 (2).txt" before "File 2 (12).txt". Both return its negative, zero or positive
 * result unchanged.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{
    using System.Collections.Generic;
    using System.IO;
    /// <summary>
    /// Allows proper sorting of strings with numbers inside, i.e. "File 2 (12).txt" goes after "File 2 (2).txt"
    /// </summary>
    public sealed class NaturalStringComparer : IComparer<string>
    {
        public int Compare(string a, string b)
        {
            return SafeNativeMethods.StrCmpLogicalW(a, b);
        }
    }

    /// <summary>
    /// Allows proper sorting of strings with numbers inside, i.e. "File 2 (12).txt" goes after "File 2 (2).txt"
    /// </summary>
    public sealed class NaturalFileInfoNameComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo a, FileInfo b)
        {
            // Only the Name part of each file is compared, so files with the same name in
            // different folders compare as equal; a null FileInfo throws before the comparison
            // runs.
            return SafeNativeMethods.StrCmpLogicalW(a.Name, b.Name);
        }
    }
}
