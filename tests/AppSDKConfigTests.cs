/*
 * Tests how AppSDKConfig loads channel and SDK settings: from the files under the streaming assets
 * path on the desktop, from an SDK reply on Android, and from a hot-fix CSV under the persistent
 * data path. Each test swaps in its own temporary persistent folder, and Dispose puts back every
 * static it touched, since Application and the SDK bridge are shared between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Game;
using UnityEngine;
using Xunit;

public class AppSDKConfigTests : IDisposable
{
	readonly string streaming = Application.streamingAssetsPath;
	readonly string persistent = Application.persistentDataPath;
	/// <summary>
	/// A fresh temporary folder for each test instance, used as the persistent data path and
	/// deleted in Dispose.
	/// </summary>
	readonly string hotFix = Directory.CreateTempSubdirectory().FullName;
	readonly AppSDKConfig config = AppSDKConfig.Instance();

	public AppSDKConfigTests()
	{
		Application.persistentDataPath = hotFix;
	}

	public void Dispose()
	{
		Application.streamingAssetsPath = streaming;
		Application.persistentDataPath = persistent;
		Application.platform = RuntimePlatform.LinuxPlayer;
		SdkBridge.getInstance().reply = "{\"content\":\"\"}";
		Directory.Delete(hotFix, true);
	}

	/// <summary>
	/// The list holds one entry per callback, so its length counts how often Init called back.
	/// </summary>
	List<bool> Init()
	{
		var calls = new List<bool>();
		config.Init(calls.Add);
		return calls;
	}

	[Fact]
	public void Init_OnTheDesktop_ReadsTheShippedFilesAndCallsBackOnce()
	{
		Assert.Equal(new[] { true }, Init());
		Assert.Equal(("1001", "1", "empty"), (config.ID, config.AdCode, config.JiHuaName));
		Assert.Equal(("Game", "com.game.official", "wx1001", "wxsecret1001"), (config.APP_NAME, config.APP_PACKAGE_NAME, config.WX_APP_ID, config.WX_APP_SECRET));
		Assert.Equal(("union1001", "gvoice1001", "gvsecret1001"), (config.UNION_APP_ID, config.GVOICE_APP_ID, config.GVOICE_APP_SECRET));
		Assert.Equal(("shumeng1001", "alipay1001", "qiyu1001"), (config.SHU_MENG_APIKEY, config.ALIPAY_APP_ID, config.QIYU_APP_ID));
		Assert.Equal(new[] { "1001", "1002" }, config.SmallChannelConfigDic.Keys);
		Assert.Same(config.ChannelConfigDic["1001"], config.GetCurrentChannelConfig());
	}

	[Fact]
	public void Init_WithoutCommonConfig_NeverCallsBack()
	{
		// Pointing streaming assets at the empty temporary folder leaves no common config to read.
		Application.streamingAssetsPath = hotFix;
		Assert.Empty(Init());
	}

	[Theory]
	[InlineData("{\"content\":{\"channel\":\"77\",\"jihua\":\"spring\"}}", "77", "spring")]
	[InlineData("{\"content\":\"\"}", "1", "empty")]
	[InlineData("not json", "1", "empty")]
	public void Init_OnAndroid_TakesTheAdCodeAndPlanFromTheSdk(string reply, string adCode, string plan)
	{
		Application.platform = RuntimePlatform.Android;
		SdkBridge.getInstance().reply = reply;
		Assert.Equal(new[] { true }, Init());
		Assert.Equal((adCode, plan), (config.AdCode, config.JiHuaName));
	}

	[Fact]
	public void UpdateConfig_ReplacesTheRowsWithTheHotFixCopy()
	{
		// The first call runs with no hot-fix copy; the second, after the CSV is written, must
		// replace every row, so an ID not in the CSV then yields null.
		config.UpdateConfig();
		var csv = Path.Combine(hotFix, "HotFixRes/ConfigData/CsvFile/ChannelConfig.csv");
		Directory.CreateDirectory(Path.GetDirectoryName(csv));
		File.WriteAllText(csv, "id,name\r\n9,Hot\r\n");
		config.UpdateConfig();
		Assert.Equal(new[] { "9" }, config.ChannelConfigDic.Keys);
		config.ID = "9";
		Assert.Equal("Hot", config.APP_NAME);
		config.ID = "5";
		Assert.Null(config.GetCurrentChannelConfig());
	}
}
