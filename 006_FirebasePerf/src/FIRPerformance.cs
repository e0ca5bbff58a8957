/*
 * Exposes the native FIRPerformance and FIRTrace Objective-C classes, and the
 * IFIRPerformanceAttributable protocol, to managed code by sending Objective-C messages through
 * the Messaging helpers. FIRPerformance hands out FIRTrace peers, either from its class object or
 * from an instance such as the one SharedInstance returns. A trace then takes start, stop, metric
 * and attribute messages. Each string argument is turned into a native string before the send and
 * released after it, and a null string argument is rejected before anything is allocated. The
 * protocol appears three ways: an interface carrying member metadata, a wrapper that messages any
 * conforming native object, and a model class whose members must be overridden.
 */
using System;
using ApiDefinition;
using CoreFoundation;
using ObjCRuntime;
using Foundation;

namespace Firebase.Perf {
	[Register("FIRPerformance", true)]
	public unsafe class FIRPerformance : NSObject {
		/// <summary>
		/// Looked up once for the type; ClassHandle returns it, and the static members below send
		/// their messages to this class object.
		/// </summary>
		static readonly NativeHandle class_ptr = Class.GetHandle ("FIRPerformance");
		public override NativeHandle ClassHandle => class_ptr;

		[Export ("init")]
		public FIRPerformance () : base (NSObjectFlag.Empty)
		{
			// True only when the runtime type is declared in the same assembly as Messaging. A
			// managed subclass from another assembly gets false, so init goes through
			// objc_msgSendSuper to the superclass implementation rather than back into its own
			// registered overrides.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// Builds the managed object without sending init, leaving native initialization to the
		/// subclass that calls it.
		/// </summary>
		protected FIRPerformance (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps an existing native object, such as one surfaced through Runtime.GetNSObject after
		/// a message send, without sending init.
		/// </summary>
		protected internal FIRPerformance (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[Export ("sharedInstance")]
		public static unsafe FIRPerformance SharedInstance ()
		{
			// sharedInstance is sent to class_ptr, the class object, so no FIRPerformance instance
			// is needed to reach it.
			NativeHandle __handle=Messaging.NativeHandle_objc_msgSend (class_ptr, Selector.GetHandle ("sharedInstance"));
			// Maps the returned handle to a managed FIRPerformance peer, reusing one already tied
			// to that handle.
			var ret=Runtime.GetNSObject<FIRPerformance>(__handle);
			return ret;
		}

		[Export ("startTraceWithName:")]
		public static unsafe FIRTrace StartTraceWithName (string name)
		{
			// The check comes before CreateNative, so a null name throws without any native string
			// being allocated.
			if (name is null)
				ThrowHelper.ThrowArgumentNullException ("name");
			var __nameValue = CFString.CreateNative (name);
			// Unlike TraceWithName, this static member sends to class_ptr, not to an instance.
			var ret=Runtime.GetNSObject<FIRTrace>(Messaging.NativeHandle_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("startTraceWithName:"), __nameValue));
			// The native name only has to live for the duration of the send, so it is released
			// once the result has been wrapped.
			CFString.ReleaseNative (__nameValue);
			return ret;
		}

		[Export ("traceWithName:")]
		public virtual unsafe FIRTrace TraceWithName (string name)
		{
			if (name is null)
				ThrowHelper.ThrowArgumentNullException ("name");
			var __nameValue = CFString.CreateNative (name);
			FIRTrace ret;
			// Direct sends go to this.Handle. For a subclass from another assembly the send goes
			// to SuperHandle, so a managed override of traceWithName: that calls base does not
			// dispatch back into itself.
			if (IsDirectBinding) {
				ret = Runtime.GetNSObject<FIRTrace>(Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("traceWithName:"), __nameValue));
			} else {
				ret = Runtime.GetNSObject<FIRTrace>(Messaging.NativeHandle_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("traceWithName:"), __nameValue));
			}
			CFString.ReleaseNative (__nameValue);
			return ret;
		}
	}

