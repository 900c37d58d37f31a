/*
 * Holds settings shared across the whole application in static fields. The measurement converter
 * and the measurement validation rule read unitmeasurement on every call.
 */
using System.Windows.Media;

namespace Global
{
    public static class GlobalData
    {
        public static ScaleTransform scale = new ScaleTransform();
        /// <summary>
        /// Starts as Metric, so values are shown in centimetres until this field is changed.
        /// </summary>
        public static UnitOfMeasurement unitmeasurement = UnitOfMeasurement.Metric;
        public static ConnectionMode connectionMode = ConnectionMode.IP;
        public static string CrashReportFolder = "CrashReports.pritara";

        public static void LoadAppSettings()
        {
        }

        public static void SaveAppSettings()
        {
        }
    }
}
