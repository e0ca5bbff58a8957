/*
 * Declares a .NET binding for a Java purchase-inventory interface, so managed code can query owned
 * SKUs, purchases and SKU details that live on the Java side. Each member carries a Register
 * attribute that pairs it with a Java method name and JNI signature. The attribute also names a
 * handler on IPublicInventoryInvoker in the TalriTia assembly, which the runtime uses to route
 * calls across JNI. The three properties wrap parameterless Java getters, while the five methods
 * each take a single java.lang.String argument. Because the interface extends IJavaObject, any
 * implementation must be backed by a Java peer.
 */
using System;
using Android.OS;
using Android.Runtime;

namespace Com.Dalrivel.Belvadex.Bfgpurchase
{

    // Metadata.xml XPath interface reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/interface[@name='PublicInventory']"
    [Register("com/dalrivel/belvadex/bfgpurchase/PublicInventory", "", "Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventoryInvoker")]
    public interface IPublicInventory : IJavaObject
    {
        /// <summary>
        /// Bound to the parameterless getAllOwnedSkus, whose JNI signature is ()Ljava/util/List;.
        /// The GetAllOwnedSkus(string) method further down shares the same Java name, and only
        /// their different JNI signatures tell the two overloads apart. Changing either signature
        /// string would bind the member to the wrong Java method.
        /// </summary>
        System.Collections.Generic.IList<string> AllOwnedSkus
        {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/interface[@name='PublicInventory']/method[@name='getAllOwnedSkus' and count(parameter)=0]"
            [Register("getAllOwnedSkus", "()Ljava/util/List;", "GetGetAllOwnedSkusHandler:Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventoryInvoker, TalriTia")] get;
        }

        /// <summary>
        /// Read-only because the Java interface has only the getter getAllPurchases. Its
        /// java.util.List result is surfaced as IList of Purchase wrappers, so each element is a
        /// managed peer of a Java Purchase object.
        /// </summary>
        System.Collections.Generic.IList<Com.Dalrivel.Belvadex.Bfgpurchase.Purchase> AllPurchases
        {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/interface[@name='PublicInventory']/method[@name='getAllPurchases' and count(parameter)=0]"
            [Register("getAllPurchases", "()Ljava/util/List;", "GetGetAllPurchasesHandler:Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventoryInvoker, TalriTia")] get;
        }

        /// <summary>
        /// The Java getter returns a java.util.Set, so the binding exposes it as
        /// ICollection&lt;string&gt; rather than IList. Callers therefore get no index access and
        /// should not rely on any element order.
        /// </summary>
        System.Collections.Generic.ICollection<string> SkuDetailsKeySet
        {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/interface[@name='PublicInventory']/method[@name='getSkuDetailsKeySet' and count(parameter)=0]"
            [Register("getSkuDetailsKeySet", "()Ljava/util/Set;", "GetGetSkuDetailsKeySetHandler:Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventoryInvoker, TalriTia")] get;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/interface[@name='PublicInventory']/method[@name='getAllOwnedSkus' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register("getAllOwnedSkus", "(Ljava/lang/String;)Ljava/util/List;", "GetGetAllOwnedSkus_Ljava_lang_String_Handler:Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventoryInvoker, TalriTia")]
        System.Collections.Generic.IList<string> GetAllOwnedSkus(string p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/interface[@name='PublicInventory']/method[@name='getPurchase' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register("getPurchase", "(Ljava/lang/String;)Lcom/dalrivel/belvadex/bfgpurchase/Purchase;", "GetGetPurchase_Ljava_lang_String_Handler:Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventoryInvoker, TalriTia")]
        Com.Dalrivel.Belvadex.Bfgpurchase.Purchase GetPurchase(string p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/interface[@name='PublicInventory']/method[@name='getSkuDetails' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register("getSkuDetails", "(Ljava/lang/String;)Lcom/dalrivel/belvadex/bfgpurchase/SkuDetails;", "GetGetSkuDetails_Ljava_lang_String_Handler:Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventoryInvoker, TalriTia")]
        Com.Dalrivel.Belvadex.Bfgpurchase.SkuDetails GetSkuDetails(string p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/interface[@name='PublicInventory']/method[@name='hasDetails' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register("hasDetails", "(Ljava/lang/String;)Z", "GetHasDetails_Ljava_lang_String_Handler:Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventoryInvoker, TalriTia")]
        bool HasDetails(string p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/interface[@name='PublicInventory']/method[@name='hasPurchase' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register("hasPurchase", "(Ljava/lang/String;)Z", "GetHasPurchase_Ljava_lang_String_Handler:Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventoryInvoker, TalriTia")]
        bool HasPurchase(string p0);

    }
}
