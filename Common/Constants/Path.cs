/*
 * Builds a per-user settings folder path under the application data directory.
 */
namespace Common.Constants
{
    public class Path
    {
        public static string SettingDirectory { get; } = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "EvlaNix", "MotorControlTool");
    }
}
