using Android.Support.V4.App;
using Android.Widget;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BririDex.Shared.Droid.UI.Lists
{
    /// <summary>
    /// Fills a spinner of an activity with items of T; Data stays null until Populate loads it.
    /// </summary>
    public abstract class BaseSpinnerManager<T>
    {
        protected BaseSpinnerManager(FragmentActivity oActivity, Spinner oSpinner)
        {
            Activity = oActivity;
            Spinner = oSpinner;
        }

        public FragmentActivity Activity { get; }

        public Spinner Spinner { get; }

        /// <summary>
        /// The spinner's items, or null before they are loaded.
        /// </summary>
        public List<T> Data { get; set; }

        /// <summary>
        /// Loads the items into the spinner and selects the one matching oMatch; true when it loaded.
        /// </summary>
        public abstract Task<bool> Populate(T oMatch);
    }
}
