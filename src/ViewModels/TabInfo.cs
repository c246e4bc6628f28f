/*
 * Describes one tab of a grouped display. It holds km and category identifiers, the numbers shown
 * in the tab, nested Inner tabs, and six slots: Primero to Tercero and their M counterparts.
 * Changes to show, Descripcion, the slots and CurrentTab raise change notices; ShowMe, Numeros and
 * Inner do not.
 */
using System.Collections.ObjectModel;
using Talrolor.Classes.models;
using Talrolor.Classes.wrappers;
using System;
using Useful.Lib.Classes;

namespace Talrolor.ViewModels
{
    public class TabInfo : ChangeNotifier
    {
        public int km;
        public int cat;
        public int kmID;
        public TabInfo linked;
        public bool isTodos;
        private bool _ShowMe = true;
        private bool _show = true;
        public event EventHandler selected;
        private string _Descripcion = "";
        private ObservableCollection<EventoNumeroWrapper> _Numeros = new ObservableCollection<EventoNumeroWrapper>();
        private ObservableCollection<TabInfo> _Inner = new ObservableCollection<TabInfo>();
        private EventoNumeroWrapper _Primero, _Segundo, _Tercero, _PrimeroM, _SegundoM, _TerceroM;
        private TabInfo _CurrentTab;
        /// <summary>
        /// Plain property with no change notice, unlike show below.
        /// </summary>
        public bool ShowMe { get => _ShowMe; set => _ShowMe = value; }

        public bool show { get => _show; set { _show = value; OnPropertyChanged("show"); } }
        public string Descripcion { get => _Descripcion; set { _Descripcion = value; OnPropertyChanged("Descripcion"); } }
        public EventoNumeroWrapper Primero { get => _Primero; set { _Primero = value; OnPropertyChanged("Primero"); } }
        public EventoNumeroWrapper Segundo { get => _Segundo; set { _Segundo = value; OnPropertyChanged("Segundo"); } }
        public EventoNumeroWrapper Tercero { get => _Tercero; set { _Tercero = value; OnPropertyChanged("Tercero"); } }
        public EventoNumeroWrapper PrimeroM { get => _PrimeroM; set { _PrimeroM = value; OnPropertyChanged("PrimeroM"); } }
        public EventoNumeroWrapper SegundoM { get => _SegundoM; set { _SegundoM = value; OnPropertyChanged("SegundoM"); } }
        public EventoNumeroWrapper TerceroM { get => _TerceroM; set { _TerceroM = value; OnPropertyChanged("TerceroM"); } }
        public ObservableCollection<EventoNumeroWrapper> Numeros { get => _Numeros; set => _Numeros = value; }
        public ObservableCollection<TabInfo> Inner { get => _Inner; set => _Inner = value; }
        /// <summary>
        /// Setting a non-null tab raises selected with this TabInfo as sender, not the chosen
        /// child, and does so before the CurrentTab change notice. Setting null only raises the
        /// notice.
        /// </summary>
        public TabInfo CurrentTab
        {
            get => _CurrentTab;
            set
            {
                _CurrentTab = value;
                if (_CurrentTab != null && selected != null)
                {
                    selected(this, EventArgs.Empty);
                }
                OnPropertyChanged("CurrentTab");
            }
        }

        /// <summary>
        /// Sets all six slots to null, and each raises its own change notice.
        /// </summary>
        internal void cleanPuestos()
        {
            Primero = null;
            PrimeroM = null;
            Segundo = null;
            SegundoM = null;
            Tercero = null;
            TerceroM = null;
        }
    }
}
