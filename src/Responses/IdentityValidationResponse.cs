/*
 * Models an identity validation reply whose ToString emits indented, relaxed-escaped JSON under
 * the property names as written.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    public class IdentityValidationResponse
    {
        public string UniqueIdentifier { get; set; }
        public int TransactionResultTypeCode { get; set; }
        public string TransactionResultType { get; set; }
        public string Message { get; set; }
        public int TotalCostInCredits { get; set; }
        public int BalanceInCredits { get; set; }
        public int ElapsedTimeInMilliseconds { get; set; }
        /// <summary>
        /// Reserved, DataSourceHtml, PdfUrl and BalanceInBrl are typed object, so System.Text.Json
        /// fills them with JsonElement values or null, and readers must inspect the element's kind.
        /// </summary>
        public object Reserved { get; set; }
        public DateTime Date { get; set; }
        public bool OutdatedResult { get; set; }
        public bool HasPdf { get; set; }
        public object DataSourceHtml { get; set; }
        public DateTime DateString { get; set; }
        public string? OriginalFilesUrl { get; set; }
        public object PdfUrl { get; set; }
        public decimal TotalCost { get; set; }
        public object BalanceInBrl { get; set; }
        public string DataSourceCategory { get; set; }
        /// <summary>
        /// Null on a new instance, so a default instance serializes "Result": null.
        /// </summary>
        public Result Result { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
