/*
 * Pairs a child id with a MedicalInfo object; both are stored as passed and can be set after
 * construction.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    class MedicalInfoUpdateSignal : BaseSignal
    {
        public MedicalInfoUpdateSignal(int childId, MedicalInfo medicalInfo)
        {
            ChildId = childId;
            MedicalInfo = medicalInfo;
        }

        public int ChildId { get; set; }

        public MedicalInfo MedicalInfo { get; set; }
    }
}
