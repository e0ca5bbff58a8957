using ObjCRuntime;

namespace CyvaRio
{
	/// <summary>
	/// Marked native so the long values map to the platform's native integer width at the binding
	/// boundary; keep the numbers in step with the native library.
	/// </summary>
	[Native ()]
	public enum AccountDeletionResult : long
	{
		Success = 0,
		FailedForAuth = 1,
		NetworkUnavailable = 2,
		FailedToSend = 3
	}

	/// <summary>
	/// Each model is a single-bit flag, so a set of models can be combined with | and tested with
	/// &amp;; each _All member is the union of that model's variants.
	/// </summary>
	public enum LORVOZADeviceIdentifier : ulong {
		Unknown = 0,
		iPhone4_31 = 1 << 0,			// iPhone4 GSM
		iPhone4_32 = 1 << 1,			// iPhone4 GSM Rev A
		iPhone4_33 = 1 << 2,			// iPhone4 CDMA
		/// <summary>
		/// Matches any of the three iPhone 4 variants, e.g. iPhone4_31 | iPhone4_33 is a subset of
		/// it.
		/// </summary>
		iPhone4_All = (iPhone4_31 | iPhone4_32 | iPhone4_33),

		iPhone4S = 1 << 3,

		iPhone5_51 = 1 << 4,			// iPhone 5 (GSM)
		iPhone5_52 = 1 << 5,			// iPhone 5 (GSM+CDMA)
		iPhone5_All = (iPhone5_51 | iPhone5_52),

		iPhone5C_53 = 1 << 6,			// iPhone 5C (GSM)
		iPhone5C_54 = 1 << 7,			// iPhone 5C (GSM+CDMA)
		iPhone5C_All = (iPhone5C_53 | iPhone5C_54),

		iPhone5S_61 = 1 << 8,			// iPhone 5S (GSM)
		iPhone5S_62 = 1 << 9,			// iPhone 5S (GSM+CDMA)
		iPhone5S_All = (iPhone5S_61 | iPhone5S_62),

		iPhone6Plus = 1 << 10,			// iPhone 6 Plus
		iPhone6 		= 1 << 11,			// iPhone 6
		iPhone6S 		= 1 << 12,
		iPhone6SPlus= 1 << 13,		//iPhone 6S Plus
		iPhoneSE		= 1 << 14,		//iPhone SE
		iPhone7 		= 1 << 15,			// iPhone 7
		iPhone7Plus = 1 << 16,		// iPhone 7 Plus

		iPad2_21 = 1 << 17,				// iPad 2 (WiFi)
		iPad2_22 = 1 << 18,				// iPad 2 (GSM)
		iPad2_23 = 1 << 19,				// iPad 2 (CDMA)
		iPad2_24 = 1 << 20,				// iPad 2 (WiFi+CDMA)
		iPad2_All = (iPad2_21 | iPad2_22 | iPad2_23 | iPad2_24),

		iPad3_31 = 1 << 21,				// iPad 3 (WiFi)
		iPad3_32 = 1 << 22,				// iPad 3 (GSM)
		iPad3_33 = 1 << 23,				// iPad 3 (GSM+CDMA)
		iPad3_All = (iPad3_31 | iPad3_32 | iPad3_33),

		iPad4_34 = 1 << 24,				// iPad 4 (WiFi)
		iPad4_35 = 1 << 25,				// iPad 4 (GSM)
		iPad4_36 = 1 << 26,				// iPad 4 (GSM+CDMA)
		iPad4_All = (iPad4_34 | iPad4_35 | iPad4_36),

		iPadAir_41 = 1 << 27,			// iPad Air (WiFi)
		iPadAir_42 = 1 << 28,			// iPad Air (WiFi+Cellular)
		iPadAir_43 = 1 << 29,			// iPad Air (WiFi+Cellular China)
		iPadAir_All = (iPadAir_41 | iPadAir_42 | iPadAir_43),

