/*
 * Polls a network-availability file on a fixed interval and raises events only when the result
 * flips between reachable and unreachable. Start builds the file URL from the asset bundle
 * manifest's OdrUrl. Update ticks a timer, and when it completes with no request pending,
 * CheckNetworkConnection downloads the file and counts the network as reachable only if the body
 * matches _key exactly. After each check, Reset restarts the timer, clears the pending flag and
 * disposes the request. Game reloads also call Reset and clear the initial-reachability flag.
 */
using UnityEngine;
using System;
using NightTools.Core;
using NightTools.Timing;
using NightTools.AssetBundleManagement;

namespace Ralrania
{
    public class RalraniaNetworkController : NSSingletonBehaviour<RalraniaNetworkController>
    {
        [Tooltip("The amount of time between performing network availability checks.")]
        [SerializeField]
        private float _networkReachabilityInterval;

        /// <summary>
        /// Held as a field so the completion callback can read its text and Reset can dispose it.
        /// </summary>
        private WWW _www;
        private Timer _timer;
        private string _url;
        /// <summary>
        /// Starts false, so the first successful check fires OnNetworkConnectionResumed while a
        /// first failed check fires nothing.
        /// </summary>
        private bool _wasNetworkReachable;
        /// <summary>
        /// Stops a second request from starting while one is in flight; only Reset clears it.
        /// </summary>
        private bool _isCheckingNetworkAvailability;
        private readonly string _key = "QuataNoTheMummyDarkUniverseStories";

        public event Action OnNetworkConnectionLost = () => {};
        public event Action OnNetworkConnectionResumed = () => {};

        public bool isNetworkReachable
        {
            get { return this._wasNetworkReachable; }
        }

        public bool hasEstablishedInitialNetworkReachability { get; protected set; }

        public string url
        {
            get { return this._url; }
        }

        private bool internetReachability
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        protected override void Awake()
        {
            base.Awake();
            this._timer = new Timer(this._networkReachabilityInterval);
            // Every true-to-false transition seen in Update shows the connection error.
            OnNetworkConnectionLost += ConnectionError.Show;
            RalraniaGameReloader.OnSoftReload += this.OnReload;
            RalraniaGameReloader.OnHardReload += this.OnReload;
            RalraniaGameReloader.OnReloadGameManager += this.OnReload;
        }

        private void OnDestroy()
        {
            RalraniaGameReloader.OnSoftReload -= this.OnReload;
            RalraniaGameReloader.OnHardReload -= this.OnReload;
            RalraniaGameReloader.OnReloadGameManager -= this.OnReload;
        }

        private void Start()
        {
            this._url = AssetBundleManifestSingleton.instance.OdrUrl + "network_availability.txt";
            // Update starts a check when IsComplete is true, so finishing the timer here, before
            // its first tick, lets the first check begin without waiting out
            // _networkReachabilityInterval.
            this._timer.Finish();
        }

        private void Update()
        {
            this._timer.Tick(Time.deltaTime);

            if (this._timer.IsComplete && !this._isCheckingNetworkAvailability)
            {
                this._isCheckingNetworkAvailability = true;
                this.CheckNetworkConnection((bool isNetworkReachable) =>
                {
                    if (this._wasNetworkReachable && !isNetworkReachable)
                    {
                        ActionHelper.FireAction(this.OnNetworkConnectionLost);
                    }
                    else if (!this._wasNetworkReachable && isNetworkReachable)
                    {
                        ActionHelper.FireAction(this.OnNetworkConnectionResumed);
                    }

                    this._wasNetworkReachable = isNetworkReachable;
                });
            }
        }

        public void SetUrl(string url)
        {
            this._url = url + "network_availability.txt";
        }

        private void OnReload()
        {
            this.hasEstablishedInitialNetworkReachability = false;
            this.Reset();
        }

        private void CheckNetworkConnection(Action<bool> callback)
        {
            this._www = new WWW(this._url);

            AsyncHelper.StartWWW(this._www, (bool success) =>
            {
                if (success)
                {
                    string downloadedText = this._www.text;
                    // Reachable only when the body equals _key exactly; any other text counts as
                    // unreachable. The text is read before Reset below disposes the request.
                    ActionHelper.FireAction(callback, downloadedText == this._key);
                }
                else
                {
                    ActionHelper.FireAction(callback, false);
                }

                this.Reset();
                // Set after the first completed check, whether it succeeded or not; OnReload
                // clears it again.
                this.hasEstablishedInitialNetworkReachability = true;
            });
        }
        
        private void Reset()
        {
            this._timer.Reset();
            this._isCheckingNetworkAvailability = false;

            if (this._www != null)
            {
                this._www.Dispose();
            }
        }
    }
}
