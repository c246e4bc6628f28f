/*
 * A WPF view model for one race event. The constructor starts background threads that fetch the
 * event's details and distances and its runner list, then opens a timers window bound to this same
 * object. Server replies are applied on the UI thread through the dispatcher. Because the two
 * fetches can finish in either order, both populateKms and the runner fetch end by calling
 * FromNumerosToSubLists. That method keeps a tab tree (General, one tab per distance, and one tab
 * per category) in step with each runner's positions. Commands turn a typed runner number into
 * save, undo or show requests, start, finish or delete distances, add a person, and export PDFs
 * with iTextSharp.
 */
using Talrolor.Classes;
using Talrolor.Classes.models;
using Talrolor.Classes.wrappers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Useful.Lib.Classes;
using Useful.Lib.CommandHandlers;
using Talrolor.Views;

using iTextSharp.text;
using iTextSharp.text.pdf;

using Microsoft.Win32;
using System.IO;
using System.Diagnostics;

namespace Talrolor.ViewModels {
	public class EventoCarreraVM : BaseViewModel, IDisposable {

		/// <summary>
		/// Raw text for a new distance. DistanciaSaveToDb ignores the text when it is blank or is
		/// not an integer.
		/// </summary>
		private string _NewDistanceStr = "";
		public string NewDistanceStr {
			get { return _NewDistanceStr; }
			set {
				_NewDistanceStr = value;
				OnPropertyChanged("NewDistanceStr");
			}
		}
		/// <summary>
		/// This property raises no change notification. TranslateToTimeSpan assigns it, and
		/// DistanciaSaveToDb sends it with a new distance.
		/// </summary>
		private TimeSpan _NewTimeSpan;
		public TimeSpan NewTimeSpan {
			get { return _NewTimeSpan; }
			set { _NewTimeSpan = value; }
		}
		private string _newTimeSpanStr = "00:00:00";
		/// <summary>
		/// Each assignment is parsed at once. Invalid text such as "abc" shows a message and resets
		/// the field to "00:00:00", which re-enters this setter once and sets NewTimeSpan to zero.
		/// A bare number such as "90" parses as 90 days.
		/// </summary>
		public string NewTimeSpanStr {
			get { return _newTimeSpanStr; }
			set {
				_newTimeSpanStr = value;
				TranslateToTimeSpan();
				OnPropertyChanged("NewTimeSpanStr");
			}
		}

		private void TranslateToTimeSpan() {
			TimeSpan t;
			if(TimeSpan.TryParse(NewTimeSpanStr, out t)) { NewTimeSpan = t; } else { MessageBox.Show("El formato de tiempo no es correcto."); NewTimeSpanStr = "00:00:00"; }
		}

		/// <summary>
		/// Top-level tabs: General comes first, then one tab per distance, in server order.
		/// </summary>
		private ObservableCollection<TabInfo> _Tabs = new ObservableCollection<TabInfo>();
		public ObservableCollection<TabInfo> Tabs {
			get { return _Tabs; }
			set { _Tabs = value; }
		}

		/// <summary>
		/// Becomes true after the first populateKms, which keeps later calls from rebuilding Tabs
		/// and subTabs.
		/// </summary>
		public bool tabsPopulated = false;
		private TabInfo _CurrentTab = null;
		public TabInfo CurrentTab {
			get { return _CurrentTab; }
			set {
				_CurrentTab = value;
				OnPropertyChanged("CurrentTab");
			}
		}
		/// <summary>
		/// Set from the first item of the Eventos_getDetails reply. A failed cast leaves it null.
		/// </summary>
		private EventoWrapper _currentEvent = null;
		public EventoWrapper currentEvent {
			get { return _currentEvent; }
			set {
				_currentEvent = value;
				OnPropertyChanged("currentEvent");
			}
		}

		/// <summary>
		/// The timers window. ShowRunnerfromDB reopens it after it has been closed, and Dispose
		/// closes it.
		/// </summary>
		private System.Windows.Window w = null;

		/// <summary>
		/// Distances currently shown. Each gets a fresh timer in CheckIfShouldStartTimer, and their
		/// count sets the number of clock rows in OnSizeChange.
		/// </summary>
		private ObservableCollection<EventoKms> _Kms = new ObservableCollection<EventoKms>();
		public ObservableCollection<EventoKms> Kms {
			get { return _Kms; }
			set { _Kms = value; }
		}

		/// <summary>
		/// Full runner list for the event, replaced as a whole on every fetch.
		/// FromNumerosToSubLists splits it into the tabs.
		/// </summary>
		private ObservableCollection<EventoNumeroWrapper> _Numeros = new ObservableCollection<EventoNumeroWrapper>();
		public ObservableCollection<EventoNumeroWrapper> Numeros {
			get { return _Numeros; }
			set { _Numeros = value; }
		}

		/// <summary>
		/// Sent as a parameter in every server route this class calls.
		/// </summary>
		public int eventID = -1;

		/// <summary>
		/// Default sizes that apply until the window first reports a size change.
		/// </summary>
		private double _timersWidth = 500;
		private double _timersHeight = 100;
		private double _fontSize = 30;
		private double _podio_fontSize = 14;
		private double _podio_nombres = 14;
		private double _Form_FontSize = 12;
		private double _Pos_FontSize = 12;

		/// <summary>
		/// OnSizeChange reads these as the room available for the clocks, but nothing in this class
		/// assigns them.
		/// </summary>
		public double relojesHeightDisponible;
		public double relojesWidthDisponible;
		public List<TabInfo> subTabs = new List<TabInfo>();

		/// <summary>
		/// Both fetches run on their own threads and may finish in either order. The window opens
		/// right away and is not tied to either fetch.
		/// </summary>
		public EventoCarreraVM(ClientApp a_app, int id) : base(a_app) {
			eventID = id;
			updateEventInfo();
			app.RenewPersonList(); GetNumeroListFromDB();
			OpenTimersWindow();
		}

