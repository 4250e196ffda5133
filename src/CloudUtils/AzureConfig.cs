/*
 * Holds a domain's cloud settings as a map from a key to per-instance settings, serialized with
 * Json.NET and exposed to COM. FromJSON deserializes the map, then, for each instance that carries
 * an encrypted password, decrypts it through EncryptionHelper and appends it as a Password pair to
 * both of that instance's connection strings. getInstanceConfig looks an instance up by key.
 */
using LordeVan.Utilities.JavaScript;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;

namespace LordeVan.Utilities.CloudUtils
{
    [Guid("A6785EEE-0821-41BD-8CE0-E60B33500735")]
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), DataContract(Namespace = "")]
    public class AzureConfig : IAzureConfig, IDisposable
    {
        [DataMember]
        public string domainName { get; set; }

        [DataMember]
        public DateTime lastUpdate { get; set; }

        [DataMember]
        public Dictionary<string, AzureInstanceConfig> instanceInfo { get; set; }

        public AzureInstanceConfig getInstanceConfig(string cxtid)
        {
            // An absent key gives null rather than an exception, while a null key or a null map
            // throws.
            if (instanceInfo.ContainsKey(cxtid))
            {
                return instanceInfo[cxtid];
            }
            return null;
        }

        public string ToJSON()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static AzureConfig FromJSON(string json)
        {
            var config = JsonConvert.DeserializeObject<AzureConfig>(json);
            foreach(string key in config.instanceInfo.Keys)
            {
                // An exception for one instance is caught, so that instance keeps its connection
                // strings as deserialized and the loop goes on to the next key.
                try
                {
                    var instance = config.instanceInfo[key];
                    string pass = instance.encryptedDbPass;
                    if (!string.IsNullOrEmpty(pass))
                    {
                        pass = EncryptionHelper.DecryptData(pass);
                        // The password becomes the last key/value pair of the connection string,
                        // quoted when it holds a character such as ';' that the string would split on.
                        var password = new StringBuilder();
                        DbConnectionStringBuilder.AppendKeyValuePair(password, "Password", pass);
                        // The same pair is appended to both strings, with ';' separating it from
                        // the pairs already there.
                        instance.dotNetDbConnectionString += ";" + password;
                        instance.vb6DbConnectionString += ";" + password;
                    }
                }
                catch 
                {
                }
               
            }
            return config;
        }


        public void Dispose()
        {
        }
    }
}
