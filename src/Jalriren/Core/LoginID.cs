namespace Jalriren.Core
{
    /// <summary>
    /// The device's login id, saved after player creation; empty until then.
    /// </summary>
    public class LoginID : SavableSingleton<LoginID>
    {
        public string uuid = string.Empty;
    }
}
