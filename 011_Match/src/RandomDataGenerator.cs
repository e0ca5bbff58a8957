/*
 * Builds random instances of arbitrary types by reflection: Generate picks a branch by type, and
 * collections, nullables and objects call back into Generate for each element or member. One
 * Random instance feeds every draw, so a fixed seed reproduces the same sequence of draws.
 * fieldStack records members being filled to cut self-referential recursion, and nesting tracks
 * depth for the debug callback. The static helpers build either two values from a shared seed or a
 * second value whose persistence checksum differs from a given one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reflection;
using Lime;

namespace Match
{
    public class RandomDataGenerator
    {
        private int nesting;
        private Random random;
        private Action<string> onWrite;
        IEnumerable<Type> propertyAttributes;

        /// <summary>
        /// Members whose value is being generated right now; a member found here again is left at
        /// its default instead of recursing. For a class with a field Next of its own type, the
        /// outer Next gets a fresh instance whose Next stays null.
        /// </summary>
        private List<MemberInfo> fieldStack = new List<MemberInfo>();

        public RandomDataGenerator(
            Action<string> onWrite = null,
            int? randomSeed = null,
            IEnumerable<Type> propertyAttributes = null)
        {
            this.onWrite = onWrite;
            this.propertyAttributes = propertyAttributes;
            this.nesting = 0;
            this.random = randomSeed != null ? new Random(randomSeed.Value) : new Random();
        }

        /// <summary>
        /// The result is min plus the absolute remainder of a random 64-bit value divided by max -
        /// min, so it lies in [min, max). For the ±365-day time span range, a remainder of -100
        /// ticks gives -365 days plus 100 ticks.
        /// </summary>
        private long RandomLong(Random rand, long min, long max)
        {
            var buf = new byte[8];
            rand.NextBytes(buf);
            return (Math.Abs(BitConverter.ToInt64(buf, 0) % (max - min)) + min);
        }

        /// <summary>
        /// Each of the length characters is picked independently and uniformly from chars; length 0
        /// gives an empty string.
        /// </summary>
        private string RandomString(Random rand, string chars, int length)
        {
            return new string(Enumerable.Repeat(chars, length).Select(s => s[random.Next(s.Length)]).ToArray());
        }

        /// <summary>
        /// Lazy: each element is generated only when the caller enumerates, drawing from the shared
        /// Random.
        /// </summary>
        private IEnumerable RandomSequence(Random rand, Type elementType, int length)
        {
            for (int i = 0; i < length; i++)
            {
                yield return Generate(elementType);
            }
        }

        private Array RandomArray(Random rand, Type elementType, int length)
        {
            var array = Array.CreateInstance(elementType, length);
            var i = 0;
            foreach (var e in RandomSequence(rand, elementType, length))
            {
                array.SetValue(e, i++);
            }

            return array;
        }

        /// <summary>
        /// Array lengths run from 1 to 99, since the upper bound of Next is exclusive.
        /// </summary>
        private Array RandomArray(Random rand, Type elementType)
        {
            var length = random.Next(1, 100);

            return RandomArray(random, elementType, length);
        }

        /// <summary>
        /// Lists hold 1 to 4 elements.
        /// </summary>
        private IList RandomList(Random rand, Type elementType)
        {
            var length = random.Next(1, 5);

            return RandomList(random, elementType, length);
        }

        private IList RandomList(Random rand, Type elementType, int length)
        {
            var list = (IList) Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (var e in RandomSequence(rand, elementType, length))
            {
                list.Add(e);
            }

            return list;
        }

        private IDictionary RandomDictionary(Random rand, Type keyType, Type valueType, Type dictionaryType)
        {
            var length = rand.Next(1, 5);

            return RandomDictionary(rand, keyType, valueType, length, dictionaryType);
        }

        /// <summary>
        /// dictionaryType is the open generic definition, closed here with the key and value types.
        /// Keys and values come from two lists of equal length paired by index; the indexer
        /// overwrites a repeated key, so the dictionary can end up smaller, and with bool keys and
        /// length 4 at most two entries remain.
        /// </summary>
        private IDictionary RandomDictionary(Random rand, Type keyType, Type valueType, int length,
            Type dictionaryType)
        {
            var dict = (IDictionary) Activator.CreateInstance(dictionaryType.MakeGenericType(keyType, valueType));
            var keys = RandomList(rand, keyType, length);
            var values = RandomList(rand, valueType, length);
            for (int i = 0; i < length; i++)
            {
                dict[keys[i]] = values[i];
            }

            return dict;
        }

        /// <summary>
        /// The set is built from a generated list, so duplicate elements collapse and it may hold
        /// fewer than length items.
        /// </summary>
        private object RandomHashSet(Random rand, Type elementType, int length)
        {
            var list = RandomList(rand, elementType, length);
            return Activator.CreateInstance(typeof(HashSet<>).MakeGenericType(elementType), list);
        }
        
        private object RandomSortedSet(Random rand, Type elementType, int length)
        {
            var list = RandomList(rand, elementType, length);
            return Activator.CreateInstance(typeof(SortedSet<>).MakeGenericType(elementType), list);
        }

        private object RandomSortedSet(Random rand, Type elementType)
        {
            var length = rand.Next(1, 100);

            return RandomSortedSet(rand, elementType, length);
        }

        private object RandomHashSet(Random rand, Type elementType)
        {
            var length = rand.Next(1, 100);

            return RandomHashSet(rand, elementType, length);
        }

        void WriteDebug(Type type, string tag)
        {
            onWrite?.Invoke($"{nesting} : {tag} - {type.FullName}");
        }

        /// <summary>
        /// Creates the instance with its parameterless constructor, or the default for a struct,
        /// then fills public instance fields and public settable non-indexer properties;
        /// object-typed fields keep their defaults. For a struct, the values are set on the boxed
        /// copy, which is what gets returned.
        /// </summary>
        private object RandomClass(Random rand, Type type)
        {
            var obj = Activator.CreateInstance(type);
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (fieldStack.Contains(f))
                    {
                        continue;
                    }

                    fieldStack.Add(f);
                    {
                        if (f.FieldType != typeof(object) && !f.IsLiteral)
                        {
                            f.SetValue(obj, Generate(f.FieldType));
                        }
                    }
                    fieldStack.Remove(f);
                }

                var props = type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetSetMethod(nonPublic: false) != null && p.GetIndexParameters().Length == 0);

                // The attribute filter applies to properties only: a property is kept if it
                // carries any one of the listed attributes, while fields are not filtered by it.
                if (propertyAttributes != null && propertyAttributes.Any())
                {
                    props = props.Where(p => propertyAttributes.Any(a => p.GetCustomAttribute(a) != null));
                }

                foreach (var p in props)
                {
                    if (fieldStack.Contains(p))
                    {
                        continue;
                    }

                    fieldStack.Add(p);
                    {
                        p.SetValue(obj, Generate(p.PropertyType));
                    }
                    fieldStack.Remove(p);
                }
            }
            return obj;
        }

        private object RandomEnum(Random rand, Type type)
        {
            var values = Enum.GetValues(type);
            // Picks a declared value by random index, so undeclared combinations never appear.
            return values.GetValue(rand.Next(values.Length));
        }

        private DateTime RandomDateTime(Random rand)
        {
            // Offsets from MinValue by a tick count in [0, MaxValue.Ticks), which keeps the result
            // inside DateTime's range.
            return DateTime.MinValue.AddTicks(RandomLong(rand, DateTime.MinValue.Ticks, DateTime.MaxValue.Ticks));
        }

        private TimeSpan RandomTimeSpan(Random rand)
        {
            // Spans are bounded to ±365 days.
            var dateTimeBound = TimeSpan.FromDays(-365);
            var timeSpanBound = -dateTimeBound;
            return new TimeSpan(RandomLong(rand, dateTimeBound.Ticks, timeSpanBound.Ticks));
        }

        private object RandomNullable(Random rand, Type type)
        {
            // Mathf.RandomBool decides whether the value is null; otherwise the underlying type is
            // generated and boxed as that type.
            if (Mathf.RandomBool(rand))
            {
                return null;
            }
            else
            {
                return Generate(type);
            }
        }

        public T Generate<T>()
        {
            return (T) Generate(typeof(T));
        }

        /// <summary>
        /// nesting is raised for the whole call and restored in finally, so depth stays correct
        /// even when a nested generator throws. The checks run in order, so a type matching several
        /// tests takes the first branch.
        /// </summary>
        public object Generate(Type type)
        {
            nesting++;
            try
            {
                if (type == typeof(int))
                {
                    // Range [int.MinValue, int.MaxValue): the upper bound of Next is exclusive.
                    return random.Next(int.MinValue, int.MaxValue);
                }
                else if (type == typeof(float))
                {
                    // A value in [-1, 1) is scaled by float.MaxValue, so 0.5 becomes half of
                    // float.MaxValue and most results have very large magnitudes.
                    double mantissa = (random.NextDouble() - 0.5) * 2;
                    float value = (float)mantissa;
                    value *= float.MaxValue;
                    WriteDebug(type, $"float value {value}");
                    return value;
                }
                else if (type == typeof(double))
                {
                    // Eight random bytes are reinterpreted as a double, so any bit pattern can
                    // appear, including NaN and infinities.
                    var buf = new byte[8];
                    random.NextBytes(buf);
                    return BitConverter.ToDouble(buf, 0);
                }
                else if (type == typeof(bool))
                {
                    return Mathf.RandomBool(random);
                }
                else if (type == typeof(byte))
                {
                    return (byte)Mathf.RandomInt(random, byte.MinValue, byte.MaxValue);
                }
                else if (type == typeof(char))
                {
                    return (char)Mathf.RandomInt(random, byte.MinValue, 0xD7FF);
                }
                else if (type == typeof(short))
                {
                    return (short)Mathf.RandomInt(random, short.MinValue, short.MaxValue);
                }
                else if (type == typeof(long))
                {
                    var buf = new byte[8];
                    random.NextBytes(buf);
                    return BitConverter.ToInt64(buf, 0);
                }
                else if (type == typeof(DateTime))
                {
                    return RandomDateTime(random);
                }
                else if (type == typeof(TimeSpan))
                {
                    return RandomTimeSpan(random);
                }
                else if (type.IsEnum)
                {
                    return RandomEnum(random, type);
                }
                else if (type == typeof(string))
                {
                    // Strings are 0 to 29 characters long.
                    var length = random.Next(30);
                    return RandomString(random, "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789 ", length);
                }
                else if (type.IsArray)
                {
                    var eltType = type.GetElementType();
                    WriteDebug(eltType, "Array of ");
                    return RandomArray(random, eltType);
                }
                else if (type.IsGenericType)
                {
                    // A generic type outside the six definitions below leaves this block without
                    // returning and reaches the exception, even if it is a class.
                    var generic = type.GetGenericTypeDefinition();
                    var args = type.GetGenericArguments();
                    if (generic == typeof(List<>))
                    {
                        WriteDebug(args[0], "List of ");
                        return RandomList(random, args[0]);
                    }
                    else if (generic == typeof(Dictionary<,>))
                    {
                        WriteDebug(type, "Dictionary");
                        return RandomDictionary(random, args[0], args[1], generic);
                    }
                    else if (generic == typeof(SortedDictionary<,>))
                    {
                        WriteDebug(type, "SortedDictionary");
                        return RandomDictionary(random, args[0], args[1], generic);
                    }
                    else if (generic == typeof(HashSet<>))
                    {
                        WriteDebug(args[0], "HashSet of ");
                        return RandomHashSet(random, args[0]);
                    }
                    else if (generic == typeof(SortedSet<>))
                    {
                        WriteDebug(args[0], "SortedSet of ");
                        return RandomSortedSet(random, args[0]);
                    }
                    else if (generic == typeof(Nullable<>))
                    {
                        WriteDebug(args[0], "Nullable of ");
                        return RandomNullable(random, args[0]);
                    }
                }
                else if (type.IsClass)
                {
                    WriteDebug(type, "Class");
                    return RandomClass(random, type);
                }
                else if (type.IsValueType)
                {
                    // Structs go through the same member-filling path as classes.
                    WriteDebug(type, "ValueType");
                    return RandomClass(random, type);
                }
                throw new NotImplementedException("Generator for " + type.FullName + " not implemented");
            }
            finally
            {
                nesting--;
            }
        }

        /// <summary>
        /// Generates a value with an unseeded generator, then a second value whose checksum is made
        /// to differ from it.
        /// </summary>
        public static (T, T) GenerateDistinctDataPair<T>(Action<string> onWrite = null, IEnumerable<Type> propertyAttributes = null)
        {
            var inputData = new RandomDataGenerator(onWrite, propertyAttributes: propertyAttributes).Generate<T>();
            var distinctData = GenerateDistinctFromInputData(inputData, onWrite, propertyAttributes: propertyAttributes);
            return (inputData, distinctData);
        }

        /// <summary>
        /// Keeps generating fresh unseeded values until the persistence checksum of the generated
        /// value differs from the input's; it does not return while they match.
        /// </summary>
        public static T GenerateDistinctFromInputData<T>(T inputData, Action<string> onWrite = null, IEnumerable<Type> propertyAttributes = null)
        {
            var generatedData = new RandomDataGenerator(onWrite, propertyAttributes: propertyAttributes).Generate<T>();
            var inputDataCrc = The.Persistence.CalcObjectCheckSum(inputData);
            var generatedDataCrc = The.Persistence.CalcObjectCheckSum(generatedData);
            while (inputDataCrc == generatedDataCrc)
            {
                generatedData = new RandomDataGenerator(onWrite, propertyAttributes: propertyAttributes).Generate<T>();
                inputDataCrc = The.Persistence.CalcObjectCheckSum(inputData);
                generatedDataCrc = The.Persistence.CalcObjectCheckSum(generatedData);
            }
            return generatedData;
        }

        public static (T, T) GenerateEqualsDataPair<T>(Action<string> onWrite = null, IEnumerable<Type> propertyAttributes = null)
        {
            // Both generators take one shared seed, so they draw the same random numbers; walking
            // the same type in the same order then gives two equal but separate object graphs.
            var randomSeed = new Random().Next();

            var generator1 = new RandomDataGenerator(onWrite, randomSeed, propertyAttributes);
            var generator2 = new RandomDataGenerator(onWrite, randomSeed, propertyAttributes);

            var v1 = generator1.Generate<T>();
            var v2 = generator2.Generate<T>();

            return (v1, v2);
        }
    }
}
