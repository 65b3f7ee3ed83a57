/*
 * Backs a login form with translated labels and a "remember me" flag kept in the resolved
 * LorriNexConfig. Login sends the request to the API and stores the response in LoginResult. On
 * success it fills UserInfo, fetches the full user info and saves the config. Any exception is
 * reported to Sentry and yields false.
 */
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;
using LorriNex.Core.Interfaces;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.Models.Information;
using LorriNex.Translations;
using Sentry;
using IConfigFile = LorriNex.Core.Interfaces.IConfigFile;

namespace LorriNex.Core.UI.ViewModels;

public class LoginViewModel : BaseTranslatedViewModel, INotifyPropertyChanged
{
    public LoginViewModel()
    {
        // Starting with a "failed" result keeps LoginResult non-null before the first Login call.
        LoginResult = new LoginResponse() { ResultField = "failed" };
    }
    
    public string BtnLogin => LanguageUtils.Translated("btnLogin", "Log In");
    public string EmailTranslated => LanguageUtils.Translated("EmailHeader", "Email");
    public string PasswordTranslated => LanguageUtils.Translated("PasswordField", "Password");

    public LoginResponse LoginResult { get; private set; }

    public bool KeepLoggedInVal
    {
        get => Bootstrapper.Resolve<LorriNexConfig>().UserInfo.KeepLoggedIn;
        // The setter writes the flag onto the resolved config and starts the save on a background
        // task without awaiting it. Change notification is raised straight away.
        set
        {
            var config = Bootstrapper.Resolve<LorriNexConfig>();
            config.UserInfo.KeepLoggedIn = value;
            Task.Run(() => ConfigManager.UpdateConfig(config));
            OnPropertyChanged();
        }
    }

    public string KeepLoggedIn => LanguageUtils.Translated("RememberBox", "Remember Me");

    public async Task<bool> Login(LoginRequest request)
    {
        try
        {
            // The entry assembly's name and version are sent with the install id. Each becomes an
            // empty string when the entry assembly or its version is unavailable.
            LoginResult = await ApiHelper.GetLorriNexApi().Login(request, Assembly.GetEntryAssembly()?.GetName().Name??"", Assembly.GetEntryAssembly()?.GetName().Version?.ToString()??"", Bootstrapper.Resolve<LorriNexConfig>().InstallId);
            // The comparison ignores case. Any result other than "success" returns false and
            // leaves the config untouched.
            if (LoginResult.ResultField.ToLower() != "success")
            {
                return false;
            }
            var config = Bootstrapper.Resolve<LorriNexConfig>();
            config.UserInfo ??= new UserInfo();
            // The email is lowercased here and in the GetUserInfo request below, so the stored
            // email matches what was sent.
            config.UserInfo.Email = request.UserNameField.ToLowerInvariant();
            config.UserInfo.Password = request.PasswordField.EncryptSfText();
            config.UserInfo.Token = LoginResult.TokenField.TokenField;
            config.UserInfo.TokenExpiry = LoginResult.TokenField.TokenExpiryField;
            // If this call throws, the catch returns false. The fields set above stay on the
            // config object but are never saved.
            GetUserInfoResponse userInfo = await ApiHelper.GetLorriNexApi().GetUserInfo(new GetUserInfoRequest()
            {
                TokenField = LoginResult.TokenField,
                UserEmailField = request.UserNameField.ToLowerInvariant()
            }, Assembly.GetEntryAssembly()?.GetName().Name ?? "", Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "", Bootstrapper.Resolve<LorriNexConfig>().InstallId);
            config.UserInfo.FullUserInfo = userInfo;
            await ConfigManager.UpdateConfig(config);
            return true;
        }
        catch (System.Exception e)
        {
            // The breadcrumbs sit in their own try, so a failure while reading the config still
            // lets the exception be captured below.
            try {
                SentrySdk.AddBreadcrumb("Server " + Bootstrapper.Resolve<LorriNexConfig>().SettingsInformation.ServerUrl);
                SentrySdk.AddBreadcrumb("User " + System.Environment.UserName);
            }catch{}
            SentrySdk.CaptureException(e);
            return false;
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
