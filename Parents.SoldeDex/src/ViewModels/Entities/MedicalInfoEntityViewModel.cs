/*
 * Plain holder for medical notes and two flags. It raises no change notifications, so a bound view
 * is not told of later changes.
 */
namespace Parents.SoldeDex.ViewModels.Entities
{
    public class MedicalInfoEntityViewModel
    {
        #region Properties

        public string GeneralMedicalInfo { get; set; }
        public string AllergiesNotes { get; set; }
        public string InjectionsNotes { get; set; }
        public bool IsVaccinationProgram { get; set; }
        public bool IsAllowedShare { get; set; }

        #endregion
    }
}
