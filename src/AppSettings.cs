/*
 * Carries two app settings: the environment name, which defaults to "Production", and a
 * live-reload switch.
 */
namespace Blog
{
    public class AppSettings
    {
        public string Environment { get; set; } = "Production";
        public bool EnableLiveReload { get; set; }
    }
}
