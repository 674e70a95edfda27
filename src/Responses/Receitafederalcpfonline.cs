/*
 * Wraps an envelope of lookup metadata around a ReceitaFederalCpfOnlineResult held in Result, and
 * ToString writes indented JSON. PdfUrl is typed object, so deserialized values arrive as
 * JsonElement.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    public class Receitafederalcpfonline
    {
        public string DataSourceCategory { get; set; }
        public string UniqueIdentifier { get; set; }
        public int TransactionResultTypeCode { get; set; }
        public string TransactionResultType { get; set; }
        public string Message { get; set; }
        public int ElapsedTimeInMilliseconds { get; set; }
        public DateTime Date { get; set; }
        public bool OutdatedResult { get; set; }
        public bool HasPdf { get; set; }
        public object PdfUrl { get; set; }
        /// <summary>
        /// Null on a new instance. When set, the nested result is written with this object's
        /// serializer options as part of the same graph; its own ToString is not called.
        /// </summary>
        public ReceitaFederalCpfOnlineResult Result { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }

}
