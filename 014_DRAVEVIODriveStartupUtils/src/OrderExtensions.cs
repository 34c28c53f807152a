using Core.Lib.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// Provides extensions to order an IEnumerable based on an ExecutionOrderAttribute on the T.
    /// </summary>
    public static class OrderExtensions
    {
        /// <summary>
        /// Orders all of the data input according to the attribute sort order.
        /// Data is sorted by the Order property from lowest to highest.
        /// </summary>
        /// <typeparam name="T">Type of the items in IEnumerable.</typeparam>
        /// <param name="source">The IEnumerable of objects to sort.</param>
        /// <returns>An ordered IEnumerable sorted by Order.</returns>
        public static IEnumerable<T> OrderByExecution<T>(this IEnumerable<T> source)
        {
            // ToList runs the sort at once, so attributes are read a single time. OrderBy is
            // stable, so tasks with equal order keep their input order.
            return source.OrderBy((task) => GetOrderOrDefault(task)).ToList();
        }

        /// <summary>
        /// Gets the order the task should be executed, or 32767 if not defined or negative.
        /// Lower value is executed before higher value.
        /// </summary>
        /// <param name="task">Task to get it's order.</param>
        /// <returns>Order the task should be executed, or 32767.</returns>
        private static double GetOrderOrDefault(object task)
        {
            // The attribute is read from the runtime type of the task, not from T.
            ExecutionOrderAttribute attribute = task.GetType().GetCustomAttribute<ExecutionOrderAttribute>();
            // Negative or missing orders fall back to 32767, so these tasks run after any task
            // with a declared non-negative order.
            if (attribute != null && attribute.Order >= 0)
            {
                return attribute.Order;
            }
            else
            {
                return 32767;
            }
        }
    }
}
