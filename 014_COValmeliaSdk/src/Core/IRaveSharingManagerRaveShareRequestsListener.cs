using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveSharingManager.RaveShareRequestsListener']"
	[Register ("co/valmelia/sdk/core/RaveSharingManager$RaveShareRequestsListener", "", "CO.Valmelia.Sdk.Core.IRaveSharingManagerRaveShareRequestsListenerInvoker")]
	public interface IRaveSharingManagerRaveShareRequestsListener : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveSharingManager.RaveShareRequestsListener']/method[@name='onComplete' and count(parameter)=2 and parameter[1][@type='java.util.List'] and parameter[2][@type='co.valmelia.sdk.RaveException']]"
		[Register ("onComplete", "(Ljava/util/List;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_util_List_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveSharingManagerRaveShareRequestsListenerInvoker, ValmeLia")]
		void OnComplete (global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.RaveSharingManagerRaveShareRequest> p0, global::CO.Valmelia.Sdk.RaveException p1);

	}
}