		/// <summary>
		/// The window binds to this view model. From this point its resizes recompute the clock and
		/// font sizes.
		/// </summary>
		private void OpenTimersWindow() {
			w = new TimersWindow();
			w.DataContext = this;
			w.Show();
			w.SizeChanged += OnSizeChange;
		}
		public double timersWidth {
			get { return _timersWidth; }
			set {
				_timersWidth = value;
				OnPropertyChanged("timersWidth");
			}
		}
		public double timersHeight {
			get { return _timersHeight; }
			set {
				_timersHeight = value;
				OnPropertyChanged("timersHeight");
			}
		}
		public double fontSize {
			get { return _fontSize; }
			set {
				_fontSize = value;
				OnPropertyChanged("fontSize");
			}
		}
		public double podio_fontSize {
			get { return _podio_fontSize; }
			set {
				_podio_fontSize = value;
				OnPropertyChanged("podio_fontSize");
			}
		}
		public double podio_nombres {
			get { return _podio_nombres; }
			set {
				_podio_nombres = value;
				OnPropertyChanged("podio_nombres");
			}
		}
		public double Form_FontSize {
			get { return _Form_FontSize; }
			set {
				_Form_FontSize = value;
				OnPropertyChanged("Form_FontSize");
			}
		}
		public double Pos_FontSize {
			get { return _Pos_FontSize; }
			set {
				_Pos_FontSize = value;
				OnPropertyChanged("Pos_FontSize");
			}
		}

		/// <summary>
		/// Lays out two clocks per row. For example, at a width of 1200 with 5 distances: fontSize
		/// is 1200/12 = 100, kmRows is 5/2 = 2 plus 1 for the odd distance = 3, Form_FontSize is
		/// 24, and both podium sizes are 16. With no distances kmRows is 0, and the double division
		/// yields Infinity. Pos_FontSize is not changed here.
		/// </summary>
		private void OnSizeChange(object sender, SizeChangedEventArgs e) {
			Window window = sender as Window;
			double timersPerRow = 2;
			timersWidth = ((relojesWidthDisponible / timersPerRow) - 30);
			fontSize = (window.ActualWidth / (timersPerRow * 6));
			int kmRows = Kms.Count / 2;
			if(Kms.Count % 2 != 0) { kmRows++; }
			timersHeight = relojesHeightDisponible / (kmRows);
			Form_FontSize = (window.ActualWidth / 50);
			podio_fontSize = (window.ActualWidth / 75);
			podio_nombres = (window.ActualWidth / 75);
			window.UpdateLayout();
		}

		/// <summary>
		/// GetEventInfoFromDb runs on this new thread. It returns to the UI thread only to apply
		/// the reply.
		/// </summary>
		private void updateEventInfo() {
			Thread nT = new Thread(() => GetEventInfoFromDb());
			nT.Start();
		}

		/// <summary>
		/// Expects the first reply item to be a list of runners. If the cast fails, Numeros and the
		/// tabs keep their old contents. The replacement runs through the dispatcher because the
		/// collection is bound to the view.
		/// </summary>
		private void GetNumeroListFromDB() {
			Thread nT = new Thread(() => {
				ServerResponse response = app.Route(Routes.Evento_getPersons, new List<object>() { eventID });
				if(response.isError) { MessageBox.Show(response.errorMessage); return; }
				Application.Current.Dispatcher.Invoke(() => {
					List<EventoNumeroWrapper> lista = response.items[0] as List<EventoNumeroWrapper>;
					if(lista != null) {
						Numeros.Clear();
						for(int i = 0; i < lista.Count; i++) Numeros.Add(lista[i]);
						FromNumerosToSubLists();
					}
				});
			});
			nT.Start();
		}

		private void FromNumerosToSubLists() {
			List<TabInfo> clearedLinked = new List<TabInfo>();
			for(int i = 0; i < subTabs.Count; i++) {
				subTabs[i].Numeros.Clear();
				subTabs[i].cleanPuestos();
				// Each distance's linked General tab is cleared once, by the first of its
				// sub-tabs, before any of them fills it.
				if(subTabs[i].linked != null && !clearedLinked.Contains(subTabs[i].linked)) {
					subTabs[i].linked.cleanPuestos();
					clearedLinked.Add(subTabs[i].linked);
				}
				for(int j = 0; j < Numeros.Count; j++) {
					// Index 0 is General's "Todas" tab, which receives every runner without any
					// filter.
					if(i == 0) subTabs[i].Numeros.Add(Numeros[j]);
					if(subTabs[i].km == Numeros[j].Distancia.KM) {
						//Here we build the EventoKms Lists
						if(subTabs[i].cat == Numeros[j].Categoria.ID || subTabs[i].isTodos) {
							if(Numeros[j].EventoNumero.Pos == 1 && subTabs[i].cat == Numeros[j].Categoria.ID && Numeros[j].Person.Sexo.Trim().ToLower() == "m") subTabs[i].Primero = Numeros[j];
							if(Numeros[j].EventoNumero.PosGen == 1 && Numeros[j].Person.Sexo.Trim().ToLower() == "m" && subTabs[i].linked != null) subTabs[i].linked.Primero = Numeros[j];

							if(Numeros[j].EventoNumero.Pos == 2 && subTabs[i].cat == Numeros[j].Categoria.ID && Numeros[j].Person.Sexo.Trim().ToLower() == "m") subTabs[i].Segundo = Numeros[j];
							if(Numeros[j].EventoNumero.PosGen == 2 && Numeros[j].Person.Sexo.Trim().ToLower() == "m" && subTabs[i].linked != null) subTabs[i].linked.Segundo = Numeros[j];

							if(Numeros[j].EventoNumero.Pos == 3 && subTabs[i].cat == Numeros[j].Categoria.ID && Numeros[j].Person.Sexo.Trim().ToLower() == "m") subTabs[i].Tercero = Numeros[j];
							if(Numeros[j].EventoNumero.PosGen == 3 && Numeros[j].Person.Sexo.Trim().ToLower() == "m" && subTabs[i].linked != null) subTabs[i].linked.Tercero = Numeros[j];

							// "f" runners fill the slots ending in M; the "m" lines above fill the
							// plain slots.
							if(Numeros[j].EventoNumero.Pos == 1 && subTabs[i].cat == Numeros[j].Categoria.ID && Numeros[j].Person.Sexo.Trim().ToLower() == "f") subTabs[i].PrimeroM = Numeros[j];
							if(Numeros[j].EventoNumero.PosGen == 1 && Numeros[j].Person.Sexo.Trim().ToLower() == "f" && subTabs[i].linked != null) subTabs[i].linked.PrimeroM = Numeros[j];

							if(Numeros[j].EventoNumero.Pos == 2 && subTabs[i].cat == Numeros[j].Categoria.ID && Numeros[j].Person.Sexo.Trim().ToLower() == "f") subTabs[i].SegundoM = Numeros[j];
							if(Numeros[j].EventoNumero.PosGen == 2 && Numeros[j].Person.Sexo.Trim().ToLower() == "f" && subTabs[i].linked != null) subTabs[i].linked.SegundoM = Numeros[j];

							if(Numeros[j].EventoNumero.Pos == 3 && subTabs[i].cat == Numeros[j].Categoria.ID && Numeros[j].Person.Sexo.Trim().ToLower() == "f") subTabs[i].TerceroM = Numeros[j];
							if(Numeros[j].EventoNumero.PosGen == 3 && Numeros[j].Person.Sexo.Trim().ToLower() == "f" && subTabs[i].linked != null) subTabs[i].linked.TerceroM = Numeros[j];

							// Every matching runner is listed, whatever its position.
							subTabs[i].Numeros.Add(Numeros[j]);
						}
					}
				}
			}
		}

