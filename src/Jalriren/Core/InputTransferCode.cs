namespace Jalriren.Core
{
    /// <summary>
    /// A transfer code and password the server accepted, saved so player creation can send them.
    /// </summary>
    public class InputTransferCode : SavableSingleton<InputTransferCode>
    {
        public string code = string.Empty;
        public string password = string.Empty;
    }
}
