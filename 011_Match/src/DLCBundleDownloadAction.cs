/*
 * Each class fixes the base constructor's arguments (a Shell path, a DLCBundles value and a short
 * code) and passes the caller's completion callback on unchanged.
 */
using Lime;
using Yuzu;
using Yuzu.Json;

namespace Match
{
	public class DownloadingJapanese : DownloadingLanguagePack
	{
		public DownloadingJapanese(System.Action onFinished) : base(onFinished, "Shell/DownloadingJapanese", DLCBundles.Japanese, "JP") { }
	}

	public class DownloadingKorean : DownloadingLanguagePack
	{
		public DownloadingKorean(System.Action onFinished) : base(onFinished, "Shell/DownloadingKorean", DLCBundles.Korean, "KR") { }
	}

	public class DownloadingChinese : DownloadingLanguagePack
	{
		public DownloadingChinese(System.Action onFinished) : base(onFinished, "Shell/DownloadingChinese", DLCBundles.Chinese, "CN") { }
	}
}
