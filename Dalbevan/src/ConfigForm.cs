/*
 * Lays the form out entirely in code: the grid fills the area above a bottom button bar, and the
 * buttons' DialogResult values close the form and report the choice when it is shown with
 * ShowDialog.
 */
using System.Windows.Forms;

namespace Dalbevan
{
    /// <summary>
    /// The settings dialog: the terminal settings in a property grid, with OK and Cancel.
    /// </summary>
    public class ConfigForm : Form
    {
        public ConfigForm(Config conf)
        {
            PropertyGrid grid = new PropertyGrid();
            grid.Dock = DockStyle.Fill;
            // The settings object gets a reference to the grid, and after each edit its Refresh
            // runs before the grid redraws, so the grid shows what the settings hold afterwards.
            conf.EECPSettings.PropertyGrid = grid;
            grid.SelectedObject = conf.EECPSettings;
            grid.PropertyValueChanged += delegate { conf.EECPSettings.Refresh(); grid.Refresh(); };

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.Text = "Zrušiť";
            cancel.DialogResult = DialogResult.Cancel;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 35;
            // With right-to-left flow the first control added sits rightmost, so Cancel ends up to
            // the right of OK.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            // Docking works through the controls in reverse order of adding, so the bar takes its
            // bottom strip first and the grid fills the rest.
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            Text = "Nastavenia terminálu";
            Size = new System.Drawing.Size(500, 600);
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
