/*
 * Drives DWGViewerControl through xUnit facts. Each fact builds a control (usually created by
 * Attached) and a scratch file from Drawing, then checks the bool each call returns and the
 * FileName or Status it leaves. Together they expect zoom, redraw and save to fail until a drawing
 * is open, view modes to switch Status, and toolbar opening to follow EnableToolBarOpen.
 */
using System;
using System.IO;
using SelroRix;
using Xunit;

public class DWGViewerControlTests
{
    static DWGViewerControl Attached()
    {
        var control = new DWGViewerControl();
        // CreateControl makes the window exist; RefusesWithoutAViewerWindow skips it and expects
        // calls to be refused.
        control.CreateControl();
        return control;
    }

    static string Drawing()
    {
        string path = Path.GetTempFileName();
        // Any file with known text serves as a drawing, so SavesTheOpenDrawingUnderAVersion can
        // compare the saved copy to this text.
        File.WriteAllText(path, "drawing");
        return path;
    }

    [Fact]
    public void OpensADrawingWithOrWithoutPassword()
    {
        var control = Attached();
        string path = Drawing();
        Assert.True(control.OpenFile(path));
        Assert.Equal(path, control.FileName);
        Assert.True(Attached().OpenFile(path, "secret"));
        Assert.False(control.OpenFile(path + ".missing"));
    }

    [Fact]
    public void SavesTheOpenDrawingUnderAVersion()
    {
        var control = Attached();
        string copy = Drawing() + ".copy";
        // No drawing is open yet, so saving must fail.
        Assert.False(control.SaveFile(copy, 27));
        control.OpenFile(Drawing());
        Assert.True(control.SaveFile(copy, 27));
        Assert.Equal("drawing", File.ReadAllText(copy));
    }

    [Fact]
    public void ViewModesSetTheStatus()
    {
        var control = Attached();
        Assert.True(control.ZoomWindow());
        Assert.Equal(DWGViewerControl.StatusEnum.Status_Window, control.Status);
        Assert.True(control.Pan());
        Assert.Equal(DWGViewerControl.StatusEnum.Status_Pan, control.Status);
        Assert.True(control.Normal());
        Assert.Equal(DWGViewerControl.StatusEnum.Status_Normal, control.Status);
    }

    [Fact]
    public void ZoomAndRedrawNeedAnOpenDrawing()
    {
        var control = Attached();
        Assert.False(control.ZoomIn() || control.ZoomOut() || control.ZoomExtent() || control.RefreshDWGShow());
        control.OpenFile(Drawing());
        Assert.True(control.ZoomIn() && control.ZoomOut() && control.ZoomExtent() && control.RefreshDWGShow());
    }

    [Fact]
    public void ToolbarShowsHidesAndOpens()
    {
        var control = Attached();
        control.IsToolBarVisible = false;
        Assert.False(control.IsToolBarVisible);
        control.IsToolBarVisible = true;
        Assert.True(control.IsToolBarVisible);

        string path = Drawing();
        // The fact expects InternalOpenFile to open this path only after EnableToolBarOpen(true).
        Environment.SetEnvironmentVariable("VIEWER_PICK_FILE", path);
        Assert.True(control.EnableToolBarOpen(false));
        Assert.False(control.InternalOpenFile());
        Assert.True(control.EnableToolBarOpen(true));
        Assert.True(control.InternalOpenFile());
        Assert.Equal(path, control.FileName);
    }

    [Fact]
    public void RefusesWithoutAViewerWindow()
    {
        var control = new DWGViewerControl();
        Assert.False(control.ZoomWindow());
        Assert.Equal(DWGViewerControl.StatusEnum.Status_Normal, control.Status);
        // With no created control, FileName reads as an empty string, not null.
        Assert.Equal("", control.FileName);
    }
}
