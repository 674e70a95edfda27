using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    /// <summary>
    /// Response of both validation status update APIs, the current and the deprecated one.
    /// </summary>
    public class UpdateValidationStatusResponse
    {
        public bool Success { get; set; }
        public string? Message { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
