namespace DYMO.WebApi.Server.Services
{
    /// <summary>
    /// The web service's settings: the id of the process that hosts it (-1 while none), the port it tries first and
    /// the address it listens on (null: 127.0.0.1).
    /// </summary>
    public sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        public int Pid { get; set; } = -1;

        public int PortNumber { get; set; } = 41951;

        public string ServiceIp { get; set; }
    }
}
