/*
 * Caches one SqlHelper per customer key. Each helper is built on first use from that customer's
 * database setting, using the connection string of the "Audit" module, and the audit data-access
 * methods obtain their helpers here.
 */
using System.Collections.Concurrent;
using TortaVia.Utility.DataBase;
using TortaVia.NetTrmp.Environment;
using TortaVia.NetTrmp.Setting.Connection;

namespace TortaVia.NetTrmp.Audit.SQLServerDAL
{
	public static class ClassInstance
	{
        static string moudle = "Audit";

        static ConcurrentDictionary<string, SqlHelper> dicCustomerSqlHelper = new ConcurrentDictionary<string, SqlHelper>();
        public static SqlHelper GetSqlHelper(string customerID)
        {
            // GetOrAdd runs the factory only for an unseen key. When the setting is missing it
            // throws and nothing is cached, so a later call tries again.
            return dicCustomerSqlHelper.GetOrAdd(customerID,key=>
            {
               var sqlCfg = NetTrmpEnvironment.Setting.Connection.Database[key];

               if (sqlCfg == null) throw new System.ArgumentNullException("客户【" + key + "】数据库设定不存在");
               string connString = sqlCfg.GetSettingByMoudle(moudle).GetConnectionString();

               return new SqlHelper(connString);
            });
        }
	}
}
