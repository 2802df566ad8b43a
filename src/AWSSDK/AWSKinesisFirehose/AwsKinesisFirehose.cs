/*
 * Collects log messages and text records, buffers them in memory and on disk, and uploads them to
 * a Kinesis Firehose delivery stream. Create builds a persistent GameObject and the Firehose
 * client, uploads spool files left by earlier runs, and starts a background SaveLogs thread. That
 * thread drains the queue that LogMessageThreadedHandle fills into a local log file and/or a new
 * spool file. PutRecord(string) appends to a front buffer, or to a back buffer while an upload is
 * in flight, and Send uploads the whole front buffer as one record at most once per interval.
 * Lifecycle callbacks save both buffers to a file when the app is hidden or quits, and send again
 * when it is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Amazon;
using Amazon.KinesisFirehose;
using Amazon.KinesisFirehose.Model;
using Amazon.Runtime;
using UnityEngine;
using MiniJSON;


namespace AWSSDK.AWSKinesisFirehose
{
    /// <summary>
    /// Unity CaptureLog component: captures logging messages into a log file and upload it thru AWS Kinesis Firehose so it can be analyzed later.
    /// </summary>
    public class AwsKinesisFirehose : MonoBehaviour
    {
        /// <summary>
        /// Volatile because OnApplicationQuit sets it on the main thread while the SaveLogs thread
        /// reads it in its loop.
        /// </summary>
        protected volatile bool _destroyed = false;
        protected string _deviceId;
        /// <summary>
        /// Auto-reset, so each Set releases one WaitOne in SaveLogs. LogMessageThreadedHandle sets
        /// it after enqueuing a message, OnApplicationQuit sets it so the thread sees _destroyed,
        /// and a failed file open also waits on it before retrying.
        /// </summary>
        protected readonly AutoResetEvent _condition = new AutoResetEvent(false);
        protected IAmazonKinesisFirehose _kinesisClient;
        /// <summary>
        /// Holds "." plus the config hash. It ends every spool file name, and SendKinesisFiles
        /// searches for "*" plus this value to find this config's files.
        /// </summary>
        protected string _kinesisFileExtension;
        protected string _localFileName;
        protected string _sessionId;
        protected string _streamName;
        /// <summary>
        /// Log types to keep. LogMessageThreadedHandle reads it under _messagesFilterLock.
        /// </summary>
        protected HashSet< LogType > _messagesFilter;
        protected readonly object _messageQueueLock    = new object();
        protected readonly object _messagesFilterLock  = new object();
        /// <summary>
        /// Serialized messages from LogMessageThreadedHandle, which SaveLogs consumes. Both sides
        /// touch it only under _messageQueueLock.
        /// </summary>
        protected Queue< string > _messagesQueue = new Queue< string >();
        /// <summary>
        /// Takes records that arrive while requestQueue is being uploaded. OnPutRecordFinished
        /// either promotes it to the front buffer or appends it to requestQueue.
        /// </summary>
        private  MemoryStream requestQueueBack = null;
        /// <summary>
        /// Front buffer, assigned whole as Record.Data on upload. It is null until
        /// LoadRequestQueueFromFile runs.
        /// </summary>
        private  MemoryStream requestQueue     = null;
        /// <summary>
        /// True from the moment Send starts an upload until OnPutRecordFinished runs, and it
        /// selects which buffer PutRecord writes to.
        /// </summary>
        private  bool isSending                = false;
        /// <summary>
        /// Set by ForceSend during an upload, so the next send skips the time interval as soon as
        /// the current one finishes.
        /// </summary>
        private  bool forceNextSend            = false;
        /// <summary>
        /// Completion time of the last upload, used to throttle Send. DateTime.MinValue makes the
        /// next Send go through at once.
        /// </summary>
        private  DateTime lastSendDate;

        private static readonly string LOCAL_FILE_NAME  = "output.log";
        /// <summary>
        /// Stored in persistentDataPath. It carries unsent buffer contents from one run to the
        /// next.
        /// </summary>
        private static readonly string RequestQueueFileName  = "FirehoseQueue.dat";
        private static readonly string PERSISTENT_DATA_PATH = Application.persistentDataPath;
        /// <summary>
        /// 1024 * 1000 = 1,024,000 bytes. It caps the two request buffers combined and also each
        /// spool file.
        /// </summary>
        private static readonly int    MAX_BUFFER_SIZE = 1024 * 1000; //Maximum capacity of the record buffer is 128 MiB for Amazon Kinesis Data Streams and 1,000 KiB for Kinesis Data Firehose.
        /// <summary>
        /// Minimum gap between the end of one upload and the start of the next, unless a send is
        /// forced.
        /// </summary>
        private static readonly TimeSpan SendTimeInterval = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Left empty because instances are made by AddComponent in Create, which then fills the
        /// fields.
        /// </summary>
        public AwsKinesisFirehose()
        {

        }

        /// <summary>
        /// Creates new instance of AwsKinesis component.
        /// </summary>
        /// <param name="config">Config.</param>
        public static AwsKinesisFirehose Create(AwsKinesisConfig config)
        {
            // Derived from the config fields, so each config gets its own spool file extension,
            // local log name and GameObject name.
            var configHash = GenerateConfigHash(config);

            // Add the component GameObject
            var gameObject = new GameObject(config.GameObjectName);
            var awsKinesisComponent = gameObject.AddComponent<AwsKinesisFirehose>();
            awsKinesisComponent._deviceId = config.DeviceId;
            awsKinesisComponent._sessionId = config.SessionId;
            awsKinesisComponent._streamName = config.StreamName;
            // For a hash of "1A2B3C", spool files are named "<ticks>.1A2B3C" and the local log is
            // "1A2B3C_output.log".
            awsKinesisComponent._kinesisFileExtension = "." + configHash;
            awsKinesisComponent._localFileName = configHash + "_" + LOCAL_FILE_NAME;
            awsKinesisComponent._messagesFilter = new HashSet<LogType>(config.LogLevels);
            gameObject.name = gameObject.name + '_' + configHash;

            // Keeps the component, its buffers and its upload callbacks alive across scene loads.
            DontDestroyOnLoad(gameObject);

            // Attaches the SDK's Unity initializer only when no instance exists yet, so repeated
            // Create calls don't add a second one.
            if (UnityInitializer.Instance == null)
            {
                UnityInitializer.AttachToGameObject(gameObject);
            }

            // Routes the SDK's HTTP traffic through UnityWebRequest.
            AWSConfigs.HttpClient = AWSConfigs.HttpClientOption.UnityWebRequest;

            AWSCredentials credentials = new Amazon.SecurityToken.Model.Credentials()
            {
                AccessKeyId = config.AccessKeyId,
                SecretAccessKey = config.SecretAccessKey
            };

            awsKinesisComponent._kinesisClient = new AmazonKinesisFirehoseClient(credentials, config.Region);

            // Send pending Kinesis files on start
            awsKinesisComponent.SendKinesisFiles();

            // Create background thread to write logs into file
            //                    and into     Kinesis Firehose
            var   thread             = new Thread(awsKinesisComponent.SaveLogs);
                  thread.IsBackground = true;
            // SaveLogs unpacks this array by index: element 0 enables the local log file and
            // element 1 enables the Kinesis spool file.
            thread.Start(new bool[] { config.WriteLocalLogs, config.WriteKinesisLogs});

            // Must run before any PutRecord(string) or Send call, because both buffers are null
            // until it creates them. Send then tries to upload the restored data right away.
            awsKinesisComponent.LoadRequestQueueFromFile();
            awsKinesisComponent.Send();

            return awsKinesisComponent;
        }
        private void OnEnable()
        {
            lastSendDate      = DateTime.MinValue;
        }
        /// <summary>
        /// Gaining focus tries to upload, and losing focus saves the buffers to disk.
        /// </summary>
        private void OnApplicationFocus(bool focusStatus)
        {
            if (focusStatus) showApplicationAction();
            else             hideApplicationAction();
        }
        /// <summary>
        /// The reverse of focus: pausing saves the buffers, and resuming tries to upload.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus) hideApplicationAction();
            else             showApplicationAction();
        }
        /// <summary>
        /// Saves the buffers, then sets _destroyed before signalling. The signal wakes SaveLogs,
        /// which leaves its loop and disposes its streams in its finally block.
        /// </summary>
        private void OnApplicationQuit()
        {
            hideApplicationAction();
            _destroyed = true;
            _condition.Set();
        }
        private void OnDisable()
        {
            hideApplicationAction();
        }
        /// <summary>
        /// Takes the same shutdown path as quitting, so the buffers are saved and the writer thread
        /// stops.
        /// </summary>
        private void OnDestroy()
        {
            OnApplicationQuit();
        }

        private void showApplicationAction()
        {
            Send();
        }
        private void hideApplicationAction()
        {
            SaveRequestQueueToFile();
        }

        #region request
        /// <summary>
        /// Copies the whole saved file into a new front buffer, with its position left at the end
        /// so later writes append. A missing file or a read error gives an empty front buffer, and
        /// the back buffer always starts empty.
        /// </summary>
        private void LoadRequestQueueFromFile()
        {
            try
            {
                var path = Path.Combine(Application.persistentDataPath, RequestQueueFileName);
                if (File.Exists(path))
                {
                    using (var file = File.Open(path, FileMode.Open, FileAccess.Read))
                    {
                        byte[] bytes = new byte[file.Length];
                        file.Read(bytes, 0, (int)file.Length);
                        requestQueue = new MemoryStream(bytes.Length);
                        requestQueue.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("AWSKinesisFirehose.LoadRequestQueueFromFile : exception: " + e);
            }

            if (requestQueue == null)
            {
                requestQueue = new MemoryStream();
            }

            requestQueueBack = new MemoryStream();
        }

        /// <summary>
        /// FileMode.Create truncates the file. The front buffer is written before the back buffer
        /// so records keep their order, and if both are empty the file is left empty, which loads
        /// as an empty buffer.
        /// </summary>
        private void SaveRequestQueueToFile()
        {
            var path = Path.Combine(Application.persistentDataPath, RequestQueueFileName);
            try
            {
                using (var file = File.Open(path, FileMode.Create, FileAccess.Write))
                {
                    requestQueue.WriteTo(file);
                    requestQueueBack.WriteTo(file);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("AWSKinesisFirehose.SaveRequestQueueToFile : exception: " + e);
            }
        }

        public void PutRecord(string record)
        {
            // The '\n' keeps records newline-separated inside one upload. For example, "abc"
            // becomes 4 UTF-8 bytes.
            var bytes = Encoding.UTF8.GetBytes(record + '\n');

            if (!isSending)
            {
                // While idle, only the front buffer counts. A record that would push it past
                // MAX_BUFFER_SIZE is dropped with a warning, not split.
                if (requestQueue.Length + bytes.Length > MAX_BUFFER_SIZE)
                {
                    Debug.LogWarning("AWSKinesisFirehose.PutRecord : buffer overflow");
                    return;
                }

                requestQueue.Write(bytes, 0, bytes.Length);

                // This upload may be throttled, in which case the record waits in the buffer for a
                // later Send.
                Send();
                return;
            }

            // During an upload both buffers count, because the back buffer is either appended to
            // the front or becomes the front when the upload ends.
            if (requestQueue.Length + requestQueueBack.Length + bytes.Length > MAX_BUFFER_SIZE)
            {
                Debug.LogWarning("AWSKinesisFirehose.PutRecord : buffer overflow");
                return;
            }

            requestQueueBack.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// In flight, it only marks a forced follow-up when the back buffer holds data. When idle,
        /// it clears lastSendDate so the interval check passes.
        /// </summary>
        public void ForceSend()
        {
            if (forceNextSend)
            {
                return;
            }

            if (isSending)
            {
                if (requestQueueBack.Length != 0)
                {
                    if(RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("AWSKinesisFirehose.ForceSend : next send will be forced");
                    forceNextSend = true;
                }
            }
            else if (requestQueue.Length != 0)
            {
                if (RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("AWSKinesisFirehose.ForceSend : force sending...");
                lastSendDate = DateTime.MinValue;
                Send();
            }
        }

        private void Send()
        {
            if (RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("AWSKinesisFirehose.Send " + isSending + " requestQueue.Length " + requestQueue.Length);

            if (isSending)
            {
                return;
            }

            if (requestQueue.Length == 0)
            {
                return;
            }
            if (RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("AWSKinesisFirehose.Send");

            // Duration() takes the absolute gap. Forty seconds after the last completion the call
            // returns, and after seventy seconds it proceeds.
            if ((DateTime.UtcNow - lastSendDate).Duration() < SendTimeInterval)
            {
                return;
            }

            isSending = true;

            // The stream object is assigned as the record data, which is why PutRecord writes to
            // the back buffer while isSending is true.
            var record = new Record()
            {
                Data = requestQueue
            };
            PutRecord(record, recordPut => OnPutRecordFinished(recordPut));
        }

        /// <summary>
        /// A null record means both attempts failed. The front buffer is kept and the back buffer
        /// is appended to it, so the data stays in its original order for the next try.
        /// </summary>
        private void OnPutRecordFinished(Record successfulRecord)
        {

            if (successfulRecord == null)
            {
                if (requestQueueBack.Length > 0)
                {
                    requestQueueBack.WriteTo(requestQueue);
                    requestQueueBack = new MemoryStream();
                }
            }
            else
            {
                // On success the uploaded front buffer is discarded and the back buffer becomes
                // the front.
                requestQueue = requestQueueBack;
                requestQueueBack = new MemoryStream();
            }

            isSending = false;

            if (forceNextSend)
            {
                forceNextSend = false;
                lastSendDate  = DateTime.MinValue;
                Send();
            }
            else
            {
                // This is stamped after a failure as well, so a failed upload is retried only
                // after the interval, unless a send is forced.
                lastSendDate = DateTime.UtcNow;
            }
        }

        private void PutRecord(
            Record record,
            Action<Record> onComplete)
        {
            if (RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log(string.Format("AWSKinesisFirehose.PutRecord : putting record to Kinesis Firehose stream '{1}'.",
                record,
                _streamName));

            // With one retry there are at most two attempts before onComplete is called.
            TryPutRecord(record, onComplete, retriesLeft: 1);
        }

        private void TryPutRecord(
            Record record,
            Action<Record> onComplete,
            int retriesLeft)
        {
            if (RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("AWSKinesisFirehose.TryPutRecord");
            var request = new PutRecordRequest
            {
                DeliveryStreamName = _streamName,
                Record = record
            };
            if (RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("AWSKinesisFirehose.PutRecordAsync start");
            try
            {
                // Success passes the same record to onComplete. An error retries while retriesLeft
                // is above zero, then reports null.
                _kinesisClient.PutRecordAsync(request, (responseObject) =>
                    {
                        if (RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("AWSKinesisFirehose.TryPutRecord _kinesisClient.PutRecordAsync");
                        if (responseObject.Exception == null)
                        {
                            if(RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log(string.Format(
                                "AWSKinesisFirehose.TryPutRecord : successfully put record with RecordId '{0}'.",
                                responseObject.Response.RecordId));

                            onComplete(record);
                        }
                        else
                        {
                            Debug.LogWarning("AWSKinesisFirehose.TryPutRecord : " + responseObject.Exception);
                            if (retriesLeft > 0)
                            {
                                if (RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("AWSKinesisFirehose.TryPutRecord : retrying");
                                TryPutRecord(record, onComplete, retriesLeft - 1);
                            }
                            else
                            {
                                onComplete(null);
                            }
                        }
                    }, null);
            }catch(Exception e)
            {
                // Only an exception thrown while starting the call lands here, and it is logged.
                // onComplete is not invoked from this path.
                Debug.LogError("AWSKinesisFirehose.PutRecordAsync error : " + e.Message);
            }
            
        }

        /// <summary>
        /// Batch form of PutRecord. It starts with an empty success list and one retry.
        /// </summary>
        private void PutRecordBatch(
            List<Record> records,
            Action<List<Record>> onComplete)
        {
            if (RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log(string.Format("AWSKinesisFirehose.PutRecordBatch : Putting {0} records batch to Kinesis Firehose stream '{1}'.",
                records.Count,
                _streamName));

            TryPutRecordBatch(records, new List<Record>(), onComplete, retriesLeft: 1);
        }

        private void TryPutRecordBatch(
            List<Record> records,
            List<Record> successfulRecords,
            Action<List<Record>> onComplete,
            int retriesLeft)
        {
            var request = new PutRecordBatchRequest
            {
                DeliveryStreamName = _streamName,
                Records = records
            };

            _kinesisClient.PutRecordBatchAsync(request, (responseObject) =>
            {
                if (responseObject.Exception == null)
                {
                    // For example, 5 records with FailedPutCount 2 gives 3.
                    var recordsPut = request.Records.Count - responseObject.Response.FailedPutCount;
                    
                    if(RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log(string.Format("AWSKinesisFirehose.TryPutRecordBatch : Successfully put {0} records out of {1}", recordsPut, request.Records.Count));

                    var response = responseObject.Response;
                    var numRetryRecords = new List<Record>();
                    // Responses line up by index with request.Records. A non-empty RecordId marks
                    // success, and only the failed records are resubmitted as the next batch.
                    for (var i = 0; i < response.RequestResponses.Count; i++)
                    {
                        var requestRecord = request.Records[i];
                        var recordResponse = response.RequestResponses[i];
                        if (!string.IsNullOrEmpty(recordResponse.RecordId))
                        {
                            successfulRecords.Add(requestRecord);
                        }
                        else
                        {
                            numRetryRecords.Add(requestRecord);
                            Debug.LogErrorFormat("AWSKinesisFirehose.TryPutRecordBatch : PutRecordBatch record failed, error code {0}, {1}", recordResponse.ErrorCode, recordResponse.ErrorMessage);
                        }
                    }

                    // Successes collect in the same list across attempts, so onComplete gets every
                    // record that got through, without the ones that still failed.
                    if (numRetryRecords.Count > 0 && retriesLeft > 0)
                    {
                        if(RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("AWSKinesisFirehose.TryPutRecordBatch : retrying");
                        TryPutRecordBatch(numRetryRecords, successfulRecords, onComplete, retriesLeft - 1);
                    }
                    else
                    {
                        onComplete(successfulRecords);
                    }
                }
                else
                {
                    Debug.LogError("AWSKinesisFirehose.TryPutRecordBatch : " + responseObject.Exception);

                    if (retriesLeft > 0)
                    {
                        if (RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("AWSKinesisFirehose.TryPutRecordBatch : retrying");
                        // After a whole-request error the same records are sent again.
                        TryPutRecordBatch(records, successfulRecords, onComplete, retriesLeft - 1);
                    }
                    else
                    {
                        onComplete(successfulRecords);
                    }
                }
            }, null);
        }
        #endregion

        protected static string GenerateConfigHash(AwsKinesisConfig config)
        {
            // Log level names are concatenated, then the other fields follow, and the joined
            // string is hashed.
            var hashString = config.LogLevels.Aggregate(string.Empty, (current, logLevel) => current + logLevel.ToString());
            hashString += config.StreamName +
                    config.AccessKeyId +
                    config.SecretAccessKey +
                    config.Region +
                    config.WriteLocalLogs +
                    config.DeviceId +
                    config.GameObjectName;

            // Formatted as uppercase hex, so 305419896 gives "12345678" and -1 gives "FFFFFFFF".
            return hashString.GetHashCode().ToString("X");
        }

        /// <summary>
        /// Takes the message, stack trace and log type, which is the shape of Unity's log callback.
        /// It may run on any thread, so shared state is touched only under locks.
        /// </summary>
        protected void LogMessageThreadedHandle(string message, string stackTrace, LogType type)
        {

            // Pre-filter before enqueueing the message

            lock (_messagesFilterLock)
            {
                if (!_messagesFilter.Contains(type))
                {
                    return;
                }
            }
            // Drops text mentioning these names, which every log line of this component contains,
            // so its own output does not re-enter the queue.
            if (message.Contains("Amazon") || message.Contains("AWSK") || message.Contains("Kinesis"))
            {
                return;
            }
            var parameters = new Dictionary<string, object>();
            var globals = new Dictionary<string, object>();
            var json = new Dictionary<string, object>();
            // Line breaks become spaces so each message stays on one line in the log and spool
            // files.
            parameters.Add("Type", type.ToString().ToUpper().Replace("\n", " ").Replace(Environment.NewLine, " "));
            // The "O" format gives a round-trip ISO 8601 timestamp in UTC.
            parameters.Add("Time", DateTime.UtcNow.ToString("O").Replace("\n", " ").Replace(Environment.NewLine, " "));
            parameters.Add("Message", message.Replace("\n", " ").Replace(Environment.NewLine, " "));
            parameters.Add("Trace", stackTrace.Replace("\n", " ").Replace(Environment.NewLine, " "));
            json["event"] = "LogMessage";
            if (parameters != null && parameters.Count > 0)
            {
                json["params"] = parameters;
            }
            // Global parameters from the analytics singleton are attached when it exists and
            // returns a non-null set.
            if (RC.SDK.Analytics.Instance != null)
            {
                globals = RC.SDK.Analytics.Instance.GetGlobalParameters();
                if (globals != null)
                {
                    json["globals"] = globals;
                }
            }
            // The serialized object is wrapped in one more pair of braces and followed by ", ".
            // For example, {"event":"LogMessage"} becomes {{"event":"LogMessage"}}, .
            message = "{" + MiniJSON.Json.Serialize(json) + "}, ";
            lock (_messageQueueLock)
            {
                _messagesQueue.Enqueue(message);
            }

            // Wakes SaveLogs to write the new message.
            _condition.Set();
        }

        protected void SendFile(MemoryStream stream, string fileName)
        {
            // The file path travels as callback state, and the callback runs on the main thread,
            // where PutRecordCallbackHandler deletes the file after a successful upload.
            _kinesisClient.PutRecordAsync(_streamName, new Record() { Data = stream }, PutRecordCallbackHandler, new AsyncOptions()
            {
                ExecuteCallbackOnMainThread = true,
                State = fileName
            });
        }

        protected void SendKinesisFiles()
        {
            // Create calls this before the writer thread opens a new spool file, so only files
            // from earlier runs match.
            var files = Directory.GetFiles(PERSISTENT_DATA_PATH, "*" + _kinesisFileExtension, SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                byte[] bytes;
                try
                {
                    bytes = File.ReadAllBytes(file);
                    if (bytes.Length == 0)
                    {
                        // An empty file has nothing to upload, so it is removed here and not sent.
                        File.Delete(file); // Clean empty file
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("AWSKinesisFirehose.SendKinesisFiles : Reading file exception: " + e);
                    continue;
                }
                // Each file becomes one record, since the writer keeps a file at or under
                // MAX_BUFFER_SIZE.
                SendFile(new MemoryStream(bytes), file);
            }
        }

        /// <summary>
        /// On failure the file stays on disk for the next start. On success it is deleted, and a
        /// failed delete is ignored.
        /// </summary>
        protected void PutRecordCallbackHandler(AmazonServiceResult<PutRecordRequest, PutRecordResponse> responseObject)
        {
            if (responseObject.Exception != null)
            {
                Debug.LogError(string.Format("AWSKinesisFirehose.PutRecordCallbackHandler : {0} not sended {1}", responseObject.state, responseObject.Exception));
                return;
            }
            else
            {
                var fileName = (string)responseObject.state;
                if(RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log(string.Format("AWSKinesisFirehose.PutRecordCallbackHandler : {0} successfully sended", fileName));
                try { File.Delete(fileName); } catch { }
            }
        }

        protected void SaveLogs(object obj)
        {
            var queueCopy = new List<string>();

            var boolArr = (bool[])obj;
            var writeLocal = boolArr[0];
            var writeKinesis = boolArr[1];

            FileStream writeStream = null;
            StreamWriter writer = null;
            FileStream kinesisStream = null;

            if (writeLocal)
            {
                // If the open fails, the thread waits for the next signal, from a new message or
                // from quit, and then tries again.
                while (writeStream == null)
                {
                    try
                    {
                        // FileMode.Create restarts the local log on each run, and FileShare.Read
                        // lets other readers open it meanwhile.
                        writeStream = File.Open(Path.Combine(PERSISTENT_DATA_PATH, _localFileName), FileMode.Create, FileAccess.Write, FileShare.Read);
                    }
                    catch
                    {
                        _condition.WaitOne();
                    }
                }
                

                while (writer == null)
                {
                    try
                    {
                        writer = new StreamWriter(writeStream);
                    }
                    catch
                    {
                        _condition.WaitOne();
                    }
                }
            }

            if (writeKinesis)
            {
                while (kinesisStream == null)
                {
                    try
                    {
                        // Named by UTC ticks plus the config extension, so each new spool file
                        // gets a distinct name.
                        kinesisStream = File.Open(Path.Combine(PERSISTENT_DATA_PATH, DateTime.UtcNow.Ticks + _kinesisFileExtension), FileMode.Create, FileAccess.Write, FileShare.Read);
                    }
                    catch
                    {
                        _condition.WaitOne();
                    }
                }
            }

            try
            {
                while (!_destroyed)
                {
                    // Blocks until a message arrives or quit signals, then checks _destroyed
                    // before touching the queue.
                    _condition.WaitOne();
                    if (_destroyed) break;
                    lock (_messageQueueLock)
                    {
                        // The continue leaves the lock and goes back to waiting.
                        if (_messagesQueue.Count == 0) continue;
                        // Copy the queue to decrease locked period
                        queueCopy.AddRange(_messagesQueue);
                        _messagesQueue.Clear();
                    }

                    // Write lock-free copied messages queue
                    if (writeKinesis)
                    {
                        // Each spool line is deviceId, sessionId and the message separated by
                        // tabs, ending with a newline, in UTF-8.
                        foreach (var bufferMessages in queueCopy.Select(message => 
                            Encoding.UTF8.GetBytes(string.Format("{0}\t{1}\t{2}", _deviceId, _sessionId, message + '\n'))))
                        {
                            // check if file is full or will be not enough to write new message
                            if (kinesisStream.Length + bufferMessages.Length > MAX_BUFFER_SIZE)
                            {
                                // create new file for logs, old one will be uploaded on next start
                                kinesisStream.Dispose();
                                // The next message starts a fresh ticks-named file, so a message
                                // is never split across files. A message larger than the cap alone
                                // still goes into the new file.
                                kinesisStream = File.Open(Path.Combine(PERSISTENT_DATA_PATH, DateTime.UtcNow.Ticks + _kinesisFileExtension),
                                                             FileMode.Create, FileAccess.Write, FileShare.Read);
                                
                            }

                            kinesisStream.Write(bufferMessages, 0, bufferMessages.Length);
                            // Flushing after each message keeps the file on disk current if the
                            // process ends suddenly.
                            kinesisStream.Flush();
                        }
                    }

                    if (writer != null)
                    {
                        foreach (var message_1 in queueCopy)
                        {

                            // The local log gets the serialized message without the device and
                            // session prefix.
                            writer.WriteLine(message_1);
                        }

                        writer.Flush();
                    }

                    // The list is cleared and reused on the next pass.
                    queueCopy.Clear();
                }
            }
            catch
            {

            }
            finally
            {
                // Runs after quit or an exception, and disposes whichever streams were opened.
                if (kinesisStream != null)
                {
                    kinesisStream.Dispose();
                }

                if (writer != null)
                {
                    
                    // The writer is disposed before its underlying file stream.
                    writer.Dispose();
                    writeStream.Dispose();
                }
            }
        }
    }
}
