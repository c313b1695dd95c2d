/*
 * Shows one comment, taking either a parent's comment directly or an employee's comment copied
 * into a new ParentsComment, so both kinds bind through the same properties.
 */
using System;
using Parents.SoldeDex.Communication.Models;
using SelviLia.Framework.Ui.ViewModel;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class ParentsCommentViewModel : BaseEntityViewModel<ParentsComment>
    {
        public ParentsCommentViewModel(ParentsComment comment) : base(comment) { }
        /// <summary>
        /// The employee's name goes into ParentFullName. The copy is a new object, so marking it
        /// viewed leaves the EmployeesComment unchanged.
        /// </summary>
        public ParentsCommentViewModel(EmployeesComment comment) : base(new ParentsComment
        {
            Id = comment.Id,
            Text = comment.Text,
            ParentFullName = comment.EmployeeFullName,
            SendingDate = comment.SendingDate,
            IsViewed = comment.IsViewed
        })
        {
        }

        #region Properties

        public int Id => Entity.Id;

        public string ParentFullName => Entity.ParentFullName;

        public string Text => Entity.Text;

        public DateTime SendingDate => Entity.SendingDate;

        /// <summary>
        /// The entity stores this flag as a number. Zero reads as false and any other value as
        /// true; setting writes 1 or 0. A stored 2 reads as true, so setting true leaves the 2 in
        /// place.
        /// </summary>
        public bool IsViewed
        {
            get => Convert.ToBoolean(Entity.IsViewed);
            set
            {
                if (IsViewed == value)
                    return;
                Entity.IsViewed = Convert.ToInt32(value);
                OnPropertyChanged(nameof(IsViewed));
            }
        }

        #endregion
    }
}
