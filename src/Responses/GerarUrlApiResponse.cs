/*
 * Models a URL-generation reply with snake_case keys and an indented JSON ToString.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    public class GerarUrlApiResponse
    {
        public bool success { get; set; }
        public string? message { get; set; }
        public string url { get; set; }
        public string short_url { get; set; }
        public string document { get; set; }
        public string document_base { get; set; }
        public string document_hmac_hash { get; set; }
        public string identity_key_id { get; set; }
        public string external_id { get; set; }
        public DateTime session_start_timestamp { get; set; }
        /// <summary>
        /// Starts as an empty DocumentData rather than null. A default instance therefore
        /// serializes a nested object with default fields, and document_data is only null if
        /// deserialized input sets it so.
        /// </summary>
        public DocumentData document_data { get; set; } = new DocumentData();
        public string? report_aml_id { get; set; }
        public string desktop_url { get; set; }
        public string? redirect_url { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
