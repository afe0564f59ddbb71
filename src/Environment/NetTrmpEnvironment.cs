using System;
using System.IO;
using System.Text.Json;
using TortaVia.NetTrmp.Setting.Connection;

namespace TortaVia.NetTrmp.Environment
{
    /// <summary>
    /// 运行环境:程序旁 NetTrmp.json 中的设定
    /// </summary>
    public static class NetTrmpEnvironment
    {
        /// <summary>
        /// 设定
        /// </summary>
        public static NetTrmpSetting Setting { get; } = JsonSerializer.Deserialize<NetTrmpSetting>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "NetTrmp.json")));
    }

    /// <summary>
    /// NetTrmp.json 的内容
    /// </summary>
    public class NetTrmpSetting
    {
        /// <summary>
        /// 连接设定
        /// </summary>
        public ConnectionSetting Connection { get; set; }
    }
}
