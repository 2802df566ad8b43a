using Amazon;
using UnityEngine;

namespace AWSSDK.AWSKinesisFirehose
{
    /// <summary>
    /// Settings for the Firehose stream client: stream, credentials, region, logging and
    /// identifiers.
    /// </summary>
    public class AwsKinesisConfig
    {
        public AwsKinesisConfig() { }

        /// <summary>
        /// A copy constructor. WriteKinesisLogs is not copied, so the copy keeps its default of
        /// false.
        /// </summary>
        public AwsKinesisConfig(AwsKinesisConfig config)
        {
            StreamName = config.StreamName;
            AccessKeyId = config.AccessKeyId;
            SecretAccessKey = config.SecretAccessKey;
            Region = config.Region;
            WriteLocalLogs = config.WriteLocalLogs;

            SessionId = config.SessionId;
            DeviceId = config.DeviceId;
            GameObjectName = config.GameObjectName;

            LogLevels = config.LogLevels;
        }

        public string StreamName { get; set; }

        public string AccessKeyId { get; set; }

        public string SecretAccessKey { get; set; }

        public RegionEndpoint Region { get; set; }

        public bool WriteLocalLogs { get; set; }

        public bool WriteKinesisLogs { get; set; }

        public string SessionId { get; set; }

        public string DeviceId { get; set; }

        public string GameObjectName { get; set; }

        /// <summary>
        /// Unity log types. How they are applied is decided by the client that uses this config.
        /// None by default, so a config that names no levels streams no log messages.
        /// </summary>
        public LogType[] LogLevels { get; set; } = new LogType[0];
    }
}
