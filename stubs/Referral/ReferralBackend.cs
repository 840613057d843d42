// Stand-in for the referral back end (a server that keeps each player's referral link and the friends who joined through it): the local user signs in, a link is made for it, the invitees come from a store that a test fills or a JSON array file named in REFERRAL_STORE gives, and the processed invitees the game sends are kept; answers come on a later frame; no server logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Referral
{
    public static class ReferralBackend
    {
        public static string LocalUserId = "local-player";

        /// <summary>The processed invitees the game last saved (the JSON it sent), null until it saves.</summary>
        public static string ProcessedInvitees;

        static List<string> s_Invitees;
        static Action<string, List<string>> s_Listener;

        static List<string> Invitees
        {
            get
            {
                if (s_Invitees != null) return s_Invitees;
                s_Invitees = new List<string>();
                string file = Environment.GetEnvironmentVariable("REFERRAL_STORE");
                if (!string.IsNullOrEmpty(file))
                {
                    if (!File.Exists(file)) Debug.LogWarning("Referral stand-in: REFERRAL_STORE file not found: " + file);
                    else s_Invitees.AddRange(JsonSerializer.Deserialize<List<string>>(File.ReadAllText(file)));
                }
                return s_Invitees;
            }
        }

        /// <summary>Friends join through the player's link: the listener hears of them on a later frame.</summary>
        public static void AddInvitees(params string[] ids)
        {
            Invitees.AddRange(ids);
            if (s_Listener != null) Answer(s_Listener, null, new List<string>(Invitees));
        }

        /// <summary>Signs the local user in: answers (error, user id).</summary>
        public static void SignIn(Action<string, string> callback) { Answer(callback, null, LocalUserId); }

        /// <summary>Answers (error, the user's referral link).</summary>
        public static void CreateReferralLink(string userId, Action<string, string> callback)
        {
            if (userId != LocalUserId) { Answer(callback, "not signed in", null); return; }
            string link = "https://referral.example/invite/" + userId;
            Debug.Log("Referral stand-in: referral link " + link);
            Answer(callback, null, link);
        }

        /// <summary>Answers (error, ids of the friends who joined through the user's link) now and each time one joins.</summary>
        public static void ListenForInvitees(string userId, Action<string, List<string>> callback)
        {
            if (userId != LocalUserId) { Answer(callback, "not signed in", null); return; }
            s_Listener = callback;
            Answer(callback, null, new List<string>(Invitees));
        }

        /// <summary>Keeps the processed invitees; answers (error, the JSON kept).</summary>
        public static void SaveProcessedInvitees(string userId, string json, Action<string, string> callback)
        {
            if (userId != LocalUserId) { Answer(callback, "not signed in", null); return; }
            ProcessedInvitees = json;
            Answer(callback, null, json);
        }

        static void Answer<T>(Action<string, T> callback, string error, T value) { Later.Run(() => callback(error, value)); }
    }
}