		private void CleanForm() {
		}

		public TabInfo general = null;

		/// <summary>
		/// Runs on a worker thread. The reply carries the event as its first item and its distances
		/// as its second. currentEvent is assigned even when the cast fails, while populateKms runs
		/// only for a valid list.
		/// </summary>
		private void GetEventInfoFromDb() {
			ServerResponse response = app.Route(Routes.Eventos_getDetails, new List<object>() { eventID });
			if(response.isError) { MessageBox.Show(response.errorMessage); return; }
			Application.Current.Dispatcher.Invoke(() => {
				EventoWrapper wrapper = response.items[0] as EventoWrapper;
				currentEvent = wrapper;
				List<EventoKms> lista = response.items[1] as List<EventoKms>;
				if(lista != null) { populateKms(lista); }
			});
		}

		/// <summary>
		/// The command objects are created once, on first read of their properties.
		/// </summary>
		private ICommand _PrintCmd;
		private ICommand _PrintCorredorCmd;
		public ICommand PrintCmd {
			get { return _PrintCmd ?? (_PrintCmd = new CommandHandler(() => { PrintPos(); }, null)); }
		}
		public ICommand PrintCorredorCmd {
			get { return _PrintCorredorCmd ?? (_PrintCorredorCmd = new CommandHandler(() => { PrintCorredor(); }, null)); }
		}

