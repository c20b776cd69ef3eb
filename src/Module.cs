/*
 * Declares Win32 entry points for loading a library and for creating, placing, checking and
 * messaging windows, with text passed as ANSI byte pointers. Each handle returned by one call is
 * what the others take as input.
 */
using System;
using System.Windows.Forms;

internal class Module
{
    /// <summary>
    /// The path must be a null-terminated ANSI string that stays fixed in memory for the call. A
    /// zero handle means loading failed.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe IntPtr LoadLibraryA(sbyte* lpLibFileName);

    /// <summary>
    /// Both names are null-terminated ANSI strings. A zero result means no window was created.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe IntPtr CreateWindowExA(uint dwExStyle, sbyte* lpClassName, sbyte* lpWindowName, uint dwStyle, int X, int Y, int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, void* lpParam);

    /// <summary>
    /// Nonzero means the move or resize succeeded.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe int SetWindowPos(IntPtr p0, IntPtr p1, int p2, int p3, int p4, int p5, uint p6);

    /// <summary>
    /// Returns nonzero only while the handle still names an existing window.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe int IsWindow(IntPtr p0);

    /// <summary>
    /// Blocks until the target window has handled the message.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe int SendMessageA(IntPtr p0, uint p1, uint p2, int p3);
}
