/*
 * Carries the reply of the force-manual-review call, a success flag and a message, and prints
 * itself as indented JSON without escaping accented characters.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    /// <summary>
    /// Response of the force manual review API.
    /// </summary>
    public class DocumentForceStatusResponse
    {
        public bool Success { get; set; }
        public string? Message { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
