using Android.Runtime;

namespace Com.Dalrivel.Belvadex.LorvozaGdpr
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaGdpr']/interface[@name='lorvozaPolicyListener']"
    [Register("com/dalrivel/belvadex/lorvozaGdpr/lorvozaPolicyListener", "", "Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListenerInvoker")]
    public interface ILorvozaPolicyListener : IJavaObject
    {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaGdpr']/interface[@name='lorvozaPolicyListener']/method[@name='willShowPolicies' and count(parameter)=0]"
        [Register("willShowPolicies", "()V", "GetWillShowPoliciesHandler:Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListenerInvoker, TalriTia")]
        void WillShowPolicies();


        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.lorvozaGdpr']/interface[@name='lorvozaPolicyListener']/method[@name='onPoliciesCompleted' and count(parameter)=0]"
        [Register("onPoliciesCompleted", "()V", "GetOnPoliciesCompletedHandler:Com.Dalrivel.Belvadex.LorvozaGdpr.ILorvozaPolicyListenerInvoker, TalriTia")]
        void OnPoliciesCompleted();

    }
}
