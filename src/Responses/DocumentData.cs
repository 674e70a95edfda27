/*
 * Carries document fields in snake_case, so default System.Text.Json keys match them exactly. The
 * dates are non-nullable DateTime, so a missing value reads as DateTime.MinValue and a JSON null
 * makes deserialization throw.
 */
namespace DalviVik.Responses
{
    public class DocumentData
    {
        public string cpf_number { get; set; }
        public string full_name { get; set; }
        public DateTime date_of_birth { get; set; }
        public string registration_status { get; set; }
        public DateTime registration_date { get; set; }
        public bool registration_date_before_1990 { get; set; }
        public string verification_digit { get; set; }
        public bool has_death_record { get; set; }
        public DateTime issue_date { get; set; }
        public string control_code { get; set; }
        public string qr_code_link { get; set; }
        public string origin { get; set; }
        public bool is_minor { get; set; }
    }
}
