/*
 * Compares object graphs in two ways. CompareObjects walks two objects by reflection and returns a
 * list of path-tagged differences, choosing equality, dictionary, sequence or member-by-member
 * comparison at each level and sharing one stack of visited objects to stop cycles.
 * CompareProtobufWithYuzuObjects checks two read-back copies against each other, branching on a
 * declared type, and uses the original object to decide which copy is right when only one is null.
 * The array, list, dictionary and enumerable helpers size their walks from the original, recurse
 * back into it per element, and report through the write callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ProtoBuf;

namespace Match
{
    public class DataComparer
    {
        /// <summary>
        /// One difference or one member reading: Path locates the value from the root (dots between
        /// members, [i] for sequence positions, [{key}] for dictionary keys), and LeftValue and
        /// RightValue hold the two sides, with null where a side has no entry.
        /// </summary>
        public struct ValuePair
        {
            public string Path;
            public object LeftValue;
            public object RightValue;
        }

        /// <summary>
        /// Reads the instance fields and properties, public or not, visible through the left
        /// object's runtime type, from both objects, pairing them under the member name. The right
        /// object must have that same type, which CompareObjects ensures before calling. Fields
        /// come before properties, and the sequence is lazy, so values are read only as the caller
        /// enumerates.
        /// </summary>
        static IEnumerable<ValuePair> GetValuePairs(
            object local,
            object remote,
            params Type[] requiredAttributes)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            var localType = local.GetType();

            // A member passes only if, for every required attribute type, it carries at least one
            // attribute of that type or a subclass; an empty requirement list lets every member
            // through.
            bool HasAttributes(IEnumerable<CustomAttributeData> customAttributes)
            {
                if (!requiredAttributes.Any())
                {
                    return true;
                }

                foreach (var attrubute in requiredAttributes)
                {
                    if (!customAttributes.Any(a => attrubute.IsAssignableFrom(a.AttributeType)))
                        return false;
                }

                return true;
            }

            return
                localType.GetFields(flags).Where(f => HasAttributes(f.CustomAttributes))
                    .Select(f => new ValuePair
                    {
                        Path = f.Name,
                        LeftValue = f.GetValue(local),
                        RightValue = f.GetValue(remote)
                    })
                    .Concat(localType.GetProperties(flags).Where(p => HasAttributes(p.CustomAttributes)).Select(p =>
                        new ValuePair()
                        {
                            Path = p.Name,
                            LeftValue = p.GetValue(local),
                            RightValue = p.GetValue(remote)
                        }));
        }

        /// <summary>
        /// Recursively diffs two object graphs and returns one entry per leaf difference; an empty
        /// list means none were found. ignoreEquals skips IEquatable&lt;T&gt; at this level only,
        /// because the recursive calls don't pass it on, while requiredAttributes is passed down
        /// and limits which members of plain objects are walked.
        /// </summary>
        public static List<ValuePair> CompareObjects(
            object left,
            object right,
            string path = "",
            Stack<object> inspectStack = null,
            bool ignoreEquals = false,
            params Type[] requiredAttributes)
        {
            var res = new List<ValuePair>();

            // Two nulls are equal.
            if (left == null && right == null)
            {
                return res;
            }

            // A null on one side or differing runtime types is one difference at this path, and
            // nothing beneath it is walked.
            if ((left == null && right != null) || (left != null && right == null) || left.GetType() != right.GetType())
            {
                res.Add(new ValuePair
                {
                    Path = path,
                    LeftValue = left,
                    RightValue = right
                });
            }
            else
            {
                // The stack holds the objects on the current path of the walk and is passed to
                // every recursive call.
                if (inspectStack == null)
                {
                    inspectStack = new Stack<object>();
                }

                if (inspectStack != null)
                {
                    // Reference comparison against objects already on the path: meeting one again
                    // means a cycle, which counts as no difference. This returns before the push,
                    // so the Pop below is not reached for it.
                    if (inspectStack.Any(e => e == left))
                    {
                        return res;
                    }

                    inspectStack.Push(left);
                }

                var leftType = left.GetType();

                // Builds IEquatable<T> for this exact runtime type; for string it is
                // IEquatable<string>, which string implements, so strings are compared whole with
                // Equals instead of being walked as character sequences.
                var compatibleType = typeof(IEquatable<>).MakeGenericType(new Type[] { leftType });

                if (leftType.IsEnum || (!ignoreEquals && compatibleType.IsAssignableFrom(leftType)))
                {
                    if (!left.Equals(right))
                    {
                        res.Add(new ValuePair
                        {
                            Path = path,
                            LeftValue = left,
                            RightValue = right
                        });
                    }
                }
                else if (typeof(IDictionary).IsAssignableFrom(leftType))
                {
                    // Dictionaries are matched by key, not by position. With path "Items" and key
                    // 5 the entry path is "Items[{5}]"; a key on both sides recurses into the two
                    // values, and a key on one side only is reported with null for the missing
                    // side.
                    var localDict = (IDictionary)left;
                    var remoteDict = (IDictionary)right;

                    var localKvPairs = localDict.Keys.OfType<object>().Select(k => (key: k, value: localDict[k]));
                    var remoteKvPairs = remoteDict.Keys.OfType<object>().Select(k => (key: k, value: remoteDict[k]));

                    foreach (var localKv in localKvPairs)
                    {
                        var currentPath = $"{path}[{{{localKv.key}}}]";

                        if (remoteDict.Contains(localKv.key))
                        {
                            var remoteValue = remoteDict[localKv.key];
                            res.AddRange(CompareObjects(localKv.value, remoteValue, currentPath, inspectStack, requiredAttributes: requiredAttributes));
                        }
                        else
                        {
                            res.Add(new ValuePair()
                            {
                                Path = currentPath,
                                LeftValue = localKv.value,
                                RightValue = null
                            });
                        }
                    }

                    // This second pass only adds keys that exist on the right alone, since shared
                    // keys were handled above.
                    foreach (var remoteKv in remoteKvPairs)
                    {
                        if (!localDict.Contains(remoteKv.key))
                        {
                            res.Add(new ValuePair()
                            {
                                Path = $"{path}[{{{remoteKv.key}}}]",
                                LeftValue = null,
                                RightValue = remoteKv.value
                            });
                        }
                        
                    }
                }
                else if (typeof(IEnumerable).IsAssignableFrom(leftType))
                {
                    // Sequences are compared by position, so a reordered set reports differences.
                    // A shorter side is padded with null; for example, lengths 3 and 5 report [3]
                    // and [4] as left-null entries. Null elements keep their positions.
                    var leftEnumerable = ((IEnumerable) left).Cast<object>().ToArray();
                    var rightEnumerable = ((IEnumerable) right).Cast<object>().ToArray();

                    for (int i = 0; i < Math.Max(leftEnumerable.Length, rightEnumerable.Length); i++)
                    {
                        var lValue = i < leftEnumerable.Length ? leftEnumerable[i] : null;
                        var rValue = i < rightEnumerable.Length ? rightEnumerable[i] : null;

                        var currentPath = $"{path}[{i}]";

                        res.AddRange(CompareObjects(lValue, rValue, currentPath, inspectStack,
                            requiredAttributes: requiredAttributes));
                    }
                }
                else
                {
                    // Plain objects: each member gets a nested path joined by a dot, so "Owner"
                    // then member "Name" gives "Owner.Name"; at the root the member name stands
                    // alone.
                    foreach (var v in GetValuePairs(left, right, requiredAttributes))
                    {
                        string currentPath;

                        if (!string.IsNullOrEmpty(path))
                        {
                            currentPath = string.Join(".", path, v.Path);
                        }
                        else
                        {
                            currentPath = v.Path;
                        }

                        res.AddRange(CompareObjects(v.LeftValue, v.RightValue, currentPath, inspectStack,
                            requiredAttributes: requiredAttributes));
                    }
                }
                
                // Popping after the subtree lets the same object be compared again where it
                // appears on another branch; only a repeat on the current path counts as a cycle.
                inspectStack.Pop();
            }
            return res;
        }
            
        /// <summary>
        /// Returns true if objects are equal 
        /// </summary>
        public static bool CompareProtobufWithYuzuObjects(object protobufObject, object yuzuObject, object originalObject, Type type, bool falseOnWarning, Action<string> write)
        {
            // The declared type, not the runtime type, picks the branch, and originalObject is the
            // reference both copies are measured against. Two nulls count as equal.
            if (protobufObject == null && yuzuObject == null)
            {
                return true;
            }

            // One side null is a warning, not a failure, unless falseOnWarning is set. The
            // original decides which side the message calls correct: with protobufObject null,
            // yuzuObject set and originalObject null it names PROTOBUF; with originalObject set it
            // names YUZU.
            if (protobufObject == null && yuzuObject != null || protobufObject != null && yuzuObject == null)
            {
                string objectType;
                string correctObjecType;
                
                if (protobufObject == null)
                {
                    objectType = "PROTOBUF";
                    correctObjecType = "YUZU";
                }
                else
                {
                    objectType = "YUZU";
                    correctObjecType = "PROTOBUF";
                }

                var correct = (originalObject == null) ? objectType : correctObjecType;
                write($"[DataComparer][WARNING]: {objectType} object is null but {correctObjecType} object is not null ({type.ToString()}). {correct} object is correct");
                return falseOnWarning ? false : true;
            }

            //Multidimensional arrays are not supported
            if (type.IsArray)
            {
                // Each element is compared under the array's element type as its declared type.
                var elementType = type.GetElementType();
                if (!CompareArrays((Array)protobufObject, (Array)yuzuObject, (Array)originalObject, elementType, falseOnWarning, write))
                {
                    return false;
                }
            }
            else if (Nullable.GetUnderlyingType(type) != null)
            {
                // A boxed Nullable<T> arrives as a boxed T or as null, so nulls were settled above
                // and the rest is compared under the underlying type.
                return CompareProtobufWithYuzuObjects(protobufObject, yuzuObject, originalObject, Nullable.GetUnderlyingType(type), falseOnWarning, write);
            }
            else if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>) || type.GetGenericTypeDefinition() == typeof(HashSet<>)))
            {
                // Other generic types are handled by the branches below.
                var genericType = type.GetGenericTypeDefinition();
                // List and HashSet pass their element type; Dictionary passes its value type,
                // since keys are only looked up.
                var arguments = type.GetGenericArguments();
                if (genericType == typeof(System.Collections.Generic.List<>))
                {
                    if (!CompareLists((System.Collections.IList)protobufObject, (System.Collections.IList)yuzuObject, (System.Collections.IList)originalObject, arguments[0], falseOnWarning, write))
                    {
                        write($"[DataComparer]: Fields {protobufObject.ToString()} and {yuzuObject.ToString()} of type {originalObject.GetType().ToString()} not equal");
                        return false;
                    }
                }
                else if (genericType == typeof(System.Collections.Generic.Dictionary<,>))
                {
                    if (!CompareDictionaries((System.Collections.IDictionary)protobufObject, (System.Collections.IDictionary)yuzuObject, (System.Collections.IDictionary)originalObject, arguments[1], falseOnWarning, write))
                    {
                        write($"[DataComparer]: Fields {protobufObject.ToString()} and {yuzuObject.ToString()} of type {originalObject.GetType().ToString()} not equal");
                        return false;
                    }
                }
                else if (genericType == typeof(System.Collections.Generic.HashSet<>))
                {
                    if (!CompareEnumerables((System.Collections.IEnumerable)protobufObject, (System.Collections.IEnumerable)yuzuObject, (System.Collections.IEnumerable)originalObject, arguments[0], falseOnWarning, write))
                    {
                        write($"[DataComparer]: Fields {protobufObject.ToString()} and {yuzuObject.ToString()} of type {originalObject.GetType().ToString()} not equal");
                        return false;
                    }
                }
            }
            else if (type.Equals(typeof(DateTime)))
            {
                // DateTime.Equals compares ticks only, so equal readings with a different Kind
                // still match.
                if (!DateTime.Equals((DateTime)protobufObject, (DateTime)yuzuObject))
                {
                    write($"[DataComparer]: Fields {protobufObject.ToString()} and {yuzuObject.ToString()} of type {originalObject.GetType().ToString()} not equal");
                    return false;
                }
            }
            else if (type.Equals(typeof(string)))
            {
                if (!string.Equals((string)protobufObject, (string)yuzuObject))
                {
                    write($"[DataComparer]: Fields {protobufObject.ToString()} and {yuzuObject.ToString()} of type {originalObject.GetType().ToString()} not equal");
                    return false;
                }
            }
            else if (type.IsClass || (type.IsValueType && !type.IsEnum && !type.IsPrimitive))
            {
                // Only public members marked with ProtoMemberAttribute are compared; other members
                // are ignored even when they differ.
                var fields = type.GetFields().ToList().Where(f => System.Attribute.IsDefined(f, typeof(ProtoMemberAttribute))).ToArray();
                var properties = type.GetProperties().ToList().Where(f => System.Attribute.IsDefined(f, typeof(ProtoMemberAttribute))).ToArray();
                // A struct with no such members falls back to its own Equals, while a class with
                // none compares as equal.
                if (type.IsValueType && fields.Length == 0 && properties.Length == 0 && !protobufObject.Equals(yuzuObject))
                {
                    write($"[DataComparer]: Fields {protobufObject.ToString()} and {yuzuObject.ToString()} of type {type.ToString()} not equal");
                    return false;
                }
                // Fields stop at the first mismatch; the nested call writes its message before
                // this field's name, so the log reads from the innermost difference outward.
                for (int j = 0; j < fields.Length; j++)
                {
                    if (!CompareProtobufWithYuzuObjects(fields[j].GetValue(protobufObject), fields[j].GetValue(yuzuObject), fields[j].GetValue(originalObject), fields[j].FieldType, falseOnWarning, write))
                    {
                        write($"[DataComparer]: Fields {fields[j].Name} of type {fields[j].FieldType.ToString()} not equal");
                        return false;
                    }
                }

                for (int k = 0; k < properties.Length; k++)
                {
                    // An exception while reading or comparing a property is written out and that
                    // property is skipped; it does not fail the comparison.
                    try
                    {
                        object protobufObjectProperty = properties[k].GetValue(protobufObject),
                        yuzuObjectProperty = properties[k].GetValue(yuzuObject),
                        originalObjectProperty = properties[k].GetValue(originalObject);
                        if (!CompareProtobufWithYuzuObjects(protobufObjectProperty, yuzuObjectProperty, originalObjectProperty, properties[k].PropertyType, falseOnWarning, write))
                        {
                            write($"[DataComparer]: Properties {properties[k].Name} of type {protobufObject.GetType().ToString()} not equal");
                            return false;
                        }
                    }
                    catch(Exception e)
                    {
                        write(e.ToString());
                    }
                }
            }
            else if (type.IsValueType)
            {
                // Remaining value types, including enums and primitives, are compared with boxed
                // Equals.
                if (!protobufObject.Equals(yuzuObject))
                {
                    write($"[DataComparer]: Fields {protobufObject.ToString()} and {yuzuObject.ToString()} of type {originalObject.GetType().ToString()} not equal");
                    return false;
                }
            }
            // Reaching here means every check of the chosen branch passed, including the
            // collection helpers.
            return true;
        }

        /// <summary>
        /// Iterates over the original's length; a read-back array of a different length than the
        /// original is reported as not equal.
        /// </summary>
        static bool CompareArrays(Array protobufObject, Array yuzuObject, Array originalObject, System.Type elementType, bool falseOnWarning, Action<string> write)
        {
            if (protobufObject.Length != originalObject.Length || yuzuObject.Length != originalObject.Length)
            {
                write($"[DataComparer]: Arrays of type {elementType.ToString()} have different lengths");
                return false;
            }
            // Elements recurse under the element type, and the first mismatch ends the walk.
            for (int i = 0; i < originalObject.Length; i++)
            {
                object protobufElement = protobufObject.GetValue(i);
                object yuzuElement = yuzuObject.GetValue(i);
                object originalElement = originalObject.GetValue(i);
                if (!CompareProtobufWithYuzuObjects(protobufElement, yuzuElement, originalElement, elementType, falseOnWarning, write))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same rule as arrays: the original's count drives the loop, and a list of a different
        /// count is reported as not equal.
        /// </summary>
        static bool CompareLists(System.Collections.IList protobufObject, System.Collections.IList yuzuObject, System.Collections.IList originalObject, System.Type elementType, bool falseOnWarning, Action<string> write)
        {
            if (protobufObject.Count != originalObject.Count || yuzuObject.Count != originalObject.Count)
            {
                write($"[DataComparer]: Lists of type {elementType.ToString()} have different counts");
                return false;
            }
            for (int i = 0; i < originalObject.Count; i++)
            {
                object protobufElement = protobufObject[i];
                object yuzuElement = yuzuObject[i];
                object originalElement = originalObject[i];
                if (!CompareProtobufWithYuzuObjects(protobufElement, yuzuElement, originalElement, elementType, falseOnWarning, write))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the original's keys are checked. A key missing from either read-back dictionary
        /// returns false without writing a message; a differing key count means extra keys and
        /// returns false.
        /// </summary>
        static bool CompareDictionaries(System.Collections.IDictionary protobufObject, System.Collections.IDictionary yuzuObject, System.Collections.IDictionary originalObject, System.Type elementType, bool falseOnWarning, Action<string> write)
        {
            if (protobufObject.Count != originalObject.Count || yuzuObject.Count != originalObject.Count)
            {
                write($"[DataComparer]: Dictionaries of type {elementType.ToString()} have different counts");
                return false;
            }
            foreach (var key in ((System.Collections.IDictionary)originalObject).Keys)
            {
                if (!protobufObject.Contains(key) || !yuzuObject.Contains(key))
                    return false;
                if (!CompareProtobufWithYuzuObjects(protobufObject[key], yuzuObject[key], ((System.Collections.IDictionary)originalObject)[key], elementType, falseOnWarning, write))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Walks the three sequences in lockstep in each one's own enumeration order, so elements
        /// are paired by position, not by membership. A length difference fails as soon as one
        /// enumerator ends before the others, and all three ending together returns true.
        /// </summary>
        static bool CompareEnumerables(System.Collections.IEnumerable protobufObject, System.Collections.IEnumerable yuzuObject, System.Collections.IEnumerable originalObject, System.Type elementType, bool falseOnWarning, Action<string> write)
        {
            var protobufEnumerator = protobufObject.GetEnumerator();
            var yuzuEnumerator = yuzuObject.GetEnumerator();
            var originalEnumerator = originalObject.GetEnumerator();
            bool hasProtobufElement, hasYuzuElement, hasOriginalElement;
            object protobufEnumerableElement, yuzuEnumerableElement, originalEnumerableElement;
            do
            {
                hasProtobufElement = protobufEnumerator.MoveNext();
                hasYuzuElement = yuzuEnumerator.MoveNext();
                hasOriginalElement = originalEnumerator.MoveNext();
                if (hasProtobufElement != hasYuzuElement || hasYuzuElement != hasOriginalElement)
                {
                    write($"[DataComparer]: IEnumerables of type {elementType.ToString()} are not equal");
                    return false;
                }
                if (!hasProtobufElement && !hasYuzuElement && !hasOriginalElement)
                {
                    return true;
                }
                protobufEnumerableElement = protobufEnumerator.Current;
                yuzuEnumerableElement = yuzuEnumerator.Current;
                originalEnumerableElement = originalEnumerator.Current;
            }
            while (CompareProtobufWithYuzuObjects(protobufEnumerableElement, yuzuEnumerableElement, originalEnumerableElement, elementType, falseOnWarning, write));
            // Reached only when an element comparison returned false and ended the loop.
            return false;
        }
    }
}
