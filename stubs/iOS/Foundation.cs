// Stand-in for Xamarin.iOS's Foundation: objects made here get a fresh handle; nothing is sent to a native
// object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObjCRuntime;

namespace Foundation
{
	/// <summary>
	/// Values live in managed fields: strings, numbers, arrays and dictionaries keep what they were
	/// given, the bundle reads an Info.plist beside the program, and posted notifications reach
	/// observers in process. Calls that would need a real native object log at most and answer
	/// null, zero or nothing.
	/// </summary>
	public sealed class NSObjectFlag
	{
		public static readonly NSObjectFlag Empty = null;
	}

	public class NSObject : INativeObject, IDisposable
	{
		public NSObject () { Handle = Handles.Next (); }
		protected NSObject (NSObjectFlag x) { }
		protected internal NSObject (NativeHandle handle) { Handle = handle; }
		protected NSObject (NativeHandle handle, bool alloced) { Handle = handle; }
		public NativeHandle Handle { get; private set; }
		/// <summary>
		/// SuperHandle is the object's own handle here, while Xamarin's points at a native super
		/// structure used to call the base class's methods.
		/// </summary>
		public NativeHandle SuperHandle => Handle;
		public virtual NativeHandle ClassHandle => Class.GetHandle (GetType ());
		protected internal bool IsDirectBinding { get; set; } = true;
		protected void InitializeHandle (NativeHandle handle, string initSelector) { Handle = handle; }
		protected void MarkDirty () { }
		public void Dispose () { Dispose (true); GC.SuppressFinalize (this); }
		protected virtual void Dispose (bool disposing) { Handle = NativeHandle.Zero; }
		public NSObject Self => this;
		public virtual void SetValueForKey (NSObject value, NSString key) { }
		public static NSObject FromObject (object obj) => obj as NSObject ?? (obj is string s ? new NSString (s) : obj == null ? null : new NSNumber (Convert.ToDouble (obj)));
	}

	public interface INSCoding : INativeObject { }
	public interface INSCopying : INativeObject { }
	public interface INSSecureCoding : INSCoding { }

	public class NSZone : INativeObject
	{
		public NativeHandle Handle { get; }
	}

	public class NSString : NSObject
	{
		readonly string value;
		/// <summary>
		/// A null string is stored as is, and Length then throws, while Xamarin's NSString
		/// constructor throws ArgumentNullException at once.
		/// </summary>
		public NSString (string str) { value = str; }
		public static readonly NSString Empty = new NSString ("");
		public nint Length => value.Length;
		public override string ToString () => value;
		public override bool Equals (object obj) => obj is NSString s && s.value == value;
		public override int GetHashCode () => value?.GetHashCode () ?? 0;
		public static implicit operator string (NSString str) => str?.value;
		public static explicit operator NSString (string str) => str == null ? null : new NSString (str);
	}

	public class NSNumber : NSObject
	{
		public NSNumber (int value) { DoubleValue = value; }
		public NSNumber (double value) { DoubleValue = value; }
		public int Int32Value => (int) DoubleValue;
		public double DoubleValue { get; }
		public override string ToString () => DoubleValue.ToString (System.Globalization.CultureInfo.InvariantCulture);
	}

	public class NSDecimalNumber : NSNumber
	{
		NSDecimalNumber () : base (0) { }
	}

	public class NSArray : NSObject
	{
		NSObject [] items = new NSObject [0];
		public static NSArray FromNSObjects (params NSObject [] items) => items == null ? null : new NSArray { items = items };
		public static NSArray FromStrings (params string [] items) => items == null ? null : FromNSObjects (items.Select (i => new NSString (i)).ToArray ());
		public nuint Count => (nuint) items.Length;
		public NativeHandle ValueAt (nuint idx) => items [idx].Handle;
		public static T [] FromArray<T> (NSArray weakArray) where T : NSObject => weakArray?.items.OfType<T> ().ToArray ();
	}

	public class NSArray<TKey> : NSArray where TKey : class, INativeObject { }
	public class NSMutableArray : NSArray { }