		/// <summary>
		/// Writes a one-page A4 PDF for CurrentShow and then opens it. If the output file cannot be
		/// created, a message is shown and nothing is written.
		/// </summary>
		public void PrintCorredor() {
			if(CurrentShow == null) { MessageBox.Show("No se ha seleccionado un corredor"); return; }
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "PDF Files|*.pdf";
			string output = "";
			string filename = CurrentShow.Person.NroDoc + " - " + CurrentShow.Person.NombreApellido;
			dlg.FileName = filename;
			if(dlg.ShowDialog() == true) {
				output = dlg.FileName;
				Document doc = new Document(PageSize.A4, 0, 0, 0, 0);
				try { PdfWriter.GetInstance(doc, new FileStream(output, FileMode.Create)); } catch(Exception e) { MessageBox.Show(e.Message); return; }
				doc.AddAuthor("TALROLOR");
				doc.AddCreator("Talrolor");
				doc.AddKeywords("");
				doc.AddSubject(CurrentShow.Person.NombreApellido ?? "");
				doc.AddTitle(CurrentShow.Person.NombreApellido ?? "");
				doc.Open();
				// Each label takes 1 of the 4 columns and its value the other 3, so every label
				// and value pair fills one row.
				int columns = 4;
				PdfPTable pdftable = new PdfPTable(columns);
				pdftable.WidthPercentage = 100f;
				float Height1 = 14;
				// Helvetica with code page 1252 is used so that accented text such as "Categoría"
				// and "Posición" can be encoded.
				BaseFont bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
				Font boldU = new Font(bf, Height1 * 2, Font.BOLD, BaseColor.LightGray);
				Font bolded = new Font(bf, Height1, Font.BOLD, BaseColor.LightGray);
				Font normal = new Font(bf, Height1, Font.NORMAL);
				Font small = new Font(bf, Height1 - 2, Font.NORMAL);

				// The logo path is built from the process's current directory, not from the
				// executable's folder.
				Image logo = Image.GetInstance(System.IO.Directory.GetCurrentDirectory() + "\\images\\logo.png");
				logo.ScaleToFit(80f, 80f);

				pdftable.AddCell(new PdfPCell(logo) { Border = Rectangle.NO_BORDER, Colspan = columns });

				// The bib number is printed at twice the base height, 28 points.
				PdfPCell evento = new PdfPCell(new Phrase(new Chunk("Nº " + CurrentShow.EventoNumero.Numero, boldU))) { Border = Rectangle.NO_BORDER, Colspan = columns };
				evento.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(evento);
				evento.Padding = 100;

				PdfPCell nombre = new PdfPCell(new Phrase(new Chunk("Nombre y Apellido: ", bolded))) { Border = Rectangle.NO_BORDER, Colspan = 1 };
				nombre.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(nombre);

				PdfPCell Nombre = new PdfPCell(new Phrase(new Chunk(CurrentShow.Person.NombreApellido, normal))) { Border = Rectangle.NO_BORDER, Colspan = columns - 1 };
				Nombre.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(Nombre);

				PdfPCell equipo = new PdfPCell(new Phrase(new Chunk("Equipo: ", bolded))) { Border = Rectangle.NO_BORDER, Colspan = 1 };
				equipo.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(equipo);

				PdfPCell Equipo = new PdfPCell(new Phrase(new Chunk(CurrentShow.Equipo.Descripcion, normal))) { Border = Rectangle.NO_BORDER, Colspan = columns - 1 };
				Equipo.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(Equipo);

				PdfPCell edad = new PdfPCell(new Phrase(new Chunk("Edad: ", bolded))) { Border = Rectangle.NO_BORDER, Colspan = 1 };
				edad.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(edad);

				PdfPCell Edad = new PdfPCell(new Phrase(new Chunk(CurrentShow.Person.Edad, normal))) { Border = Rectangle.NO_BORDER, Colspan = columns - 1 };
				Edad.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(Edad);

				PdfPCell origen = new PdfPCell(new Phrase(new Chunk("Origen: ", bolded))) { Border = Rectangle.NO_BORDER, Colspan = 1 };
				origen.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(origen);

				PdfPCell Origen = new PdfPCell(new Phrase(new Chunk(CurrentShow.Person.Origen, normal))) { Border = Rectangle.NO_BORDER, Colspan = columns - 1 };
				Origen.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(Origen);

				PdfPCell distancia = new PdfPCell(new Phrase(new Chunk("Distancia: ", bolded))) { Border = Rectangle.NO_BORDER, Colspan = 1 };
				distancia.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(distancia);

				PdfPCell Distancia = new PdfPCell(new Phrase(new Chunk(CurrentShow.Distancia.KM + " KM", normal))) { Border = Rectangle.NO_BORDER, Colspan = columns - 1 };
				Distancia.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(Distancia);

				PdfPCell cate = new PdfPCell(new Phrase(new Chunk("Categoría: ", bolded))) { Border = Rectangle.NO_BORDER, Colspan = 1 };
				cate.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(cate);

				PdfPCell Cate = new PdfPCell(new Phrase(new Chunk(CurrentShow.Categoria.Description, normal))) { Border = Rectangle.NO_BORDER, Colspan = columns - 1 };
				Cate.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(Cate);

				PdfPCell horaLlegada = new PdfPCell(new Phrase(new Chunk("Tiempo: ", bolded))) { Border = Rectangle.NO_BORDER, Colspan = 1 };
				horaLlegada.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(horaLlegada);

				PdfPCell HoraLlegada = new PdfPCell(new Phrase(new Chunk(CurrentShow.EventoNumero.Tiempo.ToString(), normal))) { Border = Rectangle.NO_BORDER, Colspan = columns - 1 };
				HoraLlegada.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(HoraLlegada);

				PdfPCell pos = new PdfPCell(new Phrase(new Chunk("Posición: ", bolded))) { Border = Rectangle.NO_BORDER, Colspan = 1 };
				pos.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(pos);

				PdfPCell Pos = new PdfPCell(new Phrase(new Chunk(CurrentShow.EventoNumero.PosStr, normal))) { Border = Rectangle.NO_BORDER, Colspan = columns - 1 };
				Pos.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(Pos);

				PdfPCell posgen = new PdfPCell(new Phrase(new Chunk("Posición General: ", bolded))) { Border = Rectangle.NO_BORDER, Colspan = 1 };
				posgen.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(posgen);

				PdfPCell Posgen = new PdfPCell(new Phrase(new Chunk(CurrentShow.EventoNumero.PosGenStr, normal))) { Border = Rectangle.NO_BORDER, Colspan = columns - 1 };
				Posgen.HorizontalAlignment = Element.ALIGN_LEFT;
				pdftable.AddCell(Posgen);


				doc.Add(pdftable);

				doc.Close();
				// Shell execution opens the file with whatever program the system associates with
				// PDF files.
				Process.Start(new ProcessStartInfo(output) { UseShellExecute = true });
			}

		}

