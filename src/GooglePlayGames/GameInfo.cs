using UnityEngine;

namespace GooglePlayGames
{
    public static class GameInfo
    {
        /// <summary>
        /// The four Unescaped tokens are only used through ToEscapedToken, to recognise a value
        /// still holding its template placeholder.
        /// </summary>
        private const string UnescapedApplicationId = "APP_ID";
        private const string UnescapedIosClientId = "IOS_CLIENTID";
        private const string UnescapedWebClientId = "WEB_CLIENTID";
        private const string UnescapedNearbyServiceId = "NEARBY_SERVICE_ID";

        /// <summary>
        ///   The ID of the application as seen in Google Play Developer Console
        /// </summary>
        /// <description>
        ///   This is the string representation of the application ID as seen when you click on the
        ///   application in the Google Play Developer Console.
        /// </description>
        public const string ApplicationId = "APPLICATION_ID_PLACEHOLDER";

        /// <summary>
        ///   The iOS client ID used to setup Google SignIn for iOS.
        /// </summary>
        /// <description>
        ///   The iOS client ID is the client ID used when you setup Google SignIn for iOS on the Google
        ///   Cloud Console.  If you used the Play games configuration tool to setup iOS in the developer
        ///   console it will be provisioned automatically for you.
        /// </description>
        public const string IosClientId = "IOS_CLIENT_ID_PLACEHOLDER.apps.googleusercontent.com";

        /// <summary>
        ///   The Web client ID used to setup Google SignIn for iOS and Android.
        /// </summary>
        public const string WebClientId = "WEB_CLIENT_ID_PLACEHOLDER.apps.googleusercontent.com";

        /// <summary>
        /// The Nearby Connections service identifier to be used in the application.
        /// </summary>
        public const string NearbyConnectionServiceId = "";

        /// <summary>
        /// Determines whether the Nearby Connections service identifier in GameInfo.cs is initialized.
        /// </summary>
        /// <description>
        /// Initialized means that the value of the Nearby Connections service identifier is not empty
        /// nor is it the unescaped token from the template file.
        /// </description>
        /// <returns>True if the service identifier is initialized, otherwise <c>false</c>.</returns>
        public static bool NearbyConnectionsInitialized()
        {
            // An empty identifier counts as not initialized, which is its current value, so this
            // returns false.
            return !string.IsNullOrEmpty(NearbyConnectionServiceId)
                && !NearbyConnectionServiceId.Equals(ToEscapedToken(UnescapedNearbyServiceId));
        }

        /// <summary>
        /// Determines whether the application id in GameInfo.cs is initialized.
        /// </summary>
        /// <description>
        /// Initialized means that the value of the application id is not empty nor is it the unescaped
        /// token from the template file.
        /// </description>
        /// <returns>True if the application id is initialized, otherwise <c>false</c>.</returns>
        public static bool ApplicationIdInitialized()
        {
            // Both conditions must hold: a non-empty value that is not the escaped token, for
            // example not "__APP_ID__".
            return !string.IsNullOrEmpty(ApplicationId) && !ApplicationId.Equals(ToEscapedToken(UnescapedApplicationId));
        }

        /// <summary>
        /// Determines whether the iOS client ID in GameInfo.cs is initialized.
        /// </summary>
        /// <description>
        /// Initialized means that the value of the iOS client ID is not empty nor is it the unescaped
        /// token from the template file.
        /// </description>
        /// <returns>True if the iOS client ID is initialized, otherwise <c>false</c>.</returns>
        public static bool IosClientIdInitialized()
        {
            return !string.IsNullOrEmpty(IosClientId) && !IosClientId.Equals(ToEscapedToken(UnescapedIosClientId));
        }

        /// <summary>
        /// Determines whether the web client ID in GameInfo.cs is initialized.
        /// </summary>
        /// <description>
        /// Initialized means that the value of the web client ID is not empty nor is it the unescaped
        /// token from the template file.
        /// </description>
        /// <returns>True if the web client ID is initialized, otherwise <c>false</c>.</returns>
        public static bool WebClientIdInitialized()
        {
            return !string.IsNullOrEmpty(WebClientId) && !WebClientId.Equals(ToEscapedToken(UnescapedWebClientId));
        }

        // <summary>
        //   Escapes the specified token.
        // </summary>
        //
        // <param name="token">The token.</param>
        // <returns>The escaped token.</returns>
        private static string ToEscapedToken(string token)
        {
            // Wraps the token in double underscores on both sides, so "APP_ID" becomes
            // "__APP_ID__".
            return string.Format("__{0}__", token);
        }
    }
}
