/*
 * Binds two Facebook share SDK Java interfaces for .NET: a generic builder whose Build result
 * comes back as Java.Lang.Object, and a Sharer that exposes one boolean flag. The Java type
 * parameters P and E are recorded only in JavaTypeParameters and are erased from the C#
 * signatures. Callers must therefore cast Build's result to the concrete model type themselves.
 */
using System;
using Android.Runtime;
using Xamarin.Facebook.Share.Model;
using Android.OS;
using Android.Content;
using Java.Lang;
using Xamarin.Facebook;

namespace Xamarin.Facebook.Share
{

    // Metadata.xml XPath interface reference: path="/api/package[@name='com.facebook.share']/interface[@name='ShareBuilder']"
    [Register("com/facebook/share/ShareBuilder", "", "Xamarin.Facebook.Share.IShareBuilderInvoker")]
    [global::Java.Interop.JavaTypeParameters(new string[] { "P", "E extends com.facebook.share.ShareBuilder" })]
    public interface IShareBuilder : IJavaObject
    {
        // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.share']/interface[@name='ShareBuilder']/method[@name='build' and count(parameter)=0]"
        [Register("build", "()Ljava/lang/Object;", "GetBuildHandler:Xamarin.Facebook.Share.IShareBuilderInvoker, TalriTia")]
        Java.Lang.Object Build();

    }
}

namespace Xamarin.Facebook.Share
{
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.facebook.share']/interface[@name='Sharer']"
    [Register("com/facebook/share/Sharer", "", "Xamarin.Facebook.Share.ISharerInvoker")]
    public interface ISharer : IJavaObject
    {

        /// <summary>
        /// One C# property maps a Java getter and setter pair. Each accessor carries its own
        /// Register attribute because it binds a separate Java method: getShouldFailOnDataError
        /// with signature ()Z and setShouldFailOnDataError with signature (Z)V.
        /// </summary>
        bool ShouldFailOnDataError
        {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.share']/interface[@name='Sharer']/method[@name='getShouldFailOnDataError' and count(parameter)=0]"
            [Register("getShouldFailOnDataError", "()Z", "GetGetShouldFailOnDataErrorHandler:Xamarin.Facebook.Share.ISharerInvoker, TalriTia")] get;
            // Metadata.xml XPath method reference: path="/api/package[@name='com.facebook.share']/interface[@name='Sharer']/method[@name='setShouldFailOnDataError' and count(parameter)=1 and parameter[1][@type='boolean']]"
            [Register("setShouldFailOnDataError", "(Z)V", "GetSetShouldFailOnDataError_ZHandler:Xamarin.Facebook.Share.ISharerInvoker, TalriTia")] set;
        }

    }
}
