/*
 * Enumerates five dialog answers: yes, no, cancel, and document with or without current.
 */
namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document
{
	public enum NewStudyDialogResult {
		YES,
		NO,
		DOCUMENT_WITH_CURRENT,
		DONT_DOCUMENT_WITH_CURRENT,
		CANCEL
	}
}
