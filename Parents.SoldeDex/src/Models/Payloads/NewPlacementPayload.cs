/*
 * Pairs a child with an optional date for a new placement. Date stays null when none is given.
 */
using System;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Models.Payloads
{
    public class NewPlacementPayload
    {
        public ChildEntityViewModel Child { get; set; }

        public DateTime? Date { get; set; }
    }
}
