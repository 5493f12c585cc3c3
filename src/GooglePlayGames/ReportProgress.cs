namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;

    /// <summary>
    /// Delegate that reports progress on an achievement.
    /// </summary>
    /// <param name="id"> Id of the achievement. </param>
    /// <param name="progress"> Progress to report. </param>
    /// <param name="callback"> Callback receiving whether the report succeeded. </param>
    internal delegate void ReportProgress(String id, double progress, Action<bool> callback);
}
