using CoreFoundation;
using CoreGraphics;
using CoreLocation;
using CoreMedia;
using Foundation;
using MapKit;
using ObjCRuntime;
using UIKit;

#nullable enable

namespace CyvaRio {
}
