/*
 * Declares an empty class whose only member is its parameterless constructor.
 */
namespace DataAccess.ScheduleTask
{
	public class ScheduleTasks
	{
		public ScheduleTasks()
		{
		}
	}
}
