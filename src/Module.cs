using System;
using System.Windows.Forms;

/// <summary>
/// Native entry points for hosting a drawing-viewer window inside a form; every method is extern
/// with no managed body, so callers need an unsafe context for the pointer arguments.
/// </summary>
internal class Module
{
    /// <summary>
    /// PreserveSig returns the raw native result instead of turning failure into an exception, so
    /// callers must check for a zero handle themselves.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe IntPtr LoadLibraryA(sbyte* p0);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe IntPtr CreateWindowExA(uint p0, sbyte* p1, sbyte* p2, uint p3, int p4, int p5, int p6, int p7, IntPtr p8, IntPtr p9, IntPtr p10, void* p11);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe int SetWindowPos(IntPtr p0, IntPtr p1, int p2, int p3, int p4, int p5, uint p6);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe int IsWindow(IntPtr p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe int SendMessageA(IntPtr p0, uint p1, uint p2, int p3);
}
