/*
 * Models one page of a validation listing with paging counters and an indented JSON ToString.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    public class ListValidationsResponse
    {
        public bool success { get; set; }
        public int total_records { get; set; }
        public int total_page_records { get; set; }
        public int page_size { get; set; }
        public int first_record_number { get; set; }
        public int current_page_number { get; set; }
        public int total_pages { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        /// <summary>
        /// Seeded with one default item, so even a new instance serializes a one-element array.
        /// Deserialized input replaces the whole list rather than adding to it.
        /// </summary>
        public List<Validation_Items> validation_items { get; set; } = new List<Validation_Items>() { new Validation_Items() };
    }
}
