using System;
using Android.Runtime;
using Android.OS;
using Android.Content;
using Java.Lang;
using Xamarin.Facebook;
using Xamarin.Facebook.Share;

namespace Xamarin.Facebook.Share.Model
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.facebook.share.model']/interface[@name='ShareModelBuilder']"
    [Register("com/facebook/share/model/ShareModelBuilder", "", "Xamarin.Facebook.Share.Model.IShareModelBuilderInvoker")]
    [global::Java.Interop.JavaTypeParameters(new string[] { "P extends com.facebook.share.model.ShareModel", "E extends com.facebook.share.model.ShareModelBuilder" })]
    public interface IShareModelBuilder : IShareBuilder
    {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.share.model']/interface[@name='ShareModelBuilder']/method[@name='readFrom' and count(parameter)=1 and parameter[1][@type='P']]"
        [Register("readFrom", "(Lcom/facebook/share/model/ShareModel;)Lcom/facebook/share/model/ShareModelBuilder;", "GetReadFrom_Lcom_facebook_share_model_ShareModel_Handler:Xamarin.Facebook.Share.Model.IShareModelBuilderInvoker, TalriTia")]
        Java.Lang.Object ReadFrom(Java.Lang.Object p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.share.model']/interface[@name='ShareModelBuilder']/method[@name='readFrom' and count(parameter)=1 and parameter[1][@type='android.os.Parcel']]"
        [Register("readFrom", "(Landroid/os/Parcel;)Lcom/facebook/share/model/ShareModelBuilder;", "GetReadFrom_Landroid_os_Parcel_Handler:Xamarin.Facebook.Share.Model.IShareModelBuilderInvoker, TalriTia")]
        Java.Lang.Object ReadFrom(Parcel p0);

    }
}
