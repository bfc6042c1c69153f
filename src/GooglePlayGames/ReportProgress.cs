/*
 * Delegate type that reports progress for an id and answers through a success callback.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