		private void PrintPos() {
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "PDF Files|*.pdf";
			string output = "";
			string filename = "Print version";
			dlg.FileName = filename;
			if(dlg.ShowDialog() == true) {
				output = dlg.FileName;
				Document doc = new Document(PageSize.A4, 0, 0, 0, 0);
				try { PdfWriter.GetInstance(doc, new FileStream(output, FileMode.Create)); } catch(Exception e) { MessageBox.Show(e.Message); return; }
				doc.AddAuthor("TALROLOR");
				doc.AddCreator("Talrolor");
				doc.AddKeywords("");
				doc.AddSubject("Primeros puestos");
				doc.AddTitle("Primeros Puestos");
				doc.Open();
				int columns = 12;
				PdfPTable newTable = new PdfPTable(columns);
				newTable.WidthPercentage = 100f;
				float Height = 12;
				Image logo = Image.GetInstance(System.IO.Directory.GetCurrentDirectory() + "\\images\\logo.png");
				logo.ScaleToFit(80f, 80f);

				newTable.AddCell(new PdfPCell(logo) { Border = Rectangle.NO_BORDER, Colspan = columns });
				BaseFont bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
				Font bolded = new Font(bf, Height, Font.BOLD,BaseColor.Blue);
				Font normal = new Font(bf, Height, Font.NORMAL);
				Font small = new Font(bf, Height - 2, Font.NORMAL);
				// The first qualifying tab uses the table created above. Every later one first
				// adds the current table to the document, starts a new page and begins a new table
				// with the logo.
				bool IS_FIRST_RUN = true;
				// A copy of Tabs, so the loop works on a fixed list of tabs.
				List<TabInfo> todos = new List<TabInfo>();
				for(int i = 0; i < Tabs.Count; i++) {
					todos.Add(Tabs[i]);
				}
				for(int i = 0; i < todos.Count; i++) {
					if(todos[i].Descripcion.Trim().ToLower() != "todos") {
						if(!IS_FIRST_RUN) {
							doc.Add(newTable);
							doc.NewPage();
							newTable = new PdfPTable(columns);
							newTable.WidthPercentage = 100f;
							newTable.AddCell(new PdfPCell(logo) { Border = Rectangle.NO_BORDER, Colspan = columns });

						}
						PdfPCell Puesto = new PdfPCell(new Phrase(new Chunk("Listado Primeras Posiciones", bolded))) { Border = Rectangle.NO_BORDER, Colspan = columns };
						Puesto.HorizontalAlignment = Element.ALIGN_CENTER;
						newTable.AddCell(Puesto);
						PdfPCell cate = new PdfPCell(new Phrase(todos[i].Descripcion)) { BorderColor = BaseColor.Gray, Border = Rectangle.BOTTOM_BORDER, Colspan = columns };
						cate.HorizontalAlignment = Element.ALIGN_CENTER;
						newTable.AddCell(cate);

						PdfPCell titulo1 = new PdfPCell(new Phrase(new Chunk("Masculino", bolded))) { BorderColor = BaseColor.Gray, Border = Rectangle.TOP_BORDER, Colspan = columns / 2 };
						newTable.AddCell(titulo1);
						PdfPCell titulo2 = new PdfPCell(new Phrase(new Chunk("Femenino", bolded))) { BorderColor = BaseColor.Gray, Border = Rectangle.TOP_BORDER, Colspan = columns / 2 };
						newTable.AddCell(titulo2);

						for(int j = 0; j < todos[i].Inner.Count; j++) {
							if(todos[i].Inner[j].Descripcion.Trim().ToLower() != "general" && todos[i].Inner[j].Descripcion.Trim().ToLower() != "todos") {

								PdfPCell cate2 = new PdfPCell(new Phrase(new Chunk(todos[i].Inner[j].Descripcion, bolded))) { Border = Rectangle.NO_BORDER, Colspan = columns };
								cate2.HorizontalAlignment = Element.ALIGN_LEFT;
								newTable.AddCell(cate2);
								// When a podium slot is empty, its line prints only its prefix,
								// such as "1ro - ".
								string prim = "1ro - ", segun = "2do - ", terc = "3ro - ";
								string primMujer = "1ro - ", segunMujer = "2do - ", tercMujer = "3ro - ";
								bool correcto = true;
								// If reading Primero throws, all six lines stay as bare prefixes.
								try { var algo = todos[i].Inner[j].Primero; } catch(Exception e) { correcto = false; }
								if(correcto) {
									try {
										// Each slot is read in its own try, so an exception in one
										// slot leaves only that line bare. A filled line reads
										// like "1ro - " + NumAndName + " " + time.
										if(todos[i].Inner[j].Primero != null) prim += todos[i].Inner[j].Primero.NumAndName + " " + todos[i].Inner[j].Primero.EventoNumero.Tiempo.ToString();
									} catch(Exception e) { }
									try {
										if(todos[i].Inner[j].PrimeroM != null) primMujer += todos[i].Inner[j].PrimeroM.NumAndName + " " + todos[i].Inner[j].PrimeroM.EventoNumero.Tiempo.ToString();
									} catch(Exception e) { }
									try {
										if(todos[i].Inner[j].Segundo != null) segun += todos[i].Inner[j].Segundo.NumAndName + " " + todos[i].Inner[j].Segundo.EventoNumero.Tiempo.ToString();
									} catch(Exception e) { }
									try {
										if(todos[i].Inner[j].SegundoM != null) segunMujer += todos[i].Inner[j].SegundoM.NumAndName + " " + todos[i].Inner[j].SegundoM.EventoNumero.Tiempo.ToString();
									} catch(Exception e) { }
									try {
										if(todos[i].Inner[j].Tercero != null) terc += todos[i].Inner[j].Tercero.NumAndName + " " + todos[i].Inner[j].Tercero.EventoNumero.Tiempo.ToString();
									} catch(Exception e) { }
									try {
										if(todos[i].Inner[j].TerceroM != null) tercMujer += todos[i].Inner[j].TerceroM.NumAndName + " " + todos[i].Inner[j].TerceroM.EventoNumero.Tiempo.ToString();
									} catch(Exception e) { }
								}
								// Each row is a blank cell of 1 column and a male cell of 5, then
								// a blank cell of 1 and a female cell of 5. Together they fill the
								// 12 columns, so the male and female results for the same place
								// sit side by side.
								PdfPCell prm = new PdfPCell(new Phrase(prim)) { Colspan = 5 };
								prm.Border = Rectangle.NO_BORDER;
								newTable.AddCell(new PdfPCell() { Colspan = 1, Border = Rectangle.NO_BORDER });
								newTable.AddCell(prm);
								PdfPCell pMjr = new PdfPCell(new Phrase(primMujer)) { Colspan = 5 };
								pMjr.Border = Rectangle.NO_BORDER;
								newTable.AddCell(new PdfPCell() { Colspan = 1, Border = Rectangle.NO_BORDER });
								newTable.AddCell(pMjr);
								PdfPCell sgn = new PdfPCell(new Phrase(segun)) { Colspan = 5 };
								sgn.Border = Rectangle.NO_BORDER;
								newTable.AddCell(new PdfPCell() { Colspan = 1, Border = Rectangle.NO_BORDER });
								newTable.AddCell(sgn);
								PdfPCell sgnMjr = new PdfPCell(new Phrase(segunMujer)) { Colspan = 5 };
								sgnMjr.Border = Rectangle.NO_BORDER;
								newTable.AddCell(new PdfPCell() { Colspan = 1, Border = Rectangle.NO_BORDER });
								newTable.AddCell(sgnMjr);
								PdfPCell trcr = new PdfPCell(new Phrase(terc)) { Colspan = 5 };
								trcr.Border = Rectangle.NO_BORDER;
								newTable.AddCell(new PdfPCell() { Colspan = 1, Border = Rectangle.NO_BORDER });
								newTable.AddCell(trcr);
								PdfPCell trcrMjr = new PdfPCell(new Phrase(tercMujer)) { Colspan = 5 };
								trcrMjr.Border = Rectangle.NO_BORDER;
								newTable.AddCell(new PdfPCell() { Colspan = 1, Border = Rectangle.NO_BORDER });
								newTable.AddCell(trcrMjr);
							}
						}
						if(IS_FIRST_RUN) IS_FIRST_RUN = false;
					}
				}
				// The last table is added after the loop. If no tab qualifies, the document holds
				// only the logo.
				doc.Add(newTable);
				doc.Close();
				Process.Start(new ProcessStartInfo(output) { UseShellExecute = true });
			}
		}

