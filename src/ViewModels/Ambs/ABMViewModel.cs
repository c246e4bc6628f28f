/*
 * Holds the ABM section currently shown and tells the view when it changes. SetCurrent builds a
 * new ABMInfo from the app and the ABMData, then raises setType. ShowABM does the same and then
 * calls GetAll on the new info.
 */
using Talrolor.Classes;
using System;
using Useful.Lib.Classes;

namespace Talrolor.ViewModels.Ambs
{
    public class ABMViewModel : BaseViewModel
    {
        private ABMInfo _currentInfo;

        public event EventHandler setType;

        public ABMInfo currentInfo
        {
            get { return _currentInfo; }
            set { _currentInfo = value; OnPropertyChanged("currentInfo"); }
        }

        public ABMViewModel(ClientApp a_app) : base(a_app)
        {
         
        }

        public void SetCurrent( ABMData data)
        {
            // currentInfo must be assigned before setType fires, because handlers such as
            // OnSetType read currentInfo.type.
            currentInfo = new ABMInfo(app,data);
            if (setType != null)
                setType(this, EventArgs.Empty);
        }

        public void ShowABM( ABMData data)
        {
            this.SetCurrent(data);
            this.currentInfo.GetAll();
        }
    }

    public class ABMData
    {
        public string title = "";
        public ABMTypes type;
        public Routes route_getAll, route_update, route_delete, route_insert;
        public Func<object, ChangeNotifier> getNew;
    }
}
