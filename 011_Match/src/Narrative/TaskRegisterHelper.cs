/*
 * Scans the executing assembly once for types marked with RegisterAttribute and caches the list
 * for later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Match.Narrative
{
	public static class TaskRegisterHelper
	{
		private static List<Type> tasks;

		public static IEnumerable<Type> EnumerateRegisteredTasks()
		{
			if (tasks == null) {
				tasks = Assembly.GetExecutingAssembly()
						.GetTypes()
						.Where(x => x.GetCustomAttributes(typeof(RegisterAttribute), true).Length > 0)
						.ToList();
			}

			return tasks;
		}
	}
}
