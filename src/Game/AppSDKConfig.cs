/*
 * Holds the current channel's app settings as a singleton. Init reloads two CSV tables and reads
 * the channel number from CommonConfig.lua into ID. It then asks the native SDK, on Android only,
 * for an ad code and a JiHua value before calling the caller's callback. Most getters look up the
 * current id in ChannelConfigDic and, when a row exists, copy the table value into a cached field;
 * otherwise they return whatever that field last held. So the values match the channel only after
 * Init has set ID or ID has been assigned directly.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Game
{
    public class AppSDKConfig:Core.Singleton<AppSDKConfig>
    {

        /// <summary>
        /// Default channel key until Init or the ID setter replaces it; every ChannelConfigDic
        /// lookup below uses it.
        /// </summary>
        private string id = "1002";

        /// <summary>
        /// 注册id
        /// </summary>
        public string ID { get => id; set => id = value; }

        /// <summary>
        /// Stays "1" until GetChannelMsg reports back, and "1" is also what that method reports off
        /// Android or when the native reply can't be read.
        /// </summary>
        private string adCode = "1";

        /// <summary>
        /// 广告id
        /// </summary>
        public string AdCode { get => adCode;}

        /// <summary>
        /// 自定义渠道号
        /// </summary>
        public string JiHuaName { get => JiHua; }

        /// <summary>
        /// Like adCode, "empty" is both the starting value and the fallback GetChannelMsg reports.
        /// </summary>
        private string JiHua = "empty";

        /// <summary>
        /// Cached results of the getters below; they stay null until a matching table row is found,
        /// except appPackageName, which Init seeds.
        /// </summary>
        private string appName;
        private string appPackageName;
        private string wxAppID;
        private string wxAppSecret;
        private string gvoiceAppID;
        private string gvoiceAppSecret;
        private string alipayAppID;
        private string qiyuAppID;
        private string unionAppID;

        public AppInfo appinfo;

        /// <summary>
        /// Looked up by the current id; filled only by UpdateConfig.
        /// </summary>
        public Dictionary<string, AppChannelConfig> ChannelConfigDic = new Dictionary<string, AppChannelConfig>();
        public Dictionary<string, AppSmallChannelConfig> SmallChannelConfigDic = new Dictionary<string, AppSmallChannelConfig>();

        /// <summary>
        /// 初始化sdk
        /// </summary>
        public void Init(Action<bool> callback)
        {
            // Tables are reloaded first so the getters read this load's rows.
            UpdateConfig();

            // Fallback package name, returned by APP_PACKAGE_NAME when the channel has no table
            // row.
            appPackageName = Application.identifier;
            Debug.LogError("appPackageName:" +appPackageName);

            var hasIdentifier = true;
            var tempContent = FileUtils.getInstance().getTextFile("HotFixRes/lua/z_global/CommonConfig.lua");
            // The streaming-assets copy is preferred, and the first copy is used only if that one
            // comes back empty.
            var configLocalContent = FileUtils.getInstance().getTextFileFromStreamAssets("HotFixRes/lua/z_global/CommonConfig.lua");

            if (string.IsNullOrEmpty(configLocalContent))
            {
                configLocalContent = tempContent;
            }

            // The check is on tempContent, not on the chosen content: if the first read is empty,
            // Init returns here without ever calling callback, even when the streaming-assets copy
            // had text.
            if (string.IsNullOrEmpty(tempContent))
            {
                Debug.LogError("获取本地CommonConfig失败");
                return;
            }

            
            // The parsed channel becomes ID, so every later table lookup uses this channel.
            appinfo = new AppInfo(configLocalContent);
            ID = appinfo.channel.ToString();
            Debug.LogError("渠道 == " + ID);
            
            if (!hasIdentifier)
            {
                Debug.LogError("未找到相应的包名不启动游戏");
            }
            
            
            // The callback runs only once the channel message arrives; on Android that happens
            // through the SdkBridge reply, elsewhere before GetChannelMsg returns. hasIdentifier
            // is true at this point.
            GetChannelMsg((adid,jihua) =>
            {
                adCode = adid;
                Debug.LogError("获取到广告id == " + adid);
                JiHua = jihua;
                Debug.LogError("获取到计划名称 == " + JiHua);
                callback?.Invoke(hasIdentifier);

            });
            
        }

        /// <summary>
        /// Both tables are cleared before refilling, so calling this again does not keep rows from
        /// an earlier load.
        /// </summary>
        public void UpdateConfig()
        {
            ChannelConfigDic.Clear();
            SmallChannelConfigDic.Clear();
            Core.Singleton<AppDataConfigReader>.Instance().StartReadCsv<AppChannelConfig>(ChannelConfigDic, "HotFixRes/ConfigData/CsvFile/ChannelConfig.csv");
            Core.Singleton<AppDataConfigReader>.Instance().StartReadCsv<AppSmallChannelConfig>(SmallChannelConfigDic, "HotFixRes/ConfigData/CsvFile/SmallChannelConfig.csv");
        }

        private void GetChannelMsg(Action<string, string> GetAdIdCb)
        {
            if (Application.platform==RuntimePlatform.Android)
            {
                SdkBridge.getInstance().CallSdkForCSharp(
                    string.Empty, 1020, (result) =>
                    {
                        // Values reported when the reply can't be parsed or has no "content" key.
                        var id = "1";
                        var jihua = "empty";
                        try
                        {
                            var jsonData = JsonMapper.ToObject(result);
                            // A reply of {"content":{"channel":"7","jihua":"x"}} reports
                            // ("7","x"). An empty content leaves ("1","empty"). If an exception is
                            // thrown part-way, only the values assigned before it change.
                            if (jsonData!=null&&jsonData.Keys.Contains("content"))
                            {
                                var content = jsonData["content"];
                                if (string.IsNullOrEmpty(content.ToString()))
                                {
                                    id = "1";
                                }
                                else
                                {
                                    id = content["channel"].ToString();
                                    jihua = content["jihua"].ToString();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("获取adid 111 000  ==="+e.Message);
                        }
                        // This call is outside the try, so the callback runs even when parsing
                        // failed.
                        GetAdIdCb?.Invoke(id,jihua);
                    });
            }
            else
            {
                // Off Android the defaults are reported at once, in the same call.
                GetAdIdCb.Invoke("1", "empty");
            }
        }


        /// <summary>
        /// Example: with id "1002" and a matching row, this returns that row's name; with no row,
        /// it returns the last name found, or null if none was ever found.
        /// </summary>
        public string APP_NAME
        {
            get
            {
                if (ChannelConfigDic.Count > 0)
                {
                    if (ChannelConfigDic.ContainsKey(id))
                    {
                        appName = ChannelConfigDic[id].name;
                    }
                }

                return appName;
            }
        }

        public string CHANNEL
        {
            get { return id; }
        }

        /// <summary>
        /// Returns the table's package name when the channel has a row, otherwise
        /// Application.identifier as stored by Init.
        /// </summary>
        public string APP_PACKAGE_NAME
        {
            get
            {
                if (ChannelConfigDic.Count > 0)
                {
                    if (ChannelConfigDic.ContainsKey(id))
                    {
                        appPackageName = ChannelConfigDic[id].packageName;
                    }
                }

                return appPackageName;
            }
        }

        /// <summary>
        /// A value set here lasts only while no row matches id; the next get copies over it when a
        /// row exists.
        /// </summary>
        public string WX_APP_ID
        {
            set { wxAppID = value; }
            get
            {
                if (ChannelConfigDic.Count > 0)
                {
                    if (ChannelConfigDic.ContainsKey(id))
                    {
                        wxAppID = ChannelConfigDic[id].wx_app_id;
                    }
                }

                return wxAppID;
            }
        }

        public string WX_APP_SECRET
        {
            get
            {
                if (ChannelConfigDic.Count > 0)
                {
                    if (ChannelConfigDic.ContainsKey(id))
                    {
                        wxAppSecret = ChannelConfigDic[id].wx_app_secret;
                    }
                }

                return wxAppSecret;
            }
        }

        public string UNION_APP_ID
        {
            get
            {
                if (ChannelConfigDic.Count > 0)
                {
                    if (ChannelConfigDic.ContainsKey(id))
                    {
                        unionAppID = ChannelConfigDic[id].union_app_id;
                    }
                }

                return unionAppID;
            }
        }

        public string GVOICE_APP_ID
        {
            get
            {
                if (ChannelConfigDic.Count > 0)
                {
                    if (ChannelConfigDic.ContainsKey(id))
                    {
                        gvoiceAppID = ChannelConfigDic[id].gvoice_app_id;
                    }
                }

                return gvoiceAppID;
            }
        }

        public string GVOICE_APP_SECRET
        {
            get
            {
                if (ChannelConfigDic.Count > 0)
                {
                    if (ChannelConfigDic.ContainsKey(id))
                    {
                        gvoiceAppSecret = ChannelConfigDic[id].gvoice_app_secret;
                    }
                }

                return gvoiceAppSecret;
            }
        }

        public string SHU_MENG_APIKEY
        {
            get
            {
                if (ChannelConfigDic.Count > 0)
                {
                    if (ChannelConfigDic.ContainsKey(id))
                    {
                        gvoiceAppSecret = ChannelConfigDic[id].shu_meng_apiKey;
                    }
                }

                return gvoiceAppSecret;
            }
        }
        
        public string ALIPAY_APP_ID
        {
            get
            {
                if (ChannelConfigDic.Count > 0)
                {
                    if (ChannelConfigDic.ContainsKey(id))
                    {
                        alipayAppID = ChannelConfigDic[id].alipay_app_id;
                    }
                }

                return alipayAppID;
            }
        }

        public string QIYU_APP_ID
        {
            get
            {
                if (ChannelConfigDic.Count > 0)
                {
                    if (ChannelConfigDic.ContainsKey(id))
                    {
                        qiyuAppID = ChannelConfigDic[id].qiyu_app_id;
                    }
                }

                return qiyuAppID;
            }
        }

        /// <summary>
        /// Returns null when id has no row; unlike the properties, nothing is cached.
        /// </summary>
        public AppChannelConfig GetCurrentChannelConfig()
        {
            AppChannelConfig config = null;
            ChannelConfigDic.TryGetValue(id, out config);
            return config;
        }
    }
}
