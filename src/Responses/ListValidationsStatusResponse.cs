using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    /// <summary>
    /// Response of the validation listing status API: one entry per validation found.
    /// </summary>
    public class ListValidationsStatusResponse
    {
        public bool Success { get; set; }
        public string? Message { get; set; }
        /// <summary>
        /// Seeded with one empty item so the sample JSON shows the shape of an item.
        /// </summary>
        public List<ValidationStatus_Item> Items { get; set; } = new List<ValidationStatus_Item>() { new ValidationStatus_Item() };
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
