/*
 * Base for view models that wrap one model object: Entity holds the model and creates an empty one
 * on demand, and the helper methods turn model strings into numbers, dates and times, returning
 * fixed defaults instead of throwing on empty or unparsable text.
 */
using System;
using System.Globalization;
using System.Linq;
using Parents.SoldeDex.Communication.Models;
using SelviLia.Framework.Mobile.UI.ViewModels;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class BaseEntityViewModel<TModel> : ViewModelBase where TModel : class, IModelBase, new()
    {
        #region Private Fields

        private TModel _entity;

        #endregion

        #region Constructors

        public BaseEntityViewModel(TModel entity = null)
        {
            Entity = entity;
        }

        #endregion

        #region Public Properties

        public TModel Entity
        {
            get
            {
                // The model is created on first read when none was set, so Entity is never null;
                // the new() constraint is what allows this.
                return _entity ??= new TModel();
            }
            set
            {
                if (Equals(_entity, value))
                {
                    return;
                }
                _entity = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Public Methods

        public int IntConverter(string value)
        {
            var res = 0;
            if (!string.IsNullOrEmpty(value))
            {
                // A failed parse leaves 0 in res, so "12x" gives 0 just as an empty string does.
                int.TryParse(value, out res);
            }
            return res;
        }

        public double DoubleConverter(string value)
        {
            var res = 0.0;
            if (!string.IsNullOrEmpty(value))
            {
                // Parsing uses the current culture, so which decimal separator is accepted depends
                // on the device settings.
                double.TryParse(value, out res);
            }
            return res;
        }

        public DateTime DateTimeConverter(string value)
        {
            var res = DateTime.MinValue;
            if (!string.IsNullOrEmpty(value))
            {
                // Parsing here ignores the device culture, and a failed parse gives
                // DateTime.MinValue.
                DateTime.TryParse(value,CultureInfo.InvariantCulture,DateTimeStyles.None, out res);
            }
            return res;
        }

        public DateTime? DateTimeNullConverter(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            // This one uses the current culture, and unparsable text gives null instead of
            // MinValue.
            return DateTime.TryParse(value, out DateTime date) ? (DateTime?)date : null;

        }

        public TimeSpan TimeSpanConverter(string value)
        {
            var result = DateTime.MinValue.TimeOfDay;
            if (!string.IsNullOrEmpty(value))
            {
                TimeSpan.TryParse(value, out result);
            }

            return result;
        }

        public bool IntToBoolConverter(int? value)
        {
            // Only exactly 1 is true; null, 0 and 2 all give false.
            return value == 1;
        }

        public int BoolToIntConverter(bool value)
        {
            return value ? 1 : 0;
        }

        public static string[] ConvertToTitleCase(string[] strings)
        {
            // Only the first character is uppercased, so "aNNA" becomes "ANNA"; null and empty
            // entries pass through unchanged.
            return strings.Select(s => string.IsNullOrEmpty(s) ? s : s.Substring(0, 1).ToUpper() + s.Substring(1)).ToArray();
        }

        #endregion
    }
}
