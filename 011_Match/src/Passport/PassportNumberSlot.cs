/*
 * Fills the passport number labels with the player ID, the app, config and localization versions,
 * and the revision. Tapping the copy button puts the same data on the clipboard in one bracketed
 * string. The ID label is refreshed after every social sync until Dispose unsubscribes.
 */
using System.IO;
using System.Reflection;

namespace Match.Passport
{
	namespace Slots
	{
		public class PassportNumberSlot : PassportSlot
		{
            /// <summary>
            /// The copy button replaces the default Button lookup, so both the base subscription
            /// and OnClicked are tied to CopyBtn.
            /// </summary>
            protected override Lime.Button GetButton() => Root.TryFind<Lime.Button>("CopyBtn");

            public PassportNumberSlot(Lime.Widget root, PassportController passport) : base(root, passport)
			{
				(Root["RaveID"] as Lime.IText).SetLocalizeArguments(Toolbox.GetRaveID());
                (Root["RaveVer"] as Lime.IText).SetLocalizeArguments(The.Application.GetVersion(), CfgManager.GetCurrentVersion().ToString(), LocalizationServer.Instance.GetVersion());
                (Root["RaveRev"] as Lime.IText).SetLocalizeArguments(GetRevision());
				The.SocialManager.Synced += UpdateRaveId;
			}

			protected override void OnClicked()
			{
				base.OnClicked();
                // The copied string repeats the label values, for example "[Ver: v A-B-C][Rev:
                // R][ID: I]".
                Lime.Clipboard.Text = $"[Ver: v {The.Application.GetVersion()}-{CfgManager.GetCurrentVersion()}-{LocalizationServer.Instance.GetVersion()}][Rev: {GetRevision()}][ID: {Toolbox.GetRaveID()}]";
				Root.RunAnimation("Start", "DataCopyAni");
			}

			private void UpdateRaveId()
			{
				(Root["RaveID"] as Lime.IText).SetLocalizeArguments(Toolbox.GetRaveID());
			}

            string GetRevision()
            {
                // The revision joins the bundle's CFBundleVersion entry with a fixed suffix.
                return Foundation.NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleVersion") + " - " + "195";
            }

            static string ReadLineFromResource(string id)
            {
                // Returns the first line of the embedded resource named with the "Match." prefix;
                // id is reused to hold that line.
                using (StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream($"Match.{id}")))
                {
                    id = sr.ReadLine();
                }
                return id;
            }

			public override void Dispose()
			{
				The.SocialManager.Synced -= UpdateRaveId;
				base.Dispose();
			}
        }
    }
}