		iPadAir2_53 = 1 << 30,					// iPad Air 2 (WiFi)
		iPadAir2_54 = 1UL << 31,					// iPad Air 2 (WiFi+Cellular)
		iPadAir2_All = (iPadAir2_53 | iPadAir2_54),

		iPadPro12in_67 = 1UL << 32,				// iPad Pro 12.9" (WiFi)
		iPadPro12in_68 = 1UL << 33,				// iPad Pro 12.9" (WiFi+Cellular)
		iPadPro12in_All = (iPadPro12in_67 | iPadPro12in_68),

		iPadPro9in_63 = 1UL << 34,					// iPad Pro 9.7" (Wifi)
		iPadPro9in_64 = 1UL << 35,					// iPad Pro 9.7" (WiFi+Cellular)
		iPadPro9in_All = (iPadPro9in_63 | iPadPro9in_64),

		iPadMini_25 = 1UL << 36,			// iPad mini (WiFi)
		iPadMini_26 = 1UL << 37,			// iPad mini (GSM+CDMA)
		iPadMini_27 = 1UL << 38,			// iPad mini (WiFi+CDMA)
		iPadMini_All = (iPadMini_25 | iPadMini_26 | iPadMini_27),

		iPadMini2_44 = 1UL << 39,			// iPad mini 2 (WiFi)
		iPadMini2_45 = 1UL << 40,			// iPad mini 2 (WiFi+Cellular)
		iPadMini2_46 = 1UL << 41,			// iPad mini 2 (WiFi+Cellular China)
		iPadMini2_All = (iPadMini2_44 | iPadMini2_45 | iPadMini2_46),

		iPadMini3_47 = 1UL << 42,			// iPad mini 3 (WiFi)
		iPadMini3_48 = 1UL << 43,			// iPad mini 3 (WiFi+Cellular)
		iPadMini3_49 = 1UL << 44,			// iPad mini 3 (WiFi+Cellular China)
		iPadMini3_All = (iPadMini3_47 | iPadMini3_48 | iPadMini3_49),

		iPadMini4_51 = 1UL << 45,			// iPad mini 4 (WiFi)
		iPadMini4_52 = 1UL << 46,			// iPad mini 4 (WiFi+Cellular)
		iPadMini4_All = (iPadMini4_51 | iPadMini4_52),

		iPodTouch5G = 1UL << 47,			// iPod touch 5th gen
		iPodTouch6G = 1UL << 48,			// iPod touch 6th gen
	}

	/// <summary>
	/// Plain sequential values, not flags, so members cannot be combined.
	/// </summary>
	public enum LORVOZADeviceIdentifier_pre_minimum_ios_supported : ulong
	{
		hone = 0,
		hone3G = 1,
		hone3GS = 2,
		ad = 3,
		odTouch = 4,
		odTouch2G = 5,
		odTouch3G = 6,
		odTouch4G = 7
	}

	/// <summary>
	/// Providers are bit flags; All is the union of every provider bit, so add any new provider to
	/// All as well.
	/// </summary>
	[Native()]
	public enum LORVOZAPushProvider : ulong
	{
		None        = 0,
		Upsight     = (1 << 0),
		PellaRa     = (1 << 1),
		All         = Upsight | PellaRa,
	}

	/// <summary>
	/// Values start at 1, so zero is not a defined error code.
	/// </summary>
	[Native ()]
	public enum LORVOZARaveErrorCode : long
	{
		LORVOZARaveErrorCodeInternalError = 1,
		LORVOZARaveErrorCodeFailedToAcquireRaveId = 2,
	}

	/// <summary>
	/// Dashfull and Dashwin share the value 1, so a value of 1 cannot tell them apart when read
	/// back.
	/// </summary>
	public enum BfgdashUiType : uint
	{
		None = 0,
		Dashfull = 1,
		Dashwin = 1
	}
} // </namespace>
