using System.Configuration;

namespace ResXer.Properties {
    /// <summary>
    /// Benutzereinstellungen: die zuletzt geöffneten Dateien.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase {
        static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default {
            get { return defaultInstance; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string RecentFiles0 {
            get { return (string)this["RecentFiles0"]; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string RecentFiles1 {
            get { return (string)this["RecentFiles1"]; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string RecentFiles2 {
            get { return (string)this["RecentFiles2"]; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string RecentFiles3 {
            get { return (string)this["RecentFiles3"]; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string RecentFiles4 {
            get { return (string)this["RecentFiles4"]; }
        }
    }
}
