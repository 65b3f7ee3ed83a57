/*
 * Holds a user's login details and token along with the full user info from the server.
 */
using LorriNex.Core.APIModels;
using Newtonsoft.Json;

namespace LorriNex.Core.Models.Information;

public class UserInfo
{
    public string? Email { get; set; }
    public string? Password { get; set; }
    public string? Token { get; set; }
    public DateTime TokenExpiry { get; set; }
    public bool KeepLoggedIn { get; set; }

    public GetUserInfoResponse? FullUserInfo { get; set; }

    /// <summary>
    /// Builds a new Token from Token and TokenExpiry on every read, and is not written to JSON.
    /// </summary>
    [JsonIgnore] public Token? TokenField => new() { TokenField = Token, TokenExpiryField = TokenExpiry };
}
