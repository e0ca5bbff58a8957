// Stand-in for the AlsaRo binding's generated types that are not in the tree (namespace AlsaRo.Bindings):
// the ones that 010's generated extensions and 011's inbox name.
using Foundation;
using ObjCRuntime;

namespace AlsaRo.Bindings
{
	public interface IAlsaro_SocketIODelegate : INativeObject, System.IDisposable { }
	public interface IAlsaro_WebSocketDelegate : INativeObject, System.IDisposable { }
	public interface ILPVarDelegate : INativeObject, System.IDisposable { }

	[Register ("Alsaro_SocketIO", true)]
	public class Alsaro_SocketIO : NSObject { }
	[Register ("Alsaro_SocketIOPacket", true)]
	public class Alsaro_SocketIOPacket : NSObject { }
	[Register ("Alsaro_WebSocket", true)]
	public class Alsaro_WebSocket : NSObject { }
	[Register ("LPInbox", true)]
	public class LPInbox : NSObject { }
	[Register ("LPInboxMessage", true)]
	public class LPInboxMessage : NSObject { }
	[Register ("LPVar", true)]
	public class LPVar : NSObject { }
}
