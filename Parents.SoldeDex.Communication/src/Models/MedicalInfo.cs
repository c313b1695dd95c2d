/*
 * Carries medical notes, vaccination and sharing flags, and who changed and confirmed the record,
 * mapped to snake_case JSON keys. Both dates travel as strings, and are parsed only when the
 * DateTime properties are read.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace Parents.SoldeDex.Communication.Models
{
    public class MedicalInfo
    {
        [JsonProperty(PropertyName = "general_info")]
        public string GeneralMedicalInfo { get; set; }
        [JsonProperty(PropertyName = "notes_allergies")]
        public string AllergiesNotes { get; set; }
        [JsonProperty(PropertyName = "notes_injections")]
        public string InjectionsNotes { get; set; }
        [JsonProperty(PropertyName = "vaccination_program")]
        public bool IsVaccinationProgram { get; set; }
        [JsonProperty(PropertyName = "allowed_share")]
        public bool IsAllowedShare { get; set; }
        [JsonProperty(PropertyName = "changed_date")]
        public string ChangedDateString { get; set; }

        [JsonProperty(PropertyName = "changed_by_parent")]
        public string ChangedByParent { get; set; }

        [JsonProperty(PropertyName = "changed_by_parent_id")]
        public int ChangedByParentId { get; set; }

        [JsonProperty(PropertyName = "confirmed_date")]
        public string ConfirmedDateString { get; set; }
        [JsonProperty(PropertyName = "confirmed_by_employee")]
        public string ConfirmedByEmployee { get; set; }

        /// <summary>
        /// Parsed again on every read with the invariant culture. A null string gives
        /// DateTime.MinValue, and text that cannot be parsed throws FormatException.
        /// </summary>
        public DateTime ChangedDate => Convert.ToDateTime(ChangedDateString, CultureInfo.InvariantCulture);

        /// <summary>
        /// Follows the same parsing rules as ChangedDate, so an unconfirmed record with no date
        /// string reads as DateTime.MinValue.
        /// </summary>
        public DateTime ConfirmedDate => Convert.ToDateTime(ConfirmedDateString, CultureInfo.InvariantCulture);
    }
}
