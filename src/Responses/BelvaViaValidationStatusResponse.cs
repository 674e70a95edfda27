using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    /// <summary>
    /// Response of the validation status API. Status is the current status of the newest matching validation.
    /// </summary>
    public class BelvaViaValidationStatusResponse
    {
        public bool Success { get; set; }
        public string? Message { get; set; }
        public string? Status { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
