/*
 * Builds a GET query for the URL-generation endpoint from the form fields and shows the reply.
 * CallGerarUrlApi first resets the response text to the empty reply's text and records the full
 * URL in _gerarUrlApiCompleteUri for display. Then it shows the indented raw body when the reply
 * reports failure, or the parsed reply's text otherwise, and scrolls to the response element.
 */
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using DalviVik.Responses;

namespace DalviVik.Pages
{
    public partial class GerarUrl
    {
        /// <summary>
        /// The response string is seeded with empty-object JSON, so the page shows a sample shape
        /// of the payload before any call is made.
        /// </summary>
        string _cpf = string.Empty, _externalId = string.Empty, _redirectUrl = string.Empty, _gerarUrlApiCompleteUri = string.Empty, _gerarUrlApiResponse = new GerarUrlApiResponse().ToString();

        /// <summary>
        /// _userPublicKey must be set before a call; it is trimmed, escaped and always sent as
        /// identity_key_id.
        /// </summary>
        string _publicKey => _userPublicKey;
        private bool _forceEnrollment = false;
        private bool _onboarding = false;

        private async Task CallGerarUrlApi()
        {
            // Resetting first replaces any earlier reply before the new request starts.
            _gerarUrlApiResponse = new GerarUrlApiResponse().ToString();

            var uri = new StringBuilder();
            uri.Append("https://api.exato.digital/belvavia/gerar-url.json");
            uri.Append("?identity_key_id=");
            uri.Append(Uri.EscapeDataString(_publicKey.Trim()));

            // Optional text fields are added only when non-empty, while both flags are always sent
            // in lowercase: key " k ", empty cpf, external id "a b" and both flags off give
            // ?identity_key_id=k&external_id=a%20b&force_enrollment=false&onboarding=false. A
            // value of only spaces passes the check and is sent empty after Trim.
            if (!string.IsNullOrEmpty(_cpf))
            {
                uri.Append("&cpf=");
                uri.Append(Uri.EscapeDataString(_cpf.Trim()));
            }

            if (!string.IsNullOrEmpty(_externalId))
            {
                uri.Append("&external_id=");
                uri.Append(Uri.EscapeDataString(_externalId.Trim()));
            }

            uri.Append("&force_enrollment=");
            uri.Append(_forceEnrollment.ToString().ToLower());

            uri.Append("&onboarding=");
            uri.Append(_onboarding.ToString().ToLower());

            if (!string.IsNullOrEmpty(_redirectUrl))
            {
                uri.Append("&redirect_url=");
                uri.Append(Uri.EscapeDataString(_redirectUrl.Trim()));
            }

            var url = uri.ToString();

            _gerarUrlApiCompleteUri = url;

            var client = new HttpClient();

            var response = await client.GetAsync(url);
            var data = await response.Content.ReadAsStringAsync();

            var parsedResponse = JsonSerializer.Deserialize<GerarUrlApiResponse>(data);

            // Failure replies are shown as the raw body, indented, with relaxed escaping so
            // non-ASCII text stays literal.
            if (parsedResponse != null && parsedResponse.success == false)
            {
                var jsonOptions = new JsonSerializerOptions
                {
                    WriteIndented = true,
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };

                var formattedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(data),
                    jsonOptions);

                _gerarUrlApiResponse = formattedJson;
            }
            else
            {
                _gerarUrlApiResponse = parsedResponse.ToString();
            }

            ScrollToElement("gerar-url-api-response");
        }
    }
}
