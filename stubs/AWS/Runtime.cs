// Stand-in for the AWS SDK for Unity runtime types (Amazon.Runtime) and the STS credentials model
// (Amazon.SecurityToken.Model) that the Firehose client is built from.
using System;

namespace Amazon.Runtime
{
    public abstract class AWSCredentials
    {
    }

    public class AsyncOptions
    {
        public bool ExecuteCallbackOnMainThread { get; set; } = true;
        public object State { get; set; }
    }

    public class AmazonServiceResult<TRequest, TResponse>
    {
        public AmazonServiceResult(TResponse response, Exception exception, object state)
        {
            Response = response;
            Exception = exception;
            this.state = state;
        }

        public TResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        public object state { get; private set; }
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);
}

namespace Amazon.SecurityToken.Model
{
    public class Credentials : Runtime.AWSCredentials
    {
        public string AccessKeyId { get; set; }
        public string SecretAccessKey { get; set; }
    }
}
