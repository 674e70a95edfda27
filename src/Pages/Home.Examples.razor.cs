/*
 * Code-behind for the home page's examples, covering section navigation, a sample HMAC-SHA256
 * hash, loading the BelvaVia script, and calls to the Exato APIs. Sections are keys of TitlePages,
 * and the current one is kept in ActualVisibleContent and in the URL fragment. CriptografarSha256
 * writes _hash, which CheckBelvaViaValidationStatus then polls with. The Model fields feed both
 * the hash and the identity-validation query. GenerateExampleHash must therefore run before
 * SimulateRegisterUser, or the poll stops with a hash error.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using DalviVik.Responses;
using DalviVik.Resources;
using System.Runtime.CompilerServices;
using Microsoft.JSInterop;

namespace DalviVik.Pages
{
    public partial class Home : ComponentBase
    {
        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private IJSRuntime Js { get; set; }

        /// <summary>
        /// Sets the section at once, then after 100 ms forces a full reload of /#newPage.
        /// OnInitialized reads that fragment back and keeps it only if it is a TitlePages key.
        /// Being async void, the caller cannot await it.
        /// </summary>
        private async void ChangePage(string newPage)
        {
            ActualVisibleContent = newPage;

            await Task.Delay(100);

            Navigation.NavigateTo($"/#{newPage}", true);
        }

        /// <summary>
        /// Finds the title of the neighbouring section in TitlePages key order. With keys a, b, c
        /// and b current, next gives c's title and previous gives a's; at either end the result is
        /// empty. An unknown current section makes IndexOf return -1, so next yields the first
        /// title and previous yields empty.
        /// </summary>
        private string GetAdjacentPageTitle(bool next)
        {
            var keys = TitlePages.Keys.ToList();
            var currentIndex = keys.IndexOf(ActualVisibleContent);

            // Verifica se existe uma página próxima na direção especificada
            if (next && currentIndex < keys.Count - 1)
            {
                return TitlePages[keys[currentIndex + 1]];
            }
            else if (!next && currentIndex > 0)
            {
                return TitlePages[keys[currentIndex - 1]];
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses the same neighbour search as GetAdjacentPageTitle but returns the key, which fits
        /// ChangePage. An empty result means there is no neighbour in that direction.
        /// </summary>
        private string GetAdjacentPage(bool next)
        {
            var keys = TitlePages.Keys.ToList();
            var currentIndex = keys.IndexOf(ActualVisibleContent);

            // Verifica se existe uma página próxima na direção especificada
            if (next && currentIndex < keys.Count - 1)
            {
                return keys[currentIndex + 1];
            }
            else if (!next && currentIndex > 0)
            {
                return keys[currentIndex - 1];
            }

            return string.Empty;
        }

        /// <summary>
        /// Hashes only when both the test document and the private key are filled; otherwise _hash
        /// keeps its earlier value.
        /// </summary>
        private void GenerateExampleHash()
        {
            if (!string.IsNullOrEmpty(_testDocument) && !string.IsNullOrEmpty(_userPrivateKey))
            {
                CriptografarSha256();
            }
        }

        /// <summary>
        /// Computes HMAC-SHA256, keyed with the private key's UTF-8 bytes, over the document's
        /// UTF-8 bytes. The 32-byte result is stored as 64 uppercase hex characters in _hash. A
        /// non-numeric document leaves error text starting with "Erro" in _hash, which
        /// CheckBelvaViaValidationStatus tests for.
        /// </summary>
        private void CriptografarSha256()
        {
            string value;

            // The value hashed is Model.Cpf whenever it is non-null, else _testDocument; it must be
            // numeric.
            if (long.TryParse(Model.Cpf ?? _testDocument, out _))
            {
                // The string itself is hashed, not the parsed number, so leading zeros stay.
                // long.TryParse also rejects digit strings beyond the range of long.
                value = Model.Cpf ?? _testDocument;
            }
            else
            {
                _hash = "Erro: certifique-se de que informou apenas caracteres numéricos no campo de documento a ser checado.";

                return;
            }

            byte[] dataBytes = Encoding.UTF8.GetBytes(value);

            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(_userPrivateKey)))
            {
                byte[] hashBytes = hmac.ComputeHash(dataBytes);
                _hash = Convert.ToHexString(hashBytes);
            }
        }

        /// <summary>
        /// Bound from a posted form when there is one; otherwise OnInitialized creates an empty
        /// instance.
        /// </summary>
        [SupplyParameterFromForm]
        public PersonInfo Model { get; set; }


        protected override void OnInitialized()
        {
            var uri = new Uri(Navigation.Uri);
            var sectionId = uri.Fragment.TrimStart('#');

            if (!string.IsNullOrEmpty(sectionId) && TitlePages.Keys.Contains(sectionId))
            {
                ActualVisibleContent = sectionId;
            }

            // MarkupString renders the localized text as raw HTML rather than escaped text, so
            // these resource entries may carry markup.
            _includingTheSnippetInHtml = new MarkupString(Localizer["Including the Snippet in HTML"]);

            _generatingTheHash = new MarkupString(Localizer["Generating the Hash"]);

            _exampleOfUserRegistrationForm = new MarkupString(Localizer["Example of User Registration Form"]);

            Model ??= new();
        }

        /// <summary>
        /// Sends the token and form fields as one GET query to the identity-validation endpoint,
        /// then stores the deserialized reply as text. The full URL, token included, is kept in
        /// _identityValidationApiCompleteUri.
        /// </summary>
        private async Task CallIdentityValidationApi()
        {
            if (string.IsNullOrEmpty(_exatoApiToken))
            {
                _identityValidationResponse = "Erro: informe seu token de API da Exato Digital.";

                return;
            }

            using var client = new HttpClient();

            var uri = new StringBuilder();

            // Query values are URL encoded; a field left empty in the form is sent empty.
            uri.Append("https://api.exato.digital/br/exato/identity-validation");
            uri.Append("?token=");
            uri.Append(Uri.EscapeDataString(_exatoApiToken.Trim()));
            uri.Append("&cpf=");
            uri.Append(Uri.EscapeDataString(Model.Cpf?.Trim() ?? ""));
            uri.Append("&full_name=");
            uri.Append(Uri.EscapeDataString(Model.FullName?.Trim() ?? ""));
            uri.Append("&email=");
            uri.Append(Uri.EscapeDataString(Model.Email?.Trim() ?? ""));
            uri.Append("&phone_number=");
            // Spaces are removed from the phone number, so "11 99999 0000" is sent as 11999990000.
            uri.Append(Uri.EscapeDataString(Model.PhoneNumber?.Replace(" ", "").Trim() ?? ""));
            uri.Append("&format=json");

            var url = uri.ToString();
            _identityValidationApiCompleteUri = url;

            var response = await client.GetAsync(url);
            var jsonResponse = await response.Content.ReadAsStringAsync();
            var jsonParsed = JsonSerializer.Deserialize<IdentityValidationResponse>(jsonResponse);

            _identityValidationResponse = jsonParsed.ToString();
        }

        /// <summary>
        /// Runs only when both keys are present, then performs the identity validation and the
        /// status poll in turn.
        /// </summary>
        private async Task SimulateRegisterUser()
        {
            if (string.IsNullOrEmpty(UserPublicKey) || string.IsNullOrEmpty(_userPrivateKey))
            {
                return;
            }

            await CallIdentityValidationApi();

            await CheckBelvaViaValidationStatus();
        }

        private string _belvaViaValidationStatusCompleteUrl;
        private bool _scriptAdded = false;
        private bool _publicKeyIsReadOnly = false;

        /// <summary>
        /// Loads the BelvaVia script at most once per component instance. Later calls return early,
        /// so a changed key would not reach the script. That is why the key is recorded in
        /// _firstPublicKey and the key field becomes read-only.
        /// </summary>
        private async Task InjectScriptAsync()
        {
            if (string.IsNullOrEmpty(UserPublicKey))
            {
                return;
            }

            if (_scriptAdded)
            {
                return;
            }

            _firstPublicKey = UserPublicKey;

            // UserPublicKey is placed verbatim inside a JavaScript string literal. Doubled braces
            // are literal braces in this interpolated string.
            var inlineJavaScript =
@$"
window.ex_partner = {{
ex_belvavia_identity_key_id: ""{UserPublicKey}"",
}};
(function (w, d, src) {{
var h = d.getElementsByTagName(""head"")[0];
var s = d.createElement(""script""); s.src = src;
if (!w.exBelvaVia) h.appendChild(s);
else w.exBelvaVia.init();
}})(window, document, ""https://belvavia.exato.digital/belvavia.js"");";

            // The snippet runs through JavaScript eval. If exBelvaVia is already on window, it
            // calls init() again instead of appending a second script tag.
            await Js.InvokeAsync<object>("eval", inlineJavaScript);

            _scriptAdded = true; // Marcar o script como adicionado
            _publicKeyIsReadOnly = true; // Se tornar readonly as configurações de inject do js
        }

        /// <summary>
        /// Polls the status endpoint with the hash every three seconds until it reports APROVADO,
        /// VALIDACAO_EXPIRADA, REQUER_VALIDACAO_MANUAL, REPROVADO or NAO_IDENTIFICADO. A reply that
        /// deserializes to null ends the poll with "Erro".
        /// </summary>
        private async Task CheckBelvaViaValidationStatus()
        {
            // A failed hashing leaves its error text in _hash, which is no hash to poll with.
            if (string.IsNullOrEmpty(_hash) || _hash.StartsWith("Erro"))
            {
                _belvaViaValidationStatus = "Erro: Hash não gerada.";

                return;
            }

            // Clears the result of any earlier poll before starting a new one.
            if (!string.IsNullOrEmpty(_belvaViaValidationStatus))
            {
                _belvaViaValidationStatus = string.Empty;
            }

            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/json");

            // The hash is hex, so it goes into the query without URL encoding.
            var uri =
                $"https://api.exato.digital/belvavia/validation-identity/status" +
                $"?ex_belvavia_document_hmac_hash={_hash.Trim()}";

            _belvaViaValidationStatusCompleteUrl = uri;

            var currentStatus = string.Empty;

            // Any other status, including an empty one, keeps the loop going; apart from a null
            // reply, the terminal statuses are its only exit.
            while (currentStatus != "APROVADO" &&
                    currentStatus != "VALIDACAO_EXPIRADA" &&
                    currentStatus != "REQUER_VALIDACAO_MANUAL" &&
                    currentStatus != "REPROVADO" &&
                    currentStatus != "NAO_IDENTIFICADO")
            {
                var response = await client.GetAsync(uri);
                var jsonResponse = await response.Content.ReadAsStringAsync();

                var jsonParsed = JsonSerializer.Deserialize<BelvaViaValidationStatusResponse>(jsonResponse);

                if (jsonParsed == null)
                {
                    _belvaViaValidationStatus = "Erro";

                    return;
                }

                _belvaViaValidationStatus = jsonParsed.Status;
                _belvaViaValidationStatusJsonResponse = jsonParsed.ToString();

                currentStatus = jsonParsed.Status;

                // The page shows each reply while the poll goes on, not only when it ends.
                StateHasChanged();

                await Task.Delay(3000);
            }
        }
    }
}
