/*
 * Holds the Home page's state: which section is shown, the title text for each section key, and
 * string fields for keys, a hash, a token, a validation URI and sample JSON responses. The JSON
 * samples start as the serialized form of freshly constructed response objects, so they show each
 * field with its empty or zero value.
 */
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
        /// Key of the section shown first. It has to match a TitlePages key, as "introduction"
        /// does.
        /// </summary>
        public string ActualVisibleContent = "introduction";

        /// <summary>
        /// Maps section keys to title text; for example, "hash" yields "Generating the Hash title".
        /// The initializer calls Add, so a repeated key throws ArgumentException when the page is
        /// created, and indexing with an unknown key throws KeyNotFoundException.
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
        /// All of these start empty except the two JSON fields, which begin as ToString output of
        /// new response objects. For example, IdentityValidationResponse gives "Result": null and
        /// "Date": "0001-01-01T00:00:00".
        /// </summary>
        string _testDocument = string.Empty,
               _userPrivateKey = string.Empty,
               _hash = string.Empty,
               _exatoApiToken = string.Empty,
               _identityValidationApiCompleteUri = string.Empty,
               _identityValidationResponse = new IdentityValidationResponse().ToString(),
               _firstPublicKey = string.Empty,
               _belvaViaValidationStatus = string.Empty,
               _belvaViaValidationStatusJsonResponse = new BelvaViaValidationStatusResponse().ToString();

        /// <summary>
        /// Readonly, so it stays the default webhook sample for the page's lifetime.
        /// </summary>
        readonly string _belvaViaValidationStatusJsonResponseWebHook = new BelvaViaValidationStatusResponseWebHook().ToString();

        /// <summary>
        /// Form model with an explicit parameterless constructor. Only Cpf is nullable, but the
        /// other strings also start as null because nothing assigns them.
        /// </summary>
        public class PersonInfo
        {
            public PersonInfo() { }

            public string? Cpf { get; set; }
            public string FullName { get; set; }
            public string Email { get; set; }
            public string PhoneNumber { get; set; }

        }
    }
}
