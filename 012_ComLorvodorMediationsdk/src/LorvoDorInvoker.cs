namespace Com.Lorvodor.Mediationsdk {
    /// <summary>
    /// Concrete invoker lets the runtime wrap Java LorvoDor instances; DoNotGenerateAcw stops a Java
    /// callable wrapper being generated.
    /// </summary>
    [global::Android.Runtime.Register("com/lorvodor/mediationsdk/LorvoDor", DoNotGenerateAcw=true)]
    internal class LorvoDorInvoker : LorvoDor {
        public LorvoDorInvoker(global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) {}
        /// <summary>
        /// Tells the binding runtime which managed type owns this Java peer.
        /// </summary>
        protected override global::System.Type ThresholdType {
            get { return typeof (LorvoDorInvoker); }
        }
    }
}