		private ICommand _AgregarDistanciaCmd;
		public ICommand AgregarDistanciaCmd {
			// The save runs on a worker thread so the network call does not block the UI.
			get { return _AgregarDistanciaCmd ?? (_AgregarDistanciaCmd = new CommandHandler(() => {
				Thread nT = new Thread(DistanciaSaveToDb);
				nT.Start();
			}, null)); }
		}

		/// <summary>
		/// Example: "21" is sent as 21, together with eventID and NewTimeSpan. Blank or non-numeric
		/// text returns without any message. The inputs are cleared only on success.
		/// </summary>
		private void DistanciaSaveToDb() {
			if(NewDistanceStr.Trim() == "") { return; }
			int newNr = 0;
			if(!int.TryParse(NewDistanceStr, out newNr)) { return; }
			ServerResponse response = app.Route(Routes.Eventos_SaveDistance, new List<object> { newNr, eventID, NewTimeSpan });
			if(response.isError) { MessageBox.Show(response.errorMessage); return; }
			NewDistanceStr = "";
			NewTimeSpanStr = "00:00:00";
			Application.Current.Dispatcher.Invoke(() => {
				// The reply is the event's whole updated distance list, which is applied on the UI
				// thread.
				List<EventoKms> lista = response.items[0] as List<EventoKms>;
				if(lista != null) { populateKms(lista); }
			});
		}

		/// <summary>
		/// Replaces the shown distances with the server list. The tab tree (General, one tab per
		/// distance, and per-category sub-tabs) is built only on the first call. Later calls only
		/// empty the sub-tab runner lists, so a distance that first arrives after that call gets a
		/// timer but no tab. Every call then refills the sub-tabs from Numeros.
		/// </summary>
		public void populateKms(List<EventoKms> lista) {
			// The replaced distances' clocks are stopped, since each new one gets a fresh timer.
			for(int i = 0; i < Kms.Count; i++) { if(Kms[i].Timer != null && Kms[i].Timer.timerClass != null) Kms[i].Timer.timerClass.Stop(); }
			Kms.Clear();
			// General is recreated only on the first call. After that this field stays null, while
			// the General tab itself remains in Tabs.
			general = null;
			if(!tabsPopulated) {
				Tabs.Clear();
				subTabs.Clear();
				general = new TabInfo { Descripcion = "General", show = false };
				Tabs.Add(general);
				TabInfo todas = new TabInfo { Descripcion = "Todas", show = false };
				general.Inner.Add(todas);
				subTabs.Add(todas);
			} else {
				for(int i = 0; i < subTabs.Count; i++) { subTabs[i].Numeros.Clear(); }
			}
			for(int i = 0; i < lista.Count; i++) {
				Kms.Add(lista[i]);
				// These subscriptions send each distance's delete, start and finish requests to
				// the handlers below.
				lista[i].deleteMe += OnDeletingKm;
				lista[i].startMe += OnStartingKm;
				lista[i].finishMe += OnFinishingKm;
				// Every incoming distance gets a new timer, set up according to its status.
				CheckIfShouldStartTimer(lista[i]);
				if(!tabsPopulated) {
					// A tab label looks like " 21 KM ". tInner is that distance's entry under
					// General, and it receives the General podium through the linked property.
					TabInfo t = new TabInfo { Descripcion = " " + lista[i].KM + " KM ", km = lista[i].KM };
					Tabs.Add(t);
					t.selected += OnTabSelected;
					TabInfo tInner = new TabInfo { Descripcion = t.Descripcion, km = t.km, ShowMe = false };
					general.Inner.Add(tInner);
					t.linked = tInner;
					TabInfo todos = new TabInfo { Descripcion = "Todos", km = t.km, isTodos = true, show = false };
					t.Inner.Add(todos);
					subTabs.Add(todos);
					// One tab is made for each category in app.Categories at build time, so
					// categories added later get no tab.
					for(int j = 0; j < app.Categories.Count; j++) {
						TabInfo temp = new TabInfo { Descripcion = app.Categories[j].Description, km = t.km, cat = app.Categories[j].ID };
						t.Inner.Add(temp);
						temp.linked = tInner;
						subTabs.Add(temp);
					}
				}
			}
			if(!tabsPopulated) { tabsPopulated = true; }
			// The runner list may have arrived first, so the sub-tabs are filled from it here too.
			FromNumerosToSubLists();
		}

		/// <summary>
		/// Always replaces the timer. Only 15, 30 and 60 KM get special colors; other distances
		/// keep the timer's defaults.
		/// </summary>
		private void CheckIfShouldStartTimer(EventoKms eventoKms) {
			eventoKms.Timer = new Relojito();
			switch(eventoKms.KM) {
				case 15:
					eventoKms.Timer.background = Brushes.Yellow;
					eventoKms.Timer.foreground = Brushes.Black;
					break;
				case 30:
					eventoKms.Timer.background = Brushes.Pink;
					break;
				case 60:
					eventoKms.Timer.background = Brushes.Blue;
					break;
			}
			// Status 1 resumes a running clock from FechaInicio, truncated to whole seconds. For
			// example, 01:02:03.7 elapsed becomes 01:02:03. The "hh" format keeps only the hours
			// part, so 25 hours elapsed becomes 01:00:00.
			if(eventoKms.KmStatus == 1) {
				TimeSpan elapsed = DateTime.Now - eventoKms.FechaInicio;
				eventoKms.Timer.Timer = TimeSpan.Parse(elapsed.ToString(@"hh\:mm\:ss"));
				eventoKms.Timer.Start();
			}
			// Status 2 shows the stored final time and does not start the clock.
			if(eventoKms.KmStatus == 2) { eventoKms.Timer.Timer = eventoKms.Tiempo; }
		}

		private void OnTabSelected(object sender, EventArgs e) {
		}

