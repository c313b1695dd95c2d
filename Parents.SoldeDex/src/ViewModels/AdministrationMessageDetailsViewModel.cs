using System.Collections.Generic;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// A message of the administration: its text and documents. Opening it marks it read as any
    /// other message.
    /// </summary>
    public class AdministrationMessageDetailsViewModel : MessageDetailsViewModel
    {
        public List<DocumentViewModel> Documents => Message?.Documents;
    }
}
