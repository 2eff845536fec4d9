// Stand-in for the host's plug-in SDK, which can't be had here: only the types and members that the
// plug-in uses, so that it builds and a stand-in host can load it.
namespace IBSPI
{
    public interface IIBSPI
    {
        string Name { get; }
    }
}

namespace IBS
{
    /// <summary>An item of the host's item maintenance.</summary>
    public interface IItem
    {
        string ItmCode { get; }
    }
}

namespace IBS_DAL
{
    /// <summary>The host's data context; this stand-in holds no data.</summary>
    public class IBSDataContext
    {
    }
}

namespace IBS_DAL.DataExtensions
{
    using System;
    using System.IO;
    using System.Reflection;

    public static class AssemblyExtensions
    {
        public static DateTime LastWriteTime(this Assembly oAssembly)
        {
            return File.GetLastWriteTime(oAssembly.Location);
        }

        public static Version AssemblyVersion(this Assembly oAssembly)
        {
            return oAssembly.GetName().Version;
        }
    }
}

namespace NORVORA.J2EventArg
{
    using System;

    public class DataHasChangesEventArgs : EventArgs
    {
    }
}

namespace J2BasePI.App_Library
{
    public enum enumPluginSettingsType
    {
        ProgramLevel
    }
}

namespace J2BasePI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using IBSPI;
    using IBS_DAL;
    using NORVORA.J2EventArg;
    using J2BasePI.App_Library;

    public interface iJ2BasePI
    {
        void PluginInitialized();
    }

    public interface iJ2GetSecurityAreaRightsPI
    {
        Func<string, string, bool> GetSecurityAreaRights { get; set; }
    }

    public enum PluginGenericSecurityAreas
    {
        General
    }

    /// <summary>The plug-in type that the host loads into its item maintenance.</summary>
    public interface iSPMargins : iJ2BasePI, IIBSPI
    {
        byte SortOrder { get; }
        bool Enabled { get; }
        string AboutAuthor { get; }
        string AboutCopyright { get; }
        string AboutDescription { get; }
        string AboutFullName { get; }
        DateTime AboutDate { get; }
        Version AboutVersion { get; }
        string DLLFile { get; }
        ContextMenuStrip ContextMenuStrip { get; }
        string ToolTipText { get; }
        Guid UID { get; }
        Image Logo { get; }
        IBSDataContext oDB { get; set; }
        BindingSource ItemBindingSource { get; set; }
        enumPluginSettingsType enuSettingsType { get; set; }
        string GetSuffixName { get; set; }
        Control GetControl(int RowNumber);
        void ItemSaving(object sender, CancelEventArgs e);
        void ItemSaved();
        void HasChangesHandler(object sender, DataHasChangesEventArgs e);
        void SaveSettings();
        void EditSettings();
        event CancelEventHandler PropertyGridSettings;
        event PluginSettingsEventHandler SettingsAction;
    }

    public delegate void PluginSettingsEventHandler(object sender, PluginSettingsEventArgs e);

    /// <summary>A settings read or save that the plug-in asks of the host; the host answers in
    /// SettingValue, and leaves it null when the action failed.</summary>
    public class PluginSettingsEventArgs : EventArgs
    {
        public enum enumSettingAction
        {
            SettingGet,
            SettingSave
        }

        public enumSettingAction SettingAction { get; set; }
        public object Plugin { get; set; }
        public string SettingName { get; set; }
        public string SettingValue { get; set; }
    }
}
