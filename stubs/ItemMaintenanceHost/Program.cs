// Stand-in for the host item-maintenance program that loads the plug-in, which can't be had here: it
// does the host's part for this plug-in and no more, talking to it only through the SDK interfaces.
namespace ItemMaintenanceHost
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using IBS;
    using J2BasePI;
    using J2_Selling_Price_Margins_PI;

    internal class Item : IItem
    {
        public string ItmCode { get; set; }
    }

    internal class HostForm : Form
    {
        private readonly iSPMargins _oPlugin;
        private readonly Label _lblSettings = new Label { AutoSize = true };

        [STAThread]
        private static void Main(string[] args)
        {
            Application.Run(new HostForm(new PI(), args));
        }

        public HostForm(iSPMargins oPlugin, string[] asItemCodes)
        {
            _oPlugin = oPlugin;
            Text = "Item maintenance";
            ClientSize = new System.Drawing.Size(360, 400);
            oPlugin.SettingsAction += Plugin_SettingsAction;
            oPlugin.PropertyGridSettings += Plugin_PropertyGridSettings;
            // This host has one user, with every right.
            ((iJ2GetSecurityAreaRightsPI)oPlugin).GetSecurityAreaRights = (sArea, sRight) => true;
            oPlugin.PluginInitialized();

            var oRows = new TableLayoutPanel { Dock = DockStyle.Fill, RowCount = 9 };
            for (int iRow = 1; iRow <= 9; iRow++)
            {
                oRows.RowStyles.Add(new RowStyle(SizeType.Absolute, 26));
                var oControl = oPlugin.GetControl(iRow);
                if (oControl != null)
                {
                    oRows.Controls.Add(oControl, 0, iRow - 1);
                }
            }

            var oSettingsButton = new Button { Text = "Settings" };
            oSettingsButton.Click += (sender, e) => { _oPlugin.EditSettings(); ShowSettings(); };
            var oAbout = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            oAbout.Controls.Add(new PictureBox { Image = oPlugin.Logo, SizeMode = PictureBoxSizeMode.AutoSize });
            oAbout.Controls.Add(new Label { Text = $"{oPlugin.Name} {oPlugin.AboutVersion}", AutoSize = true });
            oAbout.Controls.Add(_lblSettings);
            oAbout.Controls.Add(oSettingsButton);

            var oSource = new BindingSource { DataSource = asItemCodes.Select(s => new Item { ItmCode = s }).ToList() };
            Controls.AddRange(new Control[] { oRows, oAbout, new BindingNavigator(oSource) { Dock = DockStyle.Top } });
            oPlugin.ItemBindingSource = oSource;
            ShowSettings();
            FormClosing += (sender, e) => _oPlugin.SaveSettings();
        }

        private void ShowSettings()
        {
            _lblSettings.Text = $"SortOrder: {_oPlugin.SortOrder}  Enabled: {_oPlugin.Enabled}";
        }

        /// <summary>Keeps each setting's XML in a file of its own in the working folder; a setting
        /// never saved is answered with an empty string.</summary>
        private static void Plugin_SettingsAction(object sender, PluginSettingsEventArgs e)
        {
            string sFile = e.SettingName + ".settings.xml";
            if (e.SettingAction == PluginSettingsEventArgs.enumSettingAction.SettingGet)
            {
                e.SettingValue = File.Exists(sFile) ? File.ReadAllText(sFile) : "";
            }
            else
            {
                File.WriteAllText(sFile, e.SettingValue);
            }
        }

        private void Plugin_PropertyGridSettings(object sender, CancelEventArgs e)
        {
            using (var oDialog = new Form { Text = "Settings" })
            {
                var oOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                var oCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
                oDialog.Controls.AddRange(new Control[] { new PropertyGrid { SelectedObject = sender, Dock = DockStyle.Fill }, oOK, oCancel });
                oDialog.AcceptButton = oOK;
                oDialog.CancelButton = oCancel;
                if (oDialog.ShowDialog(this) == DialogResult.OK)
                {
                    e.Cancel = false;
                }
            }
        }
    }
}
