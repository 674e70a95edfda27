/*
 * Fetches the details of one validation by token, id and organization external id and shows them
 * on the page. CallQueryValidationDetailsApi builds the query and stores it in
 * _validationDetailsCompleteUri. Under a loading flag it fetches and parses the reply. A reported
 * failure shows the indented raw body, and a success shows the parsed reply with its facial
 * capture fields replaced.
 */
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using DalviVik.Responses;

namespace DalviVik.Pages
{
    public partial class ValidationDetailsUrl
    {
        string _apiToken = string.Empty;
        string _filterId = string.Empty;
        string _filterOrganizationExternalId = string.Empty;
        string _validationDetailsCompleteUri = string.Empty;
        string _validationDetailsResponse = new ValidationDetailsResponse().ToString();

        private bool _isLoadingCallValidationDetailsApi = false;

        private async Task CallQueryValidationDetailsApi()
        {
            var uri = new StringBuilder();
            uri.Append("https://api.exato.digital/belvavia/consultar-detalhes-da-validacao.json");
            uri.Append("?token=");
            uri.Append(Uri.EscapeDataString(_apiToken.Trim()));

            // All three parameters are always appended, even when empty: blank id and organization
            // id give &id=&organizationExternalId=.
            uri.Append("&id=");
            uri.Append(Uri.EscapeDataString(_filterId.Trim()));

            uri.Append("&organizationExternalId=");
            uri.Append(Uri.EscapeDataString(_filterOrganizationExternalId.Trim()));

            try
            {
                // The flag is cleared in finally, which covers the early null return and any
                // exception.
                _isLoadingCallValidationDetailsApi = true;

                var url = uri.ToString();
                _validationDetailsCompleteUri = url;

                var client = new HttpClient();

                var response = await client.GetAsync(url);
                var jsonResponse = await response.Content.ReadAsStringAsync();
                var jsonParsed = JsonSerializer.Deserialize<ValidationDetailsResponse>(jsonResponse);

                // A JSON null body shows "Erro" and returns before the scroll.
                if (jsonParsed == null)
                {
                    _validationDetailsResponse = "Erro";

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

                    _validationDetailsResponse = formattedJson;
                }
                else
                {
                    // The facial capture fields on Validacao are overwritten with a fixed
                    // placeholder text before ToString, so the shown text carries the placeholder
                    // instead of those values.
                    jsonParsed.Validacao.captura_facial_facemap = "informação ocultada";
                    jsonParsed.Validacao.captura_facial_image = "informação ocultada";
                    jsonParsed.Validacao.captura_facial_return_json = "informação ocultada";

                    _validationDetailsResponse = jsonParsed.ToString();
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
    }
}
