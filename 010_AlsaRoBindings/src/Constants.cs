using Foundation;
using CoreGraphics;
using ObjCRuntime;
using UIKit;

namespace AlsaRo.Bindings
{
    [Static]
    interface Constants
    {
        // NSString *const
        [Field("LEANPLUM_DEFAULTS_APP_VERSION_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_APP_VERSION_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_ATTRIBUTES_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_ATTRIBUTES_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_COUNT_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_COUNT_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_INBOX_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_INBOX_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_ITEM_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_ITEM_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_LOCAL_CAPS_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_LOCAL_CAPS_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_MESSAGES_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_MESSAGES_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_MESSAGE_IMPRESSION_OCCURRENCES_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_MESSAGE_IMPRESSION_OCCURRENCES_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_MESSAGE_TRIGGER_OCCURRENCES_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_MESSAGE_TRIGGER_OCCURRENCES_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_PUSH_IDS_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_PUSH_IDS_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_PUSH_TOKEN_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_PUSH_TOKEN_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_REGION_STATE_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_REGION_STATE_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_SDK_VERSION", "__Internal")]
        NSString LEANPLUM_DEFAULTS_SDK_VERSION { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_TOKEN_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_TOKEN_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_USER_NOTIFICATION_SETTINGS_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_USER_NOTIFICATION_SETTINGS_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_VARIABLES_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_VARIABLES_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_VARS_JSON_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_VARS_JSON_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_DEFAULTS_VARS_SIGNATURE_KEY", "__Internal")]
        NSString LEANPLUM_DEFAULTS_VARS_SIGNATURE_KEY { get; }

        // NSString *const
        [Field("LEANPLUM_PACKAGE_IDENTIFIER", "__Internal")]
        NSString LEANPLUM_PACKAGE_IDENTIFIER { get; }

        // NSString *const
        [Field("LEANPLUM_SQLITE_NAME", "__Internal")]
        NSString LEANPLUM_SQLITE_NAME { get; }

        // NSString *const
        [Field("LP_APP_ICON_FILE_PREFIX", "__Internal")]
        NSString LP_APP_ICON_FILE_PREFIX { get; }

        // NSString *const
        [Field("LP_APP_ICON_NAME", "__Internal")]
        NSString LP_APP_ICON_NAME { get; }

        // NSString *const
        [Field("LP_APP_ICON_PRIMARY_NAME", "__Internal")]
        NSString LP_APP_ICON_PRIMARY_NAME { get; }

        // NSString *const
        [Field("LP_EVENT_EXCEPTION", "__Internal")]
        NSString LP_EVENT_EXCEPTION { get; }

        // NSString *const
        [Field("LP_HELD_BACK_EVENT_NAME", "__Internal")]
        NSString LP_HELD_BACK_EVENT_NAME { get; }

        // NSString *const
        [Field("LP_HELD_BACK_MESSAGE_PREFIX", "__Internal")]
        NSString LP_HELD_BACK_MESSAGE_PREFIX { get; }

        // NSString *const
        [Field("LP_INVALID_IDFA", "__Internal")]
        NSString LP_INVALID_IDFA { get; }

        // NSString *const
        [Field("LP_KEY_CITY", "__Internal")]
        NSString LP_KEY_CITY { get; }

        // NSString *const
        [Field("LP_KEY_COUNTRY", "__Internal")]
        NSString LP_KEY_COUNTRY { get; }

        // NSString *const
        [Field("LP_KEY_DATA", "__Internal")]
        NSString LP_KEY_DATA { get; }

        // NSString *const
        [Field("LP_KEY_DELIVERY_TIMESTAMP", "__Internal")]
        NSString LP_KEY_DELIVERY_TIMESTAMP { get; }

        // NSString *const
        [Field("LP_KEY_ENABLED_COUNTERS", "__Internal")]
        NSString LP_KEY_ENABLED_COUNTERS { get; }

        // NSString *const
        [Field("LP_KEY_ENABLED_FEATURE_FLAGS", "__Internal")]
        NSString LP_KEY_ENABLED_FEATURE_FLAGS { get; }

        // NSString *const
        [Field("LP_KEY_EXPIRATION_TIMESTAMP", "__Internal")]
        NSString LP_KEY_EXPIRATION_TIMESTAMP { get; }

        // NSString *const
        [Field("LP_KEY_FILENAME", "__Internal")]
        NSString LP_KEY_FILENAME { get; }

        // NSString *const
        [Field("LP_KEY_FILES", "__Internal")]
        NSString LP_KEY_FILES { get; }

        // NSString *const
        [Field("LP_KEY_HASH", "__Internal")]
        NSString LP_KEY_HASH { get; }

        // NSString *const
        [Field("LP_KEY_IMAGE", "__Internal")]
        NSString LP_KEY_IMAGE { get; }

        // NSString *const
        [Field("LP_KEY_INBOX_MESSAGES", "__Internal")]
        NSString LP_KEY_INBOX_MESSAGES { get; }

        // NSString *const
        [Field("LP_KEY_IS_READ", "__Internal")]
        NSString LP_KEY_IS_READ { get; }

        // NSString *const
        [Field("LP_KEY_IS_REGISTERED", "__Internal")]
        NSString LP_KEY_IS_REGISTERED { get; }

        // NSString *const
        [Field("LP_KEY_IS_REGISTERED_FROM_OTHER_APP", "__Internal")]
        NSString LP_KEY_IS_REGISTERED_FROM_OTHER_APP { get; }

        // NSString *const
        [Field("LP_KEY_LATEST_VERSION", "__Internal")]
        NSString LP_KEY_LATEST_VERSION { get; }

        // NSString *const
        [Field("LP_KEY_LOCALE", "__Internal")]
        NSString LP_KEY_LOCALE { get; }

        // NSString *const
        [Field("LP_KEY_LOCAL_CAPS", "__Internal")]
        NSString LP_KEY_LOCAL_CAPS { get; }

        // NSString *const
        [Field("LP_KEY_LOCATION", "__Internal")]
        NSString LP_KEY_LOCATION { get; }

        // NSString *const
        [Field("LP_KEY_LOCATION_ACCURACY_TYPE", "__Internal")]
        NSString LP_KEY_LOCATION_ACCURACY_TYPE { get; }

        // NSString *const
        [Field("LP_KEY_LOGGING_ENABLED", "__Internal")]
        NSString LP_KEY_LOGGING_ENABLED { get; }

        // NSString *const
        [Field("LP_KEY_MESSAGES", "__Internal")]
        NSString LP_KEY_MESSAGES { get; }

        // NSString *const
        [Field("LP_KEY_MESSAGE_DATA", "__Internal")]
        NSString LP_KEY_MESSAGE_DATA { get; }

        // NSString *const
        [Field("LP_KEY_REASON", "__Internal")]
        NSString LP_KEY_REASON { get; }

        // NSString *const
        [Field("LP_KEY_REGION", "__Internal")]
        NSString LP_KEY_REGION { get; }

        // NSString *const
        [Field("LP_KEY_REGIONS", "__Internal")]
        NSString LP_KEY_REGIONS { get; }

        // NSString *const
        [Field("LP_KEY_SIZE", "__Internal")]
        NSString LP_KEY_SIZE { get; }

        // NSString *const
        [Field("LP_KEY_STACK_TRACE", "__Internal")]
        NSString LP_KEY_STACK_TRACE { get; }

        // NSString *const
        [Field("LP_KEY_SUBTITLE", "__Internal")]
        NSString LP_KEY_SUBTITLE { get; }

        // NSString *const
        [Field("LP_KEY_SYNC_INBOX", "__Internal")]
        NSString LP_KEY_SYNC_INBOX { get; }

        // NSString *const
        [Field("LP_KEY_TIMEZONE", "__Internal")]
        NSString LP_KEY_TIMEZONE { get; }

        // NSString *const
        [Field("LP_KEY_TIMEZONE_OFFSET_SECONDS", "__Internal")]
        NSString LP_KEY_TIMEZONE_OFFSET_SECONDS { get; }

        // NSString *const
        [Field("LP_KEY_TITLE", "__Internal")]
        NSString LP_KEY_TITLE { get; }

        // NSString *const
        [Field("LP_KEY_TOKEN", "__Internal")]
        NSString LP_KEY_TOKEN { get; }

        // NSString *const
        [Field("LP_KEY_UNREAD_COUNT", "__Internal")]
        NSString LP_KEY_UNREAD_COUNT { get; }

        // NSString *const
        [Field("LP_KEY_UPLOAD_URL", "__Internal")]
        NSString LP_KEY_UPLOAD_URL { get; }

        // NSString *const
        [Field("LP_KEY_USER_INFO", "__Internal")]
        NSString LP_KEY_USER_INFO { get; }

        // NSString *const
        [Field("LP_KEY_VARIANTS", "__Internal")]
        NSString LP_KEY_VARIANTS { get; }

        // NSString *const
        [Field("LP_KEY_VARIANT_DEBUG_INFO", "__Internal")]
        NSString LP_KEY_VARIANT_DEBUG_INFO { get; }

        // NSString *const
        [Field("LP_KEY_VARS", "__Internal")]
        NSString LP_KEY_VARS { get; }

        // NSString *const
        [Field("LP_KEY_VARS_FROM_CODE", "__Internal")]
        NSString LP_KEY_VARS_FROM_CODE { get; }

        // NSString *const
        [Field("LP_KEY_VARS_SIGNATURE", "__Internal")]
        NSString LP_KEY_VARS_SIGNATURE { get; }

        // NSString *const
        [Field("LP_KIND_ACTION", "__Internal")]
        NSString LP_KIND_ACTION { get; }

        // NSString *const
        [Field("LP_KIND_ARRAY", "__Internal")]
        NSString LP_KIND_ARRAY { get; }

        // NSString *const
        [Field("LP_KIND_BOOLEAN", "__Internal")]
        NSString LP_KIND_BOOLEAN { get; }

        // NSString *const
        [Field("LP_KIND_COLOR", "__Internal")]
        NSString LP_KIND_COLOR { get; }

        // NSString *const
        [Field("LP_KIND_DICTIONARY", "__Internal")]
        NSString LP_KIND_DICTIONARY { get; }

        // NSString *const
        [Field("LP_KIND_FILE", "__Internal")]
        NSString LP_KIND_FILE { get; }

        // NSString *const
        [Field("LP_KIND_FLOAT", "__Internal")]
        NSString LP_KIND_FLOAT { get; }

        // NSString *const
        [Field("LP_KIND_INT", "__Internal")]
        NSString LP_KIND_INT { get; }

        // NSString *const
        [Field("LP_KIND_STRING", "__Internal")]
        NSString LP_KIND_STRING { get; }

        // NSString *const
        [Field("LP_PARAM_ACTION", "__Internal")]
        NSString LP_PARAM_ACTION { get; }

        // NSString *const
        [Field("LP_PARAM_ACTION_DEFINITIONS", "__Internal")]
        NSString LP_PARAM_ACTION_DEFINITIONS { get; }

        // NSString *const
        [Field("LP_PARAM_API_HOST", "__Internal")]
        NSString LP_PARAM_API_HOST { get; }

        // NSString *const
        [Field("LP_PARAM_API_PATH", "__Internal")]
        NSString LP_PARAM_API_PATH { get; }

        // NSString *const
        [Field("LP_PARAM_APP_ID", "__Internal")]
        NSString LP_PARAM_APP_ID { get; }

        // NSString *const
        [Field("LP_PARAM_CLIENT", "__Internal")]
        NSString LP_PARAM_CLIENT { get; }

        // NSString *const
        [Field("LP_PARAM_CLIENT_KEY", "__Internal")]
        NSString LP_PARAM_CLIENT_KEY { get; }

        // NSString *const
        [Field("LP_PARAM_COUNT", "__Internal")]
        NSString LP_PARAM_COUNT { get; }

        // NSString *const
        [Field("LP_PARAM_CURRENCY_CODE", "__Internal")]
        NSString LP_PARAM_CURRENCY_CODE { get; }

        // NSString *const
        [Field("LP_PARAM_DATA", "__Internal")]
        NSString LP_PARAM_DATA { get; }

        // NSString *const
        [Field("LP_PARAM_DEVICE_ID", "__Internal")]
        NSString LP_PARAM_DEVICE_ID { get; }

        // NSString *const
        [Field("LP_PARAM_DEVICE_MODEL", "__Internal")]
        NSString LP_PARAM_DEVICE_MODEL { get; }

        // NSString *const
        [Field("LP_PARAM_DEVICE_NAME", "__Internal")]
        NSString LP_PARAM_DEVICE_NAME { get; }

        // NSString *const
        [Field("LP_PARAM_DEVICE_PUSH_TOKEN", "__Internal")]
        NSString LP_PARAM_DEVICE_PUSH_TOKEN { get; }

        // NSString *const
        [Field("LP_PARAM_DEVICE_SYSTEM_NAME", "__Internal")]
        NSString LP_PARAM_DEVICE_SYSTEM_NAME { get; }

        // NSString *const
        [Field("LP_PARAM_DEVICE_SYSTEM_VERSION", "__Internal")]
        NSString LP_PARAM_DEVICE_SYSTEM_VERSION { get; }

        // NSString *const
        [Field("LP_PARAM_DEVICE_USER_NOTIFICATION_CATEGORIES", "__Internal")]
        NSString LP_PARAM_DEVICE_USER_NOTIFICATION_CATEGORIES { get; }

        // NSString *const
        [Field("LP_PARAM_DEVICE_USER_NOTIFICATION_TYPES", "__Internal")]
        NSString LP_PARAM_DEVICE_USER_NOTIFICATION_TYPES { get; }

        // NSString *const
        [Field("LP_PARAM_DEV_MODE", "__Internal")]
        NSString LP_PARAM_DEV_MODE { get; }

        // NSString *const
        [Field("LP_PARAM_DEV_SERVER_HOST", "__Internal")]
        NSString LP_PARAM_DEV_SERVER_HOST { get; }

        // NSString *const
        [Field("LP_PARAM_EMAIL", "__Internal")]
        NSString LP_PARAM_EMAIL { get; }

        // NSString *const
        [Field("LP_PARAM_EVENT", "__Internal")]
        NSString LP_PARAM_EVENT { get; }

        // NSString *const
        [Field("LP_PARAM_FILE", "__Internal")]
        NSString LP_PARAM_FILE { get; }

        // NSString *const
        [Field("LP_PARAM_FILES_PATTERN", "__Internal")]
        NSString LP_PARAM_FILES_PATTERN { get; }

        // NSString *const
        [Field("LP_PARAM_FILE_ATTRIBUTES", "__Internal")]
        NSString LP_PARAM_FILE_ATTRIBUTES { get; }

        // NSString *const
        [Field("LP_PARAM_INBOX_MESSAGES", "__Internal")]
        NSString LP_PARAM_INBOX_MESSAGES { get; }

        // NSString *const
        [Field("LP_PARAM_INBOX_MESSAGE_ID", "__Internal")]
        NSString LP_PARAM_INBOX_MESSAGE_ID { get; }

        // NSString *const
        [Field("LP_PARAM_INCLUDE_DEFAULTS", "__Internal")]
        NSString LP_PARAM_INCLUDE_DEFAULTS { get; }

        // NSString *const
        [Field("LP_PARAM_INCLUDE_MESSAGE_ID", "__Internal")]
        NSString LP_PARAM_INCLUDE_MESSAGE_ID { get; }

        // NSString *const
        [Field("LP_PARAM_INCLUDE_VARIANT_DEBUG_INFO", "__Internal")]
        NSString LP_PARAM_INCLUDE_VARIANT_DEBUG_INFO { get; }

        // NSString *const
        [Field("LP_PARAM_INFO", "__Internal")]
        NSString LP_PARAM_INFO { get; }

        // NSString *const
        [Field("LP_PARAM_INSTALL_DATE", "__Internal")]
        NSString LP_PARAM_INSTALL_DATE { get; }

        // NSString *const
        [Field("LP_PARAM_KINDS", "__Internal")]
        NSString LP_PARAM_KINDS { get; }

        // NSString *const
        [Field("LP_PARAM_LIMIT_TRACKING", "__Internal")]
        NSString LP_PARAM_LIMIT_TRACKING { get; }

        // NSString *const
        [Field("LP_PARAM_MESSAGE", "__Internal")]
        NSString LP_PARAM_MESSAGE { get; }

        // NSString *const
        [Field("LP_PARAM_MESSAGE_ID", "__Internal")]
        NSString LP_PARAM_MESSAGE_ID { get; }

        // NSString *const
        [Field("LP_PARAM_NAME", "__Internal")]
        NSString LP_PARAM_NAME { get; }

        // NSString *const
        [Field("LP_PARAM_NEW_USER_ID", "__Internal")]
        NSString LP_PARAM_NEW_USER_ID { get; }

        // NSString *const
        [Field("LP_PARAM_PARAMS", "__Internal")]
        NSString LP_PARAM_PARAMS { get; }

        // NSString *const
        [Field("LP_PARAM_REQUEST_ID", "__Internal")]
        NSString LP_PARAM_REQUEST_ID { get; }

        // NSString *const
        [Field("LP_PARAM_RICH_PUSH_ENABLED", "__Internal")]
        NSString LP_PARAM_RICH_PUSH_ENABLED { get; }

        // NSString *const
        [Field("LP_PARAM_SDK_VERSION", "__Internal")]
        NSString LP_PARAM_SDK_VERSION { get; }

        // NSString *const
        [Field("LP_PARAM_STATE", "__Internal")]
        NSString LP_PARAM_STATE { get; }

        // NSString *const
        [Field("LP_PARAM_TIME", "__Internal")]
        NSString LP_PARAM_TIME { get; }

        // NSString *const
        [Field("LP_PARAM_TOKEN", "__Internal")]
        NSString LP_PARAM_TOKEN { get; }

        // NSString *const
        [Field("LP_PARAM_TRAFFIC_SOURCE", "__Internal")]
        NSString LP_PARAM_TRAFFIC_SOURCE { get; }

        // NSString *const
        [Field("LP_PARAM_TYPE", "__Internal")]
        NSString LP_PARAM_TYPE { get; }

        // NSString *const
        [Field("LP_PARAM_UPDATE_DATE", "__Internal")]
        NSString LP_PARAM_UPDATE_DATE { get; }

        // NSString *const
        [Field("LP_PARAM_USER_ATTRIBUTES", "__Internal")]
        NSString LP_PARAM_USER_ATTRIBUTES { get; }

        // NSString *const
        [Field("LP_PARAM_USER_ID", "__Internal")]
        NSString LP_PARAM_USER_ID { get; }

        // NSString *const
        [Field("LP_PARAM_UUID", "__Internal")]
        NSString LP_PARAM_UUID { get; }

        // NSString *const
        [Field("LP_PARAM_VALUE", "__Internal")]
        NSString LP_PARAM_VALUE { get; }

        // NSString *const
        [Field("LP_PARAM_VARS", "__Internal")]
        NSString LP_PARAM_VARS { get; }

        // NSString *const
        [Field("LP_PARAM_VERSION_CODE", "__Internal")]
        NSString LP_PARAM_VERSION_CODE { get; }

        // NSString *const
        [Field("LP_PARAM_VERSION_NAME", "__Internal")]
        NSString LP_PARAM_VERSION_NAME { get; }

        // NSString *const
        [Field("LP_PATH_BUNDLE", "__Internal")]
        NSString LP_PATH_BUNDLE { get; }

        // NSString *const
        [Field("LP_PATH_DOCUMENTS", "__Internal")]
        NSString LP_PATH_DOCUMENTS { get; }

        // NSString *const
        [Field("LP_SWIZZLING_ENABLED", "__Internal")]
        NSString LP_SWIZZLING_ENABLED { get; }

        // NSString *const
        [Field("LP_VALUE_ACTION_ARG", "__Internal")]
        NSString LP_VALUE_ACTION_ARG { get; }

        // NSString *const
        [Field("LP_VALUE_ACTION_PREFIX", "__Internal")]
        NSString LP_VALUE_ACTION_PREFIX { get; }

        // NSString *const
        [Field("LP_VALUE_CHAIN_MESSAGE_ACTION_NAME", "__Internal")]
        NSString LP_VALUE_CHAIN_MESSAGE_ACTION_NAME { get; }

        // NSString *const
        [Field("LP_VALUE_CHAIN_MESSAGE_ARG", "__Internal")]
        NSString LP_VALUE_CHAIN_MESSAGE_ARG { get; }

        // NSString *const
        [Field("LP_VALUE_DEFAULT_PUSH_ACTION", "__Internal")]
        NSString LP_VALUE_DEFAULT_PUSH_ACTION { get; }

        // NSString *const
        [Field("LP_VALUE_DEFAULT_PUSH_MESSAGE", "__Internal")]
        NSString LP_VALUE_DEFAULT_PUSH_MESSAGE { get; }

        // NSString *const
        [Field("LP_VALUE_DETECT", "__Internal")]
        NSString LP_VALUE_DETECT { get; }

        // NSString *const
        [Field("LP_VALUE_RESOURCES_VARIABLE", "__Internal")]
        NSString LP_VALUE_RESOURCES_VARIABLE { get; }

        // NSString *const
        [Field("LP_VALUE_SDK_COUNT", "__Internal")]
        NSString LP_VALUE_SDK_COUNT { get; }

        // NSString *const
        [Field("LP_VALUE_SDK_LOG", "__Internal")]
        NSString LP_VALUE_SDK_LOG { get; }

        // NSString *const
        [Field("LP_VALUE_SDK_START_LATENCY", "__Internal")]
        NSString LP_VALUE_SDK_START_LATENCY { get; }

        // NSString *const
        [Field("Leanplum_AsyncSocketErrorDomain", "__Internal")]
        NSString Leanplum_AsyncSocketErrorDomain { get; }

        // NSString *const
        [Field("Leanplum_AsyncSocketException", "__Internal")]
        NSString Leanplum_AsyncSocketException { get; }

        // NSString *const
        [Field("Leanplum_WebSocketErrorDomain", "__Internal")]
        NSString Leanplum_WebSocketErrorDomain { get; }

        // NSString *const
        [Field("Leanplum_WebSocketException", "__Internal")]
        NSString Leanplum_WebSocketException { get; }

        // NSString *const
        [Field("kEnvDevelopment", "__Internal")]
        NSString kEnvDevelopment { get; }

        // NSString *const
        [Field("kEnvProduction", "__Internal")]
        NSString kEnvProduction { get; }

        // NSString *const
        [Field("kLeanplumReachabilityChangedNotification", "__Internal")]
        NSString kLeanplumReachabilityChangedNotification { get; }
    }
}
