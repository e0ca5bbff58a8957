using System;
using Android.Content;
using Android.Runtime;
using Java.Lang;
using Xamarin.Facebook;
using Xamarin.Facebook.Share.Model;

namespace Xamarin.Facebook
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.facebook']/interface[@name='CallbackManager']"
    [Register("com/facebook/CallbackManager", "", "Xamarin.Facebook.ICallbackManagerInvoker")]
    public interface ICallbackManager : IJavaObject
    {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook']/interface[@name='CallbackManager']/method[@name='onActivityResult' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='android.content.Intent']]"
        [Register("onActivityResult", "(IILandroid/content/Intent;)Z", "GetOnActivityResult_IILandroid_content_Intent_Handler:Xamarin.Facebook.ICallbackManagerInvoker, TalriTia")]
        bool OnActivityResult(int p0, int p1, Intent p2);

    }
}

namespace Xamarin.Facebook
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.facebook']/interface[@name='FacebookCallback']"
    [Register("com/facebook/FacebookCallback", "", "Xamarin.Facebook.IFacebookCallbackInvoker")]
    [global::Java.Interop.JavaTypeParameters(new string[] { "RESULT" })]
    public interface IFacebookCallback : IJavaObject
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook']/interface[@name='FacebookCallback']/method[@name='onCancel' and count(parameter)=0]"
        [Register("onCancel", "()V", "GetOnCancelHandler:Xamarin.Facebook.IFacebookCallbackInvoker, TalriTia")]
        void OnCancel();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook']/interface[@name='FacebookCallback']/method[@name='onError' and count(parameter)=1 and parameter[1][@type='com.facebook.FacebookException']]"
        [Register("onError", "(Lcom/facebook/FacebookException;)V", "GetOnError_Lcom_facebook_FacebookException_Handler:Xamarin.Facebook.IFacebookCallbackInvoker, TalriTia")]
        void OnError(FacebookException p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook']/interface[@name='FacebookCallback']/method[@name='onSuccess' and count(parameter)=1 and parameter[1][@type='RESULT extends com.facebook.FacebookSdkResult']]"
        [Register("onSuccess", "(Ljava/lang/Object;)V", "GetOnSuccess_Ljava_lang_Object_Handler:Xamarin.Facebook.IFacebookCallbackInvoker, TalriTia")]
        void OnSuccess(Java.Lang.Object p0);

    }
}

namespace Xamarin.Facebook
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.facebook']/interface[@name='FacebookDialog']"
    [Register("com/facebook/FacebookDialog", "", "Xamarin.Facebook.IFacebookDialogInvoker")]
    [global::Java.Interop.JavaTypeParameters(new string[] { "CONTENT", "RESULT" })]
    public interface IFacebookDialog : IJavaObject
    {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook']/interface[@name='FacebookDialog']/method[@name='canShow' and count(parameter)=1 and parameter[1][@type='CONTENT extends com.facebook.share.model.ShareContent']]"
        [Register("canShow", "(Ljava/lang/Object;)Z", "GetCanShow_Ljava_lang_Object_Handler:Xamarin.Facebook.IFacebookDialogInvoker, TalriTia")]
        bool CanShow(Java.Lang.Object p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook']/interface[@name='FacebookDialog']/method[@name='registerCallback' and count(parameter)=2 and parameter[1][@type='com.facebook.CallbackManager'] and parameter[2][@type='com.facebook.FacebookCallback&lt;RESULT&gt;']]"
        [Register("registerCallback", "(Lcom/facebook/CallbackManager;Lcom/facebook/FacebookCallback;)V", "GetRegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback_Handler:Xamarin.Facebook.IFacebookDialogInvoker, TalriTia")]
        void RegisterCallback(ICallbackManager p0, IFacebookCallback p1);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook']/interface[@name='FacebookDialog']/method[@name='registerCallback' and count(parameter)=3 and parameter[1][@type='com.facebook.CallbackManager'] and parameter[2][@type='com.facebook.FacebookCallback&lt;RESULT&gt;'] and parameter[3][@type='int']]"
        [Register("registerCallback", "(Lcom/facebook/CallbackManager;Lcom/facebook/FacebookCallback;I)V", "GetRegisterCallback_Lcom_facebook_CallbackManager_Lcom_facebook_FacebookCallback_IHandler:Xamarin.Facebook.IFacebookDialogInvoker, TalriTia")]
        void RegisterCallback(ICallbackManager p0, IFacebookCallback p1, int p2);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook']/interface[@name='FacebookDialog']/method[@name='show' and count(parameter)=1 and parameter[1][@type='CONTENT extends com.facebook.share.model.ShareContent']]"
        [Register("show", "(Ljava/lang/Object;)V", "GetShow_Ljava_lang_Object_Handler:Xamarin.Facebook.IFacebookDialogInvoker, TalriTia")]
        void Show(Java.Lang.Object p0);

    }
}
