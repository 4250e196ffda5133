/*
 * Carries one instance's settings as plain data-contract properties, exposed to COM through an
 * automatic dual interface. When AzureConfig.FromJSON loads it, encryptedDbPass is decrypted and
 * appended to both connection-string properties, so after loading those strings hold the password.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace LordeVan.Utilities.CloudUtils
{
    [Guid("A6785EEE-4234-41BD-8CE0-E60B33500735")]
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), DataContract(Namespace = "")]
    public class AzureInstanceConfig : IAzureInstanceConfig, IDisposable
    {
        [DataMember]
        public string instanceId { get; set; }

        [DataMember]
        public string resourceGroup { get; set; }

        [DataMember]
        public string middleTier { get; set; }

        [DataMember]
        public string dotNetDbConnectionString { get; set; }

        [DataMember]
        public string vb6DbConnectionString { get; set; }

        [DataMember]
        public string encryptedDbPass { get; set; }

        [DataMember]
        public string serviceBus { get; set; }

        [DataMember]
        public string serviceBusDirectory { get; set; }

        public void Dispose()
        {
        }


    }
}
