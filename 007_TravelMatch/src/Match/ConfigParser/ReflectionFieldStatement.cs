using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Match.ConfigParser
{
	public sealed class ReflectionFieldStatement : FieldStatement
	{
		// Represents the field location in type object '.ChildField[10]'
		// For 'Root.ChildField[10]' field related meaning of words is following:
		//
		// 'chidField' is 'Field'
		// '10' is 'Index'
		// 'child' contains 'field 10' - Field is 'contained' by Index
		// 'root' has 'contained' that contains 'field 10' - Index['contains' Field]
		// In other words 'Index' is 'container' for 'Field' - metakey chain contains Index
		// The list of metakeys is 'Indices' list

		public readonly List<Index> Indices;
		public readonly object Value;
		public readonly Type Type;

		public abstract class Index
		{
			// To get 'Child' in 'Root' without a 'Child' containter (chain) the 'Root' should be reconstructed
			// The value set is not known during whole chain processing (Child) so it should be executed 'lazily'
			// (or multiple times explicitly for multiple containers at the same chain)
			public abstract object GetOrAddDefaultValue(object root, IEnumerable<ChainEntry> chain);

			// The so-called container is chain itself - so to set value we need to get containter that containts the 'value index'
			// Example: Root[10][10] If there is a two sublists then we can get second by 'Root[10]' and set it by useing it as a 'root'
			// as stated before special value indexes like array/list require containment - to have a 'container index' for others
			public abstract void SetValue(object root, object value, IEnumerable<ChainEntry> chain);
		}

		// A special value index - so to 'container' it's chain is required
		public class ArrayIndex : Index
		{
			/// <summary>
			/// Index is at least zero; IndexParser rejects negative values before this is built.
			/// </summary>
			int index;
			Type valueType;

			public ArrayIndex(int index, Type valueType)
			{
				this.index = index;
				this.valueType = valueType;
			}

			/// <summary>
			/// A null slot is filled with a default and written back, so the next index in the
			/// chain has an object to descend into.
			/// </summary>
			public override object GetOrAddDefaultValue(object root, IEnumerable<ChainEntry> chain)
			{
				var array = EnsureIndexValid(root, chain);
				object value = array.GetValue(index);
				if (value == null)
				{
					value = GetDefaultValue(valueType);
					SetValue(root, value, chain);
				}
				return value;
			}

			public override void SetValue(object root, object value, IEnumerable<ChainEntry> chain)
			{
				Array arr = EnsureIndexValid(root, chain);
				arr.SetValue(value, index);
			}

			/// <summary>
			/// Arrays cannot grow in place, so a null or too short array is replaced by a new one
			/// of length index + 1 and stored back through the previous chain entry. Example:
			/// length 3 and index 5 gives a new length 6 array with the three old elements copied.
			/// The chain must therefore be non-empty when the array is null or short.
			/// </summary>
			Array EnsureIndexValid(object arr, IEnumerable<ChainEntry> chain)
			{
				if (arr == null)
				{
					Array newArr = Array.CreateInstance(valueType, index + 1);
					var lastEntry = chain.Last();
					lastEntry.Indexer.SetValue(lastEntry.Root, newArr, chain.SkipLast(1));
					return newArr;
				}

				Array array = (Array)arr;
				if (array.Length <= index)
				{
					Array newArray = Array.CreateInstance(valueType, index + 1);
					Array.Copy(array, newArray, array.Length);
					array = newArray;
					var lastEntry = chain.Last();
					lastEntry.Indexer.SetValue(lastEntry.Root, array, chain.SkipLast(1));
				}

				return array;
			}
		}

		// A special value index - so to 'container' it's chain is required
		public class ListIndex : Index
		{
			int index;
			Type valueType;

			public ListIndex(int index, Type valueType)
			{
				this.index = index;
				this.valueType = valueType;
			}

			/// <summary>
			/// Pads the list with defaults up to index, so index 4 on an empty list adds five
			/// elements and returns the last.
			/// </summary>
			public override object GetOrAddDefaultValue(object root, IEnumerable<ChainEntry> chain)
			{
				System.Collections.IList list = root as System.Collections.IList;

				while (list.Count <= index)
				{
					list.Add(GetDefaultValue(valueType));
				}

				return list[index] ?? (list[index] = GetDefaultValue(valueType));
			}

			public override void SetValue(object root, object value, IEnumerable<ChainEntry> chain)
			{
				System.Collections.IList list = root as System.Collections.IList;

				// Pads only up to index, leaving the final slot to be replaced or appended by
				// value.
				while (list.Count < index)
				{
					list.Add(GetDefaultValue(valueType));
				}

				if (index < list.Count)
					list[index] = value;
				else
					list.Add(value);
			}
		}

		public class DictionaryIndex : Index
		{
			object index;
			Type valueType;

			public DictionaryIndex(object index, Type valueType)
			{
				this.index = index;
				this.valueType = valueType;
			}

			/// <summary>
			/// A missing key is inserted with a default value so the path can continue below it.
			/// </summary>
			public override object GetOrAddDefaultValue(object root, IEnumerable<ChainEntry> chain)
			{
				var dict = root as System.Collections.IDictionary;
				if (!dict.Contains(index))
					dict.Add(index, GetDefaultValue(valueType));

				return dict[index];
			}

			public override void SetValue(object root, object value, IEnumerable<ChainEntry> chain)
			{
				var dict = root as System.Collections.IDictionary;
				dict[index] = value;
			}
		}

		public class ClassFieldIndex : Index
		{
			FieldInfo index;

			public ClassFieldIndex(FieldInfo field)
			{
				this.index = field;
			}

			public override object GetOrAddDefaultValue(object root, IEnumerable<ChainEntry> chain)
			{
				var value = index.GetValue(root);
				if (value == null)
				{
					// The member-aware overload honours FixedSizeCollectionAttribute when creating
					// the missing collection.
					value = GetDefaultValue(index, index.FieldType);
					SetValue(root, value, chain);
				}

				return value;
			}

			public override void SetValue(object root, object value, IEnumerable<ChainEntry> chain)
			{
				index.SetValue(root, value);
			}
		}

		public class ClassPropertyIndex : Index
		{
			PropertyInfo index;

			public ClassPropertyIndex(PropertyInfo property)
			{
				this.index = property;
			}

			public override object GetOrAddDefaultValue(object root, IEnumerable<ChainEntry> chain)
			{
				var value = index.GetValue(root);
				if (value == null)
				{
					value = GetDefaultValue(index, index.PropertyType);
					SetValue(root, value, chain);
				}
				return value;
			}

			public override void SetValue(object root, object value, IEnumerable<ChainEntry> chain)
			{
				index.SetValue(root, value);
			}
		}

		public struct ChainEntry
		{
			public Index Indexer;
			public object Root;
		}

		public ReflectionFieldStatement(Type type, List<Index> indices, object value, ParserContext context) : base(context)
		{
			Type = type;
			Indices = indices;
			Value = value;
		}

		/// <summary>
		/// Every index but the last is walked with GetOrAddDefaultValue, creating missing objects
		/// on the way; each entry records the object it was read from so an array can be replaced
		/// in its parent. With a single index the chain stays null.
		/// </summary>
		public override void Apply(object root)
		{
			List<ChainEntry> chain = null;

			if (Indices.Count > 1)
			{
				chain = new List<ChainEntry>(Indices.Count - 1);

				foreach (var index in Indices.SkipLast(1))
				{
					var rootSave = root;
					root = index.GetOrAddDefaultValue(root, chain);

					chain.Add(new ChainEntry()
					{
						Indexer = index,
						Root = rootSave
					});
				}
			}

			Indices.Last().SetValue(root, Value, chain);
		}

		/// <summary>
		/// Arrays return null because their length is only known from the index; ArrayIndex creates
		/// them on demand. Strings get an empty string since they have no parameterless
		/// constructor.
		/// </summary>
		static object GetDefaultValue(Type type)
		{
			if (type.IsArray)
				return null;

			if (type == typeof(string))
				return string.Empty;

			return Activator.CreateInstance(type);
		}

		static object GetDefaultValue(MemberInfo memberInfo, Type memberType)
		{
			// A fixed size pre-sizes arrays and lists to MaxSize so every slot within the limit
			// exists. Example: MaxSize 4 on a List<int> gives a list of four zeros.
			uint? maxSize = memberInfo.GetCustomAttribute<FixedSizeCollectionAttribute>()?.MaxSize;
			if (maxSize.HasValue)
			{
				if (memberType.IsArray)
					return Array.CreateInstance(memberType.GetElementType(), (int)maxSize.Value);
				else if (maxSize.HasValue && memberType.IsGenericType && memberType.GetGenericTypeDefinition() == typeof(List<>))
					return Activator.CreateInstance(memberType, Array.CreateInstance(memberType.GetGenericArguments()[0], (int)maxSize.Value));
			}


			return GetDefaultValue(memberType);
		}
	}
}
