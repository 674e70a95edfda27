using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    /// <summary>
    /// Result of one notification sent by the send-notification call.
    /// </summary>
    public class BelvaViaDefinirConfiguracaoResponse
    {
        public bool Success { get; set; }
        public string? Message { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
