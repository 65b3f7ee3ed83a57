/*
 * Declares the typed HTTP surface the client uses to talk to the signing server, and Refit
 * generates the implementation at run time, so no method here has a body. Each method pairs a
 * request model from LorriNex.Core.APIModels, serialized as the JSON body, with a response model
 * that Refit deserializes when the returned Task completes. The three trailing parameters carry no
 * payload data and become headers on each call, so callers must pass the client name, version and
 * install Guid every time. Under Refit's default settings, a non-success status comes out of the
 * awaited Task as an ApiException rather than as a response object.
 */
using System;
using System.Threading.Tasks;
using Refit;
using LorriNex.Core.APIModels;

namespace LorriNex.Core.Interfaces;

/// <summary>
/// Refit contract for the signing server. Every call is a POST with a JSON body, and the server
/// receives "Cache-Control: No-Cache" plus three client-identity headers: lorriNexClient,
/// clientVersion and clientInstallGuid. Keep header names and route paths exactly as written,
/// because Refit sends them verbatim, and a renamed method still hits the same route.
/// </summary>
public interface ILorriNexApi
{
    /// <summary>
    /// Here the method name and the route segment match, but several methods below differ from
    /// their routes. When tracing a server operation back to client code, search for the route
    /// string rather than the method name.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/Login")]
    [Headers("Cache-Control: No-Cache")]
    public Task<LoginResponse> Login(
        LoginRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// Logout has its own request and response types, separate from Login's, so adding or removing
    /// fields in one contract does not change how the other is serialized.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/Logout")]
    [Headers("Cache-Control: No-Cache")]
    public Task<LogoutResponse> Logout(
        LogoutRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// The C# name drops the V2 suffix that the route carries. Renaming the method leaves the call
    /// unchanged, but editing this attribute would send it to a different server operation.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/GetUserInformationV2")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetUserInfoResponse> GetUserInfo(
        GetUserInfoRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// The header values come from parameters rather than constants, so two calls can send
    /// different identities if callers pass different values. Callers must keep sfClient, sfVersion
    /// and installGuid consistent themselves.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/GetPendingDocuments")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetPendingDocumentsResponse> GetPendingDocuments(
        GetPendingDocumentsRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/WorkflowSign")]
    [Headers("Cache-Control: No-Cache")]
    public Task<WorkflowSignResponse> WorkflowSign(
        WorkflowSignRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// ApproveDocument and RejectDocument use separate routes and separate models. The action is
    /// chosen by which method is called, not by a flag inside one shared request.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/ApproveDocument")]
    [Headers("Cache-Control: No-Cache")]
    public Task<ApproveDocumentResponse> ApproveDocument(
        ApproveDocumentRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/RejectDocument")]
    [Headers("Cache-Control: No-Cache")]
    public Task<RejectDocumentResponse> RejectDocument(
        RejectDocumentRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/GetNotifications")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetNotificationsResponse> GetNotifications(
        GetNotificationsRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/GetDocumentThumbnail")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetDocumentThumbnailResponse> GetDocumentThumbnail(
        GetDocumentThumbnailRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// Even the version query carries the full set of identity headers, so a caller needs the
    /// install Guid before it can ask for the version.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/GetVersion")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetVersionResponse> GetVersion(
        GetVersionRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/GetCompletedInfoValues")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetCompletedInfoValuesResponse> GetCompletedInfoValues(
        GetCompletedInfoValuesRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/GetSharedWithMeValues")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetSharedWithMeValuesResponse> GetSharedWithMeValues(
        GetSharedWithMeValuesRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/GetDoc")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetDocResponse> GetDoc(
        GetDocRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// GetAuditDocument and GetDocumentAudit have near-identical names but distinct routes and
    /// distinct request types. Passing the wrong model to either one fails at compile time, which
    /// guards against calling the wrong route.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/GetAuditDocument")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetAuditDocumentResponse> GetAuditDocument(
        GetAuditDocumentRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/GetDocumentAudit")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetDocumentAuditResponse> GetDocumentAudit(
        GetDocumentAuditRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/GetSigningSettings")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetSigningSettingsResponse> GetSigningSettings(
        GetSigningSettingsRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// The models here are GetTemplateListRequest and GetTemplateListResponse, with no Prepper
    /// prefix. Look them up by those names, not by the method name.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/GetPrepperTemplateList")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetTemplateListResponse> GetPrepperTemplateList(
        GetTemplateListRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/GetContactList")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetContactListResponse> GetContactList(
        GetContactListRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// This call takes a bare Token instead of a request wrapper. Refit serializes the Token object
    /// itself as the body, so its properties sit at the top level of the JSON.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/GetDashBoardValues")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetDashBoardValuesResponse> GetDashBoardValues(
        Token request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/GetLicenseValidateValues")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GetLicenseValidateValuesResponse> GetLicenseValidateValues(
        GetLicenseValidateValuesRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/CreateWorkflow")]
    [Headers("Cache-Control: No-Cache")]
    public Task<CreateWorkflowResponse> CreateWorkflow(
        CreateWorkflowRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// The V2 suffix appears in both the method name and the route, but not in WorkflowStepRequest
    /// or WorkflowStepResponse. A later step contract would need new model names to avoid clashing
    /// with these.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/AddWorkflowStepV2")]
    [Headers("Cache-Control: No-Cache")]
    public Task<WorkflowStepResponse> AddWorkflowStepV2(
        WorkflowStepRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/DocPrepperAddFields")]
    [Headers("Cache-Control: No-Cache")]
    public Task<DocPrepperResponse> DocPrepperAddFields(
        DocPrepperRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// Like GetPrepperTemplateList, this method uses models without the Prepper prefix:
    /// ApplyTemplateRequest and ApplyTemplateResponse.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/ApplyPrepperTemplate")]
    [Headers("Cache-Control: No-Cache")]
    public Task<ApplyTemplateResponse> ApplyPrepperTemplate(
        ApplyTemplateRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// The C# name removes the underscores that the route contains. This method shares
    /// InitiateFlowRequest and InitiateFlowResponse with InitiateFlow below, so one request object
    /// can go to either operation, and only the route differs.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/InitiateFlow_No_Initial_Email")]
    [Headers("Cache-Control: No-Cache")]
    public Task<InitiateFlowResponse> InitiateFlowNoInitialEmail(
        InitiateFlowRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    [Post("/API/AlvoDexAPIServiceRest.svc/InitiateFlow")]
    [Headers("Cache-Control: No-Cache")]
    public Task<InitiateFlowResponse> InitiateFlow(
        InitiateFlowRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// Like GetDashBoardValues, this call posts a bare Token as the whole body, so changing the
    /// Token model changes the body of both requests.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/TokenValidate")]
    [Headers("Cache-Control: No-Cache")]
    public Task<TokenValidateResponse> TokenValidate(
        Token request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);

    /// <summary>
    /// The method name keeps the "AzureAD" casing of the route, while the model types spell it
    /// AzureAd. Only the route string is sent, so the two casings have no effect on the wire.
    /// </summary>
    [Post("/API/AlvoDexAPIServiceRest.svc/GenerateAzureADLink")]
    [Headers("Cache-Control: No-Cache")]
    public Task<GenerateAzureAdLinkResponse> GenerateAzureADLink(
        GenerateAzureAdLinkRequest request,
        [Header("lorriNexClient")] string sfClient,
        [Header("clientVersion")] string sfVersion,
        [Header("clientInstallGuid")] Guid installGuid);
}
