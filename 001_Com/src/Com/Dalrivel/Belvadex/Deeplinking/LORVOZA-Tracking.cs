using Android.Runtime;
using Org.Json;

namespace Com.Dalrivel.Belvadex.Deeplinking
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/interface[@name='lorvozaDeferredDeepLinkListener']"
    [Register("com/dalrivel/belvadex/deeplinking/lorvozaDeferredDeepLinkListener", "", "Com.Dalrivel.Belvadex.Deeplinking.ILorvozaDeferredDeepLinkListenerInvoker")]
    public interface ILorvozaDeferredDeepLinkListener : IJavaObject
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.deeplinking']/interface[@name='lorvozaDeferredDeepLinkListener']/method[@name='didReceiveDeferredDeepLink' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='int'] and parameter[4][@type='long']]"
        [Register("didReceiveDeferredDeepLink", "(Ljava/lang/String;Ljava/lang/String;IJ)V", "GetDidReceiveDeferredDeepLink_Ljava_lang_String_Ljava_lang_String_IJHandler:Com.Dalrivel.Belvadex.Deeplinking.ILorvozaDeferredDeepLinkListenerInvoker, TalriTia")]
        void DidReceiveDeferredDeepLink(string p0, string p1, int p2, long p3);

    }
}
namespace Com.Tune
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.tune']/interface[@name='TuneListener']"
    [Register("com/tune/TuneListener", "", "Com.Tune.ITuneListenerInvoker")]
    public interface ITuneListener : IJavaObject
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/interface[@name='TuneListener']/method[@name='didFailWithError' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
        [Register("didFailWithError", "(Lorg/json/JSONObject;)V", "GetDidFailWithError_Lorg_json_JSONObject_Handler:Com.Tune.ITuneListenerInvoker, TalriTia")]
        void DidFailWithError(JSONObject p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/interface[@name='TuneListener']/method[@name='didSucceedWithData' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
        [Register("didSucceedWithData", "(Lorg/json/JSONObject;)V", "GetDidSucceedWithData_Lorg_json_JSONObject_Handler:Com.Tune.ITuneListenerInvoker, TalriTia")]
        void DidSucceedWithData(JSONObject p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/interface[@name='TuneListener']/method[@name='enqueuedActionWithRefId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register("enqueuedActionWithRefId", "(Ljava/lang/String;)V", "GetEnqueuedActionWithRefId_Ljava_lang_String_Handler:Com.Tune.ITuneListenerInvoker, TalriTia")]
        void EnqueuedActionWithRefId(string p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/interface[@name='TuneListener']/method[@name='enqueuedRequest' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='org.json.JSONObject']]"
        [Register("enqueuedRequest", "(Ljava/lang/String;Lorg/json/JSONObject;)V", "GetEnqueuedRequest_Ljava_lang_String_Lorg_json_JSONObject_Handler:Com.Tune.ITuneListenerInvoker, TalriTia")]
        void EnqueuedRequest(string p0, JSONObject p1);

    }
}
