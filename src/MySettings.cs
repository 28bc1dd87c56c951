using System.Configuration;

namespace DiagramDesigner
{
    /// <summary>
    /// The application's user settings, kept by ApplicationSettingsBase in the user's config file.
    /// </summary>
    internal sealed class MySettings : ApplicationSettingsBase
    {
        private static readonly MySettings defaultInstance = (MySettings)Synchronized(new MySettings());

        public static MySettings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The dynamic fonts path last given to the generate dialog.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string default_binary_path
        {
            get { return (string)this["default_binary_path"]; }
            set { this["default_binary_path"] = value; }
        }
    }
}
