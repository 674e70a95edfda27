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
    [Route("/")]
    public partial class Home : ComponentBase
    {
        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private IJSRuntime Js { get; set; }

        /// <summary>
        /// The visible section changes before the delay. NavigateTo with forceLoad true then
        /// reloads the page, and OnInitialized restores the section from the URL fragment.
        /// </summary>
        private async void ChangePage(string newPage)
        {
            ActualVisibleContent = newPage;

            await Task.Delay(100);

            Navigation.NavigateTo($"/#{newPage}", true);
        }

        private string GetAdjacentPageTitle(bool next)
        {
            // Neighbours follow TitlePages key order. If the current page is not a key, IndexOf
            // returns -1, so "next" gives the first key and "previous" gives an empty string.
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

            // An empty string means there is no page in that direction; callers can use it to hide
            // the link.
            return string.Empty;
        }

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

        private void GenerateExampleHash()
        {
            // Hashing runs only when both the document and the private key are present; otherwise
            // _hash keeps its previous value, which may be stale.
            if (!string.IsNullOrEmpty(_testDocument) && !string.IsNullOrEmpty(_userPrivateKey))
            {
                CriptografarSha256();
            }
        }

        private void CriptografarSha256()
        {
            string value;

            // Either field being numeric lets hashing proceed, but the value hashed is Model.Cpf
            // whenever it is non-null, even if only _testDocument parsed. So a numeric test
            // document with a non-numeric Cpf still hashes the Cpf text.
            if (long.TryParse(_testDocument, out long tempResult) || long.TryParse(Model.Cpf, out tempResult))
            {
                value = Model.Cpf ?? _testDocument;
            }
            else
            {
                _hash = "Erro: certifique-se de que informou apenas caracteres numéricos no campo de documento a ser checado.";

                return;
            }

            // The hash is HMAC-SHA256 keyed with the UTF-8 bytes of the private key over the UTF-8
            // document digits. Convert.ToHexString gives 64 uppercase hex characters for the
            // 32-byte digest.
            byte[] dataBytes = Encoding.UTF8.GetBytes(value);

            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(_userPrivateKey)))
            {
                byte[] hashBytes = hmac.ComputeHash(dataBytes);
                _hash = Convert.ToHexString(hashBytes);
            }
        }

        [SupplyParameterFromForm]
        public PersonInfo Model { get; set; }

        private MarkupString _includingTheSnippetInHtml;
        private MarkupString _generatingTheHash;
        private MarkupString _exampleOfUserRegistrationForm;

        protected override void OnInitialized()
        {
            // A fragment that is not a TitlePages key is ignored and the default section stays
            // visible.
            var uri = new Uri(Navigation.Uri);
            var sectionId = uri.Fragment.TrimStart('#');

            if (!string.IsNullOrEmpty(sectionId) && TitlePages.Keys.Contains(sectionId))
            {
                ActualVisibleContent = sectionId;
            }

            var includingTheSnippetInHtml = Localizer
                ["Including the Snippet in HTML"];
            // MarkupString renders the localized text as raw HTML, so these resource entries may
            // contain markup.
            _includingTheSnippetInHtml = new MarkupString(includingTheSnippetInHtml);

            var generatingTheHash = Localizer
                ["Generating the Hash"];
            _generatingTheHash = new MarkupString(generatingTheHash);

            var exampleOfUserRegistrationForm = Localizer
                ["Example of User Registration Form"];
            _exampleOfUserRegistrationForm = new MarkupString(exampleOfUserRegistrationForm);

            // Model may already be bound from a form post through SupplyParameterFromForm; only
            // create it when absent.
            Model ??= new();
        }

        private async Task CallIdentityValidationApi()
        {
            if (string.IsNullOrEmpty(_exatoApiToken))
            {
                _identityValidationResponse = "Erro: informe seu token de API da Exato Digital.";

                return;
            }

            using var client = new HttpClient();

            var uri = new StringBuilder();

            // Query values are appended without URL encoding, so spaces or '&' in name or email
            // change the query. A null Cpf, FullName, Email or PhoneNumber throws on Trim.
            uri.Append("https://api.exato.digital/br/exato/identity-validation");
            uri.Append("?token=");
            uri.Append(_exatoApiToken.Trim());
            uri.Append("&cpf=");
            uri.Append(Model.Cpf.Trim());
            uri.Append("&full_name=");
            uri.Append(Model.FullName.Trim());
            uri.Append("&email=");
            uri.Append(Model.Email.Trim());
            uri.Append("&phone_number=");
            // Spaces inside the phone number are removed, not only the leading and trailing ones.
            uri.Append(Model.PhoneNumber.Replace(" ", "").Trim());
            uri.Append("&format=json");

            var url = uri.ToString();
            _identityValidationApiCompleteUri = url;

            var response = await client.GetAsync(url);
            var jsonResponse = await response.Content.ReadAsStringAsync();
            var jsonParsed = JsonSerializer.Deserialize<IdentityValidationResponse>(jsonResponse);

            _identityValidationResponse = jsonParsed.ToString();
        }

        /// <summary>
        /// Registration needs both keys, then runs the identity validation call and afterwards
        /// polls the check status using the current _hash.
        /// </summary>
        private async Task SimulateRegisterUser()
        {
            if (string.IsNullOrEmpty(UserPublicKey) || string.IsNullOrEmpty(_userPrivateKey))
            {
                return;
            }

            // The status poll runs even if the identity call reported an error, since that method
            // only sets text.
            await CallIdentityValidationApi();

            await CheckBelvaViaValidationStatus();
        }

        private string _belvaViaValidationStatusCompleteUrl;
        private bool _forceEnrollment = false;
        private bool _onboarding = false;
        private bool _scriptAdded = false;
        private bool _publicKeyIsReadOnly = false;

        private async Task InjectScriptAsync()
        {
            if (string.IsNullOrEmpty(UserPublicKey))
            {
                return;
            }

            // The guard lets this method be called repeatedly, for example from each render, with
            // only the first call having an effect.
            if (_scriptAdded)
            {
                return;
            }

            // Remember the key the script was injected with. After injection the script is not
            // injected again for a different key, so the key field is made read-only.
            _firstPublicKey = UserPublicKey;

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

        private async Task CheckBelvaViaValidationStatus()
        {
            if (string.IsNullOrEmpty(_hash))
            {
                _belvaViaValidationStatus = "Erro: Hash não gerada.";

                return;
            }

            // Clearing the previous status first means a stale result is not shown while the new
            // poll starts.
            if (!string.IsNullOrEmpty(_belvaViaValidationStatus))
            {
                _belvaViaValidationStatus = string.Empty;
            }

            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/json");

            var uri =
                $"https://api.exato.digital/belvavia/validation-identity/status" +
                $"?ex_belvavia_document_hmac_hash={_hash.Trim()}";

            _belvaViaValidationStatusCompleteUrl = uri;

            var currentStatus = string.Empty;

            // The loop polls every 3 seconds until one of the five listed statuses comes back. Any
            // other status, including an empty or null one, keeps it polling with no upper bound,
            // and it has no cancellation.
            while (currentStatus != "APROVADO" &&
                    currentStatus != "VALIDACAO_EXPIRADA" &&
                    currentStatus != "REQUER_VALIDACAO_MANUAL" &&
                    currentStatus != "REPROVADO" &&
                    currentStatus != "NAO_IDENTIFICADO")
            {
                var response = await client.GetAsync(uri);
                var jsonResponse = await response.Content.ReadAsStringAsync();

                var jsonParsed = JsonSerializer.Deserialize<BelvaViaValidationStatusResponse>(jsonResponse);

                // A null deserialization ends polling with "Erro". A non-JSON body throws from
                // Deserialize instead and escapes to the caller.
                if (jsonParsed == null)
                {
                    _belvaViaValidationStatus = "Erro";

                    return;
                }

                _belvaViaValidationStatus = jsonParsed.Status;
                _belvaViaValidationStatusJsonResponse = jsonParsed.ToString();

                currentStatus = jsonParsed.Status;

                // The delay also runs after a terminal status arrives, so the method returns about
                // 3 seconds after the final reply.
                await Task.Delay(3000);
            }
        }

        private async Task AddExternalIdInList()
        {
            if (!string.IsNullOrEmpty(_externalIdForList))
            {
                _listExternalIds.Add(_externalIdForList);
            }
            _externalIdForList = string.Empty;
        }

        private async Task RemoveExternalIdInList(string externalId)
        {
            _listExternalIds.Remove(externalId);
        }

        private async Task CallListStatusValidationsApi()
        {
            var uri = new StringBuilder();

            // obrigatorio
            uri.Append("https://api.exato.digital/belvavia/identity-validation/list-status.json");

            // obrigatorio
            uri.Append("?public_key_id=");
            uri.Append(_publicKey.Trim());

            // opicional
            if (_listExternalIds.Count > 0)
            {
                // Each id becomes its own list_external_id parameter, for example two ids give
                // "&list_external_id=a&list_external_id=b".
                foreach (var externalId in _listExternalIds)
                {
                    uri.Append("&list_external_id=");
                    uri.Append(externalId.Trim());
                }
            }

            var url = uri.ToString();

            _listValidationStatusUrl = url;

            var client = new HttpClient();

            var response = await client.GetAsync(url);
            var jsonResponse = await response.Content.ReadAsStringAsync();
            var jsonParsed = JsonSerializer.Deserialize<ListValidationsStatusResponse>(jsonResponse);

            if (jsonParsed == null)
            {
                _listValidationsStatusResponse = "Erro";

                return;
            }

            if (jsonParsed != null && jsonParsed.Success == false)
            {
                var jsonOptions = new JsonSerializerOptions
                {
                    WriteIndented = true,
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };

                var formmatedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(jsonResponse),
                    jsonOptions);

                _listValidationsStatusResponse = formmatedJson;
            }
            else
            {
                _listValidationsStatusResponse = jsonParsed.ToString();
            }

            // The scroll task is not awaited, so the method can finish before scrolling and a JS
            // error there is not observed here.
            ScrollToElement("list-validations-status-response");
        }

        private async Task ScrollToElement(string componentId)
        {
            await Js.InvokeVoidAsync("scrollToElementById", componentId);
        }

        private async Task CheckValidationStatusByHash()
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/json");

            var uri =
                $"https://api.exato.digital/belvavia/validation-identity/status.json" +
                $"?ex_belvavia_document_hmac_hash={_checkHash.Trim()}";

            if (_checkSessionStartTimestamp != null)
            {
                // The timestamp is formatted as-is with a literal Z; no conversion to UTC is done
                // here.
                var sessionStartTimestamp = _checkSessionStartTimestamp.Value.ToString(@"yyyy-MM-ddTHH:mm:ssZ");

                uri += $"&ex_belvavia_session_start_timestamp={sessionStartTimestamp}";
            }

            _validationEntityStatusCompleteUrl = uri;

            var response = await client.GetAsync(uri);
            var jsonResponse = await response.Content.ReadAsStringAsync();
            var jsonParsed = JsonSerializer.Deserialize<BelvaViaValidationStatusResponse>(jsonResponse);

            if (jsonParsed == null)
            {
                _checkStatus = "Erro";

                return;
            }

            // A failed reply leaves _checkStatus unchanged and shows only the formatted body.
            if (jsonParsed != null && jsonParsed.Success == false)
            {
                var jsonOptions = new JsonSerializerOptions
                {
                    WriteIndented = true,
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };

                var formmatedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(jsonResponse),
                    jsonOptions);

                _validationEntityStatusResponse = formmatedJson;
            }
            else
            {
                _checkStatus = jsonParsed.Status;
                _validationEntityStatusResponse = jsonParsed.ToString();
            }

            ScrollToElement("validation-entity-status-response");
        }

        private async Task CheckValidationStatusByIdentityValidationId()
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/json");

            var uri =
                $"https://api.exato.digital/belvavia/validation-identity/status.json" +
                $"?id={_id.Trim()}";

            _validationEntityStatusCompleteUrl = uri;

            var response = await client.GetAsync(uri);
            var jsonResponse = await response.Content.ReadAsStringAsync();
            var jsonParsed = JsonSerializer.Deserialize<BelvaViaValidationStatusResponse>(jsonResponse);

            if (jsonParsed == null)
            {
                _checkStatus = "Erro";

                return;
            }

            if (jsonParsed != null && jsonParsed.Success == false)
            {
                var jsonOptions = new JsonSerializerOptions
                {
                    WriteIndented = true,
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };

                var formmatedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(jsonResponse),
                    jsonOptions);

                _validationEntityStatusResponse = formmatedJson;
            }
            else
            {
                _checkStatus = jsonParsed.Status;
                _validationEntityStatusResponse = jsonParsed.ToString();
            }

            ScrollToElement("validation-entity-status-response");
        }

        private async Task CheckValidationStatusByExternalId()
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/json");

            // obrigatorio
            var uri =
                $"https://api.exato.digital/belvavia/validation-identity/status.json" +
                $"?external_id={_checkExternalId.Trim()}" +
                $"&public_key_id={_checkPublicKey.Trim()}";

            _validationEntityStatusCompleteUrl = uri;

            var response = await client.GetAsync(uri);
            var jsonResponse = await response.Content.ReadAsStringAsync();
            var jsonParsed = JsonSerializer.Deserialize<BelvaViaValidationStatusResponse>(jsonResponse);

            if (jsonParsed == null)
            {
                _checkStatus = "Erro";

                return;
            }

            if (jsonParsed != null && jsonParsed.Success == false)
            {
                var jsonOptions = new JsonSerializerOptions
                {
                    WriteIndented = true,
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };

                var formmatedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(jsonResponse),
                    jsonOptions);

                _validationEntityStatusResponse = formmatedJson;
            }
            else
            {
                _checkStatus = jsonParsed.Status;
                _validationEntityStatusResponse = jsonParsed.ToString();
            }

            ScrollToElement("validation-entity-status-response");
        }

        private DateTime? _checkSessionStartTimestamp;

        private DateTime _filterFrom = DateTime.MinValue;
        private DateTime _filterTo = DateTime.MinValue;
        private int _filterSkip = 0;
        private int _filterStatus = -1;

        private async Task CallGerarUrlApi()
        {
            // Reset the shown reply to an empty response before the call, so an older result is
            // not left on screen.
            _gerarUrlApiResponse = new GerarUrlApiResponse().ToString();

            var uri = new StringBuilder();
            uri.Append("https://api.exato.digital/belvavia/gerar-url.json");
            uri.Append("?identity_key_id=");
            uri.Append(_publicKey.Trim());

            if (!string.IsNullOrEmpty(_cpf))
            {
                uri.Append("&cpf=");
                uri.Append(_cpf.Trim());
            }

            if (!string.IsNullOrEmpty(_externalId))
            {
                uri.Append("&external_id=");
                uri.Append(_externalId.Trim());
            }

            // Both flags are always sent, as lowercase "true" or "false".
            uri.Append("&force_enrollment=");
            uri.Append(_forceEnrollment.ToString().ToLower());

            uri.Append("&onboarding=");
            uri.Append(_onboarding.ToString().ToLower());

            if (!string.IsNullOrEmpty(_redirectUrl))
            {
                uri.Append("&redirect_url=");
                uri.Append(_redirectUrl.Trim());
            }

            var url = uri.ToString();

            _gerarUrlApiCompleteUri = url;

            var client = new HttpClient();

            var response = await client.GetAsync(url);
            var data = await response.Content.ReadAsStringAsync();

            var parsedResponse = JsonSerializer.Deserialize<GerarUrlApiResponse>(data);

            // A null parsedResponse falls to the else branch, where ToString throws.
            if (parsedResponse != null && parsedResponse.success == false)
            {
                var jsonOptions = new JsonSerializerOptions
                {
                    WriteIndented = true,
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };

                var formmatedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(data),
                    jsonOptions);

                _gerarUrlApiResponse = formmatedJson;
            }
            else
            {
                _gerarUrlApiResponse = parsedResponse.ToString();
            }

            ScrollToElement("gerar-url-api-response");
        }

        private async Task CallListValidationsApi()
        {
            // DateTime.MinValue means "no filter", so the parameter is left out. The format has no
            // seconds; an example value is 2024-05-01T13:45.000Z.
            var from = _filterFrom == DateTime.MinValue ? null : _filterFrom.ToString("yyyy-MM-ddTHH:mm.fffZ");
            var to = _filterTo == DateTime.MinValue ? null : _filterTo.ToString("yyyy-MM-ddTHH:mm.fffZ");

            var uri = new StringBuilder();
            uri.Append("https://api.exato.digital/belvavia/listar-validacao.json");
            uri.Append("?token=");
            uri.Append(_apiToken.Trim());

            if (!string.IsNullOrEmpty(_filterId))
            {
                uri.Append("&id=");
                uri.Append(_filterId.Trim());
            }

            if (from != null)
            {
                uri.Append("&from=");
                uri.Append(from);
            }

            if (to != null)
            {
                uri.Append("&to=");
                uri.Append(to);
            }

            // Skip is sent only when positive; take is always sent.
            if (_filterSkip > 0)
            {
                uri.Append("&skip=");
                uri.Append(_filterSkip.ToString());
            }

            uri.Append("&take=");
            uri.Append(_filterTake.ToString());

            if (!string.IsNullOrEmpty(_filterCpf))
            {
                uri.Append("&cpf=");
                uri.Append(_filterCpf.Trim());
            }

            // Status is always sent; its default of -1 is what goes out when no status is chosen.
            uri.Append("&status=");
            uri.Append(_filterStatus.ToString());

            if (!string.IsNullOrEmpty(_filterName))
            {
                uri.Append("&name=");
                uri.Append(_filterName.Trim());
            }

            var url = uri.ToString();
            _listValidationsCompleteUri = url;

            var client = new HttpClient();

            var response = await client.GetAsync(url);
            var data = await response.Content.ReadAsStringAsync();

            var parsedResponse = JsonSerializer.Deserialize<ListValidationsResponse>(data);

            if (parsedResponse == null)
            {
                _listValidationsResponse = "Erro";

                return;
            }

            if (parsedResponse != null && parsedResponse.success == false)
            {
                var jsonOptions = new JsonSerializerOptions
                {
                    WriteIndented = true,
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };

                var formmatedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(data),
                    jsonOptions);

                _listValidationsResponse = formmatedJson;
            }
            else
            {
                // Biometric and document image fields are overwritten before display, so the shown
                // JSON never carries them. Only the success path masks; the failure path shows the
                // raw body.
                foreach (var validationItem in parsedResponse.validation_items)
                {
                    validationItem.CapturaFacialFacemap = "informação ocultada";
                    validationItem.CapturaFacialImage = "informação ocultada";
                    validationItem.CapturaFacialReturnJson = "informação ocultada";

                    validationItem.ProcessarDocumentoDocumentData = "informação ocultada";
                    validationItem.ProcessarDocumentoIdScanFrontImage = "informação ocultada";
                    validationItem.ProcessarDocumentoReturnJson = "informação ocultada";
                    validationItem.ProcessarDocumentoIdScan = "informação ocultada";
                }

                _listValidationsResponse = parsedResponse.ToString();
            }

            ScrollToElement("list-validations-response");
        }

        private bool _isLoadingCallValidationDetailsApi = false;

        private async Task CallQueryValidationDetailsApi()
        {
            var uri = new StringBuilder();
            uri.Append("https://api.exato.digital/belvavia/consultar-detalhes-da-validacao.json");
            uri.Append("?token=");
            uri.Append(_apiToken.Trim());

            uri.Append("&id=");
            uri.Append(_filterId.Trim());

            uri.Append("&organizationExternalId=");
            uri.Append(_filterOrganizationExternalId.Trim());

            // The try wraps only the request. A failure clears the loading flag and shows nothing
            // new, and the scroll still runs.
            try
            {
                _isLoadingCallValidationDetailsApi = true;

                var url = uri.ToString();
                _validationDetailsCompleteUri = url;

                var client = new HttpClient();

                var response = await client.GetAsync(url);
                var jsonResponse = await response.Content.ReadAsStringAsync();
                var jsonPased = JsonSerializer.Deserialize<ValidationDetailsResponse>(jsonResponse);

                if (jsonPased == null)
                {
                    _validationDetailsResponse = "Erro";

                    // Returning inside try still runs finally, so the loading flag is cleared, but
                    // the scroll is skipped.
                    return;
                }

                if (jsonPased != null && jsonPased.Success == false)
                {
                    var jsonOptions = new JsonSerializerOptions
                    {
                        WriteIndented = true,
                        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                    };

                    var formmatedJson = JsonSerializer.Serialize(
                        JsonDocument.Parse(jsonResponse),
                        jsonOptions);

                    _validationDetailsResponse = formmatedJson;
                }
                else
                {
                    // Only the facial capture fields are masked here. The Validacao property is
                    // dereferenced without a null check.
                    jsonPased.Validacao.captura_facial_facemap = "informação ocultada";
                    jsonPased.Validacao.captura_facial_image = "informação ocultada";
                    jsonPased.Validacao.captura_facial_return_json = "informação ocultada";

                    _validationDetailsResponse = jsonPased.ToString();
                }
            }
            catch
            {
            }
            finally
            {
                _isLoadingCallValidationDetailsApi = false;
            }

            ScrollToElement("validation-details-response");
        }

        private int _cooldownMinutes = 0;
        private bool _isLoadingCallUpdateValidationStatusApi = false;

        private async Task CallUpdateValidationStatusApi()
        {
            var uri = new StringBuilder();
            
            uri.Append($"https://api.exato.digital/belvavia/verification/status/{_updateId.Trim()}");

            // The token travels in the JSON body, not the query. The update id is placed in the
            // URL path.
            var jsonBody = new
            {
                api_token = _apiToken,
                status = _newStatus,
                status_review_user_external_id = _updateUserExternalId.Trim(),
                status_review_reason = _statusReviewReason,
                status_cooldown_minutes = _cooldownMinutes,
                status_cooldown_reason = _cooldownReason,
                status_cooldown_user_name = _userName
            };

            // Body and URL are built before the loading flag is set, so a null field throws here
            // without touching the flag.
            var json = JsonSerializer.Serialize(jsonBody);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            _updateValidationStatusCompleteUri = uri.ToString();

            try
            {
                _isLoadingCallUpdateValidationStatusApi = true;

                var client = new HttpClient();

                var response = await client.PutAsync(uri.ToString(), content);
                var data = await response.Content.ReadAsStringAsync();
                var parsedResponse = JsonSerializer.Deserialize<UpdateValidationStatusResponse>(data);

                if (parsedResponse == null)
                {
                    _updateValidationStatusResponse = "Erro";

                    return;
                }

                if (parsedResponse != null && parsedResponse.Success == false)
                {
                    var jsonOptions = new JsonSerializerOptions
                    {
                        WriteIndented = true,
                        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                    };

                    var formmatedJson = JsonSerializer.Serialize(
                        JsonDocument.Parse(data),
                        jsonOptions);

                    _updateValidationStatusResponse = formmatedJson;
                }
                else
                {
                    _updateValidationStatusResponse = parsedResponse.ToString();
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                _isLoadingCallUpdateValidationStatusApi = false;
            }

            ScrollToElement("update-validation-status-response");
        }

        private bool _isLoadingCallDocumentForceStatusApi = false;

        private async Task CallDocumentForceStatusApi()
        {
            var uri = new StringBuilder();

            uri.Append("https://api.exato.digital/belvavia/identity-validations/document-force-status");

            // The CPF and user id are sent untrimmed; only the public key is trimmed.
            var jsonBody = new
            {
                cpf = _cpf,
                reason_for_rule= _reasonForRule,
                created_by_user_external_id = _createdByUserExternalId,
                public_key_id = _publicKey.Trim()
            };

            var json = JsonSerializer.Serialize(jsonBody);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            _documentForceStatusUrl = uri.ToString();

            try
            {
                _isLoadingCallDocumentForceStatusApi = true;

                var client = new HttpClient();

                var response = await client.PostAsync(uri.ToString(), content);
                var data = await response.Content.ReadAsStringAsync();
                var parsedResponse = JsonSerializer.Deserialize<DocumentForceStatusResponse>(data);

                if (parsedResponse == null)
                {
                    _documentForceStatusResponse = "Erro";

                    return;
                }

                if (parsedResponse != null && parsedResponse.Success == false)
                {
                    var jsonOptions = new JsonSerializerOptions
                    {
                        WriteIndented = true,
                        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                    };

                    var formmatedJson = JsonSerializer.Serialize(
                        JsonDocument.Parse(data),
                        jsonOptions);

                    _documentForceStatusResponse = formmatedJson;
                }
                else
                {
                    _documentForceStatusResponse = parsedResponse.ToString();
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                _isLoadingCallDocumentForceStatusApi = false;
            }

            ScrollToElement("force-manual-review-response");
        }

        private async Task CallUpdateValidationStatusApiDeprecated()
        {
            var uri = $"https://api.exato.digital/belvavia/atualizar-status-da-validacao?token={_apiToken.Trim()}";

            _updateValidationStatusCompleteUriDeprecated = uri;

            var client = new HttpClient();

            // This older endpoint takes the token in the query string and only id, status and user
            // id in the body.
            var jsonBody = new
            {
                id = _updateId.Trim(),
                status = _newStatus,
                userExternalId = _updateUserExternalId.Trim()
            };

            var json = JsonSerializer.Serialize(jsonBody);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(uri, content);
            var data = await response.Content.ReadAsStringAsync();

            var parsedResponse = JsonSerializer.Deserialize<UpdateValidationStatusResponse>(data);

            if (parsedResponse == null)
            {
                _updateValidationStatusResponseDeprecated = "Erro";

                return;
            }

            if (parsedResponse != null && parsedResponse.Success == false)
            {
                var jsonOptions = new JsonSerializerOptions
                {
                    WriteIndented = true,
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };

                var formmatedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(data),
                    jsonOptions);

                _updateValidationStatusResponseDeprecated = formmatedJson;
            }
            else
            {
                _updateValidationStatusResponseDeprecated = parsedResponse.ToString();
            }

            ScrollToElement("update-validation-status-response-deprecated");
        }
    }
}
