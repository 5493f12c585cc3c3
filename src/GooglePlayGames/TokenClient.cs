namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;

    /// <summary>
    /// Interface which describes the token client.
    /// </summary>
    internal interface TokenClient
    {
        /// <summary>
        /// Gets the email address used for the login.
        /// </summary>
        /// <returns>The email address.</returns>
        /// <remarks>
        /// TokenClient must be constructed with email scope access to retrieve this value.
        /// </remarks>
        string GetEmail();

        /// <summary>
        /// Gets the email address used for the login.
        /// </summary>
        /// <remarks>
        /// TokenClient must be constructed with email scope access to retrieve this value.
        /// </remarks>
        void GetEmail(Action<CommonStatusCodes, string> callback);

        /// <summary>
        /// Gets the access token from the server.
        /// </summary>
        /// <returns>The access token.</returns>
        string GetAccessToken();

        /// <summary>
        /// Gets the id token from the server.
        /// </summary>
        /// <returns>The Id token.</returns>
        /// <param name="serverClientId">The client id of the API console project.</param>
        /// <param name="idTokenCallback">Callback to receive the token.</param>
        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        /// <summary>
        /// Sets the rationale for the user of the given scope.
        /// </summary>
        /// <param name="rationale">Rationale to be displayed.</param>
        void SetRationale(string rationale);
    }
}
