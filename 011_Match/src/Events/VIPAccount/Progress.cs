using System;
using ProtoBuf;
using System.CodeDom.Compiler;

namespace Match.Events.VIPAccount;

[ProtoContract]
public class Progress : ICloneable
{
	[Yuzu.YuzuMember]
	[ProtoMember(1)]
	public IAP.Progress IAPProgress = new();

	[Yuzu.YuzuMember]
	[ProtoMember(2)]
	public SpinTheWheel.Progress SpinTheWheelProgress = new();

	[Yuzu.YuzuMember]
	[ProtoMember(3)]
	public RepurchaseIAP.Progress RepurchaseIAPProgress = new();

	[GeneratedCode("DeepCloneGenerator", "0.0.1")]
	public Progress DeepClone()
	{
		Progress progress = (Progress)base.MemberwiseClone();
		progress.IAPProgress = this.IAPProgress?.DeepClone();
		progress.SpinTheWheelProgress = this.SpinTheWheelProgress?.DeepClone();
		progress.RepurchaseIAPProgress = this.RepurchaseIAPProgress?.DeepClone();
		return progress;
	}

	[GeneratedCode("DeepCloneGenerator", "0.0.1")]
	object ICloneable.Clone()
	{
		return DeepClone();
	}
}
