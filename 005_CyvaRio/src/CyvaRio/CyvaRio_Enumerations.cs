using CoreFoundation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using UIKit;

#nullable enable

namespace CyvaRio {
}
