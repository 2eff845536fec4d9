/*
 * Tests the plug-in class PI by driving it through the SDK interface as a host would: its identity
 * and about data, the control for each row, the heading that follows the current item, and
 * reading, saving and editing its settings. Each test that needs settings builds its plug-in with
 * NewPlugin, whose handler plays the host. A read is answered from Stored and each save is added
 * to Saved, so a test sets Stored before the first setting is read and checks Saved afterwards.
 * xUnit makes a new instance for each test, so these fields start fresh every time.
 */
namespace J2_Selling_Price_Margins_PI.Tests
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;
    using IBS;
    using J2BasePI;
    using Xunit;

    public class PITests
    {
        private class Item : IItem
        {
            public string ItmCode { get; set; }
        }

        /// <summary>The host's part: answers reads with Stored and keeps each save.</summary>
        private string Stored = "";
        private readonly List<string> Saved = new List<string>();

        /// <summary>
        /// The handler reads Stored when each read arrives, not when it is attached, so a test can
        /// change Stored later (as at 401) and the next read sees the new value.
        /// </summary>
        private iSPMargins NewPlugin()
        {
            iSPMargins oPlugin = new PI();
            oPlugin.SettingsAction += (sender, e) =>
            {
                if (e.SettingAction == PluginSettingsEventArgs.enumSettingAction.SettingGet)
                {
                    e.SettingValue = Stored;
                }
                else
                {
                    Saved.Add(e.SettingValue);
                }
            };
            return oPlugin;
        }

        /// <summary>
        /// Builds settings XML with clsPluginSettings itself, so these tests don't depend on its
        /// exact format.
        /// </summary>
        private static string Xml(byte SortOrder, bool Enabled)
        {
            return new clsPluginSettings { SortOrder = SortOrder, Enabled = Enabled }.SerializeToXML();
        }

        [Fact]
        public void IdentifiesItselfWithLogoFromResources()
        {
            iSPMargins oPlugin = new PI();
            Assert.Equal("NORVORA SP Margins", oPlugin.Name);
            Assert.Equal(new Guid("0987cb32-11b3-4754-a904-8ca143660e58"), oPlugin.UID);
            Assert.Equal(oPlugin.AboutDescription, oPlugin.ToolTipText);
            Assert.Equal(typeof(PI).Assembly.GetName().Version, oPlugin.AboutVersion);
            Assert.Equal(File.GetLastWriteTime(oPlugin.DLLFile), oPlugin.AboutDate);
            Assert.NotNull(oPlugin.Logo);
        }

        [Fact]
        public void GetControlGivesHeadingAndSixMarginBoxes()
        {
            iSPMargins oPlugin = new PI();
            Assert.IsType<Label>(oPlugin.GetControl(1));
            // Rows 4 to 9 must give text boxes named after their row, for example "TextBox6" for
            // row 6.
            for (int iRow = 4; iRow <= 9; iRow++)
            {
                Assert.Equal($"TextBox{iRow}", Assert.IsType<TextBox>(oPlugin.GetControl(iRow)).Name);
            }
            Assert.Null(oPlugin.GetControl(2));
            Assert.Null(oPlugin.GetControl(10));
        }

        [Fact]
        public void HeadingFollowsCurrentItemAndAsksRights()
        {
            var oPlugin = NewPlugin();
            var asRights = new List<string>();
            ((iJ2GetSecurityAreaRightsPI)oPlugin).GetSecurityAreaRights = (sArea, sRight) => { asRights.Add(sRight); return true; };
            var oHeading = oPlugin.GetControl(1);
            var oSource = new BindingSource { DataSource = new List<Item> { new Item { ItmCode = "A100" }, new Item { ItmCode = "B200" } } };

            // Binding the source must show the current item's code at once, with no move needed.
            oPlugin.ItemBindingSource = oSource;
            Assert.Equal("A100", oHeading.Text);
            oSource.MoveNext();
            Assert.Equal("B200", oHeading.Text);
            // Rights "1" and "2" are asked each time the heading is filled: once when binding and
            // once after the move.
            Assert.Equal(new[] { "1", "2", "1", "2" }, asRights);

            // After unbinding, moves on the old source must no longer reach the heading.
            oPlugin.ItemBindingSource = null;
            oSource.MovePrevious();
            Assert.Equal("B200", oHeading.Text);
        }

        [Fact]
        public void ReadsSettingsThroughHost()
        {
            Stored = Xml(7, false);
            var oPlugin = NewPlugin();
            Assert.Equal(7, oPlugin.SortOrder);
            Assert.False(oPlugin.Enabled);

            // An empty answer from the host means nothing was saved yet, so the defaults apply:
            // SortOrder 100 and Enabled true.
            Stored = "";
            oPlugin = NewPlugin();
            Assert.Equal(100, oPlugin.SortOrder);
            Assert.True(oPlugin.Enabled);
        }

        [Fact]
        public void SavesSettingsThroughHost()
        {
            Stored = Xml(7, false);
            var oPlugin = NewPlugin();
            Assert.Equal(7, oPlugin.SortOrder);
            oPlugin.SaveSettings();
            // Exactly one save must reach the host, and its XML must match what was read.
            Assert.Equal(Stored, Assert.Single(Saved));
        }

        [Fact]
        public void EditSettingsSavesAcceptedCopyAndReloads()
        {
            var oPlugin = NewPlugin();
            Assert.Equal(100, oPlugin.SortOrder);
            // The handler edits the settings object passed as sender and accepts the edit by
            // clearing Cancel.
            oPlugin.PropertyGridSettings += (sender, e) => { ((clsPluginSettings)sender).SortOrder = 42; e.Cancel = false; };
            oPlugin.EditSettings();
            Assert.Equal(42, clsPluginSettings.DeserializeFromXML(Assert.Single(Saved)).SortOrder);

            // With Stored now holding the saved XML, the plug-in must report 42, and Enabled keeps
            // its default.
            Stored = Saved[0];
            Assert.Equal(42, oPlugin.SortOrder);
            Assert.True(oPlugin.Enabled);
        }

        [Fact]
        public void SettingsXmlRoundTripsAndLeavesDefaultsOut()
        {
            var oRead = clsPluginSettings.DeserializeFromXML(Xml(7, false));
            Assert.Equal(7, oRead.SortOrder);
            Assert.False(oRead.Enabled);

            // Settings left at their defaults must not be written into the XML at all.
            var sDefaults = new clsPluginSettings().SerializeToXML();
            Assert.DoesNotContain("SortOrder", sDefaults);
            Assert.DoesNotContain("Enabled", sDefaults);

            oRead = clsPluginSettings.DeserializeFromXML("");
            Assert.Equal(100, oRead.SortOrder);
            Assert.True(oRead.Enabled);
        }

        [Fact]
        public void SettingsErrorsFromHost()
        {
            iSPMargins oPlugin = new PI();
            // With no SettingsAction handler attached, the first read of a setting must throw.
            Assert.Contains("not handled", Assert.Throws<Exception>(() => oPlugin.SortOrder).Message);

            Stored = null;
            Assert.Contains("Could not get", Assert.Throws<Exception>(() => NewPlugin().Enabled).Message);

            Stored = "";
            oPlugin = NewPlugin();
            // Reading SortOrder here loads the settings while the host still answers. Without this
            // read, SaveSettings would have nothing loaded and would send nothing, so it would not
            // throw (see 442).
            Assert.Equal(100, oPlugin.SortOrder);
            // Handlers run in the order they were attached, so on a save this one clears the value
            // after the first handler has recorded it. The host's answer is null, and the save
            // must fail.
            oPlugin.SettingsAction += (sender, e) => e.SettingValue = null;
            Assert.Contains("Could not save", Assert.Throws<Exception>(() => oPlugin.SaveSettings()).Message);
        }

        [Fact]
        public void NothingSavedWithoutLoadOrAcceptedEdit()
        {
            var oPlugin = NewPlugin();
            // A save made before any setting has been read must send nothing.
            oPlugin.SaveSettings();
            Assert.Equal(100, oPlugin.SortOrder);

            Stored = Xml(7, false);
            // No PropertyGridSettings handler is attached yet, so the edit is not accepted and
            // must not save.
            oPlugin.EditSettings();
            // This handler changes the value but leaves Cancel as it is, so the edit is still
            // rejected.
            oPlugin.PropertyGridSettings += (sender, e) => ((clsPluginSettings)sender).SortOrder = 42;
            oPlugin.EditSettings();
            Assert.Empty(Saved);
            // SortOrder stays 100 even though Stored now holds 7. The settings were loaded at 443
            // and are not read again.
            Assert.Equal(100, oPlugin.SortOrder);
        }
    }
}