	[Register("FIRTrace", true)]
	public unsafe class FIRTrace : NSObject, IIFIRPerformanceAttributable {
		static readonly NativeHandle class_ptr = Class.GetHandle ("FIRTrace");
		public override NativeHandle ClassHandle => class_ptr;

		protected FIRTrace (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Used when the runtime wraps a native trace handle, for example the one returned by
		/// traceWithName:.
		/// </summary>
		protected internal FIRTrace (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[Export ("incrementMetric:byInt:")]
		public virtual unsafe void IncrementMetric (string metricName,  long incrementBy)
		{
			if (metricName is null)
				ThrowHelper.ThrowArgumentNullException ("metricName");
			var __metricNameValue = CFString.CreateNative (metricName);
			if (IsDirectBinding) {
				// Arguments follow the selector's parts in order: incrementMetric: takes the name
				// handle and byInt: the 64-bit increment, which is why the NativeHandle_Int64
				// variant is used.
				Messaging.void_objc_msgSend_NativeHandle_Int64 (this.Handle, Selector.GetHandle ("incrementMetric:byInt:"), __metricNameValue, incrementBy);
			} else {
				Messaging.void_objc_msgSendSuper_NativeHandle_Int64 (this.SuperHandle, Selector.GetHandle ("incrementMetric:byInt:"), __metricNameValue, incrementBy);
			}
			// Released on both branches, after the send returns.
			CFString.ReleaseNative (__metricNameValue);
		}

		[Export ("removeAttribute:")]
		public virtual unsafe void RemoveAttribute (string attribute)
		{
			if (attribute is null)
				ThrowHelper.ThrowArgumentNullException ("attribute");
			var __attributeValue = CFString.CreateNative (attribute);
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("removeAttribute:"), __attributeValue);
			} else {
				Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("removeAttribute:"), __attributeValue);
			}
			CFString.ReleaseNative (__attributeValue);
		}

		[Export ("setIntValue:forMetric:")]
		public virtual unsafe void SetIntValue (long value,  string metricName)
		{
			if (metricName is null)
				ThrowHelper.ThrowArgumentNullException ("metricName");
			var __metricNameValue = CFString.CreateNative (metricName);
			if (IsDirectBinding) {
				// The order is the reverse of IncrementMetric: setIntValue: comes first, so the
				// long precedes the name handle, hence the Int64_NativeHandle variant.
				Messaging.void_objc_msgSend_Int64_NativeHandle (this.Handle, Selector.GetHandle ("setIntValue:forMetric:"), value, __metricNameValue);
			} else {
				Messaging.void_objc_msgSendSuper_Int64_NativeHandle (this.SuperHandle, Selector.GetHandle ("setIntValue:forMetric:"), value, __metricNameValue);
			}
			CFString.ReleaseNative (__metricNameValue);
		}

