/*
 * Models a send-notification reply whose ToString produces indented JSON. The relaxed encoder
 * leaves accented letters and characters such as < and & unescaped, and with no naming policy the
 * keys match the property names exactly.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    public class BelvaViaSendNotificationResponse
    {
        public bool Success { get; set; }
        public string? Message { get; set; }
        public string? MessageCode { get; set; }
        public List<BelvaViaDefinirConfiguracaoResponse>? NotificationResponses { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
