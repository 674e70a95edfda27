using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    /// <summary>
    /// Response of the validation details API, carrying the full validation record.
    /// </summary>
    public class ValidationDetailsResponse
    {
        public bool Success { get; set; }
        public string? Message { get; set; }
        /// <summary>
        /// Created up front so the sample JSON shows the record's fields instead of null.
        /// </summary>
        public Validacao Validacao { get; set; } = new Validacao();
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
