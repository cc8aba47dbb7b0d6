namespace Game
{
    /// <summary>
    /// One row of ChannelConfig.csv, keyed by its channel id.
    /// </summary>
    public class AppChannelConfig
    {
        public string id;
        public string name;
        public string packageName;
        public string wx_app_id;
        public string wx_app_secret;
        public string union_app_id;
        public string gvoice_app_id;
        public string gvoice_app_secret;
        public string shu_meng_apiKey;
        public string alipay_app_id;
        public string qiyu_app_id;
    }
}
