/*
 * Keeps the page state a paged list binds to, raising PropertyChanged on every property set; the
 * current page starts at 1 and the page size at 50.
 */
using System;

namespace Useful.Lib.Classes
{
    /// <summary>
    /// Page state of a paged list. pageChanged is raised when CurrentPage changes while
    /// trakingChanges is set.
    /// </summary>
    public class PaginationHelper : ChangeNotifier
    {
        private int _CurrentPage = 1;
        private int _PageSize = 50;
        private int _PagesQuantity;
        /// <summary>
        /// Starts false, so pageChanged stays silent until a caller sets it.
        /// </summary>
        public bool trakingChanges;
        public event EventHandler pageChanged;

        public int CurrentPage
        {
            get { return _CurrentPage; }
            set
            {
                // No comparison with the old value is made, so setting the same page notifies
                // again, and the value is not checked against 1 or PagesQuantity.
                _CurrentPage = value;
                OnPropertyChanged("CurrentPage");
                // PropertyChanged is raised first, so bindings already show the new page when
                // pageChanged handlers run.
                if (trakingChanges && pageChanged != null)
                    pageChanged(this, EventArgs.Empty);
            }
        }

        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; OnPropertyChanged("PageSize"); }
        }

        public int PagesQuantity
        {
            get { return _PagesQuantity; }
            set { _PagesQuantity = value; OnPropertyChanged("PagesQuantity"); }
        }
    }
}
