#pragma warning disable
using System.Threading.Tasks;

namespace Refit.Implementation
{
    /// <inheritdoc />
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::LorriNex.CoreRefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal static class GeneratedLorriNex_Core
    {
        /// <inheritdoc />
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::LorriNex.CoreRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class LorriNexCoreInterfacesICdnApi
            : global::LorriNex.Core.Interfaces.ICdnApi
        {
            /// <summary>
            /// Every call in this class goes through this builder. It turns a method name plus its
            /// parameter types into a function that takes the HttpClient and the argument array and
            /// returns the typed task.
            /// </summary>
            readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public global::System.Net.Http.HttpClient Client { get; }
            /// <inheritdoc />
            public LorriNexCoreInterfacesICdnApi(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
            {
                // Every request sends through this client, so its base address and default headers
                // apply to all three update-service calls.
                Client = client;
                // Each call below asks this builder afresh for its function. Nothing in this class
                // keeps a built function, so the builder is consulted on every request.
                this.requestBuilder = requestBuilder;
            }


            /// <inheritdoc />
            public Task<global::System.Collections.Generic.List<LorriNex.Core.APIModels.UpdateResponse>> RequestUpdateDetails(global::System.Collections.Generic.List<LorriNex.Core.APIModels.UpdateRequest> requests)
            {
                // The argument array is positional. Its order must follow the Type array passed to
                // BuildRestResultFuncForMethod on the next line, because the request builder
                // matches each value to its parameter by index.
                var arguments = new object[] { requests };
                // The method name string and the Type array together select one interface method,
                // so they must match its declared name and parameter types exactly. If a parameter
                // type is renamed or reordered without changing this array, the lookup no longer
                // finds the method. The cast must also match that method's declared return type,
                // or it fails at run time with an InvalidCastException.
                return ((Task<global::System.Collections.Generic.List<LorriNex.Core.APIModels.UpdateResponse>>)requestBuilder.BuildRestResultFuncForMethod("RequestUpdateDetails", new global::System.Type[] { typeof(global::System.Collections.Generic.List<LorriNex.Core.APIModels.UpdateRequest>) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::System.Collections.Generic.List<LorriNex.Core.APIModels.UpdateResponse>> RequestAllApps(string lorriNexVersion)
            {
                // The version string is the only value sent. Where it lands in the request (path,
                // query or header) is decided by the interface's attributes, not here.
                var arguments = new object[] { lorriNexVersion };
                // RequestAllApps yields the same list-of-UpdateResponse shape as
                // RequestUpdateDetails. Each entry carries an app name, version, update URL,
                // platform type and two icon strings, so one model reads both replies.
                return ((Task<global::System.Collections.Generic.List<LorriNex.Core.APIModels.UpdateResponse>>)requestBuilder.BuildRestResultFuncForMethod("RequestAllApps", new global::System.Type[] { typeof(string) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetFileResponse> GetFiles(global::System.Collections.Generic.List<LorriNex.Core.APIModels.GetFileRequest> requests)
            {
                // GetFiles takes a list but returns one GetFileResponse, unlike the two calls
                // above, which return a list of responses. The cast below has to keep that
                // difference.
                var arguments = new object[] { requests };
                // The returned task yields one GetFileResponse for the whole list of requests, so
                // the caller gets no separate reply per request.
                return ((Task<global::LorriNex.Core.APIModels.GetFileResponse>)requestBuilder.BuildRestResultFuncForMethod("GetFiles", new global::System.Type[] { typeof(global::System.Collections.Generic.List<LorriNex.Core.APIModels.GetFileRequest>) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::System.Collections.Generic.List<LorriNex.Core.APIModels.UpdateResponse>> global::LorriNex.Core.Interfaces.ICdnApi.RequestUpdateDetails(global::System.Collections.Generic.List<LorriNex.Core.APIModels.UpdateRequest> requests)
            {
                // This explicit interface member does the same thing as the public method above.
                // Both must resolve the same name and types, so a change to one has to be made to
                // the other as well.
                var arguments = new object[] { requests };
                // This class is private, so outside code can only hold it as ICdnApi. C# routes
                // interface calls to an explicit implementation whenever one exists, so this body
                // runs for them rather than the public method.
                return ((Task<global::System.Collections.Generic.List<LorriNex.Core.APIModels.UpdateResponse>>)requestBuilder.BuildRestResultFuncForMethod("RequestUpdateDetails", new global::System.Type[] { typeof(global::System.Collections.Generic.List<LorriNex.Core.APIModels.UpdateRequest>) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::System.Collections.Generic.List<LorriNex.Core.APIModels.UpdateResponse>> global::LorriNex.Core.Interfaces.ICdnApi.RequestAllApps(string lorriNexVersion)
            {
                // This explicit implementation mirrors the public RequestAllApps above. Keep the
                // two in step.
                var arguments = new object[] { lorriNexVersion };
                // As with RequestUpdateDetails, interface calls land here. A change made only to
                // the public RequestAllApps would not reach callers outside this file.
                return ((Task<global::System.Collections.Generic.List<LorriNex.Core.APIModels.UpdateResponse>>)requestBuilder.BuildRestResultFuncForMethod("RequestAllApps", new global::System.Type[] { typeof(string) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetFileResponse> global::LorriNex.Core.Interfaces.ICdnApi.GetFiles(global::System.Collections.Generic.List<LorriNex.Core.APIModels.GetFileRequest> requests)
            {
                // This explicit implementation mirrors the public GetFiles above. Keep the two in
                // step.
                var arguments = new object[] { requests };
                // Callers that hold an ICdnApi reach GetFiles only through this body, so this is
                // the one to check when their file requests behave unexpectedly.
                return ((Task<global::LorriNex.Core.APIModels.GetFileResponse>)requestBuilder.BuildRestResultFuncForMethod("GetFiles", new global::System.Type[] { typeof(global::System.Collections.Generic.List<LorriNex.Core.APIModels.GetFileRequest>) } )(Client, arguments));
            }
        }

        /// <inheritdoc />
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::LorriNex.CoreRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class LorriNexCoreInterfacesILorriNexApi
            : global::LorriNex.Core.Interfaces.ILorriNexApi
        {
            /// <summary>
            /// This class shares the same builder contract as the update-service class. Each method
            /// resolves its own name and parameter types through it.
            /// </summary>
            readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public global::System.Net.Http.HttpClient Client { get; }
            /// <inheritdoc />
            public LorriNexCoreInterfacesILorriNexApi(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
            {
                // The sign-in, document, workflow and licence calls below all reuse this one
                // client. Any authentication header set on it therefore reaches every call.
                Client = client;
                // All 28 calls below share this one builder. The name string and Type array each
                // call passes are all the builder has to pick the endpoint.
                this.requestBuilder = requestBuilder;
            }


            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.LoginResponse> Login(global::LorriNex.Core.APIModels.LoginRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Every call in this class sends four values in this fixed order: the request
                // body, sfClient, sfVersion and installGuid. Adding a parameter to the interface
                // means adding it here and to the Type array, at the same index.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // The Guid is boxed into the object array. The builder unboxes it using the
                // typeof(Guid) entry at index 3, so that entry must stay a Guid.
                return ((Task<global::LorriNex.Core.APIModels.LoginResponse>)requestBuilder.BuildRestResultFuncForMethod("Login", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.LoginRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.LogoutResponse> Logout(global::LorriNex.Core.APIModels.LogoutRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Logout has the same four-slot shape as Login. LicenseUtils fills those slots for
                // its Login call with the entry assembly's name and version and the config's
                // InstallId, using empty strings when the assembly or version is missing.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // The task yields a LogoutResponse. Nothing here clears a token stored in the
                // config, so any local sign-out has to happen in the caller.
                return ((Task<global::LorriNex.Core.APIModels.LogoutResponse>)requestBuilder.BuildRestResultFuncForMethod("Logout", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.LogoutRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetUserInfoResponse> GetUserInfo(global::LorriNex.Core.APIModels.GetUserInfoRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // GetUserInfoRequest carries the session Token and a user email, and both travel
                // in the first slot, apart from the three trailing values.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // The reply holds only a ResultField string, and any check of its value is left to
                // the caller.
                return ((Task<global::LorriNex.Core.APIModels.GetUserInfoResponse>)requestBuilder.BuildRestResultFuncForMethod("GetUserInfo", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetUserInfoRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetPendingDocumentsResponse> GetPendingDocuments(global::LorriNex.Core.APIModels.GetPendingDocumentsRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Every type in these arrays is written with global:: and its full namespace, so
                // typeof cannot bind to a same-named type from another namespace.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // The task is returned as the builder produced it. Any sorting or filtering of
                // pending documents happens in the caller.
                return ((Task<global::LorriNex.Core.APIModels.GetPendingDocumentsResponse>)requestBuilder.BuildRestResultFuncForMethod("GetPendingDocuments", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetPendingDocumentsRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.WorkflowSignResponse> WorkflowSign(global::LorriNex.Core.APIModels.WorkflowSignRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // The request goes into slot 0 untouched. This method neither checks it for null
                // nor adds a token to it.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // If the builder cannot resolve the name and types, it throws here before any task
                // exists. Otherwise the result or error comes back through the returned task.
                return ((Task<global::LorriNex.Core.APIModels.WorkflowSignResponse>)requestBuilder.BuildRestResultFuncForMethod("WorkflowSign", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.WorkflowSignRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.ApproveDocumentResponse> ApproveDocument(global::LorriNex.Core.APIModels.ApproveDocumentRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // ApproveDocument and RejectDocument differ in request type as well as in name, so
                // their Type arrays already point at different interface methods.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.ApproveDocumentResponse>)requestBuilder.BuildRestResultFuncForMethod("ApproveDocument", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.ApproveDocumentRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.RejectDocumentResponse> RejectDocument(global::LorriNex.Core.APIModels.RejectDocumentRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // RejectDocumentRequest fills slot 0 exactly as ApproveDocumentRequest does above.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.RejectDocumentResponse>)requestBuilder.BuildRestResultFuncForMethod("RejectDocument", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.RejectDocumentRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetNotificationsResponse> GetNotifications(global::LorriNex.Core.APIModels.GetNotificationsRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Each call sends a single notifications request. Nothing here polls or retries.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetNotificationsResponse>)requestBuilder.BuildRestResultFuncForMethod("GetNotifications", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetNotificationsRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetDocumentThumbnailResponse> GetDocumentThumbnail(global::LorriNex.Core.APIModels.GetDocumentThumbnailRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // The builder turns whatever the server sends back into a
                // GetDocumentThumbnailResponse before the task completes.
                return ((Task<global::LorriNex.Core.APIModels.GetDocumentThumbnailResponse>)requestBuilder.BuildRestResultFuncForMethod("GetDocumentThumbnail", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetDocumentThumbnailRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetVersionResponse> GetVersion(global::LorriNex.Core.APIModels.GetVersionRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // GetVersionRequest carries only the session Token, so the token is its only
                // content besides the three trailing values.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // The reply's VersionNumberField is a plain string, so any comparison with a local
                // version is left to the caller.
                return ((Task<global::LorriNex.Core.APIModels.GetVersionResponse>)requestBuilder.BuildRestResultFuncForMethod("GetVersion", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetVersionRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetCompletedInfoValuesResponse> GetCompletedInfoValues(global::LorriNex.Core.APIModels.GetCompletedInfoValuesRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetCompletedInfoValuesResponse>)requestBuilder.BuildRestResultFuncForMethod("GetCompletedInfoValues", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetCompletedInfoValuesRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetSharedWithMeValuesResponse> GetSharedWithMeValues(global::LorriNex.Core.APIModels.GetSharedWithMeValuesRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetSharedWithMeValuesResponse>)requestBuilder.BuildRestResultFuncForMethod("GetSharedWithMeValues", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetSharedWithMeValuesRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetDocResponse> GetDoc(global::LorriNex.Core.APIModels.GetDocRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // GetDoc takes a GetDocRequest in slot 0 and yields a GetDocResponse.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetDocResponse>)requestBuilder.BuildRestResultFuncForMethod("GetDoc", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetDocRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetAuditDocumentResponse> GetAuditDocument(global::LorriNex.Core.APIModels.GetAuditDocumentRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // GetAuditDocument and the GetDocumentAudit call below have near-identical names
                // but separate request and reply types. Mixing up either the name string or the
                // types sends the call to the wrong endpoint or makes the lookup fail.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetAuditDocumentResponse>)requestBuilder.BuildRestResultFuncForMethod("GetAuditDocument", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetAuditDocumentRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetDocumentAuditResponse> GetDocumentAudit(global::LorriNex.Core.APIModels.GetDocumentAuditRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // The reply type here is GetDocumentAuditResponse, not the
                // GetAuditDocumentResponse of the call above.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetDocumentAuditResponse>)requestBuilder.BuildRestResultFuncForMethod("GetDocumentAudit", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetDocumentAuditRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetSigningSettingsResponse> GetSigningSettings(global::LorriNex.Core.APIModels.GetSigningSettingsRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // GetSigningSettingsRequest carries only the session Token.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // The reply pairs a result string and a SigningType with SettingsListField, a list
                // of Key and Value strings. Being a list rather than a dictionary, it may hold the
                // same key more than once.
                return ((Task<global::LorriNex.Core.APIModels.GetSigningSettingsResponse>)requestBuilder.BuildRestResultFuncForMethod("GetSigningSettings", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetSigningSettingsRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetTemplateListResponse> GetPrepperTemplateList(global::LorriNex.Core.APIModels.GetTemplateListRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // TemplateFolderField selects which folder's templates come back, and the Token
                // travels alongside it in the same request.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // Each returned PrepperTemplateInformation gives one template's integer id and its
                // name.
                return ((Task<global::LorriNex.Core.APIModels.GetTemplateListResponse>)requestBuilder.BuildRestResultFuncForMethod("GetPrepperTemplateList", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetTemplateListRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetContactListResponse> GetContactList(global::LorriNex.Core.APIModels.GetContactListRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetContactListResponse>)requestBuilder.BuildRestResultFuncForMethod("GetContactList", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetContactListRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetDashBoardValuesResponse> GetDashBoardValues(global::LorriNex.Core.APIModels.Token request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Unlike most calls here, GetDashBoardValues takes a Token rather than a dedicated
                // request type. Its Type array therefore lists Token at index 0.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetDashBoardValuesResponse>)requestBuilder.BuildRestResultFuncForMethod("GetDashBoardValues", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.Token), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GetLicenseValidateValuesResponse> GetLicenseValidateValues(global::LorriNex.Core.APIModels.GetLicenseValidateValuesRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // The caller shown for this call is LicenseUtils.ValidateLorrinexLicense. It sets
                // isHybridField to true and trims one trailing slash from the server URL before
                // sending.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // Of the reply, that caller reads only LicenseTypeField. DocLimitField and
                // ResultField come back as strings but go unused there.
                return ((Task<global::LorriNex.Core.APIModels.GetLicenseValidateValuesResponse>)requestBuilder.BuildRestResultFuncForMethod("GetLicenseValidateValues", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetLicenseValidateValuesRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.CreateWorkflowResponse> CreateWorkflow(global::LorriNex.Core.APIModels.CreateWorkflowRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // CreateWorkflow and AddWorkflowStepV2 take separate request types, so a workflow
                // and each of its steps are sent as separate calls.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.CreateWorkflowResponse>)requestBuilder.BuildRestResultFuncForMethod("CreateWorkflow", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.CreateWorkflowRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.WorkflowStepResponse> AddWorkflowStepV2(global::LorriNex.Core.APIModels.WorkflowStepRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // WorkflowStepRequest carries one participant: action, cell, document id, email,
                // first and last name, proxy flag and the session Token.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // The reply holds a single ResultField string for the caller to check.
                return ((Task<global::LorriNex.Core.APIModels.WorkflowStepResponse>)requestBuilder.BuildRestResultFuncForMethod("AddWorkflowStepV2", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.WorkflowStepRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.DocPrepperResponse> DocPrepperAddFields(global::LorriNex.Core.APIModels.DocPrepperRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // DocPrepperAddFields and ApplyPrepperTemplate each take their own request type,
                // so their Type arrays differ from every other call here.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.DocPrepperResponse>)requestBuilder.BuildRestResultFuncForMethod("DocPrepperAddFields", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.DocPrepperRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.ApplyTemplateResponse> ApplyPrepperTemplate(global::LorriNex.Core.APIModels.ApplyTemplateRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.ApplyTemplateResponse>)requestBuilder.BuildRestResultFuncForMethod("ApplyPrepperTemplate", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.ApplyTemplateRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.InitiateFlowResponse> InitiateFlowNoInitialEmail(global::LorriNex.Core.APIModels.InitiateFlowRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // InitiateFlowNoInitialEmail and InitiateFlow share the same request and response
                // types. Only the method name string tells them apart, so swapping the names sends
                // the request to the other endpoint.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.InitiateFlowResponse>)requestBuilder.BuildRestResultFuncForMethod("InitiateFlowNoInitialEmail", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.InitiateFlowRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.InitiateFlowResponse> InitiateFlow(global::LorriNex.Core.APIModels.InitiateFlowRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // InitiateFlowRequest.DocIDField is a string, while WorkflowStepRequest.DocIDField
                // is an int, so a document id taken from a step has to be turned into text first.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // The reply type is the same as InitiateFlowNoInitialEmail's, and only its
                // ResultField string reports the outcome.
                return ((Task<global::LorriNex.Core.APIModels.InitiateFlowResponse>)requestBuilder.BuildRestResultFuncForMethod("InitiateFlow", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.InitiateFlowRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.TokenValidateResponse> TokenValidate(global::LorriNex.Core.APIModels.Token request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // TokenValidate also takes a Token as its first argument. Its Type array has to
                // say Token and not a request type.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.TokenValidateResponse>)requestBuilder.BuildRestResultFuncForMethod("TokenValidate", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.Token), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.GenerateAzureAdLinkResponse> GenerateAzureADLink(global::LorriNex.Core.APIModels.GenerateAzureAdLinkRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // The method name keeps the capital "AD" spelling of the interface member, even
                // though the request and response types spell it "Ad". The name lookup depends on
                // that exact casing.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GenerateAzureAdLinkResponse>)requestBuilder.BuildRestResultFuncForMethod("GenerateAzureADLink", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GenerateAzureAdLinkRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.LoginResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.Login(global::LorriNex.Core.APIModels.LoginRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Explicit interface members from here on repeat the public methods above, one for
                // one. Each must use the same name string, Type array and cast as its public twin.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // Outside callers such as LicenseUtils.Login can only hold this private class as
                // ILorriNexApi, so their Login calls run this body. The caller then stores the new
                // token only on a success result.
                return ((Task<global::LorriNex.Core.APIModels.LoginResponse>)requestBuilder.BuildRestResultFuncForMethod("Login", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.LoginRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.LogoutResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.Logout(global::LorriNex.Core.APIModels.LogoutRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // A new arguments array is built on every call, so concurrent calls share nothing
                // but the client and the builder.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                // Interface callers of Logout run this body. The public Logout above serves only
                // code inside this file.
                return ((Task<global::LorriNex.Core.APIModels.LogoutResponse>)requestBuilder.BuildRestResultFuncForMethod("Logout", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.LogoutRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetUserInfoResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetUserInfo(global::LorriNex.Core.APIModels.GetUserInfoRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // The request's email and Token are passed exactly as the caller set them, and
                // this body adds no values of its own.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetUserInfoResponse>)requestBuilder.BuildRestResultFuncForMethod("GetUserInfo", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetUserInfoRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetPendingDocumentsResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetPendingDocuments(global::LorriNex.Core.APIModels.GetPendingDocumentsRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Requests for pending documents from outside this file arrive here.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetPendingDocumentsResponse>)requestBuilder.BuildRestResultFuncForMethod("GetPendingDocuments", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetPendingDocumentsRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.WorkflowSignResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.WorkflowSign(global::LorriNex.Core.APIModels.WorkflowSignRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.WorkflowSignResponse>)requestBuilder.BuildRestResultFuncForMethod("WorkflowSign", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.WorkflowSignRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.ApproveDocumentResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.ApproveDocument(global::LorriNex.Core.APIModels.ApproveDocumentRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Approve requests from outside this file run this body, which keeps its own name
                // string separate from RejectDocument's.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.ApproveDocumentResponse>)requestBuilder.BuildRestResultFuncForMethod("ApproveDocument", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.ApproveDocumentRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.RejectDocumentResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.RejectDocument(global::LorriNex.Core.APIModels.RejectDocumentRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Reject requests from outside this file run this body, with RejectDocument's name
                // string and request type.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.RejectDocumentResponse>)requestBuilder.BuildRestResultFuncForMethod("RejectDocument", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.RejectDocumentRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetNotificationsResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetNotifications(global::LorriNex.Core.APIModels.GetNotificationsRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetNotificationsResponse>)requestBuilder.BuildRestResultFuncForMethod("GetNotifications", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetNotificationsRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetDocumentThumbnailResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetDocumentThumbnail(global::LorriNex.Core.APIModels.GetDocumentThumbnailRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetDocumentThumbnailResponse>)requestBuilder.BuildRestResultFuncForMethod("GetDocumentThumbnail", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetDocumentThumbnailRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetVersionResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetVersion(global::LorriNex.Core.APIModels.GetVersionRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Interface callers asking for the server's version arrive here, and the reply
                // holds the version only as a string.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetVersionResponse>)requestBuilder.BuildRestResultFuncForMethod("GetVersion", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetVersionRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetCompletedInfoValuesResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetCompletedInfoValues(global::LorriNex.Core.APIModels.GetCompletedInfoValuesRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetCompletedInfoValuesResponse>)requestBuilder.BuildRestResultFuncForMethod("GetCompletedInfoValues", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetCompletedInfoValuesRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetSharedWithMeValuesResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetSharedWithMeValues(global::LorriNex.Core.APIModels.GetSharedWithMeValuesRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetSharedWithMeValuesResponse>)requestBuilder.BuildRestResultFuncForMethod("GetSharedWithMeValues", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetSharedWithMeValuesRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetDocResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetDoc(global::LorriNex.Core.APIModels.GetDocRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetDocResponse>)requestBuilder.BuildRestResultFuncForMethod("GetDoc", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetDocRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetAuditDocumentResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetAuditDocument(global::LorriNex.Core.APIModels.GetAuditDocumentRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // As in the public pair, GetAuditDocument and GetDocumentAudit are kept apart here
                // only by their name strings and types.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetAuditDocumentResponse>)requestBuilder.BuildRestResultFuncForMethod("GetAuditDocument", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetAuditDocumentRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetDocumentAuditResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetDocumentAudit(global::LorriNex.Core.APIModels.GetDocumentAuditRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetDocumentAuditResponse>)requestBuilder.BuildRestResultFuncForMethod("GetDocumentAudit", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetDocumentAuditRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetSigningSettingsResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetSigningSettings(global::LorriNex.Core.APIModels.GetSigningSettingsRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Callers that read signing settings through the interface get the same three-part
                // reply from this body.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetSigningSettingsResponse>)requestBuilder.BuildRestResultFuncForMethod("GetSigningSettings", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetSigningSettingsRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetTemplateListResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetPrepperTemplateList(global::LorriNex.Core.APIModels.GetTemplateListRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Template-list requests from outside this file run this body. Its reply is the
                // same list of id and name pairs.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetTemplateListResponse>)requestBuilder.BuildRestResultFuncForMethod("GetPrepperTemplateList", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetTemplateListRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetContactListResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetContactList(global::LorriNex.Core.APIModels.GetContactListRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetContactListResponse>)requestBuilder.BuildRestResultFuncForMethod("GetContactList", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetContactListRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetDashBoardValuesResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetDashBoardValues(global::LorriNex.Core.APIModels.Token request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // As in the public member, the Token passed in slot 0 is the entire request.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetDashBoardValuesResponse>)requestBuilder.BuildRestResultFuncForMethod("GetDashBoardValues", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.Token), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GetLicenseValidateValuesResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GetLicenseValidateValues(global::LorriNex.Core.APIModels.GetLicenseValidateValuesRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // ValidateLorrinexLicense depends on what this body returns. A null
                // LicenseTypeField in the reply makes it answer DenyUsage unless its allowed list
                // contains null.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GetLicenseValidateValuesResponse>)requestBuilder.BuildRestResultFuncForMethod("GetLicenseValidateValues", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GetLicenseValidateValuesRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.CreateWorkflowResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.CreateWorkflow(global::LorriNex.Core.APIModels.CreateWorkflowRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.CreateWorkflowResponse>)requestBuilder.BuildRestResultFuncForMethod("CreateWorkflow", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.CreateWorkflowRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.WorkflowStepResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.AddWorkflowStepV2(global::LorriNex.Core.APIModels.WorkflowStepRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Each step added from outside this file goes through this body as one call per
                // participant.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.WorkflowStepResponse>)requestBuilder.BuildRestResultFuncForMethod("AddWorkflowStepV2", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.WorkflowStepRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.DocPrepperResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.DocPrepperAddFields(global::LorriNex.Core.APIModels.DocPrepperRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.DocPrepperResponse>)requestBuilder.BuildRestResultFuncForMethod("DocPrepperAddFields", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.DocPrepperRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.ApplyTemplateResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.ApplyPrepperTemplate(global::LorriNex.Core.APIModels.ApplyTemplateRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.ApplyTemplateResponse>)requestBuilder.BuildRestResultFuncForMethod("ApplyPrepperTemplate", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.ApplyTemplateRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.InitiateFlowResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.InitiateFlowNoInitialEmail(global::LorriNex.Core.APIModels.InitiateFlowRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Interface callers choose between the two initiate calls by which method they
                // call. Each explicit body keeps its own name string.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.InitiateFlowResponse>)requestBuilder.BuildRestResultFuncForMethod("InitiateFlowNoInitialEmail", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.InitiateFlowRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.InitiateFlowResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.InitiateFlow(global::LorriNex.Core.APIModels.InitiateFlowRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // The plain InitiateFlow request from outside this file runs here, with the same
                // request and reply types as the variant above.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.InitiateFlowResponse>)requestBuilder.BuildRestResultFuncForMethod("InitiateFlow", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.InitiateFlowRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.TokenValidateResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.TokenValidate(global::LorriNex.Core.APIModels.Token request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Token checks from outside this file run this body, with the Token itself as the
                // whole request.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.TokenValidateResponse>)requestBuilder.BuildRestResultFuncForMethod("TokenValidate", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.Token), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.GenerateAzureAdLinkResponse> global::LorriNex.Core.Interfaces.ILorriNexApi.GenerateAzureADLink(global::LorriNex.Core.APIModels.GenerateAzureAdLinkRequest request, string sfClient, string sfVersion, global::System.Guid installGuid)
            {
                // Interface calls for the AzureAD link land here and keep the same "AD" casing in
                // the name string.
                var arguments = new object[] { request, sfClient, sfVersion, installGuid };
                return ((Task<global::LorriNex.Core.APIModels.GenerateAzureAdLinkResponse>)requestBuilder.BuildRestResultFuncForMethod("GenerateAzureADLink", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.GenerateAzureAdLinkRequest), typeof(string), typeof(string), typeof(global::System.Guid) } )(Client, arguments));
            }
        }

        /// <inheritdoc />
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::LorriNex.CoreRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private class LorriNexCoreInterfacesILorriNexInternalAPI
            : global::LorriNex.Core.Interfaces.ILorriNexInternalAPI
        {
            /// <summary>
            /// This builder serves only the licence-validation call in this class.
            /// </summary>
            readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public global::System.Net.Http.HttpClient Client { get; }
            /// <inheritdoc />
            public LorriNexCoreInterfacesILorriNexInternalAPI(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
            {
                // This client is separate from the one in the main API class, so headers or a base
                // address set on the other client do not apply here.
                Client = client;
                // Only one method uses this builder. LicenseUtils reaches that method through the
                // object returned by ApiHelper.GetLorriNexInternalApi.
                this.requestBuilder = requestBuilder;
            }


            /// <inheritdoc />
            public Task<global::LorriNex.Core.APIModels.ValidateApplicationLicenseResponse> ValidateApplicationLicense(global::LorriNex.Core.APIModels.ValidateApplicationLicenseRequest request, string sfClient, string sfVersion)
            {
                // This call sends three values, with no installGuid. Its Type array has exactly
                // three entries to match; passing a fourth value would not line up with any
                // parameter.
                var arguments = new object[] { request, sfClient, sfVersion };
                // LicenseUtils.ValidateApplicationLicense supplies the app name and version inside
                // the request. It passes the entry assembly's name, or an empty string, as
                // sfClient, and the same version again as sfVersion.
                return ((Task<global::LorriNex.Core.APIModels.ValidateApplicationLicenseResponse>)requestBuilder.BuildRestResultFuncForMethod("ValidateApplicationLicense", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.ValidateApplicationLicenseRequest), typeof(string), typeof(string) } )(Client, arguments));
            }

            /// <inheritdoc />
            Task<global::LorriNex.Core.APIModels.ValidateApplicationLicenseResponse> global::LorriNex.Core.Interfaces.ILorriNexInternalAPI.ValidateApplicationLicense(global::LorriNex.Core.APIModels.ValidateApplicationLicenseRequest request, string sfClient, string sfVersion)
            {
                // This explicit implementation mirrors the public ValidateApplicationLicense
                // above, with the same three-argument shape.
                var arguments = new object[] { request, sfClient, sfVersion };
                // The reply carries Authorized, Result, a nullable ResultDescription and the
                // licence type, so callers must allow for ResultDescription being null.
                return ((Task<global::LorriNex.Core.APIModels.ValidateApplicationLicenseResponse>)requestBuilder.BuildRestResultFuncForMethod("ValidateApplicationLicense", new global::System.Type[] { typeof(global::LorriNex.Core.APIModels.ValidateApplicationLicenseRequest), typeof(string), typeof(string) } )(Client, arguments));
            }
        }
    }
}
#pragma warning restore
