/*
 * Gives a narrative task class its registered name and description.
 */
using System;

namespace Match.Narrative
{
	/// <summary>
	/// Registers narrative task by its name and description
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class RegisterAttribute : Attribute
	{
		public readonly string Name;
		public readonly string Description;

		public RegisterAttribute(string name, string description = "")
		{
			Name = name;
			Description = description;
		}

		public string GetFullName(Type taskType)
		{
			// Tasks derived from NarrativeTask<T> are grouped under their context type's name; for
			// example, SimpleTutorialTask, with T as Dialog and Name "Simple tutorial", gives
			// "Dialog/Simple tutorial".
			if (IsSubclassOfRawGeneric(typeof(NarrativeTask<>), taskType, out var genericImpl)) {
				return $"{genericImpl.GenericTypeArguments[0].Name}/{Name}";
			}

			return Name;
		}

		private static bool IsSubclassOfRawGeneric(Type generic, Type toCheck, out Type genericImpl)
		{
			genericImpl = null;

			// Walks up the base-type chain and compares generic type definitions, so closed types
			// such as NarrativeTask<Dialog> match the open NarrativeTask<>.
			while (toCheck != null && toCheck != typeof(object)) {
				var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
				if (generic == cur) {
					genericImpl = toCheck;

					return true;
				}

				toCheck = toCheck.BaseType;
			}

			return false;
		}
	}
}
