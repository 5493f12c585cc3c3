using GooglePlayGames.Native.PInvoke;
using System;

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.BasicApi.Events;
    using GooglePlayGames.BasicApi.Multiplayer;
    using GooglePlayGames.Native;

    /// <summary>
    /// Interface for implementing many interfaces of the Play Games plugin.
    /// </summary>
    internal interface IClientImpl
    {
        /// <summary>
        /// Creates platform configuration used to create native client.
        /// </summary>
        PlatformConfiguration CreatePlatformConfiguration();

        /// <summary>
        /// Creates Token Client.
        /// </summary>
        /// <param name="reset">if set to <c>true</c> [reset].</param>
        TokenClient CreateTokenClient(string playerId, bool reset);

        /// <summary>
        /// apiClientPtr is a raw native client pointer. The stats arrive through the callback
        /// together with a status code, so callers must check the code before using them.
        /// </summary>
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
    }
}
