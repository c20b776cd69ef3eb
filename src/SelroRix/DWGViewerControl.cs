/*
 * Hosts a native drawing-viewer window as a child of a WinForms control and exposes its features
 * as methods that each send one custom window message to it. OnHandleCreated loads the viewer
 * library, creates the child window and stores its handle in m_hWnd, and the size handler keeps
 * that child filling the control. Every call goes through the private SendMessageA overloads,
 * which return -1 without sending while m_hWnd is zero, so calls made before the viewer exists
 * report failure. String arguments are copied to unmanaged ANSI buffers for one synchronous send
 * and freed right after it.
 */
namespace SelroRix
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Message numbers understood by the viewer window, the library and window class names used to
  /// create it, and the user32 entry points called by the control.
  /// </summary>
  internal static class NativeMethods
  {
    public const uint MH_STATUS_CHANGE = 1123;
    public const uint MH_STATUS_NORMAL = 1124;
    public const uint MH_OPENFILE = 1125;
    public const uint MH_STATUS_ZOOMIN = 1126;
    public const uint MH_STATUS_ZOOMOUT = 1127;
    public const uint MH_STATUS_ZOOMEXTENT = 1128;
    public const uint MH_STATUS_ZOOMWINDOW = 1129;
    public const uint MH_STATUS_PAN = 1130;
    public const uint MH_TOOLBAR_INTERNALOPENFILE = 1135;
    public const uint MH_TOOLBAR_GETFILENAME = 1136;
    public const uint MH_LAYERCONTROL = 1137;
    public const uint MH_LAYOUTCONTROL = 1138;
    public const uint MH_REFRESHDWGSHOW = 1144;
    public const uint MH_USERREGEN = 1145;
    public const uint MH_SAVEFILE = 1154;
    public const uint MH_TOOLBAR_SETVISIBLE = 1164;
    public const uint MH_TOOLBAR_ENABLEOPEN = 1165;
    public const uint MH_TOOLBAR_GETVISIBLE = 1166;
    public const string VIEWER_LIBRARY = "drawingviewer.dll";
    public const string VIEWER_CLASS = "DrawingViewerWindow";
    /// <summary>
    /// Combined in OnHandleCreated so the viewer is created as a visible child of this control.
    /// </summary>
    public const uint WS_CHILD = 0x40000000;
    public const uint WS_VISIBLE = 0x10000000;

    /// <summary>
    /// Keeps the viewer's place in the sibling order unchanged when SetWindowPos resizes it.
    /// </summary>
    public const uint SWP_NOZORDER = 0x0004;

    [DllImport("user32.dll")]
    public static extern int IsWindow(IntPtr hWnd);

    [DllImport("user32.dll")]
    public static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

    [DllImport("user32.dll")]
    public static extern nint SendMessageA(IntPtr hWnd, uint Msg, nuint wParam, nint lParam);
  }

  public class DWGViewerControl : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Handle of the viewer child window; it is zero until creation succeeds, and the SendMessageA
    /// wrapper treats zero as no viewer.
    /// </summary>
    protected IntPtr m_hWnd;
    private System.ComponentModel.Container components = null;

    public DWGViewerControl() {
      m_hWnd = (IntPtr) 0;
      InitializeComponent();
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
        this.Name = "DWGViewerControl";
        this.SizeChanged += new System.EventHandler(this.DWGViewerControl_SizeChanged);
    }
    #endregion
    /// <summary>
    /// Loads the viewer library and creates its window as a visible child at the control's size;
    /// m_hWnd stays zero when either handle is zero.
    /// </summary>
    protected override unsafe void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        // The A-suffixed calls below are passed ANSI buffers, which must stay allocated until
        // those calls return and are freed afterwards.
        sbyte* lib = StringToCIF(NativeMethods.VIEWER_LIBRARY);
        sbyte* cls = StringToCIF(NativeMethods.VIEWER_CLASS);
        if (Module.LoadLibraryA(lib) != (IntPtr)0)
        {
            // Position 0,0 with the current Width and Height makes the child cover the whole
            // control, with Handle as its parent.
            m_hWnd = Module.CreateWindowExA(0, cls, null, NativeMethods.WS_CHILD | NativeMethods.WS_VISIBLE,
                0, 0, Width, Height, Handle, (IntPtr)0, (IntPtr)0, null);
        }
        FreeStringToCIF(lib);
        FreeStringToCIF(cls);
    }
    /// <summary>
    /// Copies str into an ANSI buffer on the unmanaged heap and returns its pointer, or a null
    /// pointer for null input; each non-null result must be released with FreeStringToCIF.
    /// </summary>
    private unsafe static sbyte* StringToCIF(String str)
    {
        if (str == null)
        {
            return (sbyte*)0;
        }
        IntPtr p = Marshal.StringToHGlobalAnsi(str);
        return (sbyte*)p.ToPointer();
    }

    /// <summary>
    /// Releases a buffer from StringToCIF and ignores a null pointer, so a null string needs no
    /// special case.
    /// </summary>
    private unsafe static void FreeStringToCIF(sbyte* lpszText)
    {
        if (lpszText != null)
        {
            IntPtr p;
            unsafe
            {
                p = new IntPtr(lpszText);
            }
            Marshal.FreeHGlobal(p);
        }
    }
    #region interface
    /// <summary>
    /// Cast straight from the integer reply to MH_STATUS_CHANGE: 0 is Status_Window and 1 is
    /// Status_Pan. The -1 returned when there is no viewer reads as Status_Normal.
    /// </summary>
    public enum StatusEnum {
        Status_Normal = -1,
        Status_Window,
        Status_Pan,
    };
    [Browsable(false)]
    public StatusEnum Status {
      get {
        int nStatus = (int)SendMessageA( NativeMethods.MH_STATUS_CHANGE );
        return (StatusEnum)nStatus;
      }
    }
    /// <summary>
    /// Each sends one message with zero parameters and returns true only when the reply is 0, so
    /// they return false when there is no viewer window.
    /// </summary>
    public bool Normal() { return SendMessageA( NativeMethods.MH_STATUS_NORMAL ) == 0; }
    public bool ZoomIn() { return SendMessageA( NativeMethods.MH_STATUS_ZOOMIN ) == 0; }
    public bool ZoomOut() { return SendMessageA( NativeMethods.MH_STATUS_ZOOMOUT ) == 0; }
    public bool ZoomExtent() { return SendMessageA( NativeMethods.MH_STATUS_ZOOMEXTENT ) == 0; }
    public bool ZoomWindow() { return SendMessageA( NativeMethods.MH_STATUS_ZOOMWINDOW ) == 0; }
    public bool Pan() { return SendMessageA( NativeMethods.MH_STATUS_PAN ) == 0; }
    public bool RefreshDWGShow() { return SendMessageA(NativeMethods.MH_REFRESHDWGSHOW) == 0; }
    /// <summary>
    /// The name goes as a pointer in wParam and nVer in lParam, and the buffer is freed only after
    /// the synchronous send returns.
    /// </summary>
    public bool SaveFile(string fileName, int nVer)
    {
        unsafe
        {
            sbyte* p = StringToCIF(fileName);
            bool b = SendMessageA(NativeMethods.MH_SAVEFILE, (nuint)p, nVer) == 0;
            FreeStringToCIF(p);
            return b;
        }
    }
    private void DWGViewerControl_SizeChanged(object sender, System.EventArgs e)
    {
        // Checks that a handle was created and that the window still exists before resizing it.
        if (m_hWnd != (IntPtr)0 && NativeMethods.IsWindow(m_hWnd) != 0) {
            NativeMethods.SetWindowPos( m_hWnd, (IntPtr)0, 0, 0, Width, Height, NativeMethods.SWP_NOZORDER);
        }
    }

    [Browsable(false)]
    public bool IsToolBarVisible {
      set {
        // Sends 1 or 0 in wParam and ignores the reply.
        SendMessageA( NativeMethods.MH_TOOLBAR_SETVISIBLE, (uint)(value ? 1 : 0));
      }
      get {
        return SendMessageA( NativeMethods.MH_TOOLBAR_GETVISIBLE ) == 0;
      }
    }

    public bool EnableToolBarOpen(bool bEnable)
    {
        return SendMessageA( NativeMethods.MH_TOOLBAR_ENABLEOPEN, (uint)(bEnable ? 1 : 0) ) == 0;
    }

    public bool InternalOpenFile()
    {
        return SendMessageA(NativeMethods.MH_TOOLBAR_INTERNALOPENFILE) == 0;
    }
    [Browsable(false)]
    public unsafe string FileName
    {
        get
        {
            // The reply is read as a pointer to a null-terminated ANSI string and copied into a
            // managed string; the -1 sent back without a viewer window is no pointer and gives "".
            sbyte* pChar = (sbyte*)SendMessageA(NativeMethods.MH_TOOLBAR_GETFILENAME);
            return pChar == (sbyte*)-1 ? String.Empty : new string(pChar);
        }
    }
    #endregion
    /// <summary>
    /// The password goes in lParam and may be null, which becomes a null pointer. Both buffers stay
    /// allocated until the reply arrives.
    /// </summary>
    public unsafe bool OpenFile(string fileName, string passWord)
    {
        sbyte* p1 = StringToCIF(fileName);
        sbyte* p2 = StringToCIF(passWord);
        bool bRet = SendMessageA( NativeMethods.MH_OPENFILE, (nuint)p1, (nint)p2) == 0;
        FreeStringToCIF(p1);
        FreeStringToCIF(p2);
        return bRet;
    }
    public bool OpenFile(string fileName)
    {
        return OpenFile(fileName, null);
    }
    /// <summary>
    /// Regen, LayerControl and LayoutControl discard the reply, so callers get no failure signal.
    /// </summary>
    public void Regen()
    {
        SendMessageA( NativeMethods.MH_USERREGEN);
    }

    public void LayerControl()
    {
        SendMessageA(NativeMethods.MH_LAYERCONTROL);
    }

    public void LayoutControl()
    {
        SendMessageA(NativeMethods.MH_LAYOUTCONTROL);
    }

    #region Sendmessage
    /// <summary>
    /// Omitted parameters are filled with zero; every message reaches the viewer through the
    /// three-argument form.
    /// </summary>
    private nint SendMessageA( uint nMsg ) { return SendMessageA(nMsg, 0); }
    private nint SendMessageA( uint nMsg, nuint wParam )
    {
      return SendMessageA( nMsg, wParam, 0 );
    }
    private nint SendMessageA( uint nMsg, nuint wParam, nint lParam )
    {
      // -1 means no viewer window. The bool wrappers read it as failure and FileName reads it as
      // an empty name.
      if ( m_hWnd == (IntPtr)0 ) return -1;

      return NativeMethods.SendMessageA( m_hWnd, nMsg, wParam, lParam );
    }
    #endregion
  }
}
