using System;
using Android.Runtime;
using CO.Valmelia.Sdk;

namespace Com.Dalrivel.Belvadex.Bfgreporting
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/interface[@name='lorvozaRaveAppDataKeyDelegate']"
    [Register("com/dalrivel/belvadex/bfgreporting/lorvozaRaveAppDataKeyDelegate", "", "Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegateInvoker")]
    public interface ILorvozaRaveAppDataKeyDelegate : IJavaObject
    {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/interface[@name='lorvozaRaveAppDataKeyDelegate']/method[@name='lorvozaRaveAppDataKeyDidChange' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
        [Register("lorvozaRaveAppDataKeyDidChange", "(Ljava/lang/String;Ljava/lang/String;)V", "GetLorvozaRaveAppDataKeyDidChange_Ljava_lang_String_Ljava_lang_String_Handler:Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegateInvoker, TalriTia")]
        void LorvozaRaveAppDataKeyDidChange(string p0, string p1);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/interface[@name='lorvozaRaveAppDataKeyDelegate']/method[@name='lorvozaRaveAppDataKeyDidReturnUnresolvedKeys' and count(parameter)=2 and parameter[1][@type='java.util.List'] and parameter[2][@type='java.lang.String']]"
        [Register("lorvozaRaveAppDataKeyDidReturnUnresolvedKeys", "(Ljava/util/List;Ljava/lang/String;)V", "GetLorvozaRaveAppDataKeyDidReturnUnresolvedKeys_Ljava_util_List_Ljava_lang_String_Handler:Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegateInvoker, TalriTia")]
        void LorvozaRaveAppDataKeyDidReturnUnresolvedKeys(System.Collections.Generic.IList<string> p0, string p1);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/interface[@name='lorvozaRaveAppDataKeyDelegate']/method[@name='lorvozaRaveFetchCurrentAppDataKeyDidFailWithError' and count(parameter)=1 and parameter[1][@type='co.ravesocial.sdk.RaveException']]"
        [Register("lorvozaRaveFetchCurrentAppDataKeyDidFailWithError", "(Lco/ravesocial/sdk/RaveException;)V", "GetLorvozaRaveFetchCurrentAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_Handler:Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegateInvoker, TalriTia")]
        void LorvozaRaveFetchCurrentAppDataKeyDidFailWithError(RaveException p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/interface[@name='lorvozaRaveAppDataKeyDelegate']/method[@name='lorvozaRaveFetchCurrentAppDataKeyDidSucceed' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register("lorvozaRaveFetchCurrentAppDataKeyDidSucceed", "(Ljava/lang/String;)V", "GetLorvozaRaveFetchCurrentAppDataKeyDidSucceed_Ljava_lang_String_Handler:Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegateInvoker, TalriTia")]
        void LorvozaRaveFetchCurrentAppDataKeyDidSucceed(string p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/interface[@name='lorvozaRaveAppDataKeyDelegate']/method[@name='lorvozaRaveSelectAppDataKeyDidFailWithError' and count(parameter)=1 and parameter[1][@type='co.ravesocial.sdk.RaveException']]"
        [Register("lorvozaRaveSelectAppDataKeyDidFailWithError", "(Lco/ravesocial/sdk/RaveException;)V", "GetLorvozaRaveSelectAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_Handler:Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegateInvoker, TalriTia")]
        void LorvozaRaveSelectAppDataKeyDidFailWithError(RaveException p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/interface[@name='lorvozaRaveAppDataKeyDelegate']/method[@name='lorvozaRaveSelectAppDataKeyDidSucceed' and count(parameter)=0]"
        [Register("lorvozaRaveSelectAppDataKeyDidSucceed", "()V", "GetLorvozaRaveSelectAppDataKeyDidSucceedHandler:Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegateInvoker, TalriTia")]
        void LorvozaRaveSelectAppDataKeyDidSucceed();

    }
}
