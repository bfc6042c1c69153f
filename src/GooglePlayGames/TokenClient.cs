/*
 * Internal interface for tokens and email: an access token, an ID token delivered by callback, and
 * the email either directly or with a status code.
 */
using GooglePlayGames.BasicApi;
using System;

namespace GooglePlayGames
{
    internal interface TokenClient
    {
        void SetRationale(string rationale);
        string GetAccessToken();
        void GetIdToken(string serverClientId, Action<string> idTokenCallback);
        void GetEmail(Action<CommonStatusCodes, string> callback);
        string GetEmail();
    }
}
