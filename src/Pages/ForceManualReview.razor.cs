/*
 * Posts a request that forces manual review for a cpf and shows the reply on the page.
 * CallDocumentForceStatusApi serializes the typed fields and the trimmed public key into a JSON
 * body and records the target URL for display. It then sends the request and stores either the
 * indented raw reply, on a reported failure, or the parsed reply's text in
 * _documentForceStatusResponse, then scrolls to the response element.
 */
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using DalviVik.Responses;
using Microsoft.AspNetCore.Components;

namespace DalviVik.Pages
{
    public partial class ForceManualReview
    {
        [Parameter]
        public string UserPublicKey { get; set; }

        string _cpf = string.Empty, _createdByUserExternalId = string.Empty, _reasonForRule = string.Empty, _documentForceStatusUrl = string.Empty;
        string _documentForceStatusResponse = new DocumentForceStatusResponse().ToString();

        /// <summary>
        /// The key comes from this component's own UserPublicKey parameter, not from
        /// _userPublicKey; it must be non-null before a call, since Trim runs on it.
        /// </summary>
        string _publicKey => UserPublicKey;

        private bool _isLoadingCallDocumentForceStatusApi = false;

        private async Task CallDocumentForceStatusApi()
        {
            var uri = new StringBuilder();

            uri.Append("https://api.exato.digital/belvavia/identity-validations/document-force-status");

            // Member names become JSON property names unchanged, because the default serializer
            // options apply no naming policy; only the public key is trimmed.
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
                // Set inside try so the finally below clears it on success, on the early null
                // return and on any exception.
                _isLoadingCallDocumentForceStatusApi = true;

                var client = new HttpClient();

                var response = await client.PostAsync(uri.ToString(), content);
                var data = await response.Content.ReadAsStringAsync();
                var parsedResponse = JsonSerializer.Deserialize<DocumentForceStatusResponse>(data);

                // Deserialize gives null when the body is the JSON literal null; this path returns
                // before the scroll at the end.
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

                    var formattedJson = JsonSerializer.Serialize(
                        JsonDocument.Parse(data),
                        jsonOptions);

                    _documentForceStatusResponse = formattedJson;
                }
                else
                {
                    _documentForceStatusResponse = parsedResponse.ToString();
                }
            }
            catch
            {
            }
            finally
            {
                _isLoadingCallDocumentForceStatusApi = false;
            }

            ScrollToElement("force-manual-review-response");
        }
    }
}
