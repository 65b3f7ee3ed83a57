// Stand-in for the LorriNex signing server, written for this project: the routes of
// AlvoDexAPIServiceRest.svc and LorriNexInternalAPIService.svc that the program and its libraries
// call, the app list of /Toolset and an RFC 3161 timestamp authority (POST /tsa). Bodies are
// Newtonsoft JSON as the client sends them (dates as \/Date(...)\/). State lives in memory
// (ServerState.cs). Its licence service always refuses and it reports no paid licence type.
// Run: dotnet run --project stubs/LorriNexServer -- --urls http://127.0.0.1:5080
using System.Globalization;
using LorriNex.Core.APIModels;
using LorriNex.Core.Enums;
using Newtonsoft.Json;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace LorriNexServer;

public static class StandInServer
{
    private const string Api = "/API/AlvoDexAPIServiceRest.svc/";
    private const string Success = "Success";

    private static readonly JsonSerializerSettings Json = new() { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };

    /// <summary>The state of the server last started (in this process).</summary>
    public static ServerState State { get; private set; } = new();

    /// <summary>The self-signed certificate of the timestamp authority last started.</summary>
    public static X509Certificate TsaCertificate { get; private set; } = null!;

    public static void Main(string[] args) => Build(args).Run();

    /// <summary>Starts a server on the url (port 0 picks a free one); app.Urls tells where it listens.</summary>
    public static WebApplication Start(string url)
    {
        var app = Build(["--urls", url]);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    private static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();
        var state = State = ServerState.Load(AppContext.BaseDirectory);
        var timestamps = TimestampGenerator();

        void Post<T>(string path, Func<T?, object> handle) => app.MapPost(path, async (HttpRequest request) =>
        {
            var input = JsonConvert.DeserializeObject<T>(await new StreamReader(request.Body).ReadToEndAsync(), Json);
            object answer;
            lock (state) answer = handle(input);
            return Results.Content(JsonConvert.SerializeObject(answer, Json), "application/json");
        });
        object Failed(string reason) => new { ResultField = reason };

        Post<LoginRequest>(Api + "Login", r =>
        {
            var account = state.Accounts.Find(a => a.Email.Equals(r?.UserNameField?.Trim(), StringComparison.OrdinalIgnoreCase));
            return account == null || account.Password != r!.PasswordField
                ? new LoginResponse { ResultField = "Invalid username or password" }
                : new LoginResponse { ResultField = Success, TokenField = state.Issue(account) };
        });

        Post<GetUserInfoRequest>(Api + "GetUserInformationV2", r =>
        {
            var account = state.Owner(r?.TokenField);
            if (account == null) return Failed("Invalid token");
            if (!account.Email.Equals(r!.UserEmailField, StringComparison.OrdinalIgnoreCase)) return Failed("Unknown user");
            return new { ResultField = Success, UserEmailField = account.Email, UserFirstNameField = account.FirstName, UserLastNameField = account.LastName };
        });

        Post<Token>(Api + "GetDashBoardValues", r =>
        {
            var account = state.Owner(r);
            if (account == null) return Failed("Invalid token");
            var documents = state.DocumentsOf(account);
            return new GetDashBoardValuesResponse
            {
                ResultField = Success,
                DocCountField = documents.Count,
                CirculatingField = documents.Count(d => d.Initiated),
                DraftsField = documents.Count(d => !d.Initiated)
            };
        });

        Post<GetContactListRequest>(Api + "GetContactList", r =>
        {
            var account = state.Owner(r?.TokenField);
            if (account == null) return Failed("Invalid token");
            var people = state.DocumentsOf(account).SelectMany(d => d.Steps)
                .DistinctBy(s => s.EmailField.ToLowerInvariant()).ToList();
            return new GetContactListResponse
            {
                ResultField = Success,
                ContactInfoField = people.Select((s, i) => new ContactInfo
                {
                    UserIDField = (i + 1).ToString(), UserEmailField = s.EmailField,
                    UserFirstNameField = s.FirstNameField, UserLastNameField = s.LastNameField
                }).ToList()
            };
        });

        Post<GetTemplateListRequest>(Api + "GetPrepperTemplateList", r =>
        {
            var account = state.Owner(r?.TokenField);
            return account == null ? Failed("Invalid token") : new GetTemplateListResponse { TemplateInformationValuesField = account.Templates };
        });

        Post<GetVersionRequest>(Api + "GetVersion", r => state.Owner(r?.TokenField) == null
            ? Failed("Invalid token")
            : new GetVersionResponse { VersionNumberField = typeof(StandInServer).Assembly.GetName().Version!.ToString() });

        Post<GetSigningSettingsRequest>(Api + "GetSigningSettings", r =>
        {
            var account = state.Owner(r?.TokenField);
            return account == null
                ? Failed("Invalid token")
                : new GetSigningSettingsResponse { ResultField = Success, SigningTypeField = account.SigningType, SettingsListField = account.SigningSettings };
        });

        // Every account is reported as Lite (1): this stand-in holds no paid licence.
        Post<GetLicenseValidateValuesRequest>(Api + "GetLicenseValidateValues", r =>
        {
            var account = state.Owner(r?.TokenField);
            return account == null
                ? Failed("Invalid token")
                : new GetLicenseValidateValuesResponse
                {
                    ResultField = Success, DocLimitField = account.DocLimit.ToString(),
                    LicenseTypeField = ((int)ApplicationLicenseType.Lite).ToString()
                };
        });

        Post<CreateWorkflowRequest>(Api + "CreateWorkflow", r =>
        {
            var account = state.Owner(r?.TokenField);
            if (account == null) return Failed("Invalid token");
            if (state.DocumentsOf(account).Count >= account.DocLimit) return Failed("Document limit reached");
            if (string.IsNullOrWhiteSpace(r!.DocNameField)) return Failed("Document name missing");
            var content = new byte[((r.DocField?.Length ?? 0) * 3 + 3) / 4];
            if (!Convert.TryFromBase64String(r.DocField ?? "", content, out var length) || length == 0)
                return Failed("Document missing or not base64");
            var id = state.Add(new StoredDocument
            {
                Owner = account.Email, DocName = r.DocNameField, Content = content[..length], Extension = r.ExtensionField,
                Message = r.MessageField, Priority = r.PriorityField, AutoRemind = r.AutoRemindField, DueDate = r.DueDateField
            });
            return new CreateWorkflowResponse { ResultField = Success, DocIDField = id };
        });

        Post<WorkflowStepRequest>(Api + "AddWorkflowStepV2", r =>
        {
            var account = state.Owner(r?.TokenField);
            if (account == null) return Failed("Invalid token");
            var document = state.OpenDocument(account, r!.DocIDField);
            if (document == null) return Failed("Unknown or started document");
            if (r.EmailField == null || !r.EmailField.Contains('@')) return Failed("Invalid email");
            if (!Enum.IsDefined(typeof(DocumentActions), r.ActionField)) return Failed("Invalid action");
            document.Steps.Add(r);
            return new WorkflowStepResponse { ResultField = Success };
        });

        Post<DocPrepperRequest>(Api + "DocPrepperAddFields", r =>
        {
            var account = state.Owner(r?.TokenField);
            if (account == null) return Failed("Invalid token");
            var document = state.OpenDocument(account, r!.DocIDField);
            if (document == null) return Failed("Unknown or started document");
            var signer = document.Steps.FindIndex(s => s.EmailField.Equals(r.UserEmailField, StringComparison.OrdinalIgnoreCase));
            if (signer < 0) return Failed("Signer is not on the document");
            double Number(string? text) => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : double.NaN;
            if (r.PageNumberField < 1 || !int.TryParse(r.DocFieldTypeField, out var type) || type < 0 ||
                !(Number(r.WidthField) > 0 && Number(r.HeightField) > 0 && Number(r.XCoordinateField) >= 0 && Number(r.YCoordinateField) >= 0))
                return Failed("Invalid field");
            document.Fields.Add(r);
            return new DocPrepperResponse
            {
                ResultField = Success, PrepperFieldIDField = ++state.LastFieldId, DocIDField = document.DocId, UserIDField = signer + 1,
                FieldTypeField = r.DocFieldTypeField, PageNumberField = r.PageNumberField, WidthField = r.WidthField,
                HeightField = r.HeightField, XCoordinateField = r.XCoordinateField, YCoordinateField = r.YCoordinateField
            };
        });

        Post<ApplyTemplateRequest>(Api + "ApplyPrepperTemplate", r =>
        {
            var account = state.Owner(r?.TokenField);
            if (account == null) return Failed("Invalid token");
            var document = state.OpenDocument(account, r!.DocIDField);
            if (document == null) return Failed("Unknown or started document");
            if (!account.Templates.Any(t => t.PrepperTemplateIDField == r.PrepperTemplateIDField)) return Failed("Unknown template");
            document.TemplateId = r.PrepperTemplateIDField;
            return new ApplyTemplateResponse { ResultField = Success };
        });

        object Initiate(InitiateFlowRequest? r, bool initialEmail)
        {
            var account = state.Owner(r?.TokenField);
            if (account == null) return Failed("Invalid token");
            var document = int.TryParse(r!.DocIDField, out var id) ? state.OpenDocument(account, id) : null;
            if (document == null) return Failed("Unknown or started document");
            if (document.Steps.Count == 0) return Failed("Document has no workflow steps");
            document.Initiated = true;
            document.InitialEmail = initialEmail;
            return new InitiateFlowResponse { ResultField = Success };
        }
        Post<InitiateFlowRequest>(Api + "InitiateFlow", r => Initiate(r, true));
        Post<InitiateFlowRequest>(Api + "InitiateFlow_No_Initial_Email", r => Initiate(r, false));

        // The licence service stand-in: it never authorizes.
        Post<ValidateApplicationLicenseRequest>("/API/LorriNexInternalAPIService.svc/ValidateApplicationLicense", r =>
            state.Owner(r?.TokenField) == null
                ? new ValidateApplicationLicenseResponse { Authorized = false, Result = "LoginRequired", ApplicationLicenseType = ApplicationLicenseType.Invalid }
                : new ValidateApplicationLicenseResponse
                {
                    Authorized = false, Result = "Refused", ApplicationLicenseType = ApplicationLicenseType.Invalid,
                    ResultDescription = $"{r!.ApplicationNameField} is refused: this licence service stand-in grants no licence."
                });

        Post<string>("/Toolset/RequestAllApps", _ => state.Apps);

        app.MapPost("/tsa", async (HttpRequest request) =>
        {
            using var body = new MemoryStream();
            await request.Body.CopyToAsync(body);
            TimeStampRequest query;
            try { query = new TimeStampRequest(body.ToArray()); }
            catch (Exception e) when (e is IOException or ArgumentException or TspException) { return Results.BadRequest(); }
            byte[] reply;
            lock (timestamps) reply = timestamps.Generate(query, BigInteger.ValueOf(DateTime.UtcNow.Ticks), DateTime.UtcNow).GetEncoded();
            return Results.Bytes(reply, "application/timestamp-reply");
        });

        app.MapGet("/state", () => Results.Content(JsonConvert.SerializeObject(state.Documents.Values, Json), "application/json"));
        return app;
    }

    /// <summary>A fresh RSA key and self-signed certificate (timeStamping EKU) for the timestamp authority.</summary>
    private static TimeStampResponseGenerator TimestampGenerator()
    {
        var keys = new RsaKeyPairGenerator();
        keys.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
        var pair = keys.GenerateKeyPair();
        var name = new X509Name("CN=LorriNex stand-in TSA");
        var certificate = new X509V3CertificateGenerator();
        certificate.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
        certificate.SetIssuerDN(name);
        certificate.SetSubjectDN(name);
        certificate.SetNotBefore(DateTime.UtcNow.AddDays(-1));
        certificate.SetNotAfter(DateTime.UtcNow.AddYears(1));
        certificate.SetPublicKey(pair.Public);
        certificate.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.id_kp_timeStamping));
        TsaCertificate = certificate.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private));
        var tokens = new TimeStampTokenGenerator(pair.Private, TsaCertificate, NistObjectIdentifiers.IdSha256.Id, "1.2.3.4.1");
        tokens.SetCertificates(CollectionUtilities.CreateStore(new[] { TsaCertificate }));
        return new TimeStampResponseGenerator(tokens, TspAlgorithms.Allowed);
    }
}
