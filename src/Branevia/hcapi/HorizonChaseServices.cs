/*
 * Leaderboard service that checks a request, stamps it with a hash and passes it to the matching
 * score call. The constructor builds one hash provider and two calls. The two calls share the app
 * address and the injected web-request helper. Both public methods follow the same path: validate,
 * then hash, then call Process with the caller's callback.
 */
using System;
using Branevia.hcapi.interfaces;
using Branevia.hcapi.model.request.leaderboard;
using Branevia.hcapi.model.response;
using Branevia.hcapi.services;
using Branevia.hcapi.services.calls.leaderboard;
using Branevia.hcapi.services.util;

namespace Branevia.hcapi
{
    public class HorizonChaseServices : ILeaderboardService
    {
        private HashProvider HashProvider;
        private CallSetScore CallSet;
        private CallGetScore CallGet;

        private GoogleCloudSettings googleCloudSettings;

        WebRequestForTests webRequestForTests;

        /// <summary>
        /// The settings object is only used to build the members and is not stored here.
        /// </summary>
        public HorizonChaseServices(GoogleCloudSettings config, IWebRequestHelper helper)
        {
            HashProvider = new HashProvider(config);
            CallSet = new CallSetScore(config.AppAddress, helper);
            CallGet = new CallGetScore(config.AppAddress, helper);
        }

        //
        // Validation
        //
        private bool ValidAndPrepareRequest(model.request.Request request)
        {
            if (request.ValidateProperties())
            {
                // The hash is built only after validation passes, so Process always receives a
                // hashed request.
                request.hash = HashProvider.BuildHash(request);
                return true;
            }

            return false;
        }

        //
        // ILeaderboardService
        //
        public bool setScore(SetScoreRequest request, Action<ReturnWS> scoreCallback)
        {
            // A false return means the callback was never handed to the call and will not fire.
            if (ValidAndPrepareRequest(request))
            {
                CallSet.Process(request, scoreCallback);
                return true;
            }

            return false;
        }

        public bool getScore(GetScoreRequest request, Action<ReturnWS> scoreCallback)
        {
            if (ValidAndPrepareRequest(request))
            {
                CallGet.Process(request, scoreCallback);
                return true;
            }

            return false;

        }
    }
}