		[Export ("setValue:forAttribute:")]
		public virtual unsafe void SetValue (string value,  string attribute)
		{
			// Both arguments are checked before either native string is created, so a null
			// attribute never leaves a native copy of value behind.
			if (value is null)
				ThrowHelper.ThrowArgumentNullException ("value");
			if (attribute is null)
				ThrowHelper.ThrowArgumentNullException ("attribute");
			var __valueValue = CFString.CreateNative (value);
			var __attributeValue = CFString.CreateNative (attribute);
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("setValue:forAttribute:"), __valueValue, __attributeValue);
			} else {
				Messaging.void_objc_msgSendSuper_NativeHandle_NativeHandle (this.SuperHandle, Selector.GetHandle ("setValue:forAttribute:"), __valueValue, __attributeValue);
			}
			// Two native strings were created, so two releases are needed, one for each argument
			// handle.
			CFString.ReleaseNative (__valueValue);
			CFString.ReleaseNative (__attributeValue);
		}

		[Export ("start")]
		public virtual unsafe void Start ()
		{
			// No arguments are passed, so there is nothing to allocate or release around the send.
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend (this.Handle, Selector.GetHandle ("start"));
			} else {
				Messaging.void_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("start"));
			}
		}

		[Export ("stop")]
		public virtual unsafe void Stop ()
		{
			// Same dispatch rule as Start; only the selector differs.
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend (this.Handle, Selector.GetHandle ("stop"));
			} else {
				Messaging.void_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("stop"));
			}
		}

		[Export ("valueForAttribute:")]
		public virtual unsafe string ValueForAttribute (string attribute)
		{
			if (attribute is null)
				ThrowHelper.ThrowArgumentNullException ("attribute");
			var __attributeValue = CFString.CreateNative (attribute);
			string ret;
			if (IsDirectBinding) {
				// The returned handle is converted to a managed string; only the argument handle
				// is released afterwards, not the result.
				ret = CFString.FromHandle (Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("valueForAttribute:"), __attributeValue));
			} else {
				ret = CFString.FromHandle (Messaging.NativeHandle_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("valueForAttribute:"), __attributeValue));
			}
			CFString.ReleaseNative (__attributeValue);
			return ret;
		}

		[Export ("valueForIntMetric:")]
		public virtual unsafe long ValueForIntMetric (string metricName)
		{
			if (metricName is null)
				ThrowHelper.ThrowArgumentNullException ("metricName");
			var __metricNameValue = CFString.CreateNative (metricName);
			long ret;
			if (IsDirectBinding) {
				// The 64-bit result comes back directly from the send, with no wrapping step.
				ret = Messaging.Int64_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("valueForIntMetric:"), __metricNameValue);
			} else {
				ret = Messaging.Int64_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("valueForIntMetric:"), __metricNameValue);
			}
			CFString.ReleaseNative (__metricNameValue);
			return ret;
		}

		public virtual NSDictionary<NSString, NSString> Attributes {
			[Export ("attributes")]
			get {
				NSDictionary<NSString, NSString> ret;
				if (IsDirectBinding) {
					// Wraps the returned dictionary handle with NSString keys and values; the
					// value comes from a fresh send on each get.
					ret = Runtime.GetNSObject<NSDictionary<NSString, NSString>>(Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("attributes")));
				} else {
					ret = Runtime.GetNSObject<NSDictionary<NSString, NSString>>(Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("attributes")));
				}
				return ret;
			}
		}

		public virtual string Name {
			[Export ("name")]
			get {
				if (IsDirectBinding) {
					// Each get sends name again and converts the returned native string; nothing
					// is cached on the managed side.
					return CFString.FromHandle (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("name")));
				} else {
					return CFString.FromHandle (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("name")));
				}
			}
		}
	}

	/// <summary>
	/// The four ProtocolMember entries mark SetValue, ValueForAttribute, RemoveAttribute and the
	/// Attributes getter as required instance members, recording their selectors and parameter
	/// types. WrapperType names the class used when a native object that conforms to the protocol
	/// needs a managed interface instance.
	/// </summary>
	[Protocol(Name = "IFIRPerformanceAttributable", WrapperType = typeof(IFIRPerformanceAttributableWrapper))]
	[ProtocolMember(IsRequired = true, IsProperty = false, IsStatic = false, Name = "SetValue", Selector = "setValue:forAttribute:", ParameterType = new Type [] {typeof (string), typeof (string)}, ParameterByRef = new bool [] {false, false})]
	[ProtocolMember(IsRequired = true, IsProperty = false, IsStatic = false, Name = "ValueForAttribute", Selector = "valueForAttribute:", ReturnType = typeof (string), ParameterType = new Type [] {typeof (string)}, ParameterByRef = new bool [] {false})]
	[ProtocolMember(IsRequired = true, IsProperty = false, IsStatic = false, Name = "RemoveAttribute", Selector = "removeAttribute:", ParameterType = new Type [] {typeof (string)}, ParameterByRef = new bool [] {false})]
	[ProtocolMember(IsRequired = true, IsProperty = true, IsStatic = false, Name = "Attributes", Selector = "attributes", PropertyType = typeof (NSDictionary<NSString, NSString>), GetterSelector = "attributes", ArgumentSemantic = ArgumentSemantic.None)]
	public interface IIFIRPerformanceAttributable : INativeObject, IDisposable {
		[Export ("setValue:forAttribute:")]
		void SetValue (string value,  string attribute);

		[Export ("valueForAttribute:")]
		string ValueForAttribute (string attribute);

		[Export ("removeAttribute:")]
		void RemoveAttribute (string attribute);

		NSDictionary<NSString, NSString> Attributes {
			[Export ("attributes")]
			get;
		}

	}

	/// <summary>
	/// Has no IsDirectBinding check: the class is sealed, so no managed override can be re-entered,
	/// and every member sends straight to Handle.
	/// </summary>
	internal sealed class IFIRPerformanceAttributableWrapper : BaseWrapper, IIFIRPerformanceAttributable {
		/// <summary>
		/// owns is passed through to BaseWrapper, which uses it to decide whether this wrapper
		/// holds a reference on handle.
		/// </summary>
		public IFIRPerformanceAttributableWrapper (NativeHandle handle, bool owns) : base (handle, owns)
		{
		}

		[Export ("setValue:forAttribute:")]
		public unsafe void SetValue (string value,  string attribute)
		{
			if (value is null)
				ThrowHelper.ThrowArgumentNullException ("value");
			if (attribute is null)
				ThrowHelper.ThrowArgumentNullException ("attribute");
			var __valueValue = CFString.CreateNative (value);
			var __attributeValue = CFString.CreateNative (attribute);
			// Same argument order and null checks as FIRTrace.SetValue; both native strings are
			// released after the send.
			Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("setValue:forAttribute:"), __valueValue, __attributeValue);
			CFString.ReleaseNative (__valueValue);
			CFString.ReleaseNative (__attributeValue);
		}

		[Export ("valueForAttribute:")]
		public unsafe string ValueForAttribute (string attribute)
		{
			if (attribute is null)
				ThrowHelper.ThrowArgumentNullException ("attribute");
			var __attributeValue = CFString.CreateNative (attribute);
			// Converts the returned handle to a managed string, then releases only the argument
			// handle.
			string ret = CFString.FromHandle (Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("valueForAttribute:"), __attributeValue));
			CFString.ReleaseNative (__attributeValue);
			return ret;
		}

		[Export ("removeAttribute:")]
		public unsafe void RemoveAttribute (string attribute)
		{
			if (attribute is null)
				ThrowHelper.ThrowArgumentNullException ("attribute");
			var __attributeValue = CFString.CreateNative (attribute);
			Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("removeAttribute:"), __attributeValue);
			CFString.ReleaseNative (__attributeValue);
		}

		public NSDictionary<NSString, NSString> Attributes {
			[Export ("attributes")]
			get {
				// The dictionary is obtained by sending attributes to the wrapped object on every
				// get.
				NSDictionary<NSString, NSString> ret = Runtime.GetNSObject<NSDictionary<NSString, NSString>>(Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("attributes")));
				return ret;
			}
		}
	}

	[Register("IFIRPerformanceAttributable", true)]
	[Protocol]
	public unsafe class IFIRPerformanceAttributable : NSObject, IIFIRPerformanceAttributable {
		static readonly NativeHandle class_ptr = Class.GetHandle ("IFIRPerformanceAttributable");
		public override NativeHandle ClassHandle => class_ptr;

		[Export ("init")]
		public IFIRPerformanceAttributable () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				// The same direct-or-super rule as FIRPerformance decides where init is sent.
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		protected IFIRPerformanceAttributable (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		protected internal IFIRPerformanceAttributable (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[Export ("removeAttribute:")]
		public virtual void RemoveAttribute (string attribute)
		{
			// Each member throws, so a subclass must override all four members and must not call
			// base; native callers reach the override through its Export selector.
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("setValue:forAttribute:")]
		public virtual void SetValue (string value,  string attribute)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("valueForAttribute:")]
		public virtual string ValueForAttribute (string attribute)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		public virtual NSDictionary<NSString, NSString> Attributes {
			[Export ("attributes")]
			get {
				throw new You_Should_Not_Call_base_In_This_Method ();
			}
		}
	}
}
