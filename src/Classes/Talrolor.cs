/*
 * Declares three plain enumerations in separate namespaces: Routes names operations on cities,
 * people, events, distances and positions, views names screens, and ABMTypes names record kinds.
 */
namespace Talrolor.Classes {
	public enum Routes {
		/// <summary>
		/// As the first member, none is value zero, so a default Routes variable means no route;
		/// test and none play the same role in the other two enums.
		/// </summary>
		none,
		ciuades_getAll_All,
		ciuades_getAll,
		personas_getAll,
		personas_getAll_All,
		personas_save,
		personas_update,
		personas_delete,
		Eventos_save,
		Eventos_getOpen,
		Eventos_getDetails,
		Eventos_SaveDistance,
		Eventos_DeleteDistance,
		Evento_addPerson,
		Evento_getPersons,
		Evento_delete,
		Evento_done,
		Eventos_startKm,
		Eventos_finishKm,
		ExcelToDb,
		SavePosition,
		UndoPosition,
		GetRunnerToShow,
	}
}
namespace Talrolor.ViewModels {
	public enum views {
		test,
		MainMenu,
		ABM,
		ABM_Cities,
		NewEvent,
		EventDetails,
		Positions,
		ExcelImport,
		EventCarrera,
	}
}
namespace Talrolor.ViewModels.Ambs {
	public enum ABMTypes {
		none,
		city,
		Person,
		Events,
	}
}