	// Keys and values kept in a managed dictionary.
	public class NSDictionary : NSObject, IDictionary<NSObject, NSObject>
	{
		readonly Dictionary<NSObject, NSObject> d = new Dictionary<NSObject, NSObject> ();
		public NSDictionary () { }
		public NSDictionary (NSObject [] keys, NSObject [] values) { for (var i = 0; i < keys.Length; i++) d [keys [i]] = values [i]; }
		public static NSDictionary FromObjectsAndKeys (object [] objects, object [] keys) => new NSDictionary (keys.Select (FromObject).ToArray (), objects.Select (FromObject).ToArray ());
		public NSObject [] Keys => d.Keys.ToArray ();
		public NSObject [] Values => d.Values.ToArray ();
		public NSObject this [string key] { get => this [new NSString (key)]; set => this [new NSString (key)] = value; }
		public NSObject this [NSString key] { get => this [(NSObject) key]; set => this [(NSObject) key] = value; }
		/// <summary>
		/// Entries can be set on any NSDictionary here, and IsReadOnly is false, while Xamarin's
		/// NSDictionary is immutable and throws NotSupportedException on such changes.
		/// </summary>
		public NSObject this [NSObject key] { get => d.TryGetValue (key, out var v) ? v : null; set => d [key] = value; }
		public bool ContainsKey (NSObject key) => d.ContainsKey (key);
		public NSObject ObjectForKey (NSObject key) => this [key];
		public bool TryGetValue (NSObject key, out NSObject value) => d.TryGetValue (key, out value);
		public void Add (NSObject key, NSObject value) => d.Add (key, value);
		public bool Remove (NSObject key) => d.Remove (key);
		public int Count => d.Count;
		ICollection<NSObject> IDictionary<NSObject, NSObject>.Keys => d.Keys;
		ICollection<NSObject> IDictionary<NSObject, NSObject>.Values => d.Values;
		bool ICollection<KeyValuePair<NSObject, NSObject>>.IsReadOnly => false;
		void ICollection<KeyValuePair<NSObject, NSObject>>.Add (KeyValuePair<NSObject, NSObject> item) => d.Add (item.Key, item.Value);
		void ICollection<KeyValuePair<NSObject, NSObject>>.Clear () => d.Clear ();
		bool ICollection<KeyValuePair<NSObject, NSObject>>.Contains (KeyValuePair<NSObject, NSObject> item) => ((ICollection<KeyValuePair<NSObject, NSObject>>) d).Contains (item);
		void ICollection<KeyValuePair<NSObject, NSObject>>.CopyTo (KeyValuePair<NSObject, NSObject> [] array, int index) => ((ICollection<KeyValuePair<NSObject, NSObject>>) d).CopyTo (array, index);
		bool ICollection<KeyValuePair<NSObject, NSObject>>.Remove (KeyValuePair<NSObject, NSObject> item) => ((ICollection<KeyValuePair<NSObject, NSObject>>) d).Remove (item);
		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator () => d.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => d.GetEnumerator ();
		public override string ToString () => "{" + string.Join (", ", d.Select (p => p.Key + " = " + p.Value)) + "}";
	}

	public class NSDictionary<TKey, TValue> : NSDictionary where TKey : class, INativeObject where TValue : class, INativeObject
	{
		public NSDictionary () { }
		public NSDictionary (TKey [] keys, TValue [] values) : base (keys.Cast<NSObject> ().ToArray (), values.Cast<NSObject> ().ToArray ()) { }
		public static new NSDictionary<TKey, TValue> FromObjectsAndKeys (object [] objects, object [] keys) => new NSDictionary<TKey, TValue> (keys.Select (FromObject).Cast<TKey> ().ToArray (), objects.Select (FromObject).Cast<TValue> ().ToArray ());
	}

	public class NSMutableDictionary : NSDictionary
	{
		public override void SetValueForKey (NSObject value, NSString key) => this [key] = value;
	}

	public partial class NSSet : NSObject
	{
		public NSSet () { }
		/// <summary>
		/// The strings are dropped, and an NSSet&lt;TKey&gt; enumerates nothing, unlike Foundation,
		/// where a set holds its members.
		/// </summary>
		public NSSet (params string [] strings) { }
	}
	public class NSSet<TKey> : NSSet, IEnumerable<TKey> where TKey : class, INativeObject
	{
		public IEnumerator<TKey> GetEnumerator () { yield break; }
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	public class NSOrderedSet : NSObject, IEnumerable<NSObject>
	{
		public nint Count => 0;
		public IEnumerator<NSObject> GetEnumerator () { yield break; }
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
		public T [] ToArray<T> () where T : NSObject => System.Linq.Enumerable.ToArray (System.Linq.Enumerable.OfType<T> (this));
	}

	public class NSBundle : NSObject
	{
		// The app's Info.plist beside the program: its top-level string entries.
		readonly Dictionary<string, string> info = new Dictionary<string, string> ();

		NSBundle ()
		{
			var path = System.IO.Path.Combine (AppContext.BaseDirectory, "Info.plist");
			if (!System.IO.File.Exists (path))
				return;
			foreach (var key in System.Xml.Linq.XDocument.Load (path).Root.Element ("dict").Elements ("key"))
				if (key.NextNode is System.Xml.Linq.XElement { Name.LocalName: "string" } value)
					info [key.Value] = value.Value;
		}

		public static NSBundle MainBundle { get; } = new NSBundle ();
		public string BundleIdentifier => info.GetValueOrDefault ("CFBundleIdentifier");
		public NSObject ObjectForInfoDictionary (string key) => info.TryGetValue (key, out var value) ? new NSString (value) : null;
	}

	public class NSCoder : NSObject { }
	// Bytes as given, described as the system does: hex in angle brackets.
	public class NSData : NSObject
	{
		readonly byte [] bytes = new byte [0];
		public NSData () { }
		internal NSData (byte [] bytes) { this.bytes = bytes; }
		public override string ToString () => "<" + Convert.ToHexString (bytes).ToLowerInvariant () + ">";
	}

