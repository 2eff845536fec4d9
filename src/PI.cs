/*
 * Implements a host plugin that hands out per-row controls and refreshes one of them from the
 * current item of a host-supplied binding source. The host injects a data context, a binding
 * source and a security-rights callback. The host must subscribe to SettingsAction before any
 * settings are read, because settings are fetched and stored only by raising that event with XML
 * produced by clsPluginSettings. Settings are cached in _oSettings after the first read and
 * cleared after an edit is saved, so the next read reloads them. GetControl records each control
 * it builds in dicControls, which the current-item handler later reads.
 */
namespace J2_Selling_Price_Margins_PI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using IBSPI;
    using IBS;
    using IBS_DAL;
    using NORVORA;
    using NORVORA.J2EventArg;
    using J2BasePI;
    using J2BasePI.App_Library;
    using IBS_DAL.DataExtensions;
    using System.Collections.Generic;

    public class PI : iSPMargins, iJ2GetSecurityAreaRightsPI
    {
        /// <summary>
        /// Host-supplied callback that stays null until the host sets it through the interface
        /// property; the current-item handler skips the rights calls while it is null.
        /// </summary>
        private Func<string, string, bool> _GetSecurityAreaRights;
        private ContextMenuStrip _ContextMenuStrip;
		private IBSDataContext _oDB;
        /// <summary>
        /// Maps row numbers to the controls GetControl built for them, including null for rows that
        /// get no control; the current-item handler reads entry 1.
        /// </summary>
        private Dictionary<Int16, Control> dicControls;
		/// <summary>
		/// Cached settings, loaded lazily by the oSettings property and reset to null after
		/// EditSettings saves, so the next read fetches fresh values from the host.
		/// </summary>
		private clsPluginSettings _oSettings;
        
        public PI()
        {
            _ContextMenuStrip = null;
			dicControls = new Dictionary<short, Control>();
			_oSettings = null;

			// Settings are scoped at program level with no suffix unless the host changes these
			// properties.
			enuSettingsType = enumPluginSettingsType.ProgramLevel;
			GetSuffixName = "";
        }

        Func<string, string, bool> iJ2GetSecurityAreaRightsPI.GetSecurityAreaRights
        {
            get
            {
                return _GetSecurityAreaRights;
            }
            set
            {
                _GetSecurityAreaRights = value;
            }
        }

		void iJ2BasePI.PluginInitialized ()
		{
        }

        string IIBSPI.Name
        {
            get
            {
                return "NORVORA SP Margins";
            }
        }

        /// <summary>
        /// Reading this or Enabled loads settings on first use, so the host must already have
        /// subscribed to SettingsAction or RaiseSettingAction throws.
        /// </summary>
        public byte SortOrder
        {
            get
            {
                return oSettings.SortOrder;
            }
        }

        public bool Enabled
        {
            get
            {
                return oSettings.Enabled;
            }
        }

        public string AboutAuthor
        {
            get
            {
                return "NORVORA Limited Development Team";
            }
        }

        public string AboutCopyright
        {
            get
            {
				return "© NORVORA Limited";
            }
        }

        public string AboutDescription
        {
            get
            {
				return "NORVORA Software SP Margins";
            }
        }

        public string AboutFullName
        {
            get
            {
                return "NORVORA Software SP Margins";
            }
        }

        public DateTime AboutDate
        {
            get
            {
                return Assembly.GetExecutingAssembly().LastWriteTime();
            }
        }

        public Version AboutVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().AssemblyVersion();
            }
        }

        public string DLLFile
        {
            get
            {
                return new FileInfo(Assembly.GetExecutingAssembly().Location).FullName;
            }
        }

        public ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return _ContextMenuStrip;
            }
        }

        public string ToolTipText
        {
            get
            {
                return AboutDescription;
            }
        }

        public Guid UID
        {
            get
            {
                // Parsed on every read; the fixed text keeps the identifier the same across runs.
                return Guid.Parse("0987cb32-11b3-4754-a904-8ca143660e58");
            }
        }

        public System.Drawing.Image Logo
        {
            get
            {
				return J2_Selling_Price_Margins_PI.My.Resources.Resources.Selling_Price_Minimum_Margins;
            }
        }

        public IBSDataContext oDB
        {
            get
            {
                return _oDB;
            }
            set
            {
                _oDB = value;
            }
        }

        private BindingSource _ItemBindingSource;
        /// <summary>
        /// Moves the CurrentItemChanged subscription from the old source to the new one, so
        /// replacing the source never leaves the handler attached to the old source or attached
        /// twice to the same one.
        /// </summary>
        private BindingSource _ItemBindingSourceWithEvents
        {
            get { return _ItemBindingSource; }
            set
            {
                if (_ItemBindingSource != null)
                {
                    _ItemBindingSource.CurrentItemChanged -= _ItemBindingSource_CurrentItemChanged;
                }
                _ItemBindingSource = value;
                if (_ItemBindingSource != null)
                {
                    _ItemBindingSource.CurrentItemChanged += _ItemBindingSource_CurrentItemChanged;
                }
            }
        }
        public BindingSource ItemBindingSource
        {
            get
            {
                return _ItemBindingSourceWithEvents;
            }
            set
            {
                _ItemBindingSourceWithEvents = value;
                // Runs the handler once straight away, so the controls reflect the new source's
                // current item without waiting for it to change; with a null source the handler
                // does nothing.
                _ItemBindingSource_CurrentItemChanged(null,EventArgs.Empty);
            }
        }

        /// <summary>
        /// Row 1 gets a header label, and rows 4 through 9 get right-aligned text boxes named and
        /// filled from the row number, so row 5 gives "TextBox5" showing "5". Every other row gets
        /// null.
        /// </summary>
        public Control GetControl(int RowNumber)
        {
            Control oReturn = null;
            switch (RowNumber)
            {
                case 1:
                    {
                        oReturn = new Label
                        {
                            Text = "Dirjanu %ges",
                            BorderStyle = BorderStyle.Fixed3D,
                            TextAlign = ContentAlignment.TopCenter,
                            Padding = new Padding(0),
                            Margin = new Padding(0),
                            AutoSize = false,
                            BackColor = Color.FromKnownColor(KnownColor.Transparent)
                        };
                        break;
                    }
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    {
                        oReturn = new TextBox
                        {
                            Name = $"TextBox{RowNumber}",
                            Text = RowNumber.ToString(),
                            Padding = new Padding(0),
                            Margin = new Padding(0),
                            TextAlign= HorizontalAlignment.Right
                        };
                        break;
                    }
                default:
                    {
                        oReturn = null;
                        break;
                    }
            }

            // Each call records its result, null included, and replaces any earlier control for
            // that row; the checked cast throws OverflowException for a row outside the Int16
            // range, such as 40000.
            dicControls[checked((short)RowNumber)] = oReturn;

            return oReturn;
        }

        public void ItemSaving(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        public void ItemSaved()
        {
        }

        public void HasChangesHandler(object sender, DataHasChangesEventArgs e)
        {
        }

        /// <summary>
        /// Loads on first read; after that the cached object is returned until EditSettings clears
        /// it.
        /// </summary>
        internal clsPluginSettings oSettings
        {
            get
            {
                if (_oSettings == null)
                {
                    GetSettings();
                }
                return _oSettings;
            }
        }

        /// <summary>
        /// Asks the host for the "General" setting through SettingsAction and deserializes the
        /// returned XML. A host that leaves SettingValue null causes an exception, while an empty
        /// string yields default settings.
        /// </summary>
        private void GetSettings()
        {
            if (_oSettings == null)
            {
                var oEventArgs = new J2BasePI.PluginSettingsEventArgs
                {
                    SettingAction = PluginSettingsEventArgs.enumSettingAction.SettingGet,
                    Plugin = this,
                    SettingName = "General"
                };
                RaiseSettingAction(oEventArgs);
                if (oEventArgs.SettingValue != null)
                {
                    _oSettings = clsPluginSettings.DeserializeFromXML(oEventArgs.SettingValue);
                }
                else
                {
                    throw new Exception("Could not get Settigns for this Plugin!");
                }
            }
        }

        /// <summary>
        /// Writes the cached settings back only if they have been loaded; the host reports failure
        /// by setting SettingValue to null, which becomes an exception here.
        /// </summary>
        public void SaveSettings()
        {
            if (_oSettings != null)
            {
                var oEventArgs = new J2BasePI.PluginSettingsEventArgs
                {
                    SettingAction = PluginSettingsEventArgs.enumSettingAction.SettingSave,
                    Plugin = this,
                    SettingName = "General",
                    SettingValue = _oSettings.SerializeToXML()
                };
                RaiseSettingAction(oEventArgs);
                if (oEventArgs.SettingValue == null)
                {
                    throw new Exception("Could not save Settigns for this Plugin!");
                }
            }
        }

        private event CancelEventHandler PropertyGridSettingsEvent;

        public event CancelEventHandler PropertyGridSettings
        {
            add
            {
                // Keeping the delegate in a private field lets EditSettings invoke it directly
                // with the settings object as sender.
                PropertyGridSettingsEvent = (CancelEventHandler)System.Delegate.Combine(PropertyGridSettingsEvent, value);
            }
            remove
            {
                PropertyGridSettingsEvent = (CancelEventHandler)System.Delegate.Remove(PropertyGridSettingsEvent, value);
            }
        }

        private event PluginSettingsEventHandler SettingsActionEvent;

        public event PluginSettingsEventHandler SettingsAction
        {
            add
            {
                SettingsActionEvent = (PluginSettingsEventHandler)System.Delegate.Combine(SettingsActionEvent, value);
            }
            remove
            {
                SettingsActionEvent = (PluginSettingsEventHandler)System.Delegate.Remove(SettingsActionEvent, value);
            }
        }

        private J2BasePI.App_Library.enumPluginSettingsType _enuSettingsType;
        public J2BasePI.App_Library.enumPluginSettingsType enuSettingsType
        {
            get
            {
                return _enuSettingsType;
            }
            set
            {
                _enuSettingsType = value;
            }
        }

        private string _GetSuffixName;
        public string GetSuffixName
        {
            get
            {
                return _GetSuffixName;
            }
            set
            {
                _GetSuffixName = value;
            }
        }

        /// <summary>
        /// Every settings read and write goes through here; with no subscriber it throws rather
        /// than returning no value.
        /// </summary>
        internal void RaiseSettingAction(J2BasePI.PluginSettingsEventArgs e)
        {
            if (SettingsActionEvent != null)
            {
                SettingsActionEvent(this, e);
            }
            else
            {
                throw new Exception("Event 'SettingsAction' is not handled!");
            }
        }

        /// <summary>
        /// Works on its own freshly deserialized copy, so the cached _oSettings is untouched while
        /// the user edits.
        /// </summary>
        public void EditSettings()
        {
            var oEventArgs = new J2BasePI.PluginSettingsEventArgs
            {
                SettingAction = PluginSettingsEventArgs.enumSettingAction.SettingGet,
                Plugin = this,
                SettingName = "General"
            };
            RaiseSettingAction(oEventArgs);
            if (oEventArgs.SettingValue != null)
            {
                var oSettings = clsPluginSettings.DeserializeFromXML(oEventArgs.SettingValue);

                // Cancel starts true, so nothing is saved when there is no PropertyGridSettings
                // subscriber or the subscriber leaves Cancel set; a handler edits oSettings in
                // place and clears Cancel to commit.
                var oCancelEventArgs = new CancelEventArgs { Cancel = true };
                PropertyGridSettingsEvent?.Invoke(oSettings, oCancelEventArgs);
                if (!oCancelEventArgs.Cancel)
                {
                    oEventArgs.SettingValue = oSettings.SerializeToXML();
                    oEventArgs.SettingAction = PluginSettingsEventArgs.enumSettingAction.SettingSave;
                    RaiseSettingAction(oEventArgs);
                    if (oEventArgs.SettingValue == null)
                    {
                        throw new Exception("Could not save Settigns for this Plugin!");
                    }
                    // Drops the cache so the next oSettings read reloads the values just saved
                    // instead of returning the older copy.
                    _oSettings = null;
                }
            }
        }

        private void _ItemBindingSource_CurrentItemChanged(object sender, EventArgs e)
        {
            // Current is null when the source is empty, and there is none when the host detached
            // it; the cast requires the list to hold IItem objects.
            IItem oItem = (IItem)_ItemBindingSource?.Current;
            if (oItem != null)
            {
				// Requires GetControl(1) to have run first, because the dictionary indexer throws
				// KeyNotFoundException for a missing key.
				dicControls[1].Text = oItem.ItmCode;
                if (_GetSecurityAreaRights != null)
                {
					// Passes the default value of PluginGenericSecurityAreas as text, once with
					// "1" and once with "2".
					_GetSecurityAreaRights(default(PluginGenericSecurityAreas).ToString(), "1");
					_GetSecurityAreaRights(default(PluginGenericSecurityAreas).ToString(), "2");
				}
            }
        }

        
    }
}
