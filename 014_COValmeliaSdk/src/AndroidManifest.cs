using System.Reflection;


//
// Some attributes are required when building a Xamarin.Android bindings.
//

[assembly: System.Reflection.AssemblyVersion ("1.0.0.0")]
