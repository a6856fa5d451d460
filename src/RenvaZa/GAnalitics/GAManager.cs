/*
 * Keeps one process-wide GAReporter. The first Initialize call, or the first read of Instance,
 * creates it and points the static Reporter of GAEvent, GAException, GAScreenView and
 * GASessionEvent at it. Later Initialize calls do nothing, so a tracking id passed after Instance
 * has been read is ignored. Start and Close forward to the reporter's Start and Stop.
 */
namespace RenvaZa.GAnalitics
{
    class GAManager
    {
        static GAManager instance;

        public GAReporter Reporter { get; private set; }

        private GAManager()
        {
            this.Reporter = new GAReporter();
        }

        private GAManager(string trackingId)
        {
            this.Reporter = new GAReporter(trackingId);
        }

        private GAManager(string trackingId, string clientId)
        {
            this.Reporter = new GAReporter(trackingId, clientId);
        }

        /// <summary>
        /// Falls back to the parameterless Initialize when nothing exists yet. That reporter has an
        /// empty tracking id, so it stays inactive.
        /// </summary>
        public static GAManager Instance
        {
            get 
            { 
                if (instance == null)
                    Initialize();

                return instance;
            }
        }

        public static void Initialize()
        {
            if (instance == null)
            {
                instance = new GAManager();
                instance.InitAllReports();
            }
        }

        public static void Initialize(string trackingId)
        {
            if (instance == null)
            {
                instance = new GAManager(trackingId);
                instance.InitAllReports();
            }
        }

        public static void Initialize(string trackingId, string clientId)
        {
            if (instance == null)
            {
                instance = new GAManager(trackingId, clientId);
                instance.InitAllReports();
            }
        }


        public static bool Start()
        {
            return Instance.Reporter.Start();
        }

        public static void Close()
        {
            Instance.Reporter.Stop();
        }

        /// <summary>
        /// Must run after Reporter is set, because the wrapper classes read this reference on every
        /// Send.
        /// </summary>
        private void InitAllReports()
        {
            GAEvent.Reporter = this.Reporter;
            GAException.Reporter = this.Reporter;
            GAScreenView.Reporter = this.Reporter;
            GASessionEvent.Reporter = this.Reporter;
        }
    }
}
