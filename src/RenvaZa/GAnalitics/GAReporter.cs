/*
 * Builds analytics hits as form-encoded parameter sets and posts them over HTTP in the background.
 * Each public sender turns its arguments into hit-specific parameters, BuildStandardQuery adds the
 * common ones, and EnqueueQueryForSend stamps the time and queues the result. While the reporter
 * is active, a timer fires every SendInterval milliseconds and runs PostMessage on a thread-pool
 * task, which drains the queue one hit at a time. Setting IsSending stops the timer during a drain
 * and restarts it afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace RenvaZa.GAnalitics
{
    public class GAReporter
    {
        public string TrackingID { get; set; }
        public string ClientID { get; set; }
        public string UserID { get; set; }
        public string Language { get; set; }
        public string DataSourse { get; set; }

        public string ScreenSize { get; set; }
        public string ViewSize { get; set; }

        public bool SendAppName { get; set; }
        public bool SendAppVersion { get; set; }

        const string CDateTimeFormat = "yyyy,MM,dd-hh:mm::ss:zzz";
        const string CRequestUrl = "http://www.google-analytics.com/collect";
        /// <summary>
        /// Milliseconds, so by default the queue is drained every 30 seconds.
        /// </summary>
        const double CDefaultInterval = 30000;
        /// <summary>
        /// Hits that have waited four hours or more when the drain reaches them are dequeued and
        /// discarded without being sent.
        /// </summary>
        static readonly TimeSpan CTimeSpanForOld = new TimeSpan(4, 0, 0);

        /// <summary>
        /// Reads and writes the timer's Interval directly, so it can be used only after
        /// InitDefaultParams has created WaitTimer.
        /// </summary>
        public double SendInterval { get{ return WaitTimer.Interval;} set {WaitTimer.Interval = value;} }
        /// <summary>
        /// Assigning goes through ChangeSendingState, which also stops or restarts the timer and
        /// raises SendingStateChanged.
        /// </summary>
        public bool IsSending { get{return isSending;}  set {ChangeSendingState(value);} }
        public bool IsActive { get; private set; }
        public string UserAgent { get; private set; }


        System.Timers.Timer WaitTimer;
        ConcurrentQueue<QueryBuffer> MessageQueue;
        bool isSending = false;

        string AppName;
        string AppVersion;

        Action PostMessageAction;

        public event EventHandler SendingStateChanged;

        #region init
        /// <summary>
        /// With an empty tracking id, the Start at the end of InitDefaultParams fails. Nothing is
        /// sent until TrackingID is set and Start is called again.
        /// </summary>
        public GAReporter()
        {
            TrackingID = string.Empty;
            // A new random GUID in D format, 36 characters with hyphens, so each reporter built
            // this way counts as a separate client.
            ClientID = Guid.NewGuid().ToString("D");
            InitDefaultParams();
        }

        public GAReporter(string trackingId)
        {
            TrackingID = trackingId;
            ClientID = Guid.NewGuid().ToString("D");
            InitDefaultParams();
        }

        public GAReporter(string trackingId, string clientId)
        {
            TrackingID = trackingId;
            ClientID = clientId;            
            InitDefaultParams();
        }

        private void InitDefaultParams()
        {
            UserID = string.Empty;
            // The culture name in lower case, for example en-US becomes en-us. It is used both for
            // ul and in UserAgent.
            Language = System.Globalization.CultureInfo.CurrentCulture.Name.ToLower();

            AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
            AppName = assemblyName.Name;
            AppVersion = assemblyName.Version.ToString(3);

            string OSName = SystemInfo.OSName() + " " + SystemInfo.OSVersionName() + (Environment.Is64BitOperatingSystem ? "; x64" : "");
            // On 64-bit Windows 7 this gives App/1.4.2 (Windows Win7; x64; en-us); on a 32-bit OS
            // the x64 part is absent.
            this.UserAgent = string.Format("{0}/{1} ({2}; {3})",
                AppName, AppVersion, OSName, Language);

            SendAppName = false;
            SendAppVersion = false;

            MessageQueue = new ConcurrentQueue<QueryBuffer>();
            WaitTimer = new System.Timers.Timer();
            WaitTimer.Elapsed += OnElapsedTime;
            SendInterval = CDefaultInterval;

            isSending = false;
            IsActive = false;
            this.PostMessageAction = this.PostMessage;
            // Because this runs at the end of construction, a reporter given a non-empty tracking
            // id starts its timer at once.
            Start();
        }

        /// <summary>
        /// Only a non-empty TrackingID activates the reporter. Otherwise IsActive and the timer are
        /// left unchanged and false is returned.
        /// </summary>
        public bool Start()
        {
            if (!String.IsNullOrEmpty(TrackingID))
            {
                IsActive = true;
                WaitTimer.Start();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears IsActive so the timer is not restarted after a drain. Then, unless a drain is
        /// already running, it drains the queue synchronously on the calling thread.
        /// </summary>
        public void Stop()
        {
            if (IsActive)
            {
                IsActive = false;
                if (!IsSending)
                   PostMessage();
            }
        }
        #endregion

        #region public senders
        //start and end session
        public void StartSession()
        {
            StartSessionEvent("Session", "Start");
        }

        public void EndSession()
        {
            EndSessionEvent("Session", "End");
        }

        //start and end session for EVENT
        public void StartSessionEvent(string category, string action, string label = null)
        {
            // sc marks the hit as a session start. It travels as a custom value, so it joins ec
            // and ea on the same event hit.
            var customVals = new Dictionary<string, string>()
            {
                {"sc", "start"}, 
            };

            SendEvent(category, action, label, customVals);
        }

        public void EndSessionEvent(string category, string action, string label = null)
        {
            var customVals = new Dictionary<string, string>()
            {
               { "sc", "end" },
            };

            SendEvent(category, action, label, customVals);
        }

        //event
        public void SendEvent(string category, string action)
        {
            Dictionary<string, string> customVals = new Dictionary<string, string>()
            {
                {"ec", category},
                {"ea", action},
            };

            EnqueueQueryForSend("event", customVals);
        }

        public void SendEvent(string category, string action, string label)
        {
            Dictionary<string, string> customVals = new Dictionary<string, string>()
            {
                {"ec", category},
                {"ea", action},
            };

            if (!String.IsNullOrEmpty(label))
                customVals.Add("el", label);

            EnqueueQueryForSend("event", customVals);
        }

        public void SendEvent(string category, string action, string label, uint value)
        {
            Dictionary<string, string> customVals = new Dictionary<string, string>()
            {
                {"ec", category},
                {"ea", action},
                {"ev", value.ToString()},
            };

            if (!String.IsNullOrEmpty(label))
                customVals.Add("el", label);

            EnqueueQueryForSend("event", customVals);
        }

        public void SendEvent(string category, string action, string label, IDictionary<string, string> customValues)
        {
            Dictionary<string, string> customVals = new Dictionary<string, string>()
            {
                {"ec", category},
                {"ea", action},
            };

            if (!String.IsNullOrEmpty(label))
                customVals.Add("el", label);

            // Merged after ec, ea, ev and el, so a custom key with one of those names replaces the
            // built-in value.
            if (customValues != null)
                customVals.Merge(customValues);

            EnqueueQueryForSend("event", customVals);
        }

        public void SendEvent(string category, string action, string label, uint value, IDictionary<string, string> customValues)
        {
            Dictionary<string, string> customVals = new Dictionary<string, string>()
            {
                {"ec", category},
                {"ea", action},
                {"ev", value.ToString()},
            };

            if (!String.IsNullOrEmpty(label))
                customVals.Add("el", label);

            if (customValues != null)
                customVals.Merge(customValues);

            EnqueueQueryForSend("event", customVals);
        }

        //exception
        public void SendException(string exceptionDecription, bool isFatal = true, IDictionary<string, string> customValues = null)
        {
            Dictionary<string, string> customVals = new Dictionary<string, string>()
            {
                {"exd", exceptionDecription},
                {"exf", isFatal ? "1" : "0"},
            };

            if (customValues != null)
                customVals.Merge(customValues);

            EnqueueQueryForSend("exception", customVals);
        }

        //screenview
        public void SendScreenView(string screenName, IDictionary<string, string> customValues = null)
        {
            Dictionary<string, string> customVals = new Dictionary<string, string>()
            {
                {"cd", screenName},
            };

            if (customValues != null)
                customVals.Merge(customValues);

            EnqueueQueryForSend("screenview", customVals);
        }
        #endregion

        #region process requests

        /// <summary>
        /// Adds the parameters common to every hit. v, tid, cid and t are always added; uid, ul, sr
        /// and vp only when non-empty; an and av only when their Send flag is on. Properties are
        /// read at enqueue time, so changing them later leaves queued hits as they were.
        /// </summary>
        private UrlQuery BuildStandardQuery(string type)
        {
            UrlQuery query = new UrlQuery();
            query.Add("v", "1"); // API version
            query.Add("tid", TrackingID); // Tracking ID / Web property ID
            query.Add("cid", ClientID); // Client ID

            if (!String.IsNullOrEmpty(UserID))
                query.Add("uid", UserID); // User ID

            query.Add("t", type); // Hit type

            if (!String.IsNullOrEmpty(Language))
                query.Add("ul", Language); // Language

            if (!String.IsNullOrEmpty(ScreenSize))
                query.Add("sr", ScreenSize); // Screen resolution

            if (!String.IsNullOrEmpty(ViewSize))
                query.Add("vp", ViewSize); // Viewport size

            if (SendAppName)
                query.Add("an", AppName);

            if (SendAppVersion)
                query.Add("av", AppVersion);

            return query;
        }

        /// <summary>
        /// values are added after the standard parameters, so on a shared key the caller's value
        /// wins. Time marks the enqueue moment, which is used for the four-hour cut-off and for qt.
        /// </summary>
        private void EnqueueQueryForSend(string eventName, IDictionary<string, string> values)
        {
            UrlQuery query = BuildStandardQuery(eventName);
            query.Add(values);

            QueryBuffer buffer = new QueryBuffer()
            {
                Query = query,
                Time = DateTime.Now
            };

            MessageQueue.Enqueue(buffer);
        }

        /// <summary>
        /// Dequeues one hit and posts it, or drops it if stale. After a success or a drop it calls
        /// itself for the next hit, so one call empties the queue. On a failed post the hit goes
        /// back to the tail of the queue and the drain stops until the next timer tick. IsSending
        /// is set first so the timer is stopped while the drain runs.
        /// </summary>
        public void PostMessage()
        {
            if (MessageQueue.TryDequeue(out QueryBuffer buffer))
            {
                IsSending = true;

                Console.WriteLine(buffer.Query.ParamsString);

                TimeSpan ts = DateTime.Now - buffer.Time;
                if (ts < CTimeSpanForOld)
                {
                    // qt is the wait in whole milliseconds; a hit queued 1.5 s ago gets qt=1500.
                    // Add overwrites the key, so a retried hit carries a fresh value on its next
                    // attempt.
                    buffer.Query.Add("qt", ts.TotalMilliseconds.ToString("F0"));
                    bool result = SendMessage(buffer.Query);
                    if (!result)
                    {
                        MessageQueue.Enqueue(buffer);
                        IsSending = false;
                        return;
                    }
                }

                PostMessage();
                return;
            }
            IsSending = false;
            Console.WriteLine("End post message");
        }

        /// <summary>
        /// The timer handler returns at once while PostMessage runs on a thread-pool thread.
        /// </summary>
        async public void PostQueueAsync()
        {
            await Task.Run(this.PostMessageAction);
        }

        /// <summary>
        /// Acts only on an actual change. Entering the sending state stops the timer, leaving it
        /// restarts the timer only while IsActive, and each change raises SendingStateChanged once.
        /// </summary>
        private void ChangeSendingState(bool sending)
        {
            if (isSending != sending)
            {
                if (sending)
                    WaitTimer.Stop();
                else if (IsActive)
                    WaitTimer.Start();

                isSending = sending;
                if (SendingStateChanged != null)
                    SendingStateChanged(this, EventArgs.Empty);
            }
        }

        struct QueryBuffer
        {
            public UrlQuery Query { get; set; }
            public DateTime Time { get; set; }
        }

        /// <summary>
        /// Sends the parameter string as the POST body with this reporter's UserAgent. It returns
        /// true only for a 2xx status. Any exception, including the WebException raised for error
        /// statuses, returns false, so PostMessage re-queues the hit.
        /// </summary>
        private bool SendMessage(UrlQuery q)
        {
            try
            {
                var request = System.Net.WebRequest.CreateHttp(CRequestUrl);
                request.UserAgent = this.UserAgent;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                var stream = request.GetRequestStream();

                using (var writer = new System.IO.StreamWriter(stream))
                    writer.Write(q.ParamsString);

                stream.Close();

                var response = request.GetResponse() as System.Net.HttpWebResponse;

                if (response != null)
                {
                    bool status = (int)response.StatusCode >= 200 && (int)response.StatusCode < 300;
                    response.Close();
                    return status;
                }
            }
            catch (System.Net.WebException ex) { ex.Response?.Close(); }
            catch (Exception) { }

            return false;
        }

        private void OnElapsedTime(object source, System.Timers.ElapsedEventArgs e)
        {
            this.PostQueueAsync();
        }

        #endregion
    }
}
