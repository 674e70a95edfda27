/*
 * Lists validations for a token with optional filters and shows the reply on the page.
 * CallListValidationsApi turns the filter fields into a query string and keeps the full URL in
 * _listValidationsCompleteUri. It then fetches and parses the reply: a reported failure shows the
 * raw body indented, and a success first overwrites the capture and document fields of every item
 * before showing the parsed reply's text.
 */
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using DalviVik.Responses;

namespace DalviVik.Pages
{
    public partial class ListValidations
    {
        string _apiToken = string.Empty;
        string _filterId = string.Empty;
        /// <summary>
        /// take is always sent and starts at 1; skip is sent only when above zero, and status is
        /// always sent, starting at -1.
        /// </summary>
        int _filterTake = 1;
        string _filterCpf = string.Empty;
        string _filterName = string.Empty;
        string _listValidationsCompleteUri = string.Empty;
        string _listValidationsResponse = new ListValidationsResponse().ToString();
        /// <summary>
        /// DateTime.MinValue marks a date filter as unset; unset dates are left out of the query.
        /// </summary>
        private DateTime _filterFrom = DateTime.MinValue;
        private DateTime _filterTo = DateTime.MinValue;
        private int _filterSkip = 0;
        private int _filterStatus = -1;

        private async Task CallListValidationsApi()
        {
            // Unset dates become null here, and the checks below use that to drop from and to; set
            // dates are appended without escaping.
            var from = _filterFrom == DateTime.MinValue ? null : _filterFrom.ToString("yyyy-MM-ddTHH:mm.fffZ");
            var to = _filterTo == DateTime.MinValue ? null : _filterTo.ToString("yyyy-MM-ddTHH:mm.fffZ");

            var uri = new StringBuilder();
            uri.Append("https://api.exato.digital/belvavia/listar-validacao.json");
            uri.Append("?token=");
            uri.Append(Uri.EscapeDataString(_apiToken.Trim()));

            if (!string.IsNullOrEmpty(_filterId))
            {
                uri.Append("&id=");
                uri.Append(Uri.EscapeDataString(_filterId.Trim()));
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

            // With token "t", no id, cpf or name, unset dates, skip 0, take 1 and status -1, the
            // query is ?token=t&take=1&status=-1.
            if (_filterSkip > 0)
            {
                uri.Append("&skip=");
                uri.Append(_filterSkip.ToString());
            }

            uri.Append("&take=");
            uri.Append(_filterTake.ToString());

            // Text filters are checked before trimming, so a value of only spaces is still sent,
            // as an empty value.
            if (!string.IsNullOrEmpty(_filterCpf))
            {
                uri.Append("&cpf=");
                uri.Append(Uri.EscapeDataString(_filterCpf.Trim()));
            }

            uri.Append("&status=");
            uri.Append(_filterStatus.ToString());

            if (!string.IsNullOrEmpty(_filterName))
            {
                uri.Append("&name=");
                uri.Append(Uri.EscapeDataString(_filterName.Trim()));
            }

            var url = uri.ToString();
            _listValidationsCompleteUri = url;

            var client = new HttpClient();

            var response = await client.GetAsync(url);
            var data = await response.Content.ReadAsStringAsync();

            var parsedResponse = JsonSerializer.Deserialize<ListValidationsResponse>(data);

            // A JSON null body shows the fixed text "Erro" and returns before the scroll.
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

                var formattedJson = JsonSerializer.Serialize(
                    JsonDocument.Parse(data),
                    jsonOptions);

                _listValidationsResponse = formattedJson;
            }
            else
            {
                // Each item's facial capture and document fields are overwritten in place with a
                // fixed placeholder text before ToString, so the shown text carries the
                // placeholder instead of those values.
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
    }
}
