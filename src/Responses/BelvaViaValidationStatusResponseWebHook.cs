/*
 * Models a validation status webhook payload with snake_case properties, so under default options
 * the JSON keys read exactly as public_key_id, cpf and so on. ToString gives indented JSON; a
 * default instance shows time as 0001-01-01T00:00:00 and null strings.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    public class BelvaViaValidationStatusResponseWebHook
    {
        public string public_key_id { get; set; }
        public string? cpf { get; set; }
        public string identity_validation_id { get; set; }
        public string status { get; set; }
        public DateTime time { get; set; }
        public string? external_id { get; set; }
        public string process_message { get; set; }

        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
