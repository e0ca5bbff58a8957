namespace AlsaRo.Bindings {
	public static class Alsaro_SocketIODelegate_Extensions {
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void SocketIODidConnect (this IAlsaro_SocketIODelegate This, Alsaro_SocketIO socket)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (socket, "socket");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("socketIODidConnect:"), __handle1);
		}
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void SocketIODidDisconnect (this IAlsaro_SocketIODelegate This, Alsaro_SocketIO socket)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (socket, "socket");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("socketIODidDisconnect:"), __handle1);
		}
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void SocketIO (this IAlsaro_SocketIODelegate This, Alsaro_SocketIO socket, Alsaro_SocketIOPacket packet)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (socket, "socket");
			var __handle2 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (packet, "packet");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("socketIO:didReceiveMessage:"), __handle1, __handle2);
		}
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void SocketIODidReceiveJSON (this IAlsaro_SocketIODelegate This, Alsaro_SocketIO socket, Alsaro_SocketIOPacket packet)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (socket, "socket");
			var __handle2 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (packet, "packet");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("socketIO:didReceiveJSON:"), __handle1, __handle2);
		}
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void SocketIOdidReceiveEvent (this IAlsaro_SocketIODelegate This, Alsaro_SocketIO socket, Alsaro_SocketIOPacket packet)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (socket, "socket");
			var __handle2 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (packet, "packet");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("socketIO:didReceiveEvent:"), __handle1, __handle2);
		}
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void SocketIOdidSendMessage (this IAlsaro_SocketIODelegate This, Alsaro_SocketIO socket, Alsaro_SocketIOPacket packet)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (socket, "socket");
			var __handle2 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (packet, "packet");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("socketIO:didSendMessage:"), __handle1, __handle2);
		}
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void SocketIOHandshakeFailed (this IAlsaro_SocketIODelegate This, Alsaro_SocketIO socket)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (socket, "socket");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("socketIOHandshakeFailed:"), __handle1);
		}
	}
}
namespace AlsaRo.Bindings {
	public static class Alsaro_WebSocketDelegate_Extensions {
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void WebSocket (this IAlsaro_WebSocketDelegate This, Alsaro_WebSocket webSocket, global::Foundation.NSError error)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (webSocket, "webSocket");
			var __handle2 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (error, "error");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("webSocket:didFailWithError:"), __handle1, __handle2);
		}
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void WebSocketDidOpen (this IAlsaro_WebSocketDelegate This, Alsaro_WebSocket webSocket)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (webSocket, "webSocket");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("webSocketDidOpen:"), __handle1);
		}
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void WebSocketDidClose (this IAlsaro_WebSocketDelegate This, Alsaro_WebSocket webSocket)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (webSocket, "webSocket");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("webSocketDidClose:"), __handle1);
		}
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void WebSocket (this IAlsaro_WebSocketDelegate This, Alsaro_WebSocket webSocket, string message)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (webSocket, "webSocket");
			if (message is null)
				global::ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (message));
			var __handle2 = CoreFoundation.CFString.CreateNative (message);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("webSocket:didReceiveMessage:"), __handle1, __handle2);
			CoreFoundation.CFString.ReleaseNative (__handle2);
		}
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void WebSocketDidSendMessage (this IAlsaro_WebSocketDelegate This, Alsaro_WebSocket webSocket)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (webSocket, "webSocket");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("webSocketDidSendMessage:"), __handle1);
		}
	}
}
namespace AlsaRo.Bindings {
	public static class LPVarDelegate_Extensions {
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void FileIsReady (this ILPVarDelegate This, LPVar var)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (var, "var");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("fileIsReady:"), __handle1);
		}
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static unsafe void ValueDidChange (this ILPVarDelegate This, LPVar var)
		{
			var __handle1 = global::ObjCRuntime.NativeObjectExtensions.GetNonNullHandle (var, "var");
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("valueDidChange:"), __handle1);
		}
	}
}
namespace AlsaRo.Bindings {
	public static class NSBundle_AlsaroExtension {
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		static readonly global::ObjCRuntime.NativeHandle class_ptr = global::ObjCRuntime.Class.GetHandle ("NSBundle");
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public static global::Foundation.NSBundle Alsaro_mainBundle {
			[global::Foundation.Export ("alsaro_mainBundle")]
			get {
				return global::ObjCRuntime.Runtime.GetNSObject<global::Foundation.NSBundle> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("alsaro_mainBundle")));
			}
		}
	}
}
namespace AlsaRo.Bindings {
	public enum LPEventsUploadInterval : ulong {
		AtMost5Minutes = 5ul,
		AtMost10Minutes = 10ul,
		AtMost15Minutes = 15ul,
	}
}
namespace AlsaRo.Bindings {
	public enum LPGeofenceEventType : ulong {
		nterRegion = 0ul,
		xitRegion = 1ul,
	}
}
namespace AlsaRo.Bindings {
	public enum LPLocationAccuracyType : ulong {
		Ip = 0ul,
		Cell = 1ul,
		Gps = 2ul,
	}
}
namespace AlsaRo.Bindings {
	public enum LPLogType : ulong {
		Error = 0ul,
		Info = 1ul,
		Debug = 2ul,
	}
}
namespace AlsaRo.Bindings {
	public enum Alsaro_NetworkStatus : uint {
		NotReachable = 0u,
		ReachableViaWiFi = 2u,
		ReachableViaWWAN = 1u,
	}
}
namespace AlsaRo.Bindings {
	public enum WebSocketError : ulong {
		WebSocketErrorConnectionFailed = 1ul,
		WebSocketErrorHandshakeFailed = 2ul,
	}
}
namespace ObjCRuntime {
	[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
	static internal class Libraries {
		public static class __Internal {
			public readonly static global::System.IntPtr Handle = global::ObjCRuntime.Dlfcn.dlopen (null, 0);
		}
	}
}