	public class NSDate : NSObject
	{
		public static NSDate Now => (NSDate) DateTime.UtcNow;
		public double SecondsSinceReferenceDate { get; private set; }
		public static explicit operator DateTime (NSDate d) => new DateTime (2001, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds (d.SecondsSinceReferenceDate);
		public static explicit operator NSDate (DateTime dt) => new NSDate { SecondsSinceReferenceDate = (dt.ToUniversalTime () - new DateTime (2001, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds };
	}

	public class NSError : NSObject
	{
		public nint Code { get; }
		public string Description { get; }
		public string LocalizedDescription { get; }
	}

	public class NSException : NSObject { }

	public class NSNotification : NSObject
	{
		public NSDictionary UserInfo { get; }
	}

	// Observers are kept by name; a notification that an SDK stand-in posts as its answer calls them at once.
	public class NSNotificationCenter : NSObject
	{
		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter ();
		readonly System.Collections.Generic.List<(string Name, NSObject Observer, Action<NSNotification> Notify)> observers = new ();
		public NSObject AddObserver (NSString aName, Action<NSNotification> notify)
		{
			var observer = new NSObject ();
			observers.Add ((aName.ToString (), observer, notify));
			return observer;
		}
		public void RemoveObserver (NSObject observer) => observers.RemoveAll (o => o.Observer == observer);
		/// <summary>
		/// anObject is ignored, and each observer gets a new notification with no name, object or
		/// UserInfo, while Foundation's notification carries the posted name and object.
		/// </summary>
		public void PostNotificationName (string aName, NSObject anObject)
		{
			foreach (var o in observers.ToArray ())
				if (o.Name == aName)
					o.Notify (new NSNotification ());
		}
	}

	public class NSFileManager : NSObject
	{
		public static NSFileManager DefaultManager { get; } = new NSFileManager ();
		// On a phone the app's documents folder always exists; where .NET answers an empty path for it, the working folder's drive stands in.
		public NSFileSystemAttributes GetFileSystemAttributes (string path) => new NSFileSystemAttributes { FreeSize = (ulong) new System.IO.DriveInfo (System.IO.Path.GetFullPath (string.IsNullOrEmpty (path) ? "." : path)).AvailableFreeSpace };
	}

	public class NSFileSystemAttributes
	{
		public ulong FreeSize { get; set; }
	}

	public enum NSJsonWritingOptions : ulong { PrettyPrinted = 1 }

	public class NSJsonSerialization : NSObject
	{
		/// <summary>
		/// Writes nothing, leaves error null and answers null, while Foundation's serializer
		/// answers the JSON bytes or sets an error.
		/// </summary>
		public static NSData Serialize (NSObject obj, NSJsonWritingOptions opt, out NSError error) { error = null; Handles.Log ("no JSON writer"); return null; }
	}

	[Flags]
	public enum NSCalendarUnit : ulong { }

	public class NSTimeZone : NSObject
	{
		public static NSTimeZone LocalTimeZone => new NSTimeZone ();
		public override string ToString () => TimeZoneInfo.Local.Id;
	}

	public class NSUrl : NSObject
	{
		public NSUrl (string urlString) { AbsoluteString = urlString; }
		public string AbsoluteString { get; }
	}
	public class NSUserActivity : NSObject { }

	public class You_Should_Not_Call_base_In_This_Method : Exception { }
	public class ModelNotImplementedException : Exception { }

	public class ExportAttribute : Attribute
	{
		public ExportAttribute (string selector) { }
		public ExportAttribute (string selector, ArgumentSemantic semantic) { }
	}

	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public RegisterAttribute (string name, bool isWrapper) { Name = name; }
		public string Name { get; }
	}

	public sealed class ModelAttribute : Attribute
	{
		public bool AutoGeneratedName { get; set; }
	}

	public sealed class ProtocolAttribute : Attribute
	{
		public string Name { get; set; }
		public Type WrapperType { get; set; }
	}

	[AttributeUsage (AttributeTargets.Interface, AllowMultiple = true)]
	public sealed class ProtocolMemberAttribute : Attribute
	{
		public bool IsRequired { get; set; }
		public bool IsProperty { get; set; }
		public bool IsStatic { get; set; }
		public string Name { get; set; }
		public string Selector { get; set; }
		public Type ReturnType { get; set; }
		public Type [] ParameterType { get; set; }
		public bool [] ParameterByRef { get; set; }
		public Type [] ParameterBlockProxy { get; set; }
		public Type PropertyType { get; set; }
		public string GetterSelector { get; set; }
		public ArgumentSemantic ArgumentSemantic { get; set; }
	}

	public sealed class PreserveAttribute : Attribute
	{
		public bool Conditional { get; set; }
	}

	public sealed class FieldAttribute : Attribute
	{
		public FieldAttribute (string symbolName, string libraryName) { }
	}
}
