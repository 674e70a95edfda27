/*
 * Looks up a validation's status in three ways against one status endpoint: by document hash with
 * an optional session start time, by validation id, or by external id plus public key. Each lookup
 * builds its query, records it in _validationEntityStatusCompleteUrl, fetches with a JSON Accept
 * header, and writes to the shared _validationEntityStatusResponse, so the panel shows whichever
 * lookup ran last. A success also copies the reply's Status into _checkStatus. A null parse sets
 * _checkStatus to "Erro" and leaves the response text as it was, while a reported failure changes
 * only the response text.
 */
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using DalviVik.Responses;

namespace DalviVik.Pages
{
    public partial class ValidationUrl
    {
        /// <summary>
        /// _checkPublicKey is held apart from _userPublicKey so the user can edit it; the response
        /// text starts as an empty reply's ToString text.
        /// </summary>
        string _checkHash = string.Empty, _checkExternalId = string.Empty, _checkPublicKey = string.Empty, _id = string.Empty, _checkStatus = string.Empty, _validationEntityStatusCompleteUrl = string.Empty, _validationEntityStatusResponse = new BelvaViaValidationStatusResponse().ToString();

        /// <summary>
        /// The lookup by external id starts with the public key typed on the home page.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Runs on every parameter update; copying only into an empty box keeps a typed key
            // from being overwritten, and clearing the box lets the next update refill it.
            if (string.IsNullOrEmpty(_checkPublicKey))
            {
                _checkPublicKey = _userPublicKey;
            }
        }
        private async Task CheckValidationStatusByHash()
        {
            // Each lookup makes its own client, which the using declaration disposes when the
            // method ends; the Accept header asks for a JSON reply.
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/json");

            var uri =
                $"https://api.exato.digital/belvavia/validation-identity/status.json" +
                $"?ex_belvavia_document_hmac_hash={Uri.EscapeDataString(_checkHash.Trim())}";

            // The session time is added only when set, formatted to whole seconds with T and Z
            // copied as literal characters, and appended without escaping.
            if (_checkSessionStartTimestamp != null)
            {
                var sessionStartTimestamp = _checkSessionStartTimestamp.Value.ToString(@"yyyy-MM-ddTHH:mm:ssZ");

                uri += $"&ex_belvavia_session_start_timestamp={sessionStartTimestamp}";
            }

            _validationEntityStatusCompleteUrl = uri;

            var response = await client.GetAsync(uri);
            var jsonResponse = await response.Content.ReadAsStringAsync();
            var jsonParsed = JsonSerializer.Deserialize<BelvaViaValidationStatusResponse>(jsonResponse);

            // A JSON null body sets _checkStatus to "Erro" but leaves the response text unchanged
            // and skips the scroll.
            if (jsonParsed == null)
            {
                _checkStatus = "Erro";

                return;
            }

            // On a reported failure _checkStatus keeps its previous value; only the response text
            // changes, to the raw body indented with relaxed escaping.
            if (jsonParsed != null && jsonParsed.Success == false)
            {
                var jsonOptions = new JsonSerializerOptions
                {
                    WriteIndented = true,
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };

                var formattedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(jsonResponse),
                    jsonOptions);

                _validationEntityStatusResponse = formattedJson;
            }
            else
            {
                // Status is copied out so the page can show it apart from the full reply text.
                _checkStatus = jsonParsed.Status;
                _validationEntityStatusResponse = jsonParsed.ToString();
            }

            ScrollToElement("validation-entity-status-response");
        }

        private async Task CheckValidationStatusByIdentityValidationId()
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/json");

            // Only the trimmed, escaped id is sent; this lookup reads neither the hash nor the
            // session time.
            var uri =
                $"https://api.exato.digital/belvavia/validation-identity/status.json" +
                $"?id={Uri.EscapeDataString(_id.Trim())}";

            _validationEntityStatusCompleteUrl = uri;

            var response = await client.GetAsync(uri);
            var jsonResponse = await response.Content.ReadAsStringAsync();
            var jsonParsed = JsonSerializer.Deserialize<BelvaViaValidationStatusResponse>(jsonResponse);

            // Same null handling as the hash lookup: _checkStatus becomes "Erro" and the scroll is
            // skipped.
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

                var formattedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(jsonResponse),
                    jsonOptions);

                _validationEntityStatusResponse = formattedJson;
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
            // The external id and public key are always sent, trimmed and escaped; an empty box
            // still sends its key with an empty value.
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/json");

            // obrigatorio
            var uri =
                $"https://api.exato.digital/belvavia/validation-identity/status.json" +
                $"?external_id={Uri.EscapeDataString(_checkExternalId.Trim())}" +
                $"&public_key_id={Uri.EscapeDataString(_checkPublicKey.Trim())}";

            _validationEntityStatusCompleteUrl = uri;

            var response = await client.GetAsync(uri);
            var jsonResponse = await response.Content.ReadAsStringAsync();
            var jsonParsed = JsonSerializer.Deserialize<BelvaViaValidationStatusResponse>(jsonResponse);

            // A JSON null body again sets only _checkStatus to "Erro" and returns before
            // scrolling.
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

                var formattedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(jsonResponse),
                    jsonOptions);

                _validationEntityStatusResponse = formattedJson;
            }
            else
            {
                _checkStatus = jsonParsed.Status;
                _validationEntityStatusResponse = jsonParsed.ToString();
            }

            ScrollToElement("validation-entity-status-response");
        }

        /// <summary>
        /// Null means no session time, which leaves that parameter out of the hash lookup; the
        /// other two lookups never read it.
        /// </summary>
        private DateTime? _checkSessionStartTimestamp;
    }
}
