/*
 * Asks for the debtor numbers of one parent; the id is fixed at construction and DebtorNumbers
 * starts as an empty list whose reference is readonly, so it can only be filled.
 */
using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get debtor numbers linked to parent
    /// </summary>
    public class GetDebtorNumbersSignal : BaseSignal, IReconnectableSignal
    {
        public readonly IList<DebtorNumberModel> DebtorNumbers;

        public readonly int ParentId;

        public GetDebtorNumbersSignal(int parentId)
        {
            ParentId = parentId;
            DebtorNumbers = new List<DebtorNumberModel>();
        }
    }
}
