using System;
using System.Windows.Forms;
using SelroRix;

// Docks a DWGViewerControl in a form and opens the drawing named on the command line;
// an optional second argument is its password.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var form = new Form { Text = "Drawing viewer" };
        var viewer = new DWGViewerControl { Dock = DockStyle.Fill };
        form.Controls.Add(viewer);
        form.Shown += (sender, e) =>
        {
            if (args.Length == 0 || !viewer.OpenFile(args[0], args.Length > 1 ? args[1] : null))
                MessageBox.Show(form, "Can't open the drawing " + (args.Length > 0 ? args[0] : "(none named)"));
        };
        Application.Run(form);
    }
}
