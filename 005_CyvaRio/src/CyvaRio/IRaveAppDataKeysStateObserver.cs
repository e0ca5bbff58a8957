/*
 * Binds the RaveAppDataKeysStateObserver protocol, whose one required method receives a selected
 * key and an array of unresolved keys.
 */
using System;
using Foundation;
using ObjCRuntime;

namespace CyvaRio
{
	[Protocol (Name = "RaveAppDataKeysStateObserver", WrapperType = typeof(RaveAppDataKeysStateObserverWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "UnresolvedKeys", Selector = "appDataKeyStateChanged:unresolvedKeys:", ParameterType = new Type [] { typeof(string), typeof(NSObject[]) }, ParameterByRef = new bool [] { false, false })]
	public interface IRaveAppDataKeysStateObserver : INativeObject, IDisposable
	{
		// The C# name UnresolvedKeys differs from the selector
		// appDataKeyStateChanged:unresolvedKeys:. The keys arrive as an NSObject array, so each
		// element needs a cast.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("appDataKeyStateChanged:unresolvedKeys:")]
		[Preserve (Conditional = true)]
		void UnresolvedKeys (string selectedKey, NSObject[] unresolvedKeys);
	}
}
