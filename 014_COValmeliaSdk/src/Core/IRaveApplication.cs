/*
 * Presents a Java application object to C# as read-only string properties. Each getter is bound to
 * a no-argument Java getter returning java.lang.String, as the ()Ljava/lang/String; descriptors
 * show. There are no setters or methods, so C# code can read these values but cannot change them
 * through this interface. Each instance wraps a Java peer and must be disposed through
 * IDisposable.
 */
using System;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveApplication", "", "CO.Valmelia.Sdk.Core.IRaveApplicationInvoker")]
	public interface IRaveApplication : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		string ApplicationDescription {
			// Each handler name is built from the Java getter name, with Get added in front and
			// Handler at the end; for example, getApplicationDescription becomes
			// GetGetApplicationDescriptionHandler.
			[global::Android.Runtime.Register ("getApplicationDescription", "()Ljava/lang/String;", "GetGetApplicationDescriptionHandler:CO.Valmelia.Sdk.Core.IRaveApplicationInvoker, ValmeLia")] get;
		}

		string ApplicationId {
			[global::Android.Runtime.Register ("getApplicationId", "()Ljava/lang/String;", "GetGetApplicationIdHandler:CO.Valmelia.Sdk.Core.IRaveApplicationInvoker, ValmeLia")] get;
		}

		string DefaultLeaderboardKey {
			[global::Android.Runtime.Register ("getDefaultLeaderboardKey", "()Ljava/lang/String;", "GetGetDefaultLeaderboardKeyHandler:CO.Valmelia.Sdk.Core.IRaveApplicationInvoker, ValmeLia")] get;
		}

		string FacebookObjectId {
			[global::Android.Runtime.Register ("getFacebookObjectId", "()Ljava/lang/String;", "GetGetFacebookObjectIdHandler:CO.Valmelia.Sdk.Core.IRaveApplicationInvoker, ValmeLia")] get;
		}

		string ImageUrl {
			[global::Android.Runtime.Register ("getImageUrl", "()Ljava/lang/String;", "GetGetImageUrlHandler:CO.Valmelia.Sdk.Core.IRaveApplicationInvoker, ValmeLia")] get;
		}

		string Name {
			[global::Android.Runtime.Register ("getName", "()Ljava/lang/String;", "GetGetNameHandler:CO.Valmelia.Sdk.Core.IRaveApplicationInvoker, ValmeLia")] get;
		}

	}
}
