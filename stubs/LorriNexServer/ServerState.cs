// Stand-in for the LorriNex signing server's records, written for this project (see Program.cs):
// the accounts (accounts.json), the applications (apps.json), the sessions it issued and the
// documents released to it, all kept in memory.
using System.Security.Cryptography;
using LorriNex.Core.APIModels;
using LorriNex.Core.Enums;
using Newtonsoft.Json;

namespace LorriNexServer;

public class Account
{
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public int DocLimit { get; set; }
    public SigningType SigningType { get; set; }
    public List<SigningDictionary> SigningSettings { get; set; } = [];
    public List<PrepperTemplateInformation> Templates { get; set; } = [];
}

public class Session
{
    public string Email { get; set; } = "";
    public DateTime Expiry { get; set; }
}

public class StoredDocument
{
    public int DocId { get; set; }
    public string Owner { get; set; } = "";
    public string DocName { get; set; } = "";
    public byte[] Content { get; set; } = [];
    public int Extension { get; set; }
    public string? Message { get; set; }
    public int Priority { get; set; }
    public int AutoRemind { get; set; }
    public DateTime? DueDate { get; set; }
    public List<WorkflowStepRequest> Steps { get; } = [];
    public List<DocPrepperRequest> Fields { get; } = [];
    public int? TemplateId { get; set; }
    public bool Initiated { get; set; }
    public bool InitialEmail { get; set; }
}

public class ServerState
{
    public List<Account> Accounts { get; init; } = [];
    public List<UpdateResponse> Apps { get; init; } = [];
    public Dictionary<string, Session> Sessions { get; } = new();
    public Dictionary<int, StoredDocument> Documents { get; } = new();
    public int LastFieldId { get; set; }
    private int _lastDocId = 1000;

    public static ServerState Load(string folder) => new()
    {
        Accounts = JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(Path.Combine(folder, "accounts.json")))!,
        Apps = JsonConvert.DeserializeObject<List<UpdateResponse>>(File.ReadAllText(Path.Combine(folder, "apps.json")))!
    };

    /// <summary>A random token for the account, valid for eight hours.</summary>
    public Token Issue(Account account)
    {
        var token = new Token
        {
            TokenField = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)),
            TokenExpiryField = DateTime.Now.AddHours(8)
        };
        Sessions[token.TokenField] = new Session { Email = account.Email, Expiry = token.TokenExpiryField };
        return token;
    }

    /// <summary>The account of a token this server issued and that has not expired, else null.</summary>
    public Account? Owner(Token? token) =>
        token?.TokenField != null && Sessions.TryGetValue(token.TokenField, out var session) && session.Expiry > DateTime.Now
            ? Accounts.Find(account => account.Email == session.Email)
            : null;

    public List<StoredDocument> DocumentsOf(Account account) =>
        Documents.Values.Where(document => document.Owner == account.Email).OrderBy(document => document.DocId).ToList();

    /// <summary>The account's document with this id that has not been started yet, else null.</summary>
    public StoredDocument? OpenDocument(Account account, int docId) =>
        Documents.TryGetValue(docId, out var document) && document.Owner == account.Email && !document.Initiated
            ? document
            : null;

    public int Add(StoredDocument document)
    {
        document.DocId = ++_lastDocId;
        Documents[document.DocId] = document;
        return document.DocId;
    }
}
