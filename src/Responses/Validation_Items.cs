/*
 * Models one listed validation in PascalCase. It mirrors Validacao's record fields but lacks
 * onboarding, reviewer and AML fields, and adds EntityKey, IsNew, Integratzion and
 * OrganizationExternalId. ToString writes indented JSON.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    public class Validation_Items
    {
        public string EntityKey { get; set; }
        public bool IsNew { get; set; }
        public string Id { get; set; }
        public string KeyId { get; set; }
        public string Hash { get; set; }
        /// <summary>
        /// Serialized under the key "CPF" in capitals, unlike Cpf in other types. With default
        /// case-sensitive deserialization, a "cpf" key would not bind here.
        /// </summary>
        public string CPF { get; set; }
        public string? SessionToken { get; set; }
        /// <summary>
        /// Timestamp is a DateTime, so a default item, like the one seeded into
        /// ListValidationsResponse, serializes it as 0001-01-01T00:00:00.
        /// </summary>
        public DateTime Timestamp { get; set; }
        public string? CapturaFacialReturnJson { get; set; }
        public string? CapturaFacialFacemap { get; set; }
        public string? CapturaFacialImage { get; set; }
        public string? ProcessarDocumentoReturnJson { get; set; }
        public string? ProcessarDocumentoIdScan { get; set; }
        public string? ProcessarDocumentoIdScanFrontImage { get; set; }
        public string? ProcessarDocumentoDocumentData { get; set; }
        public string? StatusLivenessCheck { get; set; }
        public string? StatusIdCheck { get; set; }
        public string? StatusCpfBravelin { get; set; }
        public string? StatusReview { get; set; }
        public string? Status { get; set; }
        public string? Integratzion { get; set; }
        public string? OrganizationExternalId { get; set; }
        public bool IsEnrollment { get; set; }
        public bool IsSameFaceLinkedToDifferentDocument { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

    }
}
