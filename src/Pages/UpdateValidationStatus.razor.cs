/*
 * Changes a validation's status through two endpoints, each with its own URL and response text so
 * their panels show independently. CallUpdateValidationStatusApi sends a PUT with the id in the
 * path and the token, status, reviewer and cooldown fields in a JSON body.
 * CallUpdateValidationStatusApiDeprecated sends a POST with the token in the query and only id,
 * status and external user id in the body. Both read the same _apiToken, _updateId, _newStatus and
 * _updateUserExternalId fields, and each shows the indented raw body on a reported failure or the
 * parsed reply's text on success.
 */
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using DalviVik.Responses;

namespace DalviVik.Pages
{
    public partial class UpdateValidationStatus
    {
        string _apiToken = string.Empty;
        string _updateValidationStatusCompleteUri = string.Empty;

        string _updateValidationStatusCompleteUriDeprecated = string.Empty;
        string _updateValidationStatusResponse = new UpdateValidationStatusResponse().ToString();

        string _updateValidationStatusResponseDeprecated = new UpdateValidationStatusResponse().ToString();

        /// <summary>
        /// _newStatus starts at "APROVACAO_MANUAL" and both calls send it exactly as held.
        /// </summary>
        string _newStatus = "APROVACAO_MANUAL", _updateId = string.Empty, _updateUserExternalId = string.Empty, _statusReviewReason = string.Empty;

        string _cooldownReason = string.Empty;
        string _userName = string.Empty;

        /// <summary>
        /// Cooldown minutes start at 0 and go out as a JSON number; only the PUT call sends the
        /// cooldown fields.
        /// </summary>
        private int _cooldownMinutes = 0;
        private bool _isLoadingCallUpdateValidationStatusApi = false;

        private async Task CallUpdateValidationStatusApi()
        {
            var uri = new StringBuilder();
            
            // Escaping keeps the id a single path segment: an id of "a/b" becomes a%2Fb.
            uri.Append($"https://api.exato.digital/belvavia/verification/status/{Uri.EscapeDataString(_updateId.Trim())}");

            // Property names are written as declared, since the default options apply no naming
            // policy; only the reviewer external id is trimmed, and the token, reasons and user
            // name are sent as typed.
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

            var json = JsonSerializer.Serialize(jsonBody);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            // The URL is recorded before sending, so the page shows it even when the request
            // fails.
            _updateValidationStatusCompleteUri = uri.ToString();

            try
            {
                // Cleared in finally, so the flag resets after the early null return and after any
                // exception.
                _isLoadingCallUpdateValidationStatusApi = true;

                var client = new HttpClient();

                var response = await client.PutAsync(uri.ToString(), content);
                var data = await response.Content.ReadAsStringAsync();
                var parsedResponse = JsonSerializer.Deserialize<UpdateValidationStatusResponse>(data);

                // Null comes from a body that is the JSON literal null; returning here skips the
                // scroll.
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

                    var formattedJson = JsonSerializer.Serialize(
                        JsonDocument.Parse(data),
                        jsonOptions);

                    _updateValidationStatusResponse = formattedJson;
                }
                else
                {
                    _updateValidationStatusResponse = parsedResponse.ToString();
                }
            }
            catch
            {
            }
            finally
            {
                _isLoadingCallUpdateValidationStatusApi = false;
            }

            ScrollToElement("update-validation-status-response");
        }

        private async Task CallUpdateValidationStatusApiDeprecated()
        {
            // Here the token travels in the query string, trimmed and escaped, instead of in the
            // body.
            var uri = $"https://api.exato.digital/belvavia/atualizar-status-da-validacao?token={Uri.EscapeDataString(_apiToken.Trim())}";

            _updateValidationStatusCompleteUriDeprecated = uri;

            var client = new HttpClient();

            // Id and external user id are trimmed; the reason and cooldown fields are not part of
            // this request.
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

            // Same handling as the PUT call, but every outcome writes to the separate deprecated
            // response text.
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

                var formattedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(data),
                    jsonOptions);

                _updateValidationStatusResponseDeprecated = formattedJson;
            }
            else
            {
                _updateValidationStatusResponseDeprecated = parsedResponse.ToString();
            }

            ScrollToElement("update-validation-status-response-deprecated");
        }
    }
}
