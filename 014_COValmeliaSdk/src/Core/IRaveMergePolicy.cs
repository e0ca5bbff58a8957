using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveMergePolicy']"
	[Register ("co/valmelia/sdk/core/RaveMergePolicy", "", "CO.Valmelia.Sdk.Core.IRaveMergePolicyInvoker")]
	public interface IRaveMergePolicy : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveMergePolicy']/method[@name='makeUserMergeDecision' and count(parameter)=2 and parameter[1][@type='co.valmelia.sdk.core.RaveMergeUser'] and parameter[2][@type='co.valmelia.sdk.core.RaveMergePolicy.RaveMergeDecisionListener']]"
		[Register ("makeUserMergeDecision", "(Lco/valmelia/sdk/core/RaveMergeUser;Lco/valmelia/sdk/core/RaveMergePolicy$RaveMergeDecisionListener;)V", "GetMakeUserMergeDecision_Lco_valmelia_sdk_core_RaveMergeUser_Lco_valmelia_sdk_core_RaveMergePolicy_RaveMergeDecisionListener_Handler:CO.Valmelia.Sdk.Core.IRaveMergePolicyInvoker, ValmeLia")]
		void MakeUserMergeDecision (global::CO.Valmelia.Sdk.Core.IRaveMergeUser p0, global::CO.Valmelia.Sdk.Core.IRaveMergePolicyRaveMergeDecisionListener p1);

	}
}
