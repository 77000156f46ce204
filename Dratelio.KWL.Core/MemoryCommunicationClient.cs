/*
 * Answers ExecuteAsync at once from a first-in-first-out queue of prepared status and body pairs,
 * recording each request in a second queue. EnqueueResponse wraps the given content in an envelope
 * with status 0, an empty msg and the content as data. Callers enqueue responses before the code
 * runs and afterwards take recorded requests out in the order they were sent. Header access and
 * downloads throw NotImplementedException, BaseUrl is null, and the Measurement event is never
 * raised here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Prinemex.PCL.Core.Network;
using Newtonsoft.Json;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// In-memory client for demo mode and tests: responses are queued ahead and handed out in order, and every
    /// request is recorded for later checking.
    /// </summary>
    public class MemoryCommunicationClient : ICommunicationClient
    {
        public Uri BaseUrl
        {
            get { return null; }
        }

        public event EventHandler<CommunicationMeasurementEventArgs> Measurement;

        public Task<Tuple<HttpStatusCode, string>> ExecuteAsync(RequestType type, string url, string content)
        {
            // Recorded before the response check, so a request that then throws is still in the
            // request queue.
            _requestQueue.Enqueue(Tuple.Create(type, url, content));

            if (_responseQueue.Count <= 0)
            {
                // Thrown directly rather than as a faulted task, so the error appears at the call
                // itself.
                throw new InvalidOperationException(string.Format("There was no response for this request. {0} ({1}) - {2}", url, type, content));
            }

            // Responses are matched by order alone: the next queued response goes to whatever
            // request comes next, whatever its URL.
            return Task.FromResult(_responseQueue.Dequeue());
        }

        /// <summary>
        /// Both queues are public fields, so tests can inspect or clear them directly.
        /// </summary>
        public Queue<Tuple<HttpStatusCode, string>> _responseQueue = new Queue<Tuple<HttpStatusCode, string>>(); 
        public Queue<Tuple<RequestType, string,string>> _requestQueue = new Queue<Tuple<RequestType, string,string>>(); 

        public void EnqueueResponse(HttpStatusCode statusCode)
        {
            EnqueueResponse(statusCode, null);
        }

        public void EnqueueResponse(HttpStatusCode statusCode, object content)
        {
            var jsonMessage = new StringBuilder();
            // The envelope uses unquoted keys and single quotes, which Newtonsoft's reader
            // accepts; content new { a = 1 } gives {status: 0, msg: '', data: {"a":1}}.
            jsonMessage.Append("{status: 0, msg: '', data: ");
            if (content != null)
            {
                jsonMessage.Append(JsonConvert.SerializeObject(content));
            }
            else
            {
                jsonMessage.Append("null");
            }
            
            jsonMessage.Append("}");

            _responseQueue.Enqueue(Tuple.Create(statusCode, jsonMessage.ToString()));
        }

        public Tuple<RequestType,string, string> DequeueRequest()
        {
            // Queue.Dequeue throws InvalidOperationException when no request was recorded.
            return _requestQueue.Dequeue();
        }

        public HttpRequestHeaders DefaultRequestHeaders
        {
            get { throw new NotImplementedException("MemoryCommunicationClient does not implement DefaultRequestHeaders"); }
        }

        public Task<HttpStatusCode> DownloadAsync(string url, string path, string fileName, Action<DownloadProgressInformation> progressAction)
        {
            throw new NotImplementedException("MemoryCommunicationClient does not implement DownloadAsync");
        }
    }
}
