/*
 * Holds database settings nested by customer token, then by module, down to a connection string.
 * The customer indexer returns null for an unknown token, but a module lookup on that customer
 * throws when the module is unknown.
 */
using System.Collections.Generic;

namespace TortaVia.NetTrmp.Setting.Connection
{
    /// <summary>
    /// 连接设定
    /// </summary>
    public class ConnectionSetting
    {
        /// <summary>
        /// 各客户的数据库设定
        /// </summary>
        public DatabaseSetting Database { get; set; }
    }

    /// <summary>
    /// 各客户的数据库设定,按客户令牌取
    /// </summary>
    public class DatabaseSetting
    {
        public Dictionary<string, CustomerDatabaseSetting> Customers { get; set; }

        /// <summary>
        /// 客户的数据库设定,没有该客户时返回null
        /// </summary>
        public CustomerDatabaseSetting this[string customerToken]
        {
            // If Customers was never set, this throws NullReferenceException. A null token throws
            // ArgumentNullException.
            get { return Customers.TryGetValue(customerToken, out var setting) ? setting : null; }
        }
    }

    /// <summary>
    /// 一个客户的数据库设定
    /// </summary>
    public class CustomerDatabaseSetting
    {
        public Dictionary<string, ModuleDatabaseSetting> Modules { get; set; }

        /// <summary>
        /// 模块的数据库设定
        /// </summary>
        public ModuleDatabaseSetting GetSettingByMoudle(string moudle)
        {
            // An unknown module name throws KeyNotFoundException here, unlike the customer
            // indexer, which returns null.
            return Modules[moudle];
        }
    }

    /// <summary>
    /// 一个模块的数据库设定
    /// </summary>
    public class ModuleDatabaseSetting
    {
        public string ConnectionString { get; set; }

        /// <summary>
        /// 连接字符串
        /// </summary>
        public string GetConnectionString()
        {
            return ConnectionString;
        }
    }
}
