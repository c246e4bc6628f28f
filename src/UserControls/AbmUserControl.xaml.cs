/*
 * Swaps the list panel and edit panel of an ABM screen to match the type held in its ABMViewModel.
 * ListenToEvents subscribes to the view model's setType event. Each time that event fires,
 * OnSetType rebuilds both holders for the current type.
 */
using Talrolor.Controllers;
using Talrolor.UserControls.ABMS;
using Talrolor.ViewModels.Ambs;
using System;
using System.Windows;
using System.Windows.Controls;
using Useful.Lib.Classes;

namespace Talrolor.UserControls
{
    /// <summary>
    /// Interaction logic for AbmUserControl.xaml
    /// </summary>
    public partial class ABMuserControl : UserControl
    {
        public ABMuserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call this only after DataContext is an ABMViewModel, or the cast throws. Each call adds
        /// another subscription, so calling it twice rebuilds the panels twice per change.
        /// </summary>
        public void ListenToEvents()
        {
            var viewmodel = (ABMViewModel)this.DataContext;
            viewmodel.setType += OnSetType;
        }

        private void OnSetType(object sender,EventArgs e)
        {
            var viewModel = sender as ABMViewModel;
            this.SetListUcControl(viewModel.currentInfo.type);
        }

        public void SetListUcControl( ABMTypes type)
        {
            var vm = (ABMViewModel)this.DataContext;

            UserControl dg = null; 
            UserControl ipt = null;

            // Only the city and Person cases create controls. Each holder is cleared before the
            // add so it keeps just one child.
            switch (type)
            {
                case ABMTypes.city:
                    dg = new City_List();
                    ipt = new City_Update();
                    break;
                case ABMTypes.Person:
                    dg = new Person_List();
                    ipt = new Person_Update();
                    break;
            }

            this.Holder.Children.Clear();
            this.Holder.Children.Add(dg);

            this.Holder2.Children.Clear();
            this.Holder2.Children.Add(ipt);

        }

    }
}
