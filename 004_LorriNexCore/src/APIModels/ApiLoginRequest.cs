namespace LorriNex.Core.APIModels
{
    /// <summary>
    /// Credentials sent to the service's login call.
    /// </summary>
    public class ApiLoginRequest
    {
        public string PasswordField { get; set; }

        public string UserNameField { get; set; }
    }
}
