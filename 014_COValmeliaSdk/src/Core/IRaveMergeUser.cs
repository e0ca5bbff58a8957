/*
 * Binds the Java interface RaveMergeUser, which extends the RaveUser binding, so a merge user
 * carries every IRaveUser member plus one extra key.
 */
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveMergeUser']"
	[Register ("co/valmelia/sdk/core/RaveMergeUser", "", "CO.Valmelia.Sdk.Core.IRaveMergeUserInvoker")]
	public interface IRaveMergeUser : global::CO.Valmelia.Sdk.Core.IRaveUser, global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		/// <summary>
		/// Read-only, because only getSelectedAppDataKey with signature ()Ljava/lang/String; is
		/// registered and no setter exists.
		/// </summary>
		string SelectedAppDataKey {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveMergeUser']/method[@name='getSelectedAppDataKey' and count(parameter)=0]"
			[Register ("getSelectedAppDataKey", "()Ljava/lang/String;", "GetGetSelectedAppDataKeyHandler:CO.Valmelia.Sdk.Core.IRaveMergeUserInvoker, ValmeLia")]
			get;
		}

	}
}
