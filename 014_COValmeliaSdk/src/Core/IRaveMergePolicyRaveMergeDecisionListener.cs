using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveMergePolicy.RaveMergeDecisionListener']"
	[Register ("co/valmelia/sdk/core/RaveMergePolicy$RaveMergeDecisionListener", "", "CO.Valmelia.Sdk.Core.IRaveMergePolicyRaveMergeDecisionListenerInvoker")]
	public interface IRaveMergePolicyRaveMergeDecisionListener : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveMergePolicy.RaveMergeDecisionListener']/method[@name='mergeDecision' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("mergeDecision", "(Z)V", "GetMergeDecision_ZHandler:CO.Valmelia.Sdk.Core.IRaveMergePolicyRaveMergeDecisionListenerInvoker, ValmeLia")]
		void MergeDecision (bool p0);

	}
}
