/*
 * Carries a navigation request: the target view, an ABM type, an optional view model and an id,
 * which default to none, null and -1.
 */
using Talrolor.Classes.wrappers;
using Talrolor.ViewModels.Ambs;
using System;

namespace Talrolor.ViewModels
{
    public class ViewArgs :EventArgs
    {
        public views view;
        public ABMTypes abmType;
        public BaseViewModel vm;
        public int id = -1;
        public ViewArgs(views v,ABMTypes t= ABMTypes.none, BaseViewModel _vm= null, int id=-1)
        {
            view = v;
            abmType = t;
            vm = _vm;
            this.id = id;
        }
    }
}
