/*
 * Carries a child together with the option lists for schools, cities, levels and classes. City ids
 * are strings, while the other lists use nullable int ids.
 */
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.ViewModels.Entities;
using System.Collections.Generic;

namespace Parents.SoldeDex.Models.Payloads
{
    public class UpdateChildProfilePayload
    {
        public ChildEntityViewModel Child { get; set; }

        public List<IdNameModel<int?>> Schools { get; set; }

        public List<IdNameModel<string>> Cities { get; set; }

        public List<IdNameModel<int?>> Levels { get; set; }

        public List<IdNameModel<int?>> Classes { get; set; }
    }
}
