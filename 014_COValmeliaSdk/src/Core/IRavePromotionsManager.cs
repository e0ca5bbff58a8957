/*
 * Binds the Java interface RavePromotionsManager, which pairs a readable list of recommended
 * IRaveApplication entries with UpdateRecommendedApps. UpdateRecommendedApps returns void and
 * takes an IRaveCompletionListener. Java instances handed to C# are wrapped in
 * IRavePromotionsManagerInvoker.
 */
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RavePromotionsManager']"
	[Register ("co/valmelia/sdk/core/RavePromotionsManager", "", "CO.Valmelia.Sdk.Core.IRavePromotionsManagerInvoker")]
	public interface IRavePromotionsManager : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		/// <summary>
		/// getRecommendedApps has the signature ()Ljava/util/List;, a raw Java list, so the
		/// IRaveApplication element type comes from the binding. The property has no registered
		/// setter.
		/// </summary>
		global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveApplication> RecommendedApps {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RavePromotionsManager']/method[@name='getRecommendedApps' and count(parameter)=0]"
			[Register ("getRecommendedApps", "()Ljava/util/List;", "GetGetRecommendedAppsHandler:CO.Valmelia.Sdk.Core.IRavePromotionsManagerInvoker, ValmeLia")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RavePromotionsManager']/method[@name='updateRecommendedApps' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.RaveCompletionListener']]"
		[Register ("updateRecommendedApps", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "GetUpdateRecommendedApps_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRavePromotionsManagerInvoker, ValmeLia")]
		void UpdateRecommendedApps (global::CO.Valmelia.Sdk.IRaveCompletionListener p0);

	}
}
