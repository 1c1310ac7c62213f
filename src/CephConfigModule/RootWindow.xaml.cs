/*
 * Imports shlwapi's StrCmpLogicalW, which orders digit runs numerically, so "a2" sorts before
 * "a10". Also declares a parameterless VoidHandler delegate.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static class SafeNativeMethods
    { [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(String psz1, String psz2);}

    public delegate void VoidHandler();

}
