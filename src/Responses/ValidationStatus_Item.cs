/*
 * Models one status entry with PascalCase properties, which default options write and read as
 * exact keys such as IdentityValidationId; ToString emits indented JSON.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    public class ValidationStatus_Item
    {
        public string Status { get; set; }
        public string ExternalId { get; set; }
        public string Cpf { get; set; }
        public string IdentityValidationId { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