		/// <summary>
		/// Sends the distance's ID and eventID on a worker thread. The reply's distance list then
		/// rebuilds Kms and every timer through populateKms.
		/// </summary>
		private void OnFinishingKm(object sender, EventArgs e) {
			EventoKms caller = sender as EventoKms;
			Thread nTh = new Thread(() => {
				ServerResponse response = app.Route(Routes.Eventos_finishKm, new List<object> { caller.ID, eventID });
				if(response.isError) { MessageBox.Show(response.errorMessage); return; }
				Application.Current.Dispatcher.Invoke(() => {
					List<EventoKms> lista = response.items[0] as List<EventoKms>;
					if(lista != null) { populateKms(lista); }
				});
			});
			nTh.Start();
		}

		/// <summary>
		/// Same pattern as OnFinishingKm, using the start route.
		/// </summary>
		private void OnStartingKm(object sender, EventArgs e) {
			EventoKms caller = sender as EventoKms;
			Thread nT = new Thread(() => {
				ServerResponse response = app.Route(Routes.Eventos_startKm, new List<object> { caller.ID, eventID });
				if(response.isError) { MessageBox.Show(response.errorMessage); return; }
				Application.Current.Dispatcher.Invoke(() => {
					List<EventoKms> lista = response.items[0] as List<EventoKms>;
					if(lista != null) { populateKms(lista); }
				});
			});
			nT.Start();
		}

		/// <summary>
		/// Same pattern, using the delete route. The reply list no longer holds the deleted
		/// distance, so its timer is stopped and it is dropped from Kms.
		/// </summary>
		private void OnDeletingKm(object sender, EventArgs e) {
			EventoKms caller = sender as EventoKms;
			Thread nT = new Thread(() => {
				ServerResponse response = app.Route(Routes.Eventos_DeleteDistance, new List<object> { caller.ID, eventID });
				if(response.isError) { MessageBox.Show(response.errorMessage); return; }
				Application.Current.Dispatcher.Invoke(() => {
					List<EventoKms> lista = response.items[0] as List<EventoKms>;
					if(lista != null) { populateKms(lista); }
				});
			});
			nT.Start();
		}

		private string _SelectedStr = "";
		public string SelectedStr {
			get { return _SelectedStr; }
			set {
				_SelectedStr = value;
				OnPropertyChanged("SelectedStr");
			}
		}

		private Person _SelectedPerson = null;
		private Category _SelectedCategory = null;
		private EventoKms _SelectedDistance = null;
		public Person SelectedPerson {
			get { return _SelectedPerson; }
			set {
				_SelectedPerson = value;
				OnPropertyChanged("SelectedPerson");
			}
		}
		public Category SelectedCategory {
			get { return _SelectedCategory; }
			set { _SelectedCategory = value; }
		}
		public EventoKms SelectedDistance {
			get { return _SelectedDistance; }
			set {
				_SelectedDistance = value;
				OnPropertyChanged("SelectedDistance");
			}
		}
		private string _RunnerStr = "";
		public string RunnerStr {
			get { return _RunnerStr; }
			set {
				_RunnerStr = value;
				OnPropertyChanged("RunnerStr");
			}
		}
		private string _ShowRunnerStr = "";
		public string ShowRunnerStr {
			get { return _ShowRunnerStr; }
			set {
				_ShowRunnerStr = value;
				OnPropertyChanged("ShowRunnerStr");
			}
		}
		/// <summary>
		/// When set, the runner commands drop the last character of the input before extracting
		/// digits.
		/// </summary>
		bool _DeleteLastDigitFlag = false;
		public bool DeleteLastDigitFlag {
			get { return _DeleteLastDigitFlag; }
			set {
				_DeleteLastDigitFlag = value;
				OnPropertyChanged("DeleteLastDigitFlag");
			}
		}

		private ICommand _CleanRunnerCmd;
		public ICommand CleanRunnerCmd {
			get {
				// Example: with the flag set, "A-0123X" becomes "A-0123", then the digits "0123"
				// give 123. Text with no digits, or a digit string too long for an int, leaves the
				// number at 0, which UndoPosInDB ignores.
				return _CleanRunnerCmd ?? (_CleanRunnerCmd = new CommandHandler(() => {
					Regex onlyNums = new Regex("[^\\d]");
					RunnerStr = RunnerStr.Trim();
					if(RunnerStr == "") { return; }
					if(DeleteLastDigitFlag) RunnerStr = RunnerStr.Remove(RunnerStr.Length - 1);
					int numero = 0;
					string digits = onlyNums.Replace(RunnerStr, "");
					int.TryParse(digits, out numero);
					UndoPosInDB(numero);
				}, null));
			}
		}

		/// <summary>
		/// Clears the runner's recorded position and time on the server. An empty reply ends
		/// silently. On success both lists are fetched again and the input is cleared.
		/// </summary>
		private void UndoPosInDB(int numero) {
			if(numero == 0) { return; }
			Thread nT = new Thread(() => {
				ServerResponse response = app.Route(Routes.UndoPosition, new List<object> { eventID, numero });
				if(response.isError) { MessageBox.Show(response.errorMessage); return; }
				if(response.items.Count == 0) return;
				EventoNumeroWrapper corredor = response.items[0] as EventoNumeroWrapper;
				updateEventInfo(); GetNumeroListFromDB();
				RunnerStr = "";
				MessageBox.Show("Se ha borrado la posición y el tiempo del corredor número " + corredor.EventoNumero.Numero);
			});
			nT.Start();
		}

		private ICommand _RunnerCmd;
		public ICommand RunnerCmd {
			get {
				// Parses the input the same way as CleanRunnerCmd, but records an arrival instead
				// of undoing one.
				return _RunnerCmd ?? (_RunnerCmd = new CommandHandler(() => {
					Regex onlyNums = new Regex("[^\\d]");
					RunnerStr = RunnerStr.Trim();
					if(RunnerStr == "") { return; }
					if(DeleteLastDigitFlag) RunnerStr = RunnerStr.Remove(RunnerStr.Length - 1);
					int numero = 0;
					string digits = onlyNums.Replace(RunnerStr, "");
					int.TryParse(digits, out numero);
					SavePosInDB(numero);
				}, null));
			}
		}

