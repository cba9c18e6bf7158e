/*
 * Attaches an object to a task through a static dictionary keyed by Task.Id. An entry stays until
 * RemoveState removes it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Torletra.Extensions
{
  public static class TaskExtensions
  {
    /// <summary>
    /// One dictionary serves the whole process, and any entry not removed keeps its object alive.
    /// </summary>
    private readonly static Dictionary<int, object> TaskStateObjects = new Dictionary<int, object>();

    public static void SetState(this Task task, object stateObject)
    {
      // A null state is ignored, so it cannot clear an entry; RemoveState does that.
      if (task != null &&
        stateObject != null)
      {
        TaskStateObjects[task.Id] = stateObject;
      }
    }

    public static object GetState(this Task task)
    {
      if (task != null)
      {
        object stateObject = null;
        if (TaskStateObjects.TryGetValue(task.Id, out stateObject))
          return stateObject;
      }

      return null;
    }

    public static void RemoveState(this Task task)
    {
      if (task != null)
      {
        TaskStateObjects.Remove(task.Id);
      }
    }
  }
}
