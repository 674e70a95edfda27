/*
 * Models a CPF lookup result whose property names, including __type, are used verbatim as JSON
 * keys; ToString writes indented JSON. The two flags and two dates are non-nullable, so a default
 * instance shows false and 0001-01-01T00:00:00.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    public class ReceitaFederalCpfOnlineResult
    {
        public string __type { get; set; }
        public string NumeroCpf { get; set; }
        public string NomePessoaFisica { get; set; }
        public DateTime DataNascimento { get; set; }
        public string SituacaoCadastral { get; set; }
        public bool DataInscricaoAnterior1990 { get; set; }
        public bool ConstaObito { get; set; }
        public DateTime DataEmissao { get; set; }
        public string Origem { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }

}