		private ICommand _ShowRunnerCmd;
		public ICommand ShowRunnerCmd {
			get {
				// Uses the same parsing, applied to ShowRunnerStr, to look up a runner for
				// display.
				return _ShowRunnerCmd ?? (_ShowRunnerCmd = new CommandHandler(() => {
					Regex onlyNums = new Regex("[^\\d]");
					ShowRunnerStr = ShowRunnerStr.Trim();
					if(ShowRunnerStr == "") { return; }
					if(DeleteLastDigitFlag) ShowRunnerStr = ShowRunnerStr.Remove(ShowRunnerStr.Length - 1);
					int numero = 0;
					string digits = onlyNums.Replace(ShowRunnerStr, "");
					int.TryParse(digits, out numero);
					ShowRunnerfromDB(numero);
				}, null));
			}
		}

		/// <summary>
		/// Records the runner's arrival. The reply's runner supplies the name, position, time and
		/// category shown in the confirmation message, and both lists are then fetched again.
		/// </summary>
		private void SavePosInDB(int numero = 0) {
			if(numero == 0) { return; }
			Thread nT = new Thread(() => {
				ServerResponse response = app.Route(Routes.SavePosition, new List<object> { eventID, numero });
				if(response.isError) { MessageBox.Show(response.errorMessage); return; }
				if(response.items.Count == 0) return;
				EventoNumeroWrapper corredor = response.items[0] as EventoNumeroWrapper;
				updateEventInfo(); GetNumeroListFromDB();
				RunnerStr = "";
				MessageBox.Show(corredor.Person.NombreApellido + "\n" + "Registrado" + "\n" + "Pos: " + corredor.EventoNumero.Pos + "\n" + "Tiempo: " + corredor.EventoNumero.Tiempo.ToString() + "\n" + "Categoría: " + corredor.Categoria.Description);
			});
			nT.Start();
		}

		/// <summary>
		/// The runner shown in detail; PrintCorredor requires it.
		/// </summary>
		private EventoNumeroWrapper _CurrentShow = null;
		public EventoNumeroWrapper CurrentShow {
			get { return _CurrentShow; }
			set {
				_CurrentShow = value;
				OnPropertyChanged("CurrentShow");
			}
		}

		/// <summary>
		/// Split times for the runner in CurrentShow.
		/// </summary>
		private ObservableCollection<Parcial> _Parciales = new ObservableCollection<Parcial>();
		public ObservableCollection<Parcial> Parciales {
			get { return _Parciales; }
			set {
				_Parciales = value;
			}
		}

		/// <summary>
		/// The whole reply is handled on the UI thread. Parciales is cleared before the error
		/// check, so a failed lookup also removes the previous splits.
		/// </summary>
		private void ShowRunnerfromDB(int numero = 0) {
			if(numero == 0) { return; }
			Thread nT = new Thread(() => {
				ServerResponse response = app.Route(Routes.GetRunnerToShow, new List<object> { eventID, numero });
				Application.Current.Dispatcher.Invoke(() => {
					if(!w.IsLoaded) { OpenTimersWindow(); }
					Parciales.Clear();
					if(response.isError) { MessageBox.Show(response.errorMessage); return; }
					if(response.items.Count == 0) return;
					EventoNumeroWrapper corredor = response.items[0] as EventoNumeroWrapper;
					List<Parcial> parciales = response.items[1] as List<Parcial>;
					ShowRunnerStr = "";
					CurrentShow = corredor;
					// Switches the view index to 1 only when the reply held a runner.
					if(CurrentShow != null) { ShowTabs_Pos = 1; }
					if(parciales != null) {
						for(int i = 0; i < parciales.Count; i++) {
							Parciales.Add(parciales[i]);
						}
					}
				});
			});
			nT.Start();
		}

		private int _ShowTabs_Pos = 0;
		/// <summary>
		/// Set to 0 by ShowPos, to 1 when a runner is found, and to 2 by ShowRelojes.
		/// </summary>
		public int ShowTabs_Pos {
			get { return _ShowTabs_Pos; }
			set {
				_ShowTabs_Pos = value;
				OnPropertyChanged("ShowTabs_Pos");
			}
		}

		private ICommand _ShowRelojes;
		public ICommand ShowRelojes {
			get {
				// Leaves the runner view: it clears the shown runner and its splits.
				return _ShowRelojes ?? (_ShowRelojes = new CommandHandler(() => {
					ShowTabs_Pos = 2;
					CurrentShow = null;
					Parciales.Clear();
				}, null));
			}
		}

		private ICommand _ShowPos;
		public ICommand ShowPos {
			get {
				return _ShowPos ?? (_ShowPos = new CommandHandler(() => {
					ShowTabs_Pos = 0;
					CurrentShow = null;
					Parciales.Clear();
				}, null));
			}
		}

		private ICommand _AddToEventCmd;
		public ICommand AddToEventCmd {
			get {
				return _AddToEventCmd ?? (_AddToEventCmd = new CommandHandler(() => {
					Thread nT = new Thread(AddPersonToEvent);
					nT.Start();
				}, null));
			}
		}

		/// <summary>
		/// Needs a person, a category and a distance to be selected. If any is null, the exception
		/// is shown and no request is sent. KM receives the distance's ID, not its kilometre value.
		/// </summary>
		private void AddPersonToEvent() {
			EventoNumero numero = new EventoNumero();
			ServerResponse response;
			try {
				numero.FK_Persona = SelectedPerson.ID;
				numero.FK_Evento = eventID;
				numero.FK_Categoria = SelectedCategory.ID;
				numero.KM = SelectedDistance.ID;
			} catch(Exception e) { MessageBox.Show("por acá " + e.Message + e.StackTrace); return; }
			response = app.Route(Routes.Evento_addPerson, new List<object> { numero });
			if(response.isError) { MessageBox.Show(response.errorMessage); CleanForm(); return; }
			updateEventInfo(); GetNumeroListFromDB();
			CleanForm();
		}

		/// <summary>
		/// Closes the timers window, which ends its SizeChanged callbacks into this object.
		/// </summary>
		public void Dispose() {
			if(w != null) w.Close();
		}
	}
}
