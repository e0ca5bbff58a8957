using ObjCRuntime;
using Foundation;
using CoreFoundation;
#pragma warning disable CS8632, CS8600, CS8602

namespace CyvaRio
{
	// @interface RaveSocial : NSObject
	/// <summary>Manage SDK settings.
	///          <para>The RaveSocial class provides the singleton RaveSocial instance, which serves as the main interface point for SDK API functionality. This singleton instance should be accessed only from the main thread.</para>
	///          <para>The RaveSocial class also provides additional methods for global handling of authentication processes (e.g., RaveSocial.isLoggedIn()), and component management.</para>
	///          <para>There are six main accessor points:</para>
	///          <para>authenticationManager through which all authentication methods are invoked.</para>
	///           <para>appDataKeysManager through which read and write<see cref="CyvaRio.RaveAppDataKeysManager" /> operations are invoked.</para>
	///          <para>usersManager through which all user-related methods are invoked.</para>
	///          <para>contactsManager through which all contact-related methods are invoked.</para>
	///          <para>currentUser through which the details of the <see cref="CyvaRio.RaveUser" /> that is currently logged in can be accessed.</para>
	///          <para>For details on how to integrate the SDK in partner games, refer to the Mobile SDK Integration Guide.</para></summary>
	[BaseType(typeof(NSObject))]
	partial interface RaveSocial
	{
		// +(NSString * _Nonnull)SDKVersion;
		[Static]
		[Export("SDKVersion")]
		string SDKVersion { get; }

		/// <summary>
		/// This class property is nullable and marked NullAllowed, so the getter can return null.
		/// Callers must check the result before use. The same applies to the other manager and user
		/// properties below.
		/// </summary>
		[Static, NullAllowed]
		// @property (readonly, nonatomic, strong, class) RaveAuthenticationManager * _Nullable authenticationManager;
		[Export("authenticationManager", ArgumentSemantic.Strong)]
		RaveAuthenticationManager AuthenticationManager { get; }

		[Static, NullAllowed]
		// @property (readonly, nonatomic, strong, class) RaveUsersManager * _Nullable usersManager;
		[Export("usersManager", ArgumentSemantic.Strong)]
		RaveUsersManager UsersManager { get; }

		[Static, NullAllowed]
		// @property (readonly, nonatomic, strong, class) RaveContactsManager * _Nullable contactsManager;
		[Export("contactsManager", ArgumentSemantic.Strong)]
		RaveContactsManager ContactsManager { get; }

		/// <summary>
		/// A null here means the native side currently exposes no user object.
		/// </summary>
		[Static, NullAllowed]
		// @property (readonly, nonatomic, strong, class) RaveUser * _Nullable currentUser;
		[Export("currentUser", ArgumentSemantic.Strong)]
		RaveUser CurrentUser { get; }

		[Static]
		// @property (readonly, nonatomic, class) BOOL expectingApplicationSwitch;
		[Export("expectingApplicationSwitch")]
		bool ExpectingApplicationSwitch { get; }

		/// <summary>
		/// The native property is _Nonnull and copy, so the getter returns a string and is not
		/// marked NullAllowed.
		/// </summary>
		[Static]
		// @property (readonly, nonatomic, copy, class) NSString * _Nonnull deviceId;
		[Export("deviceId")]
		string DeviceId { get; }

		/// <summary>
		/// This is also _Nonnull with copy semantics. It is a separate value from DeviceId.
		/// </summary>
		[Static]
		// @property (readonly, nonatomic, copy, class) NSString * _Nonnull volatileRaveId;
		[Export("volatileRaveId")]
		string VolatileRaveId { get; }

		[Static]
		// @property (readonly, nonatomic, class) BOOL isInitialized;
		[Export("isInitialized")]
		bool IsInitialized { get; }

		[Static]
		// @property (readonly, nonatomic, class) BOOL isLoggedIn;
		[Export("isLoggedIn")]
		bool IsLoggedIn { get; }

		[Static]
		// @property (readonly, nonatomic, class) BOOL isAuthenticated;
		[Export("isAuthenticated")]
		bool IsAuthenticated { get; }

		[Static]
		// @property (readonly, nonatomic, class) BOOL isLoggedInAsGuest;
		[Export("isLoggedInAsGuest")]
		bool IsLoggedInAsGuest { get; }

