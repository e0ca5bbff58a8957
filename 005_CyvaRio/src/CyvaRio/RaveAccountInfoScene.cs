using System;
using System.Runtime.Versioning;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio {
	// @interface RaveAccountInfoScene : RaveScene
	[BaseType (typeof(RaveScene), Name = "RaveAccountInfoScene")]
	interface RaveAccountInfoScene
	{
		// -(instancetype _Nonnull)initWithCoder:(NSCoder * _Nonnull)coder __attribute__((objc_designated_initializer));
		[Export ("initWithCoder:")]
		[DesignatedInitializer]
		IntPtr Constructor (NSCoder coder);

		// +(RaveAccountInfoScene * _Nonnull)scene;
		[Static]
		[Export ("scene")]
		RaveAccountInfoScene Scene ();

		// +(RaveAccountInfoScene * _Nonnull)sceneWithContentsOfFile:(NSString * _Nonnull)aFileName;
		[Static]
		[Export ("sceneWithContentsOfFile:")]
		RaveAccountInfoScene SceneWithContentsOfFile (string aFileName);

		// @property (copy) RaveSignUpCallback _Nullable signUpCallback;
		[NullAllowed, Export ("signUpCallback", ArgumentSemantic.Copy)]
		RaveSignUpCallback signUpCallback { get; set; }
	}
}
