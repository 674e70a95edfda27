/*
 * Models a stored validation record with snake_case properties used verbatim as JSON keys. It
 * covers facial capture, document processing, per-check statuses, review data, fraud flags and AML
 * report fields, and ToString writes indented JSON with relaxed escaping.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    public class Validacao
    {
        public string id { get; set; }
        public string key_id { get; set; }
        public string hash { get; set; }
        public string? cpf { get; set; }
        public string session_token { get; set; }
        /// <summary>
        /// The only DateTime here. status_review_updated_at is kept as a string, so it is never
        /// parsed or checked as a date by this type.
        /// </summary>
        public DateTime timestamp { get; set; }
        public string? captura_facial_return_json { get; set; }
        public string? captura_facial_facemap { get; set; }
        public string? captura_facial_image { get; set; }
        public string? processar_documento_return_json { get; set; }
        public string? processar_documento_id_scan { get; set; }
        public string? processar_documento_id_scan_front_image { get; set; }
        public string? processar_documento_document_data { get; set; }
        /// <summary>
        /// Each check has its own nullable status string, and status holds a separate overall
        /// value. None of them is limited to a fixed set of values by this type.
        /// </summary>
        public string? status_liveness_check { get; set; }
        public string? status_id_check { get; set; }
        public string? status_cpf_bravelin { get; set; }
        public string? status_review { get; set; }
        public string? status { get; set; }
        /// <summary>
        /// The bool flags are non-nullable, so a record that lacks them reads as false, and a JSON
        /// null for any of them makes deserialization throw.
        /// </summary>
        public bool is_same_face_linked_to_different_document { get; set; }
        public bool is_enrollment { get; set; }
        public bool is_potential_fraud_enrollment_from_the_same_organization { get; set; }
        public string? potential_fraud_enrollment_document { get; set; }
        public string? potential_fraud_enrollment_id { get; set; }
        public string? external_database_ref_id { get; set; }
        public string? user_reviewer_external_id { get; set; }
        public string? status_review_updated_at { get; set; }
        public bool onboarding { get; set; }
        public string? report_aml_id { get; set; }
        public string? report_aml_url { get; set; }
        public bool is_pep { get; set; }
        public bool is_preape { get; set; }
        public bool listed_on_sanctions { get; set; }
        public string? report_aml_status { get; set; }
        public string? document_type { get; set; }
        public string? ocr_document_expiration_date { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
