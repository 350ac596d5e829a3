/*
 * Saves and restores the settings of a calendar availability view as an XML "item" element,
 * encoded as UTF-8 bytes. BuildXml reads six settings from the view container in a fixed order,
 * and Deserialize reads them back by position, so the element order must match in both. A null
 * payload applies defaults instead, and LoadSystemDefault relies on that. Both restore paths end
 * by rebuilding the modality tabs when the scheduler view is active and the view is not in mass
 * scheduling.
 */
using System.Xml.Linq;
using System.Text;
using System.Linq;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer;
using System;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.MyViews
{
	public class ModalityAvailabilityMyViewItem : IMyViewManagedItem
	{
		private readonly CalendarViewContainer _availabilityViewControl;



		public ModalityAvailabilityMyViewItem(CalendarViewContainer availabilityViewControl)
		{
			_availabilityViewControl = availabilityViewControl;
		}

		public string BuildXml()
		{

			// Active modalities are joined with a leading and trailing ';'. For example, active A
			// and B give ";A;B;", and no active modalities give ";".
			var xmlRoot = new XElement("item",
				new XElement("Modalities", _availabilityViewControl.ModalityTree.GetAllActiveModalities().Aggregate(";", (current, checkedNode) => current + checkedNode + ";")), 
				new XElement("ShowDetails", _availabilityViewControl.ShowDetails), 
				new XElement("CurrentCalendarView", _availabilityViewControl.CurrentCalendarViewType), 
				new XElement("ZoomLevel", _availabilityViewControl.ZoomInLevel), 
				new XElement("SpsCodeKey", _availabilityViewControl.SpsCodeKey),
                new XElement("ScheduleScheme", _availabilityViewControl.ScheduleScheme));
			return xmlRoot.ToString();
		}

		public byte[] Serialize()
		{
			return Encoding.UTF8.GetBytes(BuildXml());
		}

		public void Deserialize(byte[] data)
		{
			if (data == null)
			{
				// default settings
				_availabilityViewControl.SetShowDetails(true);
				_availabilityViewControl.SetViewType(CalendarViewContainer.CalendarViewType.SchedulerView);
				if (_availabilityViewControl.ZoomInLevel != 1)
				{
					_availabilityViewControl.ZoomInLevel = 1;
				}
				_availabilityViewControl.ModalityTree.CheckAllModalities();
				if (!_availabilityViewControl.IsMassSchedulingState)
				{
					if (_availabilityViewControl.CurrentCalendarViewType == CalendarViewContainer.CalendarViewType.SchedulerView)
					{
						((AvailabilityViewControl)_availabilityViewControl.CurrentCalendarView).RecreateModalityTabs();
					}
				}
			}
			else
			{
				var str = Encoding.UTF8.GetString(data);
				var xmlRoot = XElement.Parse(str);
				var nodes = xmlRoot.Elements();

				// Elements are read by index, not by name. RemoveEmptyEntries drops the empty
				// pieces produced by the outer separators, so ";A;B;" yields A and B. Missing
				// elements or values that cannot be parsed throw here, before the view is hidden.
				var checkedModalities = nodes.ElementAt(0).Value.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
				var showDetails = bool.Parse(nodes.ElementAt(1).Value);
				var viewType = (CalendarViewContainer.CalendarViewType)Enum.Parse(typeof(CalendarViewContainer.CalendarViewType), nodes.ElementAt(2).Value);
				var zoomInLevel = int.Parse(nodes.ElementAt(3).Value);
				var spsCodeKey = decimal.Parse(nodes.ElementAt(4).Value);
                var scheduleScheme = decimal.Parse(nodes.ElementAt(5).Value);

				GuiHelper.HideWithLoadingScreen(_availabilityViewControl);
				_availabilityViewControl.SetViewType(viewType);
				_availabilityViewControl.SetShowDetails(showDetails);
                // A stored value of -1 leaves the current ScheduleScheme unchanged.
                if(scheduleScheme != -1) _availabilityViewControl.ScheduleScheme = scheduleScheme;
				_availabilityViewControl.ZoomInLevel = zoomInLevel;
				_availabilityViewControl.SetSpsCodeKey(spsCodeKey);
				_availabilityViewControl.ModalityTree.CheckMultipleModalities(checkedModalities);
				if(!_availabilityViewControl.IsMassSchedulingState)
				{
					// In scheduler view, the current calendar view is cast to
					// AvailabilityViewControl so its modality tabs can be rebuilt after the
					// modality checks change.
					if(_availabilityViewControl.CurrentCalendarViewType == CalendarViewContainer.CalendarViewType.SchedulerView)
					{
						((AvailabilityViewControl)_availabilityViewControl.CurrentCalendarView).RecreateModalityTabs();
					}
				}
				GuiHelper.RemoveLoadingScreen(_availabilityViewControl);
			}
		}

		public void ClearFilters()
		{
			
			var allModalities = _availabilityViewControl.ModalityTree.GetAllModalities();
			// Clearing filters means checking every modality again.
			_availabilityViewControl.ModalityTree.CheckAllModalities();
		}

		public void LoadSystemDefault()
		{
			// Passing null selects the defaults branch of Deserialize.
			Deserialize(null);
		}
	}
}
