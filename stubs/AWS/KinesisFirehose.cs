// Stand-in for the AWS SDK for Unity Kinesis Firehose client (Amazon.KinesisFirehose and its
// Model namespace): each record's bytes are POSTed over real HTTP to the local analytics
// replacement (the Firehose endpoint passed through ServerSettings.Rewrite), and the callback
// runs later on the main thread, from Engine.Updated, with Exception set when the request failed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Amazon.KinesisFirehose.Model;
using Amazon.Runtime;
using Stubs.Servers;
using UnityEngine;

namespace Amazon.KinesisFirehose.Model
{
    public class Record
    {
        public MemoryStream Data { get; set; }
    }

    public class PutRecordRequest
    {
        public string DeliveryStreamName { get; set; }
        public Record Record { get; set; }
    }

    public class PutRecordResponse
    {
        public string RecordId { get; set; }
    }

    public class PutRecordBatchRequest
    {
        public string DeliveryStreamName { get; set; }
        public List<Record> Records { get; set; }
    }

    public class PutRecordBatchResponseEntry
    {
        public string RecordId { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class PutRecordBatchResponse
    {
        public int FailedPutCount { get; set; }
        public List<PutRecordBatchResponseEntry> RequestResponses { get; set; }
    }
}

namespace Amazon.KinesisFirehose
{
    public interface IAmazonKinesisFirehose
    {
        void PutRecordAsync(PutRecordRequest request, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> callback, AsyncOptions options = null);
        void PutRecordAsync(string deliveryStreamName, Record record, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> callback, AsyncOptions options = null);
        void PutRecordBatchAsync(PutRecordBatchRequest request, AmazonServiceCallback<PutRecordBatchRequest, PutRecordBatchResponse> callback, AsyncOptions options = null);
    }

    public class AmazonKinesisFirehoseClient : IAmazonKinesisFirehose
    {
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        private readonly string endpoint;

        static AmazonKinesisFirehoseClient()
        {
            Engine.Updated += () =>
            {
                Action callback;
                while (mainThread.TryDequeue(out callback))
                {
                    try
                    {
                        callback();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
            };
        }

        /// <summary>
        /// The credentials are ignored and requests go out unsigned, whereas the real client signs
        /// each request with them.
        /// </summary>
        public AmazonKinesisFirehoseClient(AWSCredentials credentials, RegionEndpoint region)
        {
            endpoint = ServerSettings.Rewrite("https://firehose." + region.SystemName + ".amazonaws.com/");
        }

        public void PutRecordAsync(PutRecordRequest request, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> callback, AsyncOptions options = null)
        {
            byte[] data = request.Record.Data.ToArray();
            Task.Run(async () =>
            {
                PutRecordResponse response = null;
                Exception error = null;
                try
                {
                    HttpResponseMessage reply = await Post(request.DeliveryStreamName, data);
                    reply.EnsureSuccessStatusCode();
                    response = new PutRecordResponse { RecordId = await RecordId(reply) };
                }
                catch (Exception e)
                {
                    error = e;
                }
                // Only options.State is used here; the callback always runs on the main thread,
                // while the real client lets AsyncOptions.ExecuteCallbackOnMainThread turn that
                // off.
                Finish(callback, new AmazonServiceResult<PutRecordRequest, PutRecordResponse>(response, error, options == null ? null : options.State));
            });
        }

        public void PutRecordAsync(string deliveryStreamName, Record record, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> callback, AsyncOptions options = null)
        {
            PutRecordAsync(new PutRecordRequest { DeliveryStreamName = deliveryStreamName, Record = record }, callback, options);
        }

        // One POST per record; a record the server refuses gets an error entry, while a request
        // that can't be made at all fails the whole call.
        public void PutRecordBatchAsync(PutRecordBatchRequest request, AmazonServiceCallback<PutRecordBatchRequest, PutRecordBatchResponse> callback, AsyncOptions options = null)
        {
            var records = request.Records.ConvertAll(r => r.Data.ToArray());
            Task.Run(async () =>
            {
                var response = new PutRecordBatchResponse { RequestResponses = new List<PutRecordBatchResponseEntry>() };
                Exception error = null;
                try
                {
                    foreach (byte[] data in records)
                    {
                        HttpResponseMessage reply = await Post(request.DeliveryStreamName, data);
                        var entry = new PutRecordBatchResponseEntry();
                        if (reply.IsSuccessStatusCode)
                        {
                            entry.RecordId = await RecordId(reply);
                        }
                        else
                        {
                            entry.ErrorCode = ((int)reply.StatusCode).ToString();
                            entry.ErrorMessage = reply.ReasonPhrase;
                            response.FailedPutCount++;
                        }
                        response.RequestResponses.Add(entry);
                    }
                }
                catch (Exception e)
                {
                    error = e;
                    response = null;
                }
                Finish(callback, new AmazonServiceResult<PutRecordBatchRequest, PutRecordBatchResponse>(response, error, options == null ? null : options.State));
            });
        }

        private Task<HttpResponseMessage> Post(string streamName, byte[] data)
        {
            var message = new HttpRequestMessage(HttpMethod.Post, endpoint) { Content = new ByteArrayContent(data) };
            message.Headers.Add("X-Firehose-Stream", streamName ?? string.Empty);
            return http.SendAsync(message);
        }

        // The id the server answers with, or a fresh one when its reply is empty.
        private static async Task<string> RecordId(HttpResponseMessage reply)
        {
            string body = (await reply.Content.ReadAsStringAsync()).Trim();
            return body.Length > 0 ? body : Guid.NewGuid().ToString("N");
        }

        private static void Finish<TRequest, TResponse>(AmazonServiceCallback<TRequest, TResponse> callback, AmazonServiceResult<TRequest, TResponse> result)
        {
            mainThread.Enqueue(() =>
            {
                if (result.Exception != null)
                {
                    Debug.LogWarning("Firehose: request failed: " + result.Exception.Message);
                }
                if (callback != null)
                {
                    callback(result);
                }
            });
        }
    }
}
