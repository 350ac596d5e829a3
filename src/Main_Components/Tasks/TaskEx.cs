/*
 * Starts the given task from inside a separate wrapper task, not directly from the caller.
 */
using System.Threading.Tasks;

namespace Velneto.LandeTor.UI.Main_Components.Tasks
{
	static class TaskEx
	{
		public static void StartSyncActionWithResponsiveUI(this Task task)
		{
			Task requestor = new Task(() =>
			{
				task.Start();
			});

			requestor.Start();
		}
	}
}
