/*
 * Turns a MedicalInfo into the form body of its update call. Three note texts and two flags are
 * each written as key=value followed by '&', and the culture field is added last.
 */
using System;
using System.Text;
using Parents.SoldeDex.Communication.Extensions;

namespace Parents.SoldeDex.Communication.Models.Extensions
{
    public static class MedicalInfoExtension
    {
        /// <summary>
        /// Builds the form-encoded body for a medical info update, under the keys the server
        /// sends it with.
        /// </summary>
        public static string GetMedicalInfoUpdateString(this MedicalInfo model)
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append($"general_info={model.GeneralMedicalInfo.ToContent()}&");
            stringBuilder.Append($"notes_allergies={model.AllergiesNotes.ToContent()}&");
            stringBuilder.Append($"notes_injections={model.InjectionsNotes.ToContent()}&");
            // Convert.ToInt16 turns the flag into 1 for true and 0 for false; that number then
            // goes through ToContent like the texts.
            stringBuilder.Append($"vaccination_program={Convert.ToInt16(model.IsVaccinationProgram).ToContent()}&");
            stringBuilder.Append($"allowed_share={Convert.ToInt16(model.IsAllowedShare).ToContent()}&");

            // No separator is passed because the last pair already ends in '&'. The body therefore
            // closes with ...&culture= followed by the two-letter UI language, such as nl.
            return stringBuilder.ToString().AddCultureToContent();
        }
    }
}
