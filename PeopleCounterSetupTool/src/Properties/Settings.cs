using System.Configuration;

namespace People_Counter_Setup_Tool.Properties
{
    /// <summary>
    /// The user's settings, kept between runs in the user's configuration file; the defaults
    /// stand in App.config.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings m_default = (Settings)ApplicationSettingsBase.Synchronized(new Settings());

        public static Settings Default
        {
            get
            {
                return m_default;
            }
        }

        /// <summary>
        /// The unit of measurement: read at startup, written back and saved at exit.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Metric")]
        public Global.UnitOfMeasurement Measurement
        {
            get
            {
                return (Global.UnitOfMeasurement)this["Measurement"];
            }
            set
            {
                this["Measurement"] = value;
            }
        }
    }
}