		[Static]
		// @property (readonly, nonatomic, class) BOOL isAnonymous;
		[Export("isAnonymous")]
		bool IsAnonymous { get; }

		[Static]
		// @property (readonly, nonatomic, class) BOOL isNetworkAvailable;
		[Export("isNetworkAvailable")]
		bool IsNetworkAvailable { get; }

		[Static]
		// @property (readonly, nonatomic, class) BOOL isPersonalized;
		[Export("isPersonalized")]
		bool IsPersonalized { get; }

		// @property (class, copy, nonatomic) RaveProgressDelegate _Nonnull progressDelegate;
		[Static, Export("progressDelegate", ArgumentSemantic.Copy)]
		RaveProgressDelegate ProgressDelegate { get; set; }

		/// <summary>
		/// This variant takes no config URL and no callback. The other initialize variants add
		/// those inputs.
		/// </summary>
		[Static]
		// +(void)initializeRave;
		[Export("initializeRave")]
		void InitializeRave();

		[Static]
		// +(void)initializeRaveWithConfig:(NSURL * _Nonnull)configURL;
		[Export("initializeRaveWithConfig:")]
		void InitializeRaveWithConfig(NSUrl configURL);

		[Static]
		// +(void)initializeRaveWithReadyCallback:(RaveCompletionCallback _Nonnull)readyCallback;
		[Export("initializeRaveWithReadyCallback:")]
		void InitializeRaveWithReadyCallback(RaveCompletionCallback readyCallback);

		/// <summary>
		/// Overloads of InitializeRaveWithConfig are told apart only by their parameter lists. Each
		/// one maps to a different selector, so removing a parameter would bind to the wrong native
		/// method. The selector strings must match the native header exactly, colons included.
		/// </summary>
		[Static]
		// +(void)initializeRaveWithConfig:(NSURL * _Nonnull)configURL withReadyCallback:(RaveCompletionCallback _Nonnull)readyCallback;
		[Export("initializeRaveWithConfig:withReadyCallback:")]
		void InitializeRaveWithConfig(NSUrl configURL, RaveCompletionCallback readyCallback);

		/// <summary>
		/// The launch options are typed as a plain NSDictionary. The native side declares its keys
		/// as UIApplicationLaunchOptionsKey, so entries should use those key strings.
		/// </summary>
		[Static]
		// +(void)initializeRaveWithLaunchOptions:(NSDictionary<UIApplicationLaunchOptionsKey, id> * _Nonnull)launchOptions withReadyCallback:(RaveCompletionCallback _Nonnull)readyCallback;
		[Export("initializeRaveWithLaunchOptions:withReadyCallback:")]
		void InitializeRaveWithLaunchOptions(NSDictionary launchOptions, RaveCompletionCallback readyCallback);

		/// <summary>
		/// This overload takes the config URL, the launch options and the ready callback. All three
		/// are marked _Nonnull in the native declaration and carry no NullAllowed here, so callers
		/// must not pass null.
		/// </summary>
		[Static]
		// +(void)initializeRaveWithConfig:(NSURL * _Nonnull)configURL withLaunchOptions:(NSDictionary<UIApplicationLaunchOptionsKey, id> * _Nonnull)launchOptions withReadyCallback:(RaveCompletionCallback _Nonnull)readyCallback;
		[Export("initializeRaveWithConfig:withLaunchOptions:withReadyCallback:")]
		void InitializeRaveWithConfig(NSUrl configURL, NSDictionary launchOptions, RaveCompletionCallback readyCallback);

		/// <summary>
		/// Every argument is _Nonnull and none is NullAllowed. A null sourceApplication or
		/// annotation therefore breaks the native contract.
		/// </summary>
		[Static]
		// +(BOOL)handleURL:(NSURL * _Nonnull)url sourceApplication:(NSString * _Nonnull)sourceApplication annotation:(id _Nonnull)annotation;
		[Export("handleURL:sourceApplication:annotation:")]
		bool HandleURL(NSUrl url, string sourceApplication, NSObject annotation);

		[Static]
		// +(void)loginAsGuest:(RaveCompletionCallback _Nonnull)callback;
		[Export("loginAsGuest:")]
		void LoginAsGuest(RaveCompletionCallback callback);

