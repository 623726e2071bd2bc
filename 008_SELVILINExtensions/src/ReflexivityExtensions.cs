using System.Threading.Tasks;

namespace SELVILIN.Extensions
{
    /// <summary>
    /// Calls a public method of an object by its name, with the given arguments. An unknown name
    /// gives a NullReferenceException; an exception thrown by the method comes wrapped in a
    /// TargetInvocationException.
    /// </summary>
    public static class ReflexivityExtensions
    {
        public static object InvokeByReflexivity(this object pTarget, string pName, params object[] pParams)
        {
            return pTarget.GetType().GetMethod(pName).Invoke(pTarget, pParams);
        }

        /// <summary>
        /// For a method returning a Task: the task it started.
        /// </summary>
        public static Task InvokeTaskByReflexivity(this object pTarget, string pName, params object[] pParams)
        {
            return (Task)pTarget.InvokeByReflexivity(pName, pParams);
        }
    }
}
