/*
 * Queries the status of validations for the home page's public key, optionally narrowed to
 * external ids that the user collects on the page. AddExternalIdInList and RemoveExternalIdInList
 * edit _listExternalIds, and CallListStatusValidationsApi later turns that list into repeated
 * query parameters. The reply is shown as the indented raw body on a reported failure or as the
 * parsed reply's text on success.
 */
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using DalviVik.Responses;

namespace DalviVik.Pages
{
    public partial class ListValidationsStatus
    {
        string _externalIdForList = string.Empty;
        List<string> _listExternalIds = new List<string>();
        string _listValidationStatusUrl = string.Empty;
        string _listValidationsStatusResponse = new ListValidationsStatusResponse().ToString();

        string _publicKey => _userPublicKey;
        private async Task AddExternalIdInList()
        {
            // Empty input is skipped and duplicates are kept; the input box is cleared either way.
            // Entries are stored as typed and trimmed only when the URL is built.
            if (!string.IsNullOrEmpty(_externalIdForList))
            {
                _listExternalIds.Add(_externalIdForList);
            }
            _externalIdForList = string.Empty;
        }

        private async Task RemoveExternalIdInList(string externalId)
        {
            // List.Remove drops only the first matching entry and does nothing when none matches.
            _listExternalIds.Remove(externalId);
        }

        private async Task CallListStatusValidationsApi()
        {
            var uri = new StringBuilder();

            // obrigatorio
            uri.Append("https://api.exato.digital/belvavia/identity-validation/list-status.json");

            // obrigatorio
            uri.Append("?public_key_id=");
            uri.Append(Uri.EscapeDataString(_publicKey.Trim()));

            // opicional
            if (_listExternalIds.Count > 0)
            {
                // Each id repeats the same key: ids "a" and "b c" add
                // &list_external_id=a&list_external_id=b%20c; an empty list sends only
                // public_key_id.
                foreach (var externalId in _listExternalIds)
                {
                    uri.Append("&list_external_id=");
                    uri.Append(Uri.EscapeDataString(externalId.Trim()));
                }
            }

            var url = uri.ToString();

            _listValidationStatusUrl = url;

            var client = new HttpClient();

            var response = await client.GetAsync(url);
            var jsonResponse = await response.Content.ReadAsStringAsync();
            var jsonParsed = JsonSerializer.Deserialize<ListValidationsStatusResponse>(jsonResponse);

            // A JSON null body shows "Erro" and returns without scrolling.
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

                var formattedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(jsonResponse),
                    jsonOptions);

                _listValidationsStatusResponse = formattedJson;
            }
            else
            {
                _listValidationsStatusResponse = jsonParsed.ToString();
            }

            ScrollToElement("list-validations-status-response");
        }
    }
}