		[Static]
		// +(void)logOut:(RaveCompletionCallback _Nonnull)callback;
		[Export("logOut:")]
		void LogOut(RaveCompletionCallback callback);

		/// <summary>
		/// The callback is _Nonnull, so passing null is outside the native contract.
		/// </summary>
		[Static]
		// +(void)setLoginStatusCallback:(RaveLoginStatusCallback _Nonnull)callback;
		[Export("setLoginStatusCallback:")]
		void SetLoginStatusCallback(RaveLoginStatusCallback callback);

		/// <summary>
		/// This is bound as a static method rather than a property because the native side declares
		/// it as a class method. Its result is nullable, so callers must handle null.
		/// </summary>
		[Static]
		// +(RaveBusyDelegate * _Nullable)busyDelegate;
		[Export("busyDelegate")]
		[return: NullAllowed]
		RaveBusyDelegate BusyDelegate();

		/// <summary>
		/// There is no matching C# setter property. Writes go through SetErrorDelegate, which
		/// refuses null because it is not marked NullAllowed.
		/// </summary>
		[Static]
		// +(RaveErrorDelegate * _Nullable)errorDelegate;
		[Export("errorDelegate")]
		[return: NullAllowed]
		RaveErrorDelegate ErrorDelegate();

		[Static]
		// +(void)setErrorDelegate:(RaveErrorDelegate * _Nonnull)errorDelegate;
		[Export("setErrorDelegate:")]
		void SetErrorDelegate(RaveErrorDelegate errorDelegate);

		[Static]
		// +(void)connectTo:(NSString * _Nonnull)pluginKeyName callback:(RaveCompletionCallback _Nonnull)callback;
		[Export("connectTo:callback:")]
		void ConnectTo(string pluginKeyName, RaveCompletionCallback callback);

		[Static]
		// +(void)loginWith:(NSString * _Nonnull)pluginKeyName callback:(RaveCompletionCallback _Nonnull)callback;
		[Export("loginWith:callback:")]
		void LoginWith(string pluginKeyName, RaveCompletionCallback callback);

		[Static]
		// +(void)disconnectFrom:(NSString * _Nonnull)pluginKeyName callback:(RaveCompletionCallback _Nonnull)callback;
		[Export("disconnectFrom:callback:")]
		void DisconnectFrom(string pluginKeyName, RaveCompletionCallback callback);

		/// <summary>
		/// This is the asynchronous form of the readiness check. Its result arrives through the
		/// callback, not a return value.
		/// </summary>
		[Static]
		// +(void)checkReadinessOf:(NSString * _Nonnull)pluginKeyName callback:(RaveReadinessCallback _Nonnull)callback;
		[Export("checkReadinessOf:callback:")]
		void CheckReadinessOf(string pluginKeyName, RaveReadinessCallback callback);

		/// <summary>
		/// This checks by plugin key name. IsProviderReady below checks by provider name, and the
		/// two take different kinds of identifier.
		/// </summary>
		[Static]
		// +(BOOL)isPluginReady:(NSString * _Nonnull)pluginKeyName;
		[Export("isPluginReady:")]
		bool IsPluginReady(string pluginKeyName);

		[Static]
		// +(BOOL)isProviderReady:(NSString * _Nonnull)providerName;
		[Export("isProviderReady:")]
		bool IsProviderReady(string providerName);

		/// <summary>
		/// This is declared with class-method syntax in the native header but bound as a static
		/// property. It is nullable like the other managers.
		/// </summary>
		[Static]
		// +(AppDataKeysManager * _Nullable)appDataKeysManager;
		[NullAllowed, Export("appDataKeysManager", ArgumentSemantic.Strong)]
		RaveAppDataKeysManager AppDataKeysManager { get; }

		/// <summary>
		/// This is a static class method that needs no instance. It belongs to the test-only group
		/// along with TestDeleteCALData and TestAsserts.
		/// </summary>
		[Static]
		// +(void)testDeleteAllData;
		[Export("testDeleteAllData")]
		void TestDeleteAllData();

		[Static]
		// +(void)testDeleteCALData;
		[Export("testDeleteCALData")]
		void TestDeleteCALData();

		[Static]
		// +(void)testAsserts;
		[Export("testAsserts")]
		void TestAsserts();
	}
}
