/*
 * Exposes named values exported by the native code linked into the app. Each value is looked up by
 * symbol name through Dlfcn, using the __Internal handle for the process image itself. String
 * constants are read once and cached, each in its own private static field. The integer constants
 * are read again on every access. The groups are an error domain, settings storage type codes,
 * settings keys, placement debug keys, a policy control name and connect plugin names.
 */
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio
{
	/// <summary>
	/// Holds no state besides one private cache per string constant, so properties can be read in
	/// any order and need no setup call.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Read-only view of the native error domain symbol; the getter resolves it the first time
		/// it is asked for.
		/// </summary>
		[Field ("BFGRaveErrorDomain", "__Internal")]
		public static NSString BFGRaveErrorDomain {
			get {
				// A null cache means not read yet. A lookup that yields null leaves it null, so
				// the next read repeats the lookup.
				if (_BFGRaveErrorDomain == null)
					_BFGRaveErrorDomain = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "BFGRaveErrorDomain");
				return _BFGRaveErrorDomain;
			}
		}
		/// <summary>
		/// Filled without a lock, so two threads reading for the first time may both run the
		/// lookup; the later store overwrites the earlier one.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _BFGRaveErrorDomain;

		// extern NSInteger const kBfgSettingsStorageTypeDiskMapped;
		[Field ("kBfgSettingsStorageTypeDiskMapped", "__Internal")]
		public static int kBfgSettingsStorageTypeDiskMapped {
			// Integer constants are read fresh on every access with Dlfcn.GetInt32, which reads 32
			// bits at the symbol's address; nothing is cached.
			get {
				return Dlfcn.GetInt32 (Libraries.__Internal.Handle, "kBfgSettingsStorageTypeDiskMapped");
			}
		}

		// extern NSInteger const kBfgSettingsStorageTypeLocalKeychain;
		[Field ("kBfgSettingsStorageTypeLocalKeychain", "__Internal")]
		public static int kBfgSettingsStorageTypeLocalKeychain {
			// Uncached like the other storage type codes. Compare a stored setting against these
			// properties rather than against literal numbers, since the values are defined only on
			// the native side.
			get {
				return Dlfcn.GetInt32 (Libraries.__Internal.Handle, "kBfgSettingsStorageTypeLocalKeychain");
			}
		}

		// extern NSInteger const kBfgSettingsStorageTypePlist;
		[Field ("kBfgSettingsStorageTypePlist", "__Internal")]
		public static int kBfgSettingsStorageTypePlist {
			// Each access is a symbol lookup, so code that compares many values in a loop can read
			// the code into a local once.
			get {
				return Dlfcn.GetInt32 (Libraries.__Internal.Handle, "kBfgSettingsStorageTypePlist");
			}
		}

		// extern NSInteger const kBfgSettingsStorageTypeSharedKeychain;
		[Field ("kBfgSettingsStorageTypeSharedKeychain", "__Internal")]
		public static int kBfgSettingsStorageTypeSharedKeychain {
			// The string passed to GetInt32 must match the exported symbol exactly. Renaming the
			// property does not affect the lookup, but changing the string breaks it.
			get {
				return Dlfcn.GetInt32 (Libraries.__Internal.Handle, "kBfgSettingsStorageTypeSharedKeychain");
			}
		}

		// extern NSInteger const kBfgSettingsStorageTypeCoded;
		[Field ("kBfgSettingsStorageTypeCoded", "__Internal")]
		public static int kBfgSettingsStorageTypeCoded {
			get {
				return Dlfcn.GetInt32 (Libraries.__Internal.Handle, "kBfgSettingsStorageTypeCoded");
			}
		}

		// extern NSString* kBFGSettings_StartDate;
		[Field ("kBFGSettings_StartDate", "__Internal")]
		public static NSString kBFGSettings_StartDate {
			// Settings key. The getter keeps the first value it reads and never consults the
			// symbol again for the rest of the process.
			get {
				if (_kBFGSettings_StartDate == null)
					_kBFGSettings_StartDate = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "kBFGSettings_StartDate");
				return _kBFGSettings_StartDate;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _kBFGSettings_StartDate;

		// extern NSString* kBFGSettings_EndDate;
		[Field ("kBFGSettings_EndDate", "__Internal")]
		public static NSString kBFGSettings_EndDate {
			// Read and cached the same way as kBFGSettings_StartDate, in a field of its own.
			get {
				if (_kBFGSettings_EndDate == null)
					_kBFGSettings_EndDate = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "kBFGSettings_EndDate");
				return _kBFGSettings_EndDate;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _kBFGSettings_EndDate;

		// extern NSString* kBFGPlacementDebug_PlacementKey;
		[Field ("kBFGPlacementDebug_PlacementKey", "__Internal")]
		public static NSString kBFGPlacementDebug_PlacementKey {
			// First of the placement debug keys; each has its own cache field, so reading one
			// never resolves the others.
			get {
				if (_kBFGPlacementDebug_PlacementKey == null)
					_kBFGPlacementDebug_PlacementKey = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "kBFGPlacementDebug_PlacementKey");
				return _kBFGPlacementDebug_PlacementKey;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _kBFGPlacementDebug_PlacementKey;

		// extern NSString* kBFGPlacementDebug_DebugMode;
		[Field ("kBFGPlacementDebug_DebugMode", "__Internal")]
		public static NSString kBFGPlacementDebug_DebugMode {
			// No native lookup happens for this key until the first read of the property.
			get {
				if (_kBFGPlacementDebug_DebugMode == null)
					_kBFGPlacementDebug_DebugMode = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "kBFGPlacementDebug_DebugMode");
				return _kBFGPlacementDebug_DebugMode;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _kBFGPlacementDebug_DebugMode;

		// extern NSString* kBFGPlacementDebug_InAppReward_PlacementKey;
		[Field ("kBFGPlacementDebug_InAppReward_PlacementKey", "__Internal")]
		public static NSString kBFGPlacementDebug_InAppReward_PlacementKey {
			// Keys in this group are separate symbols even where their names overlap, so each
			// getter must pass its own symbol name to GetStringConstant.
			get {
				if (_kBFGPlacementDebug_InAppReward_PlacementKey == null)
					_kBFGPlacementDebug_InAppReward_PlacementKey = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "kBFGPlacementDebug_InAppReward_PlacementKey");
				return _kBFGPlacementDebug_InAppReward_PlacementKey;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _kBFGPlacementDebug_InAppReward_PlacementKey;

		// extern NSString* kBFGPlacementDebug_RewardId;
		[Field ("kBFGPlacementDebug_RewardId", "__Internal")]
		public static NSString kBFGPlacementDebug_RewardId {
			get {
				if (_kBFGPlacementDebug_RewardId == null)
					_kBFGPlacementDebug_RewardId = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "kBFGPlacementDebug_RewardId");
				return _kBFGPlacementDebug_RewardId;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _kBFGPlacementDebug_RewardId;

		// extern NSString* kBFGPlacementDebug_InternalStore_PlacementKey;
		[Field ("kBFGPlacementDebug_InternalStore_PlacementKey", "__Internal")]
		public static NSString kBFGPlacementDebug_InternalStore_PlacementKey {
			// Resolved and cached independently of the external store key below.
			get {
				if (_kBFGPlacementDebug_InternalStore_PlacementKey == null)
					_kBFGPlacementDebug_InternalStore_PlacementKey = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "kBFGPlacementDebug_InternalStore_PlacementKey");
				return _kBFGPlacementDebug_InternalStore_PlacementKey;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _kBFGPlacementDebug_InternalStore_PlacementKey;

		// extern NSString* kBFGPlacementDebug_ExternalStore_PlacementKey;
		[Field ("kBFGPlacementDebug_ExternalStore_PlacementKey", "__Internal")]
		public static NSString kBFGPlacementDebug_ExternalStore_PlacementKey {
			get {
				if (_kBFGPlacementDebug_ExternalStore_PlacementKey == null)
					_kBFGPlacementDebug_ExternalStore_PlacementKey = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "kBFGPlacementDebug_ExternalStore_PlacementKey");
				return _kBFGPlacementDebug_ExternalStore_PlacementKey;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _kBFGPlacementDebug_ExternalStore_PlacementKey;

		// extern NSString* kBFGPlacementDebug_Safari_PlacementKey;
		[Field ("kBFGPlacementDebug_Safari_PlacementKey", "__Internal")]
		public static NSString kBFGPlacementDebug_Safari_PlacementKey {
			get {
				if (_kBFGPlacementDebug_Safari_PlacementKey == null)
					_kBFGPlacementDebug_Safari_PlacementKey = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "kBFGPlacementDebug_Safari_PlacementKey");
				return _kBFGPlacementDebug_Safari_PlacementKey;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _kBFGPlacementDebug_Safari_PlacementKey;

		// extern NSString* kBFGPlacementDebug_InAppPurchase_PlacementKey;
		[Field ("kBFGPlacementDebug_InAppPurchase_PlacementKey", "__Internal")]
		public static NSString kBFGPlacementDebug_InAppPurchase_PlacementKey {
			get {
				if (_kBFGPlacementDebug_InAppPurchase_PlacementKey == null)
					_kBFGPlacementDebug_InAppPurchase_PlacementKey = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "kBFGPlacementDebug_InAppPurchase_PlacementKey");
				return _kBFGPlacementDebug_InAppPurchase_PlacementKey;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _kBFGPlacementDebug_InAppPurchase_PlacementKey;

		// extern NSString* kBFGPlacementDebug_ProductId;
		[Field ("kBFGPlacementDebug_ProductId", "__Internal")]
		public static NSString kBFGPlacementDebug_ProductId {
			get {
				if (_kBFGPlacementDebug_ProductId == null)
					_kBFGPlacementDebug_ProductId = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "kBFGPlacementDebug_ProductId");
				return _kBFGPlacementDebug_ProductId;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _kBFGPlacementDebug_ProductId;

		// extern NSString* const BFGPolicyControlThirdPartyTargetedAdvertising;
		[Field ("BFGPolicyControlThirdPartyTargetedAdvertising", "__Internal")]
		public static NSString BFGPolicyControlThirdPartyTargetedAdvertising {
			// The only policy control name here; it is read once and kept like the other strings.
			get {
				if (_BFGPolicyControlThirdPartyTargetedAdvertising == null)
					_BFGPolicyControlThirdPartyTargetedAdvertising = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "BFGPolicyControlThirdPartyTargetedAdvertising");
				return _BFGPolicyControlThirdPartyTargetedAdvertising;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _BFGPolicyControlThirdPartyTargetedAdvertising;

		// extern NSString* const RaveConnectPluginFacebook;
		[Field ("RaveConnectPluginFacebook", "__Internal")]
		public static NSString RaveConnectPluginFacebook {
			// Connect plugin names follow the same pattern: a private static cache filled by the
			// first read of its property.
			get {
				if (_RaveConnectPluginFacebook == null)
					_RaveConnectPluginFacebook = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "RaveConnectPluginFacebook");
				return _RaveConnectPluginFacebook;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _RaveConnectPluginFacebook;

		// extern NSString* const RaveConnectPluginGameCenter;
		[Field ("RaveConnectPluginGameCenter", "__Internal")]
		public static NSString RaveConnectPluginGameCenter {
			get {
				if (_RaveConnectPluginGameCenter == null)
					_RaveConnectPluginGameCenter = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "RaveConnectPluginGameCenter");
				return _RaveConnectPluginGameCenter;
			}
		}
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _RaveConnectPluginGameCenter;

		// extern NSString* const RaveConnectPluginPhonebook;
		[Field ("RaveConnectPluginPhonebook", "__Internal")]
		public static NSString RaveConnectPluginPhonebook {
			get {
				if (_RaveConnectPluginPhonebook == null)
					_RaveConnectPluginPhonebook = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "RaveConnectPluginPhonebook");
				return _RaveConnectPluginPhonebook;
			}
		}
		/// <summary>
		/// Like every cache field here, it starts null and is set only inside its own getter.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _RaveConnectPluginPhonebook;
	}
}
