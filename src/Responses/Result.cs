/*
 * Models a person-lookup result with the CPF in several forms, status and age flags, and a nested
 * lookup envelope; ToString writes indented JSON.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DalviVik.Responses
{
    public class Result
    {
        public string Cpf { get; set; }
        /// <summary>
        /// CpfNorm is a long, so leading zeros cannot survive here: 01234567890 becomes 1234567890,
        /// while the string forms keep them.
        /// </summary>
        public long CpfNorm { get; set; }
        public string CpfFormatted { get; set; }
        public string CpfMasked { get; set; }
        public string FullName { get; set; }
        public string FullNameMasked { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string DateOfBirthMasked { get; set; }
        public string CpfStatus { get; set; }
        public bool IsCpfStatusRegular { get; set; }
        public bool IsDeceased { get; set; }
        public int AgeInYears { get; set; }
        public bool IsUnderEighteen { get; set; }
        public bool IsUnderTwentyOne { get; set; }
        public int PastInquiriesCount { get; set; }
        /// <summary>
        /// Nesting runs Result, then Receitafederalcpfonline, then ReceitaFederalCpfOnlineResult,
        /// and only the outermost ToString's options apply to the whole chain.
        /// </summary>
        public Receitafederalcpfonline ReceitaFederalCpfOnline { get; set; }
        public override string ToString()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }

}
