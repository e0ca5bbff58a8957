using System;
using System.Reflection;
using Match.ConfigParser;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Match.GameConfig
{
    public class ConfigDumper
    {
        private ValueParsersCollection valueParsers;
        private Dictionary<Type, object> defaultObjects = new Dictionary<Type, object>();

        public ConfigDumper(ValueParsersCollection valueParsers)
        {
            this.valueParsers = valueParsers;
        }

        public IEnumerable<ResultEntry> DumpObject(object @object, bool dumpDefaults = false)
        {
            return DumpObject(@object, dumpDefaults, true);
        }

        private IEnumerable<ResultEntry> DumpObject(object @object, bool dumpDefaults, bool isRootObject)
        {
            var type = @object.GetType();

            while (type != typeof(Object))
            {
                foreach (var resultEntry in DumpClassPart(@object, type, dumpDefaults))
                {
                    if (resultEntry.Status != ResultStatus.CorrectValue)
                    {
                        if (!dumpDefaults || !isRootObject)
                        {
                            continue;
                        }

                        switch (resultEntry.Status)
                        {
                            case ResultStatus.NullValue:
                                yield return new ResultEntry
                                {
                                    Key = "// " + resultEntry.Key, Value = "null", Status = ResultStatus.NullValue
                                };
                                continue;
                            case ResultStatus.EmptyCollection:
                                yield return new ResultEntry
                                    {
                                        Key = "// " + resultEntry.Key,
                                        Value = "Empty collection",
                                        Status = ResultStatus.EmptyCollection
                                    };
                                continue;

                            case ResultStatus.EmptyDictionary:
                                yield return new ResultEntry
                                    {
                                        Key = "// " + resultEntry.Key,
                                        Value = "Empty dictionary",
                                        Status = ResultStatus.EmptyDictionary
                                    };
                                continue;
                            case ResultStatus.Undefined:
                            default:
                                throw new NotImplementedException("ResultEntry.Status is undefined");

                        }
                    }

                    yield return resultEntry;
                }
                
                type = type.BaseType;
            }
        }

        private IEnumerable<ResultEntry> DumpClassPart(object @object, Type type, bool dumpDefaults)
        {
            var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);

            foreach (var field in fields)
            {
                var value = field.GetValue(@object);

                if (!dumpDefaults)
                {
                    if (value == null)
                    {
                        continue;
                    }

                    Type objectType = @object.GetType();
                    if (!defaultObjects.TryGetValue(objectType, out var defaultObject))
                    {
                        defaultObjects[objectType] = defaultObject = Activator.CreateInstance(objectType);
                    }

                    var defaultValue = field.GetValue(defaultObject);

                    if (!DataComparer.CompareObjects(value, defaultValue).Any())
                    {
                        continue;
                    }
                }

                foreach (var fieldResult in DumpElement(value, field.FieldType, dumpDefaults))
                {
                    yield return new ResultEntry
                    {
                        Key = fieldResult.Key != null ? field.Name + "." + fieldResult.Key : field.Name,
                        Value = fieldResult.Value,
                        Status = fieldResult.Status
                    };
                }
            }
        }

        private IEnumerable<ResultEntry> DumpElement(object value, Type fieldType, bool dumpDefaults)
        {
            fieldType = Nullable.GetUnderlyingType(fieldType) ?? fieldType;
            if (dumpDefaults && value == null)
            {
                yield return new ResultEntry { Status = ResultStatus.NullValue };
                yield break;
            }

            if (valueParsers.TryGetParser(fieldType, out var valueParser))
            {
                yield return new ResultEntry { Value = valueParser.Dump(value, fieldType), Status = ResultStatus.CorrectValue };
                yield break;
            }

            if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dictionary = (IDictionary) value;
                if (dictionary.Count == 0)
                {
                    yield return new ResultEntry() { Status = ResultStatus.EmptyDictionary };
                    yield break;
                }

#pragma warning disable LG0001 // Method or property name should be localized.
                foreach (var dictionaryResult in DumpDictionary((IDictionary) value, fieldType.GetGenericArguments()))
#pragma warning restore LG0001 // Method or property name should be localized.
                {
                    yield return dictionaryResult;
                }

                yield break;
            }

            if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
            {
                var collection = (ICollection)value;
                if (collection.Count == 0)
                {
                    yield return new ResultEntry() { Status = ResultStatus.EmptyCollection };
                    yield break;
                }

                foreach (var collectionResult in DumpCollection((ICollection)value, fieldType.GetGenericArguments()[0]))
                {
                    yield return collectionResult;
                }
                yield break;
            }

            if (fieldType.IsArray)
            {
                if (fieldType.GetArrayRank() != 1)
                {
                    yield break;
                }
                
                var collection = (ICollection)value;
                if (collection.Count == 0)
                {
                    yield return new ResultEntry() { Status = ResultStatus.EmptyCollection };
                    yield break;
                }
                
                foreach (var collectionResult in DumpCollection((ICollection)value, fieldType.GetElementType()))
                {
                    yield return collectionResult;
                }
                yield break;
            }

            if (fieldType.IsClass)
            {
                foreach (var objectResult in DumpObject(value, dumpDefaults, false))
                {
                    yield return objectResult;
                }
            }
        }

        private IEnumerable<ResultEntry> DumpDictionary(IDictionary dictionary, Type[] genericArguments)
        {
            if (!valueParsers.TryGetParser(genericArguments[0], out var keyParser))
            {
                yield break;
            }
            var valueType = Nullable.GetUnderlyingType(genericArguments[1]) ?? genericArguments[1];
            
            foreach (var pair in dictionary.Keys.Cast<object>().Zip(dictionary.Values.Cast<object>()))
            {
                string keyString = keyParser.Dump(pair.Item1, genericArguments[0]);
                foreach (var pairResult in DumpElement(pair.Item2, valueType, true))
                {
                    yield return new ResultEntry()
                    {
                        Key = pairResult.Key == null ? keyString : keyString + "." + pairResult.Key,
                        Value = pairResult.Value,
                        Status = ResultStatus.CorrectValue
                    };
                }
            }
        }

        private IEnumerable<ResultEntry> DumpCollection(ICollection collection, Type elementType)
        {
            IValueParser parser;
            var valueType = Nullable.GetUnderlyingType(elementType) ?? elementType;
            
            if (valueParsers.TryGetParser(valueType, out parser) && !parser.IsUtilizingComma)
            {
                yield return new ResultEntry()
                    { Value = string.Join(", ", collection.Cast<object>().Select(o => parser.Dump(o, valueType))), Status = ResultStatus.CorrectValue };
                yield break;
            }

            foreach (var resultEntry in DumpCollectionByIndices(collection, valueType))
            {
                yield return resultEntry;
            }
        }
        
        private IEnumerable<ResultEntry> DumpCollectionByIndices(ICollection collection, Type elementType)
        {
            elementType = Nullable.GetUnderlyingType(elementType) ?? elementType;
            
            int i = 0;
            foreach (var element in collection)
            {
                foreach (var elementResult in DumpElement(element, elementType, true))
                {
                    yield return new ResultEntry
                    {
                        Key = elementResult.Key != null ? $"{i}." + elementResult.Key : i.ToString(),
                        Value = elementResult.Value,
                        Status = ResultStatus.CorrectValue
                    };
                }
                i++;
            }
        }

        public enum ResultStatus
        {
            Undefined, CorrectValue, NullValue, EmptyCollection, EmptyDictionary
        }

        public struct ResultEntry
        {
            public string Key;
            public string Value;
            public ResultStatus Status; 
        }
    }
}
