using ObjCRuntime;
using Foundation;
using UIKit;
using CoreFoundation;

namespace CyvaRio
{
	// @interface bfgStrings : NSObject
	[BaseType (typeof(NSObject))]
	interface bfgStrings
	{
		// +(BOOL)loadStringFile:(NSString *)filename;
		[Static]
		[Export ("loadStringFile:")]
		bool LoadStringFile (string filename);

		// +(BOOL)loadStringFile:(NSString *)name fromString:(NSString *)jsonText;
		[Static]
		[Export ("loadStringFile:fromString:")]
		bool LoadStringFile (string name, string jsonText);

		// +(NSString *)stringFromKey:(NSString *)key;
		[Static]
		[Export ("stringFromKey:")]
		string StringFromKey (string key);

		// +(NSString *)stringFromKey:(NSString *)key forLanguage:(NSString *)language;
		[Static]
		[Export ("stringFromKey:forLanguage:")]
		string StringFromKey (string key, string language);
	}

	// @interface bfgutils : NSObject
	[BaseType (typeof(NSObject))]
	interface bfgutils
	{
		// +(NSNumber *)attStatus;
		[Static]
		[Export ("attStatus")]
		NSNumber AttStatus ();

		// +(id)objectFromJSONData:(NSData *)jsonData error:(NSError * _Nullable * _Nullable)error;
		[Static]
		[Export ("objectFromJSONData:error:")]
		NSObject ObjectFromJSONData (NSData jsonData, out NSError? error);

		// +(BOOL)systemVersionGreaterThanOrEqualTo:(NSString *)versionString;
		[Static]
		[Export ("systemVersionGreaterThanOrEqualTo:")]
		bool SystemVersionGreaterThanOrEqualTo (string versionString);

		// @property (readonly, copy, nonatomic, class) NSString * bfgIDFV;
		[Static]
		[Export ("bfgIDFV")]
		string BfgIDFV { get; }

		// @property (readonly, copy, nonatomic, class) NSString * bfgIFA;
		[Static]
		[Export ("bfgIFA")]
		string BfgIFA { get; }

		// @property (readonly, nonatomic, class) BOOL bfgIFAEnabled;
		[Static]
		[Export ("bfgIFAEnabled")]
		bool BfgIFAEnabled { get; }

		// @property (readonly, copy, nonatomic, class) NSString * bfgUDID;
		[Static]
		[Export ("bfgUDID")]
		string BfgUDID { get; }

		// @property (readonly, nonatomic, strong, class) NSBundle * resourceBundle;
		[Static]
		[Export ("resourceBundle", ArgumentSemantic.Strong)]
		NSBundle ResourceBundle { get; }

		// @property (readonly, copy, nonatomic, class) NSString * userCountryCode;
		[Static]
		[Export ("userCountryCode")]
		string UserCountryCode { get; }

		// @property (readonly, copy, nonatomic, class) NSString * userPreferredLanguage;
		[Static]
		[Export ("userPreferredLanguage")]
		string UserPreferredLanguage { get; }
	}

	// @interface PellaRaScenePack : NSObject
	[BaseType (typeof(NSObject))]
	interface PellaRaScenePack
	{
		// +(void)initializeScenePack;
		[Static]
		[Export ("initializeScenePack")]
		void InitializeScenePack ();

		// +(void)initializeScenePackWithReadyCallback:(RAVECompletionCallback _Nullable)readyCallback __attribute__((availability(ios, deprecated=7.0, message="Ready callback is no longer in use.")));
		[Static]
		[Export ("initializeScenePackWithReadyCallback:")]
		void InitializeScenePackWithReadyCallback ([NullAllowed] RaveCompletionCallback readyCallback);
	}

	// @interface PellaRaSignUpData : NSObject
	[BaseType (typeof(NSObject))]
	interface PellaRaSignUpData
	{
		// @property (readonly, assign, nonatomic, getter = getAcceptedNewsletter) BOOL acceptedNewsletter;
		[Export ("acceptedNewsletter")]
		bool acceptedNewsletter { get; }

		// @property (readonly, copy, nonatomic) NSString * _Nullable birthYear;
		[NullAllowed, Export ("birthYear")]
		string birthYear { get; }

		// @property (readonly, nonatomic, getter = getPassedCoppaCheck) BOOL passedCoppaCheck;
		[Export ("passedCoppaCheck")]
		bool passedCoppaCheck { get; }
	}
}
