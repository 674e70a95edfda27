using DalviVik.Components;
using DalviVik.Enum;
using DalviVik.Extensions;
using DalviVik.Helpers;
using DalviVik.Responses;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using System.Net.Http;

namespace DalviVik.Pages
{
    public partial class Home
    {
        /// <summary>
        /// Section key of the content currently shown; it is one of the kebab-case keys used in
        /// TitlePages.
        /// </summary>
        public string ActualVisibleContent = "introduction";

        /// <summary>
        /// Maps each section's kebab-case anchor key to its title text. A key missing from this map
        /// has no title entry, so new sections need an entry here under the same key their anchor
        /// uses.
        /// </summary>
        public Dictionary<string, string> TitlePages = new Dictionary<string, string>
            {
                { "introduction", "Introduction Title" },
                { "snippet-implementation", "Snippet implementation title" },
                { "snippet-js", "Including the Snippet in HTML title" },
                { "hash", "Generating the Hash title" },
                { "formulario", "Example of User Registration Form title" },
                { "api-implementation", "BelvaVia Implementation via API Title" },
                { "api-url-gen", "Generating the URL for validation title" },
                { "api-validation-status", "Validation Status Check title" },
                { "api-list-validations", "Validation Listing title" },
                { "api-validation-details", "Validation Details title" },
                { "api-update-validation-status", "Update Validation Status title" },
                { "api-list-validations-status", "Validation Listing Status title" },
                { "api-force-manual-review", "Force Manual Review title" },
                { "webviews-implementation", "WebViews implementation title" },
                { "webview-portrait-mode", "Force Portrait Mode on WebView Screen Title" },
                { "webview-full-screen-space", "Ensure WebView Occupies Full Screen Space Title" },
                { "webview-configure-common-features", "Configure Commonly Used Features in WebViews Title" },
                { "webview-request-camera-permission", "Request Camera Permission Title" },
                { "webview-default-video-thumbnail", "Default Video Thumbnail Title" },
                { "webview-file-input-implementation", "File Input Implementation Title" },
                { "webview-handle-new-tab-links", "Handle New Tab Links Title" },
                { "acompanhamento", "Track BelvaVia validation response title" },
                { "user-redirection", "User Redirection Title" }
            };

        public string UserPublicKey = string.Empty;
        /// <summary>
        /// The response fields start out as the JSON of an empty response object, not an empty
        /// string, so the page shows a sample shape of the payload before any call is made.
        /// </summary>
        string _testDocument = string.Empty,
               _userPrivateKey = string.Empty,
               _hash = string.Empty,
               _bravelinApiToken = string.Empty,
               _identityValidationApiCompleteUri = string.Empty,
               _identityValidationResponse = new IdentityValidationResponse().ToString(),
               _firstPublicKey = string.Empty,
               _belvaViaValidationStatus = string.Empty,
               _belvaViaValidationStatusJsonResponse = new BelvaViaValidationStatusResponse().ToString();

        string _externalIdForList = string.Empty;
        List<string> _listExternalIds = new List<string>();
        string _listValidationStatusUrl = string.Empty;

        /// <summary>
        /// Working inputs and results for the URL generation, status, hash check and force-status
        /// examples. The response strings are seeded with empty-object JSON, like the fields above.
        /// </summary>
        string _publicKey = string.Empty, _cpf = string.Empty, _externalId = string.Empty, _createdByUserExternalId = string.Empty, _reasonForRule = string.Empty, _documentForceStatusUrl = string.Empty,
        _redirectUrl = string.Empty, _gerarUrlApiCompleteUri = string.Empty, _gerarUrlApiResponse = new GerarUrlApiResponse().ToString(), _checkHash = string.Empty, _checkExternalId = string.Empty, _checkPublicKey = string.Empty, _id = string.Empty, _checkStatus = string.Empty, _validationEntityStatusCompleteUrl = string.Empty, _validationEntityStatusResponse = new BelvaViaValidationStatusResponse().ToString(), _apiToken = string.Empty;

        string _filterId = string.Empty;
        /// <summary>
        /// Page size for the listing example; it starts at 1 so the first request asks for a single
        /// record.
        /// </summary>
        int _filterTake = 1;
        string _filterCpf = string.Empty;
        string _filterName = string.Empty;
        string _listValidationsCompleteUri = string.Empty;
        string _listValidationsResponse = new ListValidationsResponse().ToString();
        string _listValidationsStatusResponse = new ListValidationsStatusResponse().ToString();
        string _filterOrganizationExternalId = string.Empty;
        string _validationDetailsCompleteUri = string.Empty;
        string _validationDetailsResponse = new ValidationDetailsResponse().ToString();

        string _updateValidationStatusCompleteUri = string.Empty;

        string _updateValidationStatusCompleteUriDeprecated = string.Empty;
        string _updateValidationStatusResponse = new UpdateValidationStatusResponse().ToString();

        string _updateValidationStatusResponseDeprecated = new UpdateValidationStatusResponse().ToString();

        string _documentForceStatusResponse = new DocumentForceStatusResponse().ToString();

        /// <summary>
        /// The status update example starts with APROVACAO_MANUAL already selected.
        /// </summary>
        string _newStatus = "APROVACAO_MANUAL", _updateId = string.Empty, _updateUserExternalId = string.Empty, _statusReviewReason = string.Empty;

        string _cooldownReason = string.Empty;
        /// <summary>
        /// Sample webhook payload, serialized once and never reassigned, because it only
        /// illustrates what the webhook endpoint receives.
        /// </summary>
        readonly string _belvaViaValidationStatusJsonResponseWebHook = new BelvaViaValidationStatusResponseWebHook().ToString();

        string _userName = string.Empty;
        /// <summary>
        /// Holds the user data that comes back from the registration form example. The page lists
        /// its properties by reflecting over the getters declared on this type, so a new property
        /// shows up there automatically.
        /// </summary>
        public class PersonInfo
        {
            public PersonInfo() { }

            /// <summary>
            /// Nullable, so a form submitted without a CPF still produces an instance.
            /// </summary>
            public string? Cpf { get; set; }
            public string FullName { get; set; }
            public string Email { get; set; }
            public string PhoneNumber { get; set; }

        }
    }
}
